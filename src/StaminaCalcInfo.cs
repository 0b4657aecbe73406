using System;

/// <summary>
/// スタミナ回復計算. Stamina that the server gave as a count at a base time and that recovers one
/// point per recovery interval up to a cap, worked out like UserData.updateStamina. A count the
/// server gave above the cap stays as it is.
/// </summary>
public class StaminaCalcInfo
{
	// 指定時刻のスタミナ
	public class StaminaNowInfo
	{
		public int		stackNum;			// 現在値
		public int		stackMaxNum;		// 上限
		public DateTime	nextRecoveryTime;	// 次の回復時刻(上限なら指定時刻)
	}

	private int		baseNum;			// 基準時刻のスタミナ
	private long	baseTicks;			// 基準時刻(Ticks)
	private long	recoveryTicks;		// 1回復に必要な時間(Ticks)
	private int		maxNum;				// 上限

	public StaminaCalcInfo(int baseNum, long baseTicks, long recoveryTicks, int maxNum)
	{
		this.recoveryTicks	= recoveryTicks;
		this.maxNum			= maxNum;
		update(baseNum, baseTicks);
	}

	// サーバーからの値で基準を更新
	public void update(int baseNum, long baseTicks)
	{
		this.baseNum	= baseNum;
		this.baseTicks	= baseTicks;
	}

	public StaminaNowInfo GetStaminaShotInfo(DateTime now)
	{
		// Points recovered since the base time; a time before the base counts as none.
		long elapsed = Math.Max(0L, now.Ticks - baseTicks);
		long recovered = elapsed / recoveryTicks;

		StaminaNowInfo info = new StaminaNowInfo();
		info.stackMaxNum = maxNum;
		if (baseNum + recovered >= maxNum)
		{
			info.stackNum = Math.Max(baseNum, maxNum);
			info.nextRecoveryTime = now;
		}
		else
		{
			info.stackNum = baseNum + (int)recovered;
			info.nextRecoveryTime = new DateTime(baseTicks + (recovered + 1) * recoveryTicks);
		}
		return info;
	}
}
