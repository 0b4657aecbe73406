/// <summary>
/// Groups eleven nested enums: jump states and scenes, phases, volume types, quest attributes,
/// categories, disable types, states and types, and chapter and special quest types. No member sets
/// a value, so each takes its zero-based position; for example, JUMP_STATE.FOR_PVP is 18 and
/// BS_PHASE.END is 13. Inserting a member shifts every later value and changes any stored or
/// compared number.
/// </summary>
public static class BsConstans
{
	public enum JUMP_STATE
	{
		NORMAL,
		FOR_ITEM,
		FROM_RESULT,
		FOR_CHAR,
		FROM_GACHA,
		FOR_EVENT,
		FOR_EVENT_FROM_WEB,
		FOR_NEW_QUEST,
		FROM_MATCHING,
		FROM_DECK,
		FOR_PROVE,
		FOR_GUILD_MULTI,
		FOR_GUILD_TOWER,
		FROM_CANIPOD,
		FOR_MULTI,
		FOR_DUNGEON,
		FOR_SUB,
		FOR_GUILD_RAID,
		FOR_PVP
	}

	public enum BS_PHASE
	{
		START,
		MODE_SELECT,
		MASTER_SELECT,
		CHAR_SELECT,
		EVENT_PAGE,
		CHAPTER_LIST,
		QUEST_LIST,
		FRIEND_LIST,
		DECK_SELECT,
		GUILD_TOWER,
		GUILD_RAID,
		PVP_TOP,
		PVP_FRIEND,
		END
	}

	public enum VOLUME_TYPE
	{
		FIRST,
		SECOND
	}

	public enum JUMP_SCENE
	{
		NONE,
		HERO_SPIRIT_ITEM,
		HERO_SPIRIT_S_DECK,
		HERO_SPIRIT_M_DECK,
		EVENT_GACHA,
		SHOP,
		GUILD_RAID,
		PRE_RAID,
		MIKO_SELECTOR,
		GUILD_RANKING,
		MELMEL_SEARCH
	}

	public enum QUEST_ATTRIBUTE
	{
		NONE,
		SOL,
		TERA,
		LUNA,
		SOL_TERA,
		TERA_LUNA,
		LUNA_SOL,
		ALL
	}

	public enum QUEST_CATEGORY
	{
		STORY,
		CHAR,
		EVENT,
		SUB,
		MULTI,
		DUNGEON,
		PROVE,
		MIKO,
		TOWER,
		PVP
	}

	public enum QUEST_DISABLE_TYPE
	{
		NONE,
		ONCE,
		ONE_DAY
	}

	public enum QUEST_STATE
	{
		NEW,
		NONE_CLEAR,
		CLEAR,
		COMPLETE
	}

	public enum QUEST_TYPE
	{
		BATTLE,
		SCENARIO
	}

	public enum CHAPTER_TYPE
	{
		NONE,
		WEEK,
		GUERRILLA,
		HERO_BIOGRAPHIES,
		CANIPOD
	}

	public enum SPECIAL_QUEST_TYPE
	{
		NONE,
		GROUP_PARENT,
		LAST,
		ENDING,
		OUTBREAK,
		ENDING2
	}

}
