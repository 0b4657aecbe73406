/// <summary>
/// Reward item, count and unlocked quest tied to an event point.
/// </summary>
public class EventPointItem
{
	public int eventPoint;

	public int itemId;

	public int itemNum;

	public int openQuestId;
}
