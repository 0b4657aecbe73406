/// <summary>
/// Plain holder for a user's event progress, tutorial and guild flags, boost end time and outbreak
/// values, all starting at zero or false.
/// </summary>
public class UserSugorokuData
{
	public int eventId		= 0;
	public int eventPoint	= 0;
	public long boostFinishTime	= 0L;
	public bool finishTutorial	= false;
	public bool isJoinGuild	= false;
	public int outbreakSpendStamina	= 0;
	public int outbreakQuestId	= 0;

	public UserSugorokuData ()
	{
	}
}
