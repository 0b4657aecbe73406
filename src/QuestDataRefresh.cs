/// <summary>
/// Void callback whose only argument is an AllQuestData.SetQuestDataPack.
/// </summary>
public delegate void QuestDataRefresh(AllQuestData.SetQuestDataPack pack);
