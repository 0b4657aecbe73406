/*
 * Defines integer IDs for fixed items and provides per-item helper lookups. ItemId2UnitString
 * looks for a unit name in the item table that DataManager holds. If that table has no entry for
 * the item, it falls back to a default chosen from the item's kind. SetItemUserParam fills a
 * caller-supplied dictionary with hard-coded ItemCommonData entries for a subset of these IDs.
 * IsHeroStone groups the three stone IDs under one check.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemDef
{
	// マニュアル：アイテム概要

	// 1.2 消費アイテム
	//// 20001番台 汎用消費アイテム
	// 20101 召喚チケット //// サーバー側で改名
	// 20102 SR確定召喚チケット
	// 20103 SSR確定召喚チケット
	// 20104 福袋チケット★2確定+α
	// 20105 福袋チケット★2確定+α
	// 20111 ステップアップ召喚チケット
	// 20112 ステップアップ召喚チケット(確定SR
	// 20113 ステップアップ召喚チケット(確定SSR
	// 20114 ピックアップ召喚チケット
	// 20116 周年ガチャチケット
	// 20117 ガチャチケット予備①
	// 20118 ガチャチケット予備②
	// 20119 ガチャチケット予備③
	// 20120 ガチャチケット予備④
	//// 20281 分断ライフ回復

	//// 20201番台　限定アイテム
	// 20301 三位一体の限定金属片
	// 20302 三位一体の聖眼金属片

	//// 20501番台　ホロスコープ限定アイテム

	// 1.7 アクセサリー強化素材
	// 80100 森羅万象の記憶
	// 80101 アップスター
	// 80103 クラフトソウル回復
	// 80102 エクスパンション

	// 100001 一味確率が上がる本

	//// 7.8 投薬中アイテムオブジェクト
	//// 22009 魂呑みの壺　大
	//// 22010 魂呑みの壺　小
	//// 22011 特効薬
	//// 22012 治療薬

	//// 2017 09.06 ギルドコイン
	//// 2017 11.28 ギルド施設用アイテム

	//// 22008 インスタントチャージャー
	//// 22013 パラレルファイター
	//// 22014 ギルドファイター

	public const int ITEM_ID_GOOLD = 20001;
	/// <summary>
	/// The 200xx IDs run 20001–20010 here, and the block further down continues the range from
	/// 20011 to 20016. Every ID constant in this class has a distinct value. SetItemUserParam
	/// depends on that because it uses these values as dictionary keys with Add.
	/// </summary>
	public const int ITEM_ID_HERO_STONE_UNION = 20002;
	public const int ITEM_ID_FRIEND_POINT = 20003;
	public const int ITEM_ID_MEDAL = 20004;
	public const int ITEM_ID_HERO_STONE_CHARGE = 20005;
	public const int ITEM_ID_HERO_STONE_FREE = 20006;
	public const int ITEM_ID_EVENT_COIN = 20007;
	public const int ITEM_ID_BATTLE_LICENSE = 20008;
	public const int ITEM_ID_PROVE_COIN = 20009;
	public const int ITEM_ID_PROVE_GACHA_POINT = 20010;
	/// <summary>
	/// The material suffixes 000–002 are one lower than the last digit of their IDs: 21001 is
	/// MATERIAL000 and 21003 is MATERIAL002.
	/// </summary>
	public const int ITEM_ID_CITY_MATERIAL000 = 21001;
	public const int ITEM_ID_CITY_MATERIAL001 = 21002;
	public const int ITEM_ID_CITY_MATERIAL002 = 21003;

	/// <summary>
	/// Event and invasion items occupy 22001–22008. The same 220xx range continues below with
	/// 22009–22012, 22013–22014 and 22015.
	/// </summary>
	public const int ITEM_ID_EVENT_BOOST = 22001;
	public const int ITEM_ID_INVASION_BULLET_001 = 22002;
	public const int ITEM_ID_INVASION_BULLET_002 = 22003;
	public const int ITEM_ID_INVASION_BULLET_003 = 22004;
	public const int ITEM_ID_INVASION_BELL = 22005;
	public const int ITEM_ID_INVASION_CANNON = 22006;
	public const int ITEM_ID_INVASION_TICKET = 22007;
	public const int ITEM_ID_EVENT_BOOST_ONCE = 22008;

	/// <summary>
	/// Ticket IDs leave gaps: nothing here uses 20106–20110 or 20115. The ITEM_ID_MEDIUM_TICKET
	/// constants below fill 20111–20114.
	/// </summary>
	public const int ITEM_ID_HERO_TICKET = 20101;
	public const int ITEM_ID_HERO_SR_TICKET = 20102;
	public const int ITEM_ID_HERO_SSR_TICKET = 20103;
	public const int ITEM_ID_HERO_CAMPAIGN_TICKET01 = 20104;
	public const int ITEM_ID_HERO_CAMPAIGN_TICKET02 = 20105;
	public const int ITEM_ID_HERO_ANNIVERSARY_TICKET = 20116;
	public const int ITEM_ID_HERO_TICKET_RESERVE01 = 20117;
	public const int ITEM_ID_HERO_TICKET_RESERVE02 = 20118;
	public const int ITEM_ID_HERO_TICKET_RESERVE03 = 20119;
	public const int ITEM_ID_HERO_TICKET_RESERVE04 = 20120;

	public const int ITEM_ID_KEY_ATR = 20301;
	public const int ITEM_ID_KEY_GLOW = 20302;

	/// <summary>
	/// These are declared out of numeric order, with 80103 listed before 80102. Read the value
	/// rather than the position when matching IDs.
	/// </summary>
	public const int ITEM_ID_ACS_MEMORY_SUPER = 80100;
	public const int ITEM_ID_ACS_UP_STAR = 80101;
	public const int ITEM_ID_ACS_RECOVERY = 80103;
	public const int ITEM_ID_ACS_EXPANSION = 80102;

	public const int ITEM_ID_HERO_THEORY = 100001;

	public const int ITEM_ID_SEPARATE_SOUL_BIG = 22009;
	public const int ITEM_ID_SEPARATE_SOUL_SMALL = 22010;
	public const int ITEM_ID_SEPARATE_GRACE = 22011;
	public const int ITEM_ID_SEPARATE_DRINK = 22012;

	/// <summary>
	/// The values interleave with the 200xx currency IDs above. ITEM_ID_AWAKE_PIECE (20013) is
	/// declared after ITEM_ID_EVENT_RAID_COIN (20014).
	/// </summary>
	public const int ITEM_ID_GUILD_COIN = 20011; // ギルドコイン
	public const int ITEM_ID_GUILD_FACILITY_GROW = 20012; // ギルド成長アイテム
	public const int ITEM_ID_EVENT_RAID_COIN = 20014; // エンペラー決戦アイテム
	public const int ITEM_ID_AWAKE_PIECE = 20013; // 完全覚醒アイテム
	public const int ITEM_ID_RECOVER_STAMINA_BY_PRERAID = 22013; // パラレルファイター
	public const int ITEM_ID_RECOVER_STAMINA_BY_GUILDRAID = 22014; // ギルドファイター
	public const int ITEM_ID_SOUL_COIN = 20015; // ソウルコイン

	public const int ITEM_ID_MEDIUM_TICKET_NORMAL = 20111; // ステップアップガチャチケット
	public const int ITEM_ID_MEDIUM_TICKET_SR = 20112; // ステップアップガチャチケット
	public const int ITEM_ID_MEDIUM_TICKET_SSR = 20113; // ステップアップガチャチケット
	public const int ITEM_ID_MEDIUM_TICKET_PICKUP = 20114; // ピックアプガチャチケット

	/// <summary>
	/// These are six-digit IDs, like ITEM_ID_HERO_THEORY (100001), so icon names built with a
	/// five-digit pad keep all six digits.
	/// </summary>
	public const int ITEM_ID_ORIGINAL_TEXT_ACTION = 125001; // 文字起こしアイテム:リアルタイム
	public const int ITEM_ID_ORIGINAL_TEXT_AUTO   = 125002; // 文字起こしアイテム:オート
	public const int ITEM_ID_ORIGINAL_TEXT_SOULARTS = 125003; // 文字起こしアイテム:ソウルアーツ
	public const int ITEM_ID_CHALLENGE_SOUL_GRACE = 20016; // ふしぎなくすり
	public const int ITEM_ID_CHALLENGE_RELICS_KEY = 22015; // レリクスダンジョン鍵
	/// <summary>
	/// This ID sits in the 202xx range, not the 220xx block where
	/// ITEM_ID_RECOVER_STAMINA_BY_PRERAID and ITEM_ID_RECOVER_STAMINA_BY_GUILDRAID (22013, 22014)
	/// are.
	/// </summary>
	public const int ITEM_ID_RECOVER_STAMINA_BY_DUNGEON = 20281; // 分断ライフ回復

	/// <summary>
	/// アイテムIDからアイテムの単位名を取得
	/// </summary>
	/// <returns>The to unit string.</returns>
	/// <param name="itemId">Item integer.</param>
	public static string ItemId2UnitString( int itemId )
	{
		// The table entry wins over the kind-based default. The condition short-circuits on a null
		// table, so a null itemUserParamTable skips straight to the fallback instead of throwing.
		// DataManager.GetItemTable() is called once per access, three times on this path.
		if( DataManager.GetItemTable().itemUserParamTable != null && DataManager.GetItemTable().itemUserParamTable.ContainsKey( itemId ) )
		{
			return DataManager.GetItemTable().itemUserParamTable[ itemId ].unitName;
		}

		// Fallback for IDs without a table entry: GACHA_TICKET items get "枚" and any other kind
		// gets "個". For example, 20101, if ItemUtil classifies it as a gacha ticket and the table
		// lacks it, yields "枚".
		ItemKind kind = ItemUtil.GetItemKind( itemId );
		if( kind == ItemKind.GACHA_TICKET ) return "枚";
		return "個";
	}
	
	/// <summary>
	/// Sets the item user parameter.
	/// </summary>
	/// <param name="itemUserParamTable">Item user param table.</param>
	public static void SetItemUserParam( ref Dictionary<int, ItemCommonData> itemUserParamTable )
	{
		// Each entry is added with Dictionary.Add. Calling this twice on the same dictionary, or
		// on one that already holds any of these IDs, throws on the duplicate key. The dictionary
		// must be non-null. The ref modifier is not needed to add entries, since only the
		// dictionary's contents change. IDs not listed here, such as the tickets and guild items,
		// get no entry from this method.
		itemUserParamTable.Add(ITEM_ID_GOOLD, ItemCommonData.CreateDirect(ITEM_ID_GOOLD, "ゴールド", "マールコットや英霊成長で必要な通貨です", 1, 0, "G", 99, 999999999));
		itemUserParamTable.Add(ITEM_ID_HERO_STONE_UNION, ItemCommonData.CreateDirect(ITEM_ID_HERO_STONE_UNION, "英霊石", "レリクスの力が込められた不思議な石です", 1, 0,  "個",  3, 2100000000));
		itemUserParamTable.Add(ITEM_ID_FRIEND_POINT, ItemCommonData.CreateDirect(ITEM_ID_FRIEND_POINT, "フレンドポイント", "フレンド召喚で使用できます", 1, 0, "P", 99, 999999999));
		itemUserParamTable.Add(ITEM_ID_MEDAL, ItemCommonData.CreateDirect(ITEM_ID_MEDAL, "英霊記章", "必要数を集め英霊に使うことで限界突破をすることができます", 1, 0, "枚", 99, 999999));
		itemUserParamTable.Add(ITEM_ID_HERO_STONE_CHARGE, ItemCommonData.CreateDirect(ITEM_ID_HERO_STONE_CHARGE, "英霊石(有償)", "レリクスの力が込められた不思議な石です", 0, 0, "個",  3, 2100000000));
		itemUserParamTable.Add(ITEM_ID_HERO_STONE_FREE, ItemCommonData.CreateDirect(ITEM_ID_HERO_STONE_FREE, "英霊石", "レリクスの力が込められた不思議な石です", 0, 0, "個",  3, 2100000000));
		itemUserParamTable.Add(ITEM_ID_EVENT_COIN, ItemCommonData.CreateDirect(ITEM_ID_EVENT_COIN, "ガチャコイン", "イベント召喚ができるコインです", 0, 0, "枚", 99, 999999));
		itemUserParamTable.Add(ITEM_ID_CITY_MATERIAL000, ItemCommonData.CreateDirect(ITEM_ID_CITY_MATERIAL000, "木材", "施設建設に必要な資材です", 1, 20, "個", 99, 99999));
		itemUserParamTable.Add(ITEM_ID_CITY_MATERIAL001, ItemCommonData.CreateDirect(ITEM_ID_CITY_MATERIAL001, "石材", "施設建設に必要な資材です", 1, 30, "個", 99, 99999));
		itemUserParamTable.Add(ITEM_ID_CITY_MATERIAL002, ItemCommonData.CreateDirect(ITEM_ID_CITY_MATERIAL002, "稀鉱石", "施設建設に必要な資材です", 1, 50, "個", 99, 99999));
		itemUserParamTable.Add(ITEM_ID_EVENT_BOOST, ItemCommonData.CreateDirect(ITEM_ID_EVENT_BOOST, "イベントブースター", "イベントで獲得するポイントを増加させることができます", 1, 0, "個", 99, 9999));
		itemUserParamTable.Add(ITEM_ID_INVASION_BULLET_001, ItemCommonData.CreateDirect(ITEM_ID_INVASION_BULLET_001, "赤い弾", "大砲の弾。イベントでモンスターに攻撃することができます", 1, 0, "個", 99, 9999));
		itemUserParamTable.Add(ITEM_ID_INVASION_BULLET_002, ItemCommonData.CreateDirect(ITEM_ID_INVASION_BULLET_002, "青い弾", "大砲の弾。イベントでモンスターに攻撃することができます", 1, 0, "個", 99, 9999));
		itemUserParamTable.Add(ITEM_ID_INVASION_BULLET_003, ItemCommonData.CreateDirect(ITEM_ID_INVASION_BULLET_003, "緑の弾", "大砲の弾。イベントでモンスターに攻撃することができます", 1, 0, "個", 99, 9999));
		itemUserParamTable.Add(ITEM_ID_INVASION_BELL, ItemCommonData.CreateDirect(ITEM_ID_INVASION_BELL, "ふしぎなすず", "イベントで★3モンスターを呼び寄せることができます", 1, 0, "個", 99, 999));
		itemUserParamTable.Add(ITEM_ID_INVASION_CANNON, ItemCommonData.CreateDirect(ITEM_ID_INVASION_CANNON, "強化砲撃権", "イベントで強化砲撃を使用できます", 1, 0, "個", 99, 999));
		itemUserParamTable.Add(ITEM_ID_INVASION_TICKET, ItemCommonData.CreateDirect(ITEM_ID_INVASION_TICKET, "イベントチケット", "交換所で使用することができます", 1, 0, "枚", 99, 999999));
		itemUserParamTable.Add(ITEM_ID_EVENT_BOOST_ONCE, ItemCommonData.CreateDirect(ITEM_ID_EVENT_BOOST_ONCE, "インスタントチャージャー", "イベントで獲得するポイントを増加させることができます", 1, 0, "個", 99, 9999));
		itemUserParamTable.Add(ITEM_ID_BATTLE_LICENSE, ItemCommonData.CreateDirect(ITEM_ID_BATTLE_LICENSE, "共闘の証", "共闘の証ショップでアイテムと交換できます", 1, 0, "枚", 99, 999999));
		itemUserParamTable.Add(ITEM_ID_PROVE_COIN, ItemCommonData.CreateDirect(ITEM_ID_PROVE_COIN, "レリクスコイン", "レリクスコインショップでアイテムと交換できます", 1, 0, "枚", 99, 999999));
		itemUserParamTable.Add(ITEM_ID_PROVE_GACHA_POINT, ItemCommonData.CreateDirect(ITEM_ID_PROVE_GACHA_POINT, "レリクスチャレンジポイント", "レリクスチャレンジで使用します", 1, 0, "P", 99, 3));
		itemUserParamTable.Add(ITEM_ID_ACS_MEMORY_SUPER, ItemCommonData.CreateDirect(ITEM_ID_ACS_MEMORY_SUPER, "森羅万象の記憶", "クラフトソウルを最大まで上昇させることができます", 1, 0, "個", 3, 9999));
		itemUserParamTable.Add(ITEM_ID_ACS_UP_STAR, ItemCommonData.CreateDirect(ITEM_ID_ACS_UP_STAR, "アップスター", "アクセサリを強化することができます", 1, 0, "個", 3, 9999));

	}

	/// <summary>
	/// True only for 20002, 20005 and 20006. For example, ITEM_ID_FRIEND_POINT (20003) returns
	/// false.
	/// </summary>
	public static bool IsHeroStone( int itemId )
	{ 
		return itemId == ITEM_ID_HERO_STONE_CHARGE || itemId == ITEM_ID_HERO_STONE_FREE  || itemId == ITEM_ID_HERO_STONE_UNION; 
	}
}
