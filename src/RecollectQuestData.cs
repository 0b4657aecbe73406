/*
 * Describes one quest in the recollection menu with a reference back to its chapter; the copy
 * constructor copies that reference, so both copies point to one chapter.
 */
using UnityEngine;

/// <summary>
/// クエストのデータ
/// </summary>
public class RecollectQuestData {
	public RecollectChapterData chapter;//所属するチャプター
	public int questId;		//クエストID
	public string scenarioId;//シナリオID
	public string questName;//クエスト名

	public RecollectQuestData () {
		chapter = null;
		questId = 0;
		scenarioId = string.Empty;
		questName = string.Empty;
	}

	public RecollectQuestData (RecollectQuestData data) {
		chapter = data.chapter;
		questId = data.questId;
		scenarioId = data.scenarioId;
		questName = data.questName;
	}
}
