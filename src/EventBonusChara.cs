/// <summary>
/// Bonus ratios and an active time window for one character.
/// </summary>
public class EventBonusChara
{
	public int charaId;

	public int bonusRatio;

	public int bonusRatio2;

	public long startTime;

	public long endTime;
}
