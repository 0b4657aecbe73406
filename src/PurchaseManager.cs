/*
 * Runs in-app purchases in two phases, product setup and a single purchase, each tracked by flags
 * and request ids that callers poll. SetupProduct asks the server for purchasable products, keeps
 * those with a master entry, and sorts them by the master sortIndex. It then asks the billing
 * plugin for store prices and builds productList from the products the store returned.
 * ResuestPurchase checks the chosen product, buys it through the plugin, and sends the receipt to
 * the server. On success the returned items are written to the item table.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 課金管理. SetupProduct gets the products from the server (purchase_info_request) and their
/// store details from the billing plugin. ResuestPurchase buys one through the store and sends
/// the store's receipt to the server (purchase_action_request), which verifies it and gives the
/// items.
/// </summary>
public class PurchaseManager : MonoBehaviour
{
	public enum PurchaseResult
	{
		SUCCESS,			// 購入成功
		FAILURE_LIMIT_AGE,	// 年齢による購入上限
		FAILURE_COMMON,		// キャンセル、失敗
	}

	// ストアの商品情報
	public class StoreProductInfo
	{
		public string ProductId;
		public string Price;		// 表示価格(通貨記号付き)
	}

	/// <summary>
	/// Set in Awake, so GetInstance returns null until a PurchaseManager has woken. With several
	/// instances, the last one to wake wins.
	/// </summary>
	private static PurchaseManager inst;

	private List<HeroStoneData>			productList = new List<HeroStoneData>();
	private List<ProtocolPurchaseInfo>	purchaseInfoList;
	/// <summary>
	/// Remaining amount the user may spend, compared directly with a product's price. For example,
	/// a price of 1200 against 1000 remaining gives FAILURE_LIMIT_AGE.
	/// </summary>
	private int							residuePurchaseNum;		// 購入可能残数 (compared with the price)
	private int							setupReqId;
	/// <summary>
	/// True while the store query is outstanding. IsFinishSetupProduct requires the server request
	/// to be done and this flag to be false.
	/// </summary>
	private bool						isStoreWait;

	/// <summary>
	/// A value of 0 means no server request has been made for the current purchase.
	/// </summary>
	private int							purchaseReqId;
	private bool						isPurchaseEnd;
	private PurchaseResult				purchaseResult = PurchaseResult.FAILURE_COMMON;

	void Awake()
	{
		inst = this;
	}

	public static PurchaseManager GetInstance()
	{
		return inst;
	}

	// プロダクト更新開始
	public void SetupProduct()
	{
		isStoreWait = false;
		setupReqId = NetworkManager.Request(new UserPurchaseInfoCmd(new CbPurchaseInfoResult(CbPurchaseInfo)));
	}

	public bool IsFinishSetupProduct()
	{
		return NetworkManager.IsDone(setupReqId) && !isStoreWait;
	}

	public List<HeroStoneData> GetPurchaseProductList()
	{
		return productList;
	}

	private void CbPurchaseInfo(UserPurchaseInfoCmd.Response res)
	{
		// Only products that have a master entry are kept, so the GetMst calls in the sort and in
		// CbStoreProducts find an entry.
		residuePurchaseNum = res.residuePurchaseNum;
		purchaseInfoList = new List<ProtocolPurchaseInfo>();
		List<string> storeIds = new List<string>();
		if (res.purchaseInfoList != null)
		{
			foreach (ProtocolPurchaseInfo info in res.purchaseInfoList)
			{
				ProtocolMstPurchaseProduct mst = CloneMstManager.GetInstance().GetPurchaseProductData(info.productIdCommon);
				if (mst != null)
				{
					purchaseInfoList.Add(info);
					storeIds.Add(mst.ProductIdByPlatform);
				}
			}
		}
		// マスタの並び順
		purchaseInfoList.Sort((a, b) => GetMst(a.productIdCommon).sortIndex.CompareTo(GetMst(b.productIdCommon).sortIndex));
		isStoreWait = true;
		BillingPlugin.RequestProducts(storeIds, CbStoreProducts);
	}

	// ストアの商品情報を受け取り、ストアにある商品で一覧を作る
	private void CbStoreProducts(List<string> productIds, List<string> prices)
	{
		Dictionary<string, StoreProductInfo> store = new Dictionary<string, StoreProductInfo>();
		// productIds and prices are read as parallel lists by index; a repeated id keeps the last
		// price.
		for (int i = 0; i < productIds.Count; ++i)
		{
			StoreProductInfo info = new StoreProductInfo();
			info.ProductId = productIds[i];
			info.Price = prices[i];
			store[info.ProductId] = info;
		}

		List<HeroStoneData> list = new List<HeroStoneData>();
		foreach (ProtocolPurchaseInfo info in purchaseInfoList)
		{
			ProtocolMstPurchaseProduct mst = GetMst(info.productIdCommon);
			StoreProductInfo storeInfo;
			// Products the store did not return are left out, and productList is replaced as a
			// whole.
			if (store.TryGetValue(mst.ProductIdByPlatform, out storeInfo))
			{
				list.Add(new HeroStoneData(info, mst, storeInfo));
			}
		}
		productList = list;
		isStoreWait = false;
	}

	// 購入開始 (id: productIdCommon)
	public void ResuestPurchase(int id)
	{
		// Reset first, because IsFinishPurchase reads these fields and must not see the previous
		// purchase's values.
		purchaseReqId = 0;
		isPurchaseEnd = false;
		purchaseResult = PurchaseResult.FAILURE_COMMON;

		HeroStoneData product = productList.Find(p => p.id == id);
		if (product == null || !product.IsPurchaseLimit())
		{
			isPurchaseEnd = true;
			return;
		}
		// 年齢による購入可能残額を超える
		if (product.price > residuePurchaseNum)
		{
			purchaseResult = PurchaseResult.FAILURE_LIMIT_AGE;
			isPurchaseEnd = true;
			return;
		}
		// Until the plugin answers, completion depends on CbStorePurchase: an unpaid result ends
		// the purchase at once, and a paid one starts the server request.
		BillingPlugin.Purchase(GetMst(id).ProductIdByPlatform, CbStorePurchase);
	}

	// ストアの購入結果: 支払われたらレシートをサーバーへ
	private void CbStorePurchase(bool paid, string receipt, string signature)
	{
		if (!paid)
		{
			isPurchaseEnd = true;
			return;
		}
		purchaseReqId = NetworkManager.Request(new UserPurchaseActionCmd(new CbPurchaseActionResult(CbPurchaseAction), receipt, signature));
	}

	private void CbPurchaseAction(UserPurchaseActionCmd.Response res)
	{
		if (res.resultStatus == UserPurchaseActionCmd.Response.ResultStatus.SUCCESS)
		{
			DataManager.GetItemTable().SetUserItemList(res.changeItemData);
			// Any other server status leaves the FAILURE_COMMON set at the start of
			// ResuestPurchase.
			purchaseResult = PurchaseResult.SUCCESS;
		}
	}

	public bool IsFinishPurchase()
	{
		// Ends either through an early exit or once the server request is done.
		return isPurchaseEnd || (purchaseReqId != 0 && NetworkManager.IsDone(purchaseReqId));
	}

	public PurchaseResult GetPurchaseResult()
	{
		return purchaseResult;
	}

	private ProtocolMstPurchaseProduct GetMst(int id)
	{
		return CloneMstManager.GetInstance().GetPurchaseProductData(id);
	}
}
