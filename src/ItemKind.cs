//アイテムの種類
public enum ItemKind
{
	/// <summary>
	/// The values leave gaps, for example 2 to 9 and 35 to 39, so a value in a gap does not match
	/// any member.
	/// </summary>
	INVALID				= 0,	//無効
	CHARA				= 1,	//キャラクター
	PROMOTE				= 10,	//昇格素材
	USER_PARAM			= 11,	//各種パラメータ（STAMINA等）
	GACHA_TICKET		= 12,	//ガチャチケ
	SUTAMINA			= 13,	//スタミナ回復
	CONTINUE			= 14,	//コンティニュー
	QUEST_KEY			= 15,	//クエスト開放キー
	HERO_EXP			= 16,	//ヒーローEXP
	HERO_LIMIT_OVER		= 17,	//限界突破アイテム
	MIKO_PRESENT		= 18,	//巫女プレゼント
	CITY_MATERIAL		= 19,	//街づくり材料
	EVENT				= 20,	//イベントデータ
	CHAT				= 21,	//チャットテンプレート
	USER_STATUS			= 22,	//プレイヤー性格データ
	FACILITY			= 23,	//デモ版施設データ
	NICKNAME			= 24,	//増減呼び名データ
	PRESET				= 25,	//無償所持データ
	ACS_COMMON			= 26,	//アクセサリ（共通情報
	ACS_MATERIAL		= 27,	//アクセサリ（昇格素材）
	ACCESSORY			= 28,	//アクセサリ
	ACS_RECIPE			= 29,	//アクセサリ（レシピ）
	USER_PARAM_LIMIT	= 30,	//各種パラメータMAX値
	PVP_ABILITY			= 31,	//PVPの能力
	PROMOTE_EXTRA		= 32,	//昇格素材&昇格特別素材
	SKILL_LEVEL			= 33,	//スキルレベル
	TMP_INVALID			= 34,	//仮で置いておくもの
	PVP_LOTTERY_CARD	= 40,	//PVPくじ
	/// <summary>
	/// MAX = 99 holds every other kind and is not an upper bound on valid ids.
	/// </summary>
	MAX					= 99,	//それ以外
}
