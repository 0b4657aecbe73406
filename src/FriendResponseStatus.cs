/// <summary>
/// NONE is 0, OK 1, and the seven ERROR_ codes run from 2 to 8.
/// </summary>
public enum FriendResponseStatus
{
	NONE = 0,
	OK,
	ERROR_NO_FRIEND_ID,
	ERROR_MAX_FRIEND_NUM_MINE,
	ERROR_ALREADY_OFFER,
	ERROR_NO_OFFER,
	ERROR_ALREADY_FRIEND,
	ERROR_NO_FRIEND,
	ERROR_MAX_FRIEND_NUM_TGT,
}
