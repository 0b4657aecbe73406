/*
 * Holds one event's master data, with separate sections for invasion, separate, raid and challenge
 * events and a lookup for raid enemies.
 */
using System.Collections.Generic;

/// <summary>
/// イベントのマスタデータ保持
/// </summary>
public class ProtocolMstEvent
{
	public int eventId;
	public long startTime;
	public long endTime;
	public int shopId;
	public int twitterEnable;
	public ProtocolMstEventInvasionBase invBase;
	public List<ProtocolMstEventInvasionEnemy> invEnemyList;
	public ProtocolMstEventSeparateBase sepBase;
	public List<ProtocolMstEventSeparateEffect> sepEffect;
	public List<EventSeparateManager.PlaceData> sepPlace;
	public ProtocolMstEventRaidBase raidBase;
	public List<ProtocolMstEventRaidEnemy> raidEnemyList;
	public ProtocolMstEventChallengeBase challengeBase;
	public List<ProtocolMstEventChallengeBonusChara> challengeBonusCharaList;
	public List<ProtocolMstEventChallengeQuest> challengeQuestList;
	/// <summary>
	/// These start as empty strings instead of null.
	/// </summary>
	public string eventName = string.Empty;
	public string twitterPath = string.Empty;

	/// <summary>
	/// レイドの敵データを取得
	/// </summary>
	public ProtocolMstEventRaidEnemy getRaidEnemy( bool isPre, int level )
	{
		// A null raid enemy list gives null.
		if( raidEnemyList != null )
		{
			// isPre true matches enemyType 1 and false matches 2; Find returns the first entry
			// with that type and level, or null if none matches. For example, isPre false with
			// level 3 gives the first type-2, level-3 enemy.
			return raidEnemyList.Find( item => item.enemyType == ( isPre ? 1 : 2 ) && item.enemyLevel == level );
		}
		return null;
	}
}
