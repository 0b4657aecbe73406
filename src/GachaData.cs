/*
 * Wraps one gacha entry as a pair: fixed master settings (GachaStaticData, built from the master
 * record) and per-user state (GachaMutableData, taken from the server). Properties read through to
 * those two objects. GetPlayParam merges the static and per-user settings for one PlayType into a
 * PlayParam holding the price, paying item and draw count. Both playParam arrays are indexed by
 * PlayType, so SINGLE is slot 0 and MULTI is slot 1.
 */
using System;
using System.Collections.Generic;

public class GachaData
{
	// 静的データ
	private GachaStaticData st = null;
	// 個別データ
	private GachaMutableData mu = null;

	// ガチャ抽選タイプ
	public enum PlayType
	{
		SINGLE = 0,
		MULTI
	}

	// ガチャキャンペーンタイプ
	public enum CampaignType
	{
		NONE = 0,		// なし
		DAY_HIDE,		// 日次で非表示
		DAY_CHANGE,		// 日次で表示切替
		ONCE_HIDE,		// 一度きり非表示
		ONCE_CHANGE,	// 一度きり表示切替
		NUM_BY_PRICE,	// 回数が変わる
		/// <summary>
		/// The explicit 1000 keeps this value apart from the sequential values 0 to 5 above, which
		/// GachaStaticData casts straight from master integers.
		/// </summary>
		DAY_HIDE_CHANGE_COST = 1000,	// 日次で非表示 , Price種別がある 4.11.1から追加 
	}

	/// <summary>
	/// Price items and kinds of gacha lines that this version's data has none of; the reveals
	/// compare with them, and no price item id or kind equals -1.
	/// </summary>
	public const int RAGGIROCK_GOLD_S_ID = -1;
	public const int RAGGIROCK_SILVER_S_ID = -1;
	public const int RAGGIROCK_BRONZE_S_ID = -1;
	public const int RAGGIROCK_GOLD_M_ID = -1;
	public const int TW_RAGGI_PASS = -1;
	public const int TW_FREE_HIGH_ID = -1;
	public const int TW_FREE_LOW_ID = -1;
	public const int LM_TOUEN_1 = -1;
	public const int LM_TOUEN_4 = -1;
	public const int CARNIVAL_SUPPLY_ID = -1;
	public const int KIND_PERSONAL = -1;
	public const int KIND_TWELVE_CAMPAIGN = -1;
	public const int KIND_FRIEND = -1;
	public const int KIND_DISHRAPTURE = -1;

	// コンストラクタ(サーバーからの値を突っ込みます)
	public GachaData(ProtocolMstGachaInfo mst, GachaMutableData _mu)
	{
		st = new GachaStaticData(mst);
		mu = _mu;
	}

	// ID
	public int id{ get { return st.id; } }

	// ガチャの種類ID(より良いガチャなどの描画処理に使用)
	public int kind{ get { return st.kind; } }

	// PVPカードガチャか？
	public bool isPvpCardGacha{ get { return st.kind == (int)GACHA_KIND.PVPMEDIUM; } }

	// 開始日
	public DateTime startTime{ get { return st.startTime; } }

	// 終了日
	public DateTime endTime{ get { return st.endTime; } }
	
	// 並び順
	public int sortIndex{ get { return st.sortIndex; } }
	
	// ラベル画像名
	public string labelTexName{ get { return st.labelTexName; } }
	
	// URLパス
	public string URL{ get { return st.urlPath; } }
	
	// 画像名
	public string titleTexName{ get { return st.titleTexName; } }
	
	// 表示情報
	public GachaDisplayData displayData{ get { return st.displayData; } }
	// 名称
	public string titleName{ get { return st.title; } } 

	// ガチャ上限機能が利用可能か
	public bool isDispLimit { get { return st.isDispLimit; } }

	// 現在実行可能なプレイタイプが含まれているか
	public bool isEnable
	{
		get
		{
			// Indexes slots 0 and 1 directly, so the user's playParam array must hold at least two
			// entries or this throws.
			return mu.playParam[(int)PlayType.SINGLE].isEnable ||
				mu.playParam[(int)PlayType.MULTI].isEnable;
		}
	}

	// プレイパラメータ
	public PlayParam GetPlayParam(PlayType playType)
	{
		var index = (int)playType;
		// Builds a new PlayParam on each call from the matching static and per-user slots; nothing
		// is cached.
		return new PlayParam(st, st.playParam[index], mu.playParam[index]);
	}


