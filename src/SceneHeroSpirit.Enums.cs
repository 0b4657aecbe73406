using UnityEngine;
using UnityEngine.UI;

public partial class SceneHeroSpirit : AbstractScene
{
	/// <summary>
	/// LIST画面フィルタ
	/// </summary>
	private enum FILTER
	{
		/// <summary>
		/// Members take implicit values by position, so inserting or reordering shifts every later
		/// value; the three ailment groups start at 21, 35 and 49.
		/// </summary>
		ten, chi, jin, job01, job02, job03, SSR, SR, R, UC, C,
		front, back, men, women, atk, magic, not, max, not2, max2,
		/// <summary>
		/// Each ailment group lists the same 14 ailments in the same order, so an ailment in the
		/// second or third group sits exactly 14 or 28 members after its first-group entry.
		/// </summary>
		poison, fire, stun, freeze, stone, dark, block, heart, curse, trap, silent, weakness, illusion, instant_death,
		poison2, fire2, stun2, freeze2, stone2, dark2, block2, heart2, curse2, trap2, silent2, weakness2, illusion2, instant_death2,
		poison3, fire3, stun3, freeze3, stone3, dark3, block3, heart3, curse3, trap3, silent3, weakness3, illusion3, instant_death3,
	};
	/// <summary>
	/// LIST画面フィルタ2
	/// </summary>
	private enum FILTER2
	{
		/// <summary>
		/// A separate enum, so its values start again at 0 and overlap FILTER's.
		/// </summary>
		ten2, chi2, jin2, jewel, necklace, ring, amulet, artifact, legacy,
	};
	private enum FILTER_PVP
	{
		/// <summary>
		/// The rarity entries come first, from 0 to 4.
		/// </summary>
		SSR,
		SR,
		R,
		UC,
		C,
		ruche,		// ルチェ指定
		midhia,		// ミルディア指定
		merumeru,	// メルメルメル指定
		ranasha,	// ラナシャ指定
		sakuya,		// 咲耶指定
		aina,		// アイナ
		sierunoeru,	// シエルノエル
		neve,		// ネーヴ
		rororia,	// ロロリア
		etc,		// それ以外
		beast_1,
		beast_2,
		beast_3,
		beast_4,
		beast_5,
		beast_6,
	}
	/// <summary>
	/// Distinct from SceneHeroSpiritParam.MODE; the names overlap but the values do not line up.
	/// </summary>
	private enum MODE
	{
		TOP,		// メインメニュー
		TOP2,		// メインメニュー ４つ選択時
		PARTY,		// 編成
		PARTYCHG,	// 編成変更
		MULTI,		// マルチ
		MULTICHG,	// マルチ編成変更
		MIKOCHG,	// 神子変更
		MIKO,		// 神子進化
		GROWTH,		// ケツイ覚醒
		ACCESSORY,	// アクセサリー
		LIST,		// 魂の欠片一覧表示
		GUILD,		// ギルド
		COLCHG,		// 収集メイン
		TOWER,		// タワースタート（クエストから）
		TOWERCHG,	// タワー編成
		RELICS,		// 遺跡編成スタート（クエストから）
		RELICSCHG,	// 遺跡編成チェンジ
		PVPPARTY,	// 神子編成
		PVPCHG,		// 神子一覧
		PVPMIKOCHG,	// 神子交換確認
		PVPLVUP,	// 神子能力強化
		PVPLVUPBASE,	// 神子能力強化（強化神子選択
		PVPLVUPMAT,		// 神子能力強化（素材神子選択
		PVPLVUPRSLT,	// 神子能力強化（決定
		PVPTAKE,	// 神子限界突破
		PVPTAKEBASE,	// 神子限界突破（強化神子選択
		PVPTAKEMAT,		// 神子限界突破（素材神子選択
		PVPTAKERSLT,	// 神子限界突破（決定
		PVPPWRUP,	// 神霊強化
		PVPPWRUPBASE,	// 神霊強化（強化神子選択
		PVPPWRUPMAT,	// 神霊強化（素材神子選択
		PVPPWRUPRSLT,	// 神霊強化（決定
		PVPSALE,	// 神子売却
		PVPSALESEL,	// 神子売却選択
	};
	/// <summary>
	/// おすすめ編成の属性 (mRecommend % mDeckSingleMax; 1 to 3 put that attribute first).
	/// </summary>
	private enum ATR
	{
		ALL,	// 全属性
		SOL,	// ソル
		TERA,	// テラ
		LUNA,	// ルナ
	};
	/// <summary>
	/// おすすめ編成の優先ステータス (mRecommend / mDeckSingleMax; 2 to 6 sort by that stat, any
	/// other value by total power). SOLAR is 1, so a recommendation is never 0.
	/// </summary>
	private enum STA
	{
		SOLAR = 1,	// 英霊力
		HP,		// HP
		ATK,	// 攻撃力
		MATK,	// 魔法力
		DEF,	// 防御力
		MDEF,	// 魔防力
	};
	private enum SORT_DIR
	{
		down,	// 降順(３→２→１
		up,		// 昇順(１→２→３
	};
	/// <summary>
	/// LIST画面ソート
	/// </summary>
	private enum SORT_PVP
	{
		rare,		// レアリティ
		artlv,		// 強化値
		mikonum,	// 保有数
	};
	/// <summary>
	/// LIST画面ソート
	/// </summary>
	private enum SORT_TYPE
	{
		atr,	// 属性
		rare,	// レアリティ
		lv,		// 強化値
		get,	// 獲得時間
		total,	// トータルパワー
		hp,		// HP
		atk,	// 攻撃力
		m_atk,	// 魔法力
		guard,	// 防御力
		m_guard,// 魔防力
		party,	// 編成で使用状態
		wakeup,	// 限界突破
		equipable,	// 装備可能
		accegrade,	// 装備可能アクセサリーランク
		actionskill,	// アクションスキル
		autoatack,	// オートアタック
		soularts,	// ソウルアーツ
	};

