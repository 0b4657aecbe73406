/// <summary>
/// One mission as the player sees it, merged from server progress and master data; isClear is true
/// once clearNum reaches needNum.
/// </summary>
public class MissionOneData {

	public int			missionId;
	public string		missionTitle;
	public int			clearNum;
	public int			needNum;
	public int			itemId;
	public int			num;
	public long			endTime;
	public bool			isNew;
	public int			sortIndex;
	public Category		category;


	public bool isClear() {
		return clearNum >= needNum;
	}

	public enum Category {
		INVALID = 0,
		DEFAULT = 1,
		DAILY,
		LIMITED,
		WEEKLY,
	}
}
