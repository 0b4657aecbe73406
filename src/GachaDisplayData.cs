/*
 * Defines the data shapes behind gacha listings. These are the display lists of items and rarities
 * with their odds, the master-side static settings, and the per-user mutable settings.
 * GachaStaticData copies one master record field by field, converting times to DateTime and
 * splitting parallel per-play arrays into PlayParam objects; GachaData later combines it with
 * GachaMutableData. A helper also expands a lottery medium item into one medium record per listed
 * crypt ID.
 */
using System;
using System.Collections.Generic;

public class GachaDisplayData
{
	public int gachaId;

	public List<ItemInfo> itemInfoList;

	public List<RareInfo> rareInfoList;
	
	public GachaDisplayData(){
	}
	
	public class ItemInfo
	{
		public int itemId;
		public int num;
		public int dispOrder;
		public double getRatio;
		public int effectFlg;
	}
	
	public class RareInfo
	{
		public int rarity;
		public double getRatio;
	}

	/// <summary>
	/// アイテム抽選メダルを使ったアイテム抽選メダルの変換
	/// </summary>
	/// <returns>The lottery pvp medium.</returns>
	/// <param name="itemLotteryPvpMediumId">Item lottery pvp medium identifier.</param>
	public static List<UserPvpMediumData> convertItemLotteryPvpMedium(int itemLotteryPvpMediumId)
	{
		var dataList = new List<UserPvpMediumData>();

		// The as cast yields null when the item model is not an ItemLotteryPvpMedium, and the
		// method then returns an empty list rather than null.
		var lotteryPvpMedium = (ItemUtil.GetItemModel(itemLotteryPvpMediumId) as ItemLotteryPvpMedium);
		if (lotteryPvpMedium != null)
		{
			foreach(var cryptId in lotteryPvpMedium.lotPvpCryptId)
			{
				var userPvpMediumInfo = new UserPvpMediumData();
				userPvpMediumInfo.charaId = lotteryPvpMedium.pvpMediumId;
				userPvpMediumInfo.cryptId = cryptId;
				// Each record starts with no abilities and soulArtsLevel 1. charaId is the medium
				// ID shared by every entry, so only cryptId differs between records.
				userPvpMediumInfo.abilityList = new UserPvpMediumData.AbilityData[]{};
				userPvpMediumInfo.soulArtsLevel = 1;
				dataList.Add(userPvpMediumInfo);
			}
		}
		return dataList;
	}
}

/// <summary>
/// ガチャ静的データ
/// </summary>
public class GachaStaticData
{
	public int									id;							// ID
	public int									kind;						// ガチャ種類(サーバでイベント毎に設定する)
	public int 									priceItemId;				// 支払いアイテムID
	public DateTime								startTime;					// 開始日
	public DateTime								endTime;					// 終了日
	public int									sortIndex;					// 表示順番号
	public string								title;						// ガチャ名称
	public string								labelTexName;				// ラベル画像名
	public string								titleTexName;				// 画像名
	public string								urlPath;					// URLパス
	public PlayParam[]							playParam;					// プレイ料金情報(シングル/マルチ/マルチ補正)
	public GachaDisplayData						displayData;				// ガチャ表示情報
	public int stepupGachaId;											// 次の人が引くべきガチャID (ない場合0が入る)
	public int stepupNumerator;											// ステップアップガチャのみ、プレイ済み回数　/ ここまでで分子
	public int stepupDenominator;										// ステップアップガチャの総数　/ ここまでが分母
	public bool isDispLimit;

	/// <summary>
	/// サーバーから送られてきたデータをもとに生成
	/// </summary>
	/// <param name="mst">Mst.</param>
	public GachaStaticData(ProtocolMstGachaInfo mst)
	{
		id = mst.baseData.gachaId;
		kind = mst.baseData.kind;
		title = mst.baseData.title;
		priceItemId = mst.baseData.priceItemId;
		// Server times pass through ProjectUtil.ConvertTimeToTicks before becoming DateTime
		// values.
		startTime = new DateTime(ProjectUtil.ConvertTimeToTicks(mst.baseData.startTime));
		endTime = new DateTime(ProjectUtil.ConvertTimeToTicks(mst.baseData.endTime));
		sortIndex = mst.baseData.sortIndex;
		labelTexName = mst.baseData.labelTexName;
		titleTexName = mst.baseData.titleTexName;
		urlPath = mst.baseData.urlPath;
		// Only the value 1 turns the display limit on; any other value means off.
		isDispLimit = (mst.baseData.enableDispLimit == 1);
		stepupGachaId = mst.stepupGachaId;
		stepupNumerator = mst.stepGachaIndex;
		stepupDenominator = mst.stepupMaxNum;


		// プレイ料金を解析
		playParam = new PlayParam[mst.baseData.playNum.Length];
		for( int i = 0; i < playParam.Length ; i++ )
		{
			playParam[i] = new PlayParam();
			playParam[i].playNum	= mst.baseData.playNum[i];
			playParam[i].price		= mst.baseData.price[i];
			// The cast keeps integers outside the declared CampaignType values as they are.
			playParam[i].campaignType = (GachaData.CampaignType)mst.baseData.campaignType[i];
			playParam[i].campaignPrice = mst.baseData.campaignPrice[i];
			playParam[i].bonusItemId = mst.baseData.bonusItemId[i];
			playParam[i].bonusNum = mst.baseData.bonusNum[i];
			playParam[i].subPriceItemId = mst.baseData.subPriceItemId[i];
		}
		this.displayData = mst.displayData;
	}

	// プレイ情報
	public class PlayParam
	{
		public int			playNum;		// 回数
		public int			price;			// 値段
		public GachaData.CampaignType campaignType;	// キャンペーン種別
		public int			campaignPrice;	// キャンペーン値段
		public int			bonusItemId;	// 特典アイテム
		public int			bonusNum;		// 特典数
		public int			subPriceItemId;	// 代替アイテムID

	}
}

/// <summary>
/// ガチャ特定ユーザーに紐付いたデータ
/// </summary>
public class GachaMutableData
{
	public int id;						// ガチャID
	public PlayParam[] playParam;		// プレイ情報
	/// <summary>
	/// Counts from zero; GachaData.stepupLapNum adds one for display.
	/// </summary>
	public int lapNum;					// 現在ガチャを引いた回数
	public class PlayParam
	{
		public int	playNum;			// プレイ回数
		public int	price;				// 値段
		public bool	isEnable;			// 利用可能か
		public bool isSubUseItem;		// 別回数アイテム使用可能か
		public bool isCampaignEnable;	// キャンペーン適用可能か
		
	}
}