	/// <summary>
	/// ステップアップガチャかどうか
	/// </summary>
	public bool isStepupGacha
	{
		get
		{
			return (!(st.stepupGachaId == 0));
		}
	}


	/// <summary>
	/// 次の人が引くべきガチャID
	/// </summary>
	public int stepupGachaId
	{
		get
		{
			return st.stepupGachaId;
		}
	}

	/// <summary>
	/// 何周目か(分子)
	/// </summary>
	public int stepupNumerator
	{
		get
		{
			return st.stepupNumerator;
		}
	}

	/// <summary>
	/// ステップアップ総数(分母)
	/// </summary>
	public int stepupDenominator
	{
		get
		{
			return st.stepupDenominator;
		}
	}

	/// <summary>
	/// 現在の周回数(1始まり)
	/// </summary>
	public int stepupLapNum
	{
		get
		{
			// lapNum counts from zero, so a server value of 0 shows as lap 1.
			return mu.lapNum + 1;
		}
	}


	// プレイパラメータ
	public class PlayParam
	{
		public readonly int											playNum;			// 引く枚数
		public readonly int											priceItemId;		// 必要アイテムID
		public readonly int											price;				// 基準値料金
		public readonly bool										isCampaignEnable;	// キャンペーン適用有無
		public readonly GachaData.CampaignType						campaignType;		// キャンペーンタイプ
		public readonly int											beforePrice;		// キャンペーン元値
		public readonly int											bonusItemId;		// ボーナスアイテムID
		public readonly int											bonusNum;			// ボーナスアイテム数
		public readonly bool										isEnable;			// ガチャ表示条件

		public readonly bool										isSubUseItem;			// 代替アイテム使用可能
		public readonly List<int> 									originalPriceItemId;	// 支払い可能アイテムID一覧
		
		public PlayParam(
			GachaStaticData st,
			GachaStaticData.PlayParam spp,
			GachaMutableData.PlayParam mpp
			)
		{
			// 代替アイテムを使えるなら
			if (mpp.isSubUseItem)
			{
				// The substitute-item branch takes precedence over any campaign. It charges one
				// unit of subPriceItemId and shows no before-price.
				beforePrice = 0;
				price = 1;
				playNum = spp.playNum;
				priceItemId = spp.subPriceItemId;
			}
			// キャンペーンかつ、日次非表示で料金種別あり
			else if (mpp.isCampaignEnable && spp.campaignType == GachaData.CampaignType.DAY_HIDE_CHANGE_COST)
			{
				beforePrice = spp.price;
				// Keeps the user's price when it is nonzero. E.g. with base 300 and campaign price
				// 150, a user price of 0 gives 150 and a user price of 200 gives 200.
				price = mpp.price != 0 ? mpp.price : spp.campaignPrice;
				playNum = spp.playNum;
				priceItemId = st.priceItemId;
			}
			// キャンペーンかつ、特殊イベント以外
			else if (mpp.isCampaignEnable && spp.campaignType != GachaData.CampaignType.NUM_BY_PRICE)
			{
				// Other campaigns use the master campaign price. NUM_BY_PRICE is excluded and
				// falls through to the branch below.
				beforePrice = spp.price;
				price = spp.campaignPrice;
				playNum = spp.playNum;
				priceItemId = st.priceItemId;
			}
			// それ以外
			else
			{
				beforePrice = 0;
				// Without a campaign, nonzero user values override master ones. E.g. user price 0
				// and user playNum 10, with master price 300, give price 300 and 10 draws.
				price = mpp.price != 0 ? mpp.price : spp.price;
				playNum = mpp.playNum != 0 ? mpp.playNum : spp.playNum;
				priceItemId = mpp.isSubUseItem ? spp.subPriceItemId : st.priceItemId;
			}
			campaignType = spp.campaignType;
			bonusItemId = spp.bonusItemId;
			bonusNum = spp.bonusNum;
			isEnable = mpp.isEnable;
			isCampaignEnable = mpp.isCampaignEnable;

			isSubUseItem = mpp.isSubUseItem;
			// Lists the items that can pay: the main item first, then the substitute item when its
			// ID is nonzero.
			originalPriceItemId = new List<int>();
			originalPriceItemId.Add(st.priceItemId);
			if (spp.subPriceItemId != 0)
			{
				originalPriceItemId.Add(spp.subPriceItemId);
			}
		}
	}
}
