/*
 * Converts the server's multi-mode schedule into daily time-of-day periods and an optional QR
 * event period. It answers whether a given moment falls inside them. setServerData replaces all of
 * the state, and a null server object leaves both empty.
 */
using System;
using System.Collections.Generic;

public class MultiModeSchedule
{
	public class Period
	{
		public int id;
		public DateTime startTime;
		public DateTime endTime;
	}

	public Period currentQrEventPeriod;
	public List<Period> modeEnablePeriodList = new List<Period>();

	// モード可否スケジュール情報を参照して、指定した時間がモード起動可能かを返す。
	public bool isModeEnableBySchedule(DateTime now, out TimeSpan rest)
	{
		//年月日が分からないので、 1年1月1日0時0分にセットする。
		var c = new DateTime();
		c = c.AddHours(now.Hour);
		c = c.AddMinutes(now.Minute);

		foreach (var p in modeEnablePeriodList)
		{
			// The start is included and the end excluded; rest is the time left in the first
			// matching period, and it is zero when none matches.
			if (p.startTime <= c && c < p.endTime)
			{
				rest = p.endTime - c;
				return true;
			}
		}
		rest = new TimeSpan();
		return false;
	}

	public bool isModeEnableBySchedule(DateTime now)
	{
		TimeSpan rest = new TimeSpan();
		return isModeEnableBySchedule(now, out rest);
	}

	//QRイベント期間でかつ指定された時間が指定期間中かどうか
	public bool isModeEnableByQrEvent(DateTime now)
	{
		if (currentQrEventPeriod == null)
		{
			return false;
		}

		// Unlike daily periods, both ends are included, and the full date and time are compared.
		return (currentQrEventPeriod.startTime <= now && now <= currentQrEventPeriod.endTime);
	}
		
	public void setServerData(ProtocolMultiModeSchedule server)
	{
		//この一連のデータは一回消してからセットする。
		modeEnablePeriodList = new List<Period>();
		currentQrEventPeriod = null;

		if (server == null)
		{
			return;
		}

		//Schedule情報の変換----
		for (int i = 0; i < server.ostm.Count; i++)
		{
			// Negative start values are skipped. cstm is read at the same index, so it must be at
			// least as long as ostm.
			if (server.ostm[i] < 0)
			{
				continue;
			}

			Period p = new Period();

			p.startTime = new DateTime();
			p.startTime = p.startTime.AddHours(server.ostm[i] / 60);
			p.startTime = p.startTime.AddMinutes(server.ostm[i] % 60);

			p.endTime = new DateTime();
			p.endTime = p.endTime.AddHours(server.cstm[i] / 60);
			p.endTime = p.endTime.AddMinutes(server.cstm[i] % 60);

			modeEnablePeriodList.Add(p);
		}

		//QRイベント情報の変換----
		if (server.qrSt > 0)
		{
			currentQrEventPeriod = new Period();

			currentQrEventPeriod.startTime = new DateTime(ProjectUtil.ConvertTimeToTicks(server.qrSt));
			currentQrEventPeriod.endTime = new DateTime(ProjectUtil.ConvertTimeToTicks(server.qrEt));
			currentQrEventPeriod.id = server.qreventId;
		}
	}
}
