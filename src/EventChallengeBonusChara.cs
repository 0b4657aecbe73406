/*
 * Challenge bonus for one character, with per-promotion buff ratios.
 */
using System.Collections.Generic;

public class EventChallengeBonusChara
{
	public int charaId;

	public int bonusPointRatio;

	public List<int> bonusBuffRatio;

	public long startTime;

	public long endTime;
}
