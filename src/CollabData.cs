/*
 * Holds a collaboration's raw start and end times and three prefixes; the properties convert the
 * times to DateTime through ProjectUtil.ConvertTimeToTicks on every read.
 */
using System;

public class CollabData
{
	public long startTime;
	public long endTime;
	public string prefix00 = string.Empty;
	public string prefix01 = string.Empty;
	public string prefix02 = string.Empty;

	/** コンストラクタ */
	public CollabData()
	{
	}

	/** 開始日時(クライアント時間) */
	public DateTime clientStartTime
	{
		get { return new DateTime(ProjectUtil.ConvertTimeToTicks(this.startTime)); }
	}

	/** 終了日時(クライアント時間) */
	public DateTime clientEndTime
	{
		get { return new DateTime(ProjectUtil.ConvertTimeToTicks(this.endTime)); }
	}
}
