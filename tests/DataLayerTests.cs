using System.Collections.Generic;
using Xunit;

/// <summary>The data layer over the server: DataManager's lazy getters and the purchase manager.</summary>
public class DataLayerTests
{
	[Fact]
	public void AGetterSendsItsCommandOnceAndReturnsTheDataWhenAnswered()
	{
		using (OnlineSession s = new OnlineSession())
		{
			s.Server.Queue("app_config_request", "{\"cmd\":\"app_config_request\",\"startTime\":0,\"appConfig\":{\"maxFriendNum\":30,\"heroLimitOverMedalNum\":[1,2]}}");
			// The first call starts the request and returns null; the queued answer arrives only
			// after frames are stepped.
			Assert.Null(DataManager.GetAppConfig());
			Assert.True(Engine.StepUntil(() => DataManager.GetAppConfig() != null, 60));
			Assert.Equal(30, DataManager.GetAppConfig().maxFriendNum);
			// Repeated calls while waiting send no second request.
			Assert.Single(s.Sent("app_config_request"));
		}
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void APurchaseSendsTheReceiptOnlyWhenTheStorePaid(bool paid)
	{
		using (OnlineSession s = new OnlineSession())
		{
			// SetupProduct lists products from this master together with the purchase_info answer.
			s.LoadMasters(new KeyValuePair<CloneMstData.ID, string>(CloneMstData.ID.PURCHASE_PRODUCT,
				"[{\"productIdCommon\":7,\"productIdStore\":\"stone_10\",\"purchaseLimitNum\":5,\"addHeroStoneCharge\":10}]"));
			s.Server.Queue("purchase_info_request", "{\"cmd\":\"purchase_info_request\",\"purchaseInfoList\":[{\"productIdCommon\":7,\"purchaseCount\":1}],\"residuePurchaseNum\":5000}");
			PurchaseManager pm = PurchaseManager.GetInstance();
			pm.SetupProduct();
			Assert.True(Engine.StepUntil(pm.IsFinishSetupProduct, 60));
			Assert.Equal(new[] { 7 }, pm.GetPurchaseProductList().ConvertAll(p => p.id));

			s.Server.Queue("purchase_action_request", "{\"cmd\":\"purchase_action_request\",\"resultStatus\":1,\"changeItemData\":[],\"buyProductId\":7}");
			// Without a queued store payment the purchase fails before any purchase_action request
			// is sent.
			if (paid)
			{
				// The next store purchase succeeds with this receipt and signature, which the
				// request must carry.
				BillingPlugin.PayNextPurchase("receipt-7", "signature-7");
			}
			pm.ResuestPurchase(7);
			Assert.True(Engine.StepUntil(pm.IsFinishPurchase, 60));
			Assert.Equal(paid ? PurchaseManager.PurchaseResult.SUCCESS : PurchaseManager.PurchaseResult.FAILURE_COMMON, pm.GetPurchaseResult());
			string[] sent = s.Sent("purchase_action_request");
			Assert.Equal(paid ? 1 : 0, sent.Length);
			if (paid)
			{
				Assert.Contains("\"receipt\":\"receipt-7\",\"signature\":\"signature-7\"", sent[0]);
			}
		}
	}
}
