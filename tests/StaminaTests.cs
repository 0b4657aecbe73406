using System;
using Xunit;

public class StaminaTests
{
	// Made as EventPreRaidManager / QuestPvpManager make it from the server's count and time (ms)
	// and the master's interval (s) and cap: 300 s a point, cap 5. nextSeconds -1: full, the next
	// recovery is "now".
	[Theory]
	[InlineData(2, -10, 2, 300)]	// a time before the base counts as none
	[InlineData(2, 299, 2, 300)]	// before the first point
	[InlineData(2, 650, 4, 900)]	// two points
	[InlineData(2, 900, 5, -1)]		// reaches the cap
	[InlineData(2, 5000, 5, -1)]	// stays at the cap
	[InlineData(7, 600, 7, -1)]		// the server's count above the cap stays
	public void RecoveryAtTimes(int baseNum, int seconds, int expected, int nextSeconds)
	{
		long baseMs = 1500000000000L;
		StaminaCalcInfo calc = new StaminaCalcInfo(baseNum, ProjectUtil.ConvertTimeToTicks(baseMs), 300 * TimeSpan.TicksPerSecond, 5);
		DateTime start = new DateTime(ProjectUtil.ConvertTimeToTicks(baseMs));
		DateTime now = start.AddSeconds(seconds);

		StaminaCalcInfo.StaminaNowInfo info = calc.GetStaminaShotInfo(now);
		Assert.Equal(expected, info.stackNum);
		Assert.Equal(5, info.stackMaxNum);
		Assert.Equal(nextSeconds < 0 ? now : start.AddSeconds(nextSeconds), info.nextRecoveryTime);

		// The server's new count and time move the base.
		calc.update(0, now.Ticks);
		info = calc.GetStaminaShotInfo(now.AddSeconds(310));
		Assert.Equal(1, info.stackNum);
		Assert.Equal(now.AddSeconds(600), info.nextRecoveryTime);
	}
}
