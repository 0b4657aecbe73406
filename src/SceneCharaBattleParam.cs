/*
 * Settings carried into the character battle scene: quest, deck and friend data, mode flags for
 * multiplayer, guild, raid and PvP play, restart and boost options, and display, speed and
 * auth-skip preferences. deckIndexArray starts with three zeroed slots, and dispQuality defaults
 * to HIGH.
 */
using UnityEngine;

public class SceneCharaBattleParam : SceneParam
{
	public int questId;

	public int deckId;

	public FriendUserData friendData;

	public QuestData questData;

	public bool isMulti;

	public bool isSingleMulti;

	public bool isGuildMulti;

	public int playerClassIndex;

	public int[] deckIndexArray = new int[3];

	public bool autoBattle;

	public bool battleSpeedUp;

	public int nowSpeedType;

	public bool autoSoulArts;

	public SceneCharBattle.QUALITY dispQuality = SceneCharBattle.QUALITY.HIGH;

	public bool disableActionSkillCamera;

	public bool skipSoulArtsAuth;

	public bool skipSoulArtsAuthMulti;

	public bool enableActionRecover;

	public bool isRestartBattle;

	public bool isRestartWithContinue;

	public bool isUseBoost;

	public int hierarchyNum;

	public bool isRaid;

	public int raidEnemyId;

	public bool raidStaminaBig;

	public bool isPvp;

	public string pvpEnemyFriendId;
}
