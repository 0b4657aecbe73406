/// <summary>
/// Values run from NONE at 0 to DORBETOR_ID_UNREGIST at 8; MAX is 9.
/// </summary>
public enum DEBUG_REQ_TYPE {
	NONE = 0,
	USER_DATA_INIT,
	ADD_HERO_STONE,
	ADD_GOLD,
	ADD_ALL_HERO,
	ADD_ALL_ITEM,
	CLEAR_ALL_QUEST,
	ADD_FRIEND_POINT,
	DORBETOR_ID_UNREGIST,
	MAX
}
