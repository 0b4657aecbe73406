/*
 * Static helpers over two loaded data sets: LoadUserLevel copies rows of the UserLevelData asset
 * into DataManager's level table keyed by level, and LoadModeOpenData fills two static lookups
 * from the ModeOpenData asset. The per-level getters read the row for inLv + 1, or for inLv in the
 * stamina case, and return 0 when it is missing; the mode getters return null for unknown keys.
 * The loads must run before the getters, or those see empty tables.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ユーザー用共通関数
/// </summary>
public class UserUtil
{
	/// <summary>
	/// Static caches keyed by mode type and by chapter ID; the clear and load methods replace them
	/// with new dictionaries.
	/// </summary>
	private static Dictionary<CmnWindowModeOpen.TYPE, CmnWindowModeOpenData.ModeOpen> sModeOpenData = new Dictionary<CmnWindowModeOpen.TYPE, CmnWindowModeOpenData.ModeOpen>();
	private static Dictionary<int, CmnWindowModeOpenDungeonData.ModeOpenDungeon> sModeOpenDungeonData = new Dictionary<int, CmnWindowModeOpenDungeonData.ModeOpenDungeon>();

	// ユーザティテーブルの初期化
	public static void ClearUserLevel()
	{
		DataManager.ClearUserLevelTable();
	}

	// ユーザレベルを読み込む
	public static void LoadUserLevel()
	{
			// データの抽出
			GameObject obj = (GameObject)AssetUtil.GetAssetBundle("UserLevelData");
			// A missing asset or component leaves the existing table untouched.
			UserLevelData data = obj == null ? null : obj.GetComponent<UserLevelData>();
			
			if( data != null )
			{
				// Cleared only once data is found; each row is copied field by field so the table
				// holds its own objects, not the asset's.
				DataManager.GetUserLevelTable().Clear();
				foreach( UserLevelData.UserLevel level in data.levelTable )
				{
					UserLevelData.UserLevel tmp = new UserLevelData.UserLevel();
					tmp.exp		= level.exp;
					tmp.level	= level.level;
					tmp.staminaMax	= level.staminaMax;
					
					tmp.guildExp = level.guildExp;
					tmp.pvpMediumAbilityExp = level.pvpMediumAbilityExp;
					tmp.actionExp = level.actionExp;
					tmp.autoAttackExp = level.autoAttackExp;
					tmp.soulArtsExp = level.soulArtsExp;
					tmp.tacticalFormExp = level.tacticalFormExp;
					
					DataManager.GetUserLevelTable().Add(level.level, tmp);
				}
			}
	}

	// データ置き場クリア
	public static void ClearModeOpenData()
	{
		sModeOpenData = new Dictionary<CmnWindowModeOpen.TYPE, CmnWindowModeOpenData.ModeOpen>();
		sModeOpenDungeonData = new Dictionary<int, CmnWindowModeOpenDungeonData.ModeOpenDungeon>();
	}
	
	// モード解放データを読み込む
	public static void LoadModeOpenData()
	{
		// データの抽出
		GameObject obj = (GameObject)AssetUtil.GetAssetBundle("ModeOpenData");

		// Recreated even when the asset is missing, so a failed load leaves both lookups empty.
		sModeOpenData = new Dictionary<CmnWindowModeOpen.TYPE, CmnWindowModeOpenData.ModeOpen>();
		CmnWindowModeOpenData data = obj == null ? null : obj.GetComponent<CmnWindowModeOpenData>();
		if( data != null )
		{
			foreach( CmnWindowModeOpenData.ModeOpen md in data.modeOpen )
			{
				// Dictionary.Add throws ArgumentException if two entries share a type; each entry
				// is copied through its copy constructor.
				sModeOpenData.Add( md.type, new CmnWindowModeOpenData.ModeOpen(md) );
			}
		}

		sModeOpenDungeonData = new Dictionary<int, CmnWindowModeOpenDungeonData.ModeOpenDungeon>();
		CmnWindowModeOpenDungeonData dungeonData = obj == null ? null : obj.GetComponent<CmnWindowModeOpenDungeonData>();
		if( dungeonData != null )
		{
			foreach( CmnWindowModeOpenDungeonData.ModeOpenDungeon md in dungeonData.modeOpenDungeon )
			{
				// Keyed by ChapterId; a repeated chapter throws the same way.
				sModeOpenDungeonData.Add( md.ChapterId, new CmnWindowModeOpenDungeonData.ModeOpenDungeon(md) );
			}
		}
	}

	// クエスト解放レベルの取得
	public static CmnWindowModeOpenData.ModeOpen GetModeOpenData(CmnWindowModeOpen.TYPE type)
	{
		CmnWindowModeOpenData.ModeOpen ret;
		// Returns null for an unknown type, or before LoadModeOpenData has run.
		if( !sModeOpenData.TryGetValue( type, out ret ) ) {
			ret = null;
		}

		return ret;
	}

	// 遺跡解放データの取得
	public static CmnWindowModeOpenDungeonData.ModeOpenDungeon GetModeOpenDungeonData(int inId)
	{
		CmnWindowModeOpenDungeonData.ModeOpenDungeon ret;
		if( !sModeOpenDungeonData.TryGetValue( inId, out ret ) ) {
			ret = null;
		}

		return ret;
	}

	/*
	 * ユーザーの最高ランクを返す
	 */
	public static int GetMaxUserRank()
	{
		// Counts rows, which equals the highest level only if levels run 1 to N without gaps.
		return DataManager.GetUserLevelTable().Count;
	}

	/*
	 * 次のランクで必要な経験値を返す
	 */
	public static int GetNextUserRankExp( int inLv )
	{
		int ret = 0;
		// Requirement for the next level: inLv 5 reads row 6's exp; at the top level no such row
		// exists and 0 is returned.
		if( DataManager.GetUserLevelTable().ContainsKey( inLv + 1 ) ) {
			UserLevelData.UserLevel data = DataManager.GetUserLevelTable()[inLv + 1];
			ret = data.exp;
		}
		return ret;
	}

	/*
		 * ギルドの最高ランクを返す
		 */
	public static int GetMaxGuildLevel()
	{
		// Uses the row count of the same user level table as GetMaxUserRank.
		return DataManager.GetUserLevelTable().Count;
	}
	
	/*
	 * 次のランクで必要な経験値を返す
	 */
	public static int GetNextGuildLevelExp( int inLv )
	{
		int ret = 0;
		if( DataManager.GetUserLevelTable().ContainsKey( inLv + 1 ) ) {
			UserLevelData.UserLevel data = DataManager.GetUserLevelTable()[inLv + 1];
			ret = data.guildExp;
		}
		return ret;
	}

	/// <summary>
	/// Same next-row lookup as GetNextUserRankExp, reading pvpMediumAbilityExp.
	/// </summary>
	public static int GetNextPvpMediumAbilityLevelExp( int inLv )
	{
		int ret = 0;
		if( DataManager.GetUserLevelTable().ContainsKey( inLv + 1 ) ) {
			UserLevelData.UserLevel data = DataManager.GetUserLevelTable()[inLv + 1];
			ret = data.pvpMediumAbilityExp;
		}
		return ret;
	}
	
	public static int GetNextActionLevelExp( int inLv )
	{
		int ret = 0;
		if( DataManager.GetUserLevelTable().ContainsKey( inLv + 1 ) ) {
			UserLevelData.UserLevel data = DataManager.GetUserLevelTable()[inLv + 1];
			ret = data.actionExp;
		}
		return ret;
	}
	
	public static int GetNextAutoAttackLevelExp( int inLv )
	{
		int ret = 0;
		if( DataManager.GetUserLevelTable().ContainsKey( inLv + 1 ) ) {
			UserLevelData.UserLevel data = DataManager.GetUserLevelTable()[inLv + 1];
			ret = data.autoAttackExp;
		}
		return ret;
	}

	public static int GetNextSoulArtsLevelExp(int inLv)
	{
		int ret = 0;
		if( DataManager.GetUserLevelTable().ContainsKey( inLv + 1 ) ) {
			UserLevelData.UserLevel data = DataManager.GetUserLevelTable()[inLv + 1];
			ret = data.soulArtsExp;
		}
		return ret;
	}

	/*
	 * スタミナ上限を返します
	 */
	public static int GetStaminaMax( int inLv )
	{
		int ret = 0;
		// Reads the row for inLv itself, not inLv + 1; an unknown level gives 0, which
		// updateStamina then uses as the normal stamina max.
		if( DataManager.GetUserLevelTable().ContainsKey( inLv ) ) {
			UserLevelData.UserLevel data = DataManager.GetUserLevelTable()[inLv];
			ret = data.staminaMax;
		}
		return ret;
	}

	/*
	 * タクティカルフォームの最高レベルを返す
	 */
	public static int GetMaxTacticalFormLevel()
	{
		// Comes from AppConfig, not from the level table.
		AppConfig appConfig = DataManager.GetAppConfig();
		return appConfig.maxTacticalFormLevel;
	}

	/*
	 * 次のランクで必要な経験値を返す
	 */
	public static int GetNextTacticalFormLevelExp( int inLv )
	{
		int ret = 0;
		// Same next-row lookup, reading tacticalFormExp.
		if( DataManager.GetUserLevelTable().ContainsKey( inLv + 1 ) ) {
			UserLevelData.UserLevel data = DataManager.GetUserLevelTable()[inLv + 1];
			ret = data.tacticalFormExp;
		}
		return ret;
	}
}