	/// <summary>
	/// Values are implicit, with NONE last at 7.
	/// </summary>
	private enum STEP
	{
		INIT,
		WAIT,
		LIVE,
		CONNECT,
		NEXT,
		SLEEP,
		RECONNECT,
		NONE,
	}
	private enum TUTORIAL
	{
		/// <summary>
		/// Each tutorial has its own block of hundreds, so each series numbers up from its base:
		/// EQUIP runs 100 to 106, DECK 200 to 219 and AWAKE 300 to 306.
		/// </summary>
		NONE = 0,
		EQUIP_START = 100,		// 装備：前半開始
		EQUIP_MENU,				// 装備：装備魂選択
		EQUIP_HERO,				// 装備：勇者選択
		EQUIP_SEL,				// 装備：魂の欠片選択
		EQUIP_INFO,				// 装備：説明終了
		EQUIP_END,				// 装備：後半終了（勇者編成戻り
		EQUIP_ERR,				// 装備：エラー（装備→勇者→装備発生時
		DECK_PARTY_START = 200,	// 編成：前半開始（勇者編成選択
		DECK_PARTY_MENU,		// 編成：勇者編成表示（指示無し
		DECK_PARTY_SPACE,		// 空き部分をタッチ
		DECK_PARTY_SEL,			// 勇者リスト表示
		DECK_PARTY_HERO,		// ミーシャを編成
		DECK_PARTY_END1,		// ミーシャ編成後戻る
		DECK_PARTY_END2,		// 登録済メッセージOK
		DECK_LEADER_SEL1,		// リーダー変更：魂の欠片選択メニュー
		DECK_LEADER_SEL2,		// リーダー変更：ギルドテンダネス選択
		DECK_LEADER_HERO1,		// リーダー変更：メルメルメル選択
		DECK_LEADER_HERO2,		// リーダー変更：ユリィ選択
		DECK_LEADER_HERO3,		// リーダー変更：ルチェ選択
		DECK_LEADER_HERO4,		// リーダー変更：ラナシャ選択
		DECK_LEADER_HERO5,		// リーダー変更：ミルディア選択
		DECK_LEADER_END1,		// リーダー変更：ミルディア鼓舞メッセージ
		DECK_LEADER_END2,		// リーダー変更：ラナシャ鼓舞メッセージ
		DECK_LEADER_END3,		// リーダー変更：ルチェ鼓舞メッセージ
		DECK_LEADER_END4,		// リーダー変更：編成終了
		DECK_END,				// 後半編成終了メッセージ
		DECK_ERR,				// 編成エラー
		AWAKE_START = 300,		// 限界突破：前半開始
		AWAKE_MENU,				// 限界突破：進化グル選択
		AWAKE_HERO,				// 限界突破：沙知選択
		AWAKE_SEL,				// 限界突破：素材選択
		AWAKE_INFO,				// 限界突破：説明終了
		AWAKE_END,				// 限界突破：後半終了（勇者編成戻り
		AWAKE_ERR,				// 限界突破：エラー（限界突破→勇者→限界突破発生時
		/// <summary>
		/// Follows AWAKE_ERR implicitly, so it equals 307 and is not a count of the entries.
		/// </summary>
		MAX,
	}
};

class SceneHeroSpiritParam : SceneParam
{
	/// <summary>
	/// Selects which entry path the screen opens from, not the screen's own private MODE.
	/// </summary>
	public SceneHeroSpiritParam.MODE mode;
	public int chara;					// 勇者番号
	public int guild;					// 編成ギルド
	
	/// <summary>
	/// Defaults to NORM mode with no hero and no guild entry, so a caller only sets the fields that
	/// differ.
	/// </summary>
	public SceneHeroSpiritParam()
	{
		mode = SceneHeroSpiritParam.MODE.NORM;
		chara = 0;
		guild = ( int )SceneHeroSpiritParam.GUILD_KIND.INIT;
	}
	/// <summary>
	/// The guild entry the GUILD modes come from (guild); 1 edits the round table and 3 the tower.
	/// </summary>
	public enum GUILD_KIND
	{
		INIT,		// ギルド初期
		BUFF,		// 円卓
		LOBBY,		// ロビー
		TOWER,		// タワー
		RAID,		// レイド
	}
	public enum MODE
	{
		NORM,
		SINGLE,
		RELICS,
		MULTI,
		TOWER,
		PROMOTE,		// 覚醒トップから
		GACHA_PARTY,	// ガチャ演出から編成参照
		GACHA_GROWTH,	// ガチャ演出からケツイ覚醒参照
		ACCESSORY,		// ガチャ演出からアクセサリー参照
		GUILD,			// ギルド一覧ボタン（テンダネス選択）
		GUILD_PARTY,	// ギルド別防衛神子編成参照
		PVPMENU,		// ギルド別防衛神子編成トップ
		PVPPARTY,		// ギルド別防衛神子ギルド選択
	}
}
