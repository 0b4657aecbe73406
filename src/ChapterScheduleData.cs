/*
 * Turns a chapter's opening hours into a display entry with a label path and a name. Start and end
 * carry only a time of day on the default date. WEEK chapters span 0:00 to 23:59, guerrilla
 * chapters use the one window picked by index, and other types keep both times at midnight.
 */
using System;
using UnityEngine;

public class ChapterScheduleData
{
	public string labelFilePath;
	public string name;
	public DateTime startTime = new DateTime();
	public DateTime endTime = new DateTime();

	public ChapterScheduleData(ChapterData chapter, int guerrillaIndex)
	{
		if (chapter.chapterType == BsConstans.CHAPTER_TYPE.WEEK)
		{
			startTime = startTime.AddHours(0);
			startTime = startTime.AddMinutes(0);

			endTime = endTime.AddHours(23);
			endTime = endTime.AddMinutes(59);
		}
		else if (chapter.chapterType == BsConstans.CHAPTER_TYPE.GUERRILLA)
		{
			// guerrillaIndex must be valid in both hour lists; 570 gives 9:30.
			startTime = startTime.AddHours(chapter.openStartHHmm[guerrillaIndex] / 60);
			startTime = startTime.AddMinutes(chapter.openStartHHmm[guerrillaIndex] % 60);

			endTime = endTime.AddHours(chapter.openEndHHmm[guerrillaIndex] / 60);
			endTime = endTime.AddMinutes(chapter.openEndHHmm[guerrillaIndex] % 60);
		}
		labelFilePath = chapter.scheduleLabelPath;
		name = chapter.chapterName;
	}
}
