/*
 * Shows one hero-stone product in the purchase list and runs its purchase when tapped. SetContents
 * fills the price, count and paid/free labels and the bonus or sale decoration from a
 * HeroStoneData. When a birthday is stored, ClickButton arms flag so that Update runs a two-phase
 * purchase: it sends the request once the network is idle, then polls for the result. Otherwise it
 * opens the age-check window. CmnWindow.isSelectProduct acts as a lock shared with the other bars;
 * it is set on tap and cleared when a result arrives.
 */
using UnityEngine;
using System;

/**
 * CmnWindowBuyItemBarクラス
 * CmnWindowBuyItemLayoutの子クラスとして使われる
 * アイテムのバー(CmnWindowBuyItemLayoutの子要素（数が多い）)
 */
public class CmnWindowBuyItemBar : ProjectBehaviour
{
    // インスペクタで設定
    [SerializeField]
    private UILabel mPrice;                  //購入額(￥¥)
    [SerializeField]
    private UILabel mName;                   //個数
    [SerializeField]
    private UILabel mDetail;                 //有償英霊石と無償英霊石の内訳
    [SerializeField]
    private GameObject mOmakeDeco;           //おまけ装飾
    [SerializeField]
    private UIButton mButton;
    [SerializeField]
    private GameObject mBuyWindow;
    [SerializeField]
    private GameObject mTxtInfo;
    [SerializeField]
    private GameObject mBtnOk;

    /// <summary>
    /// Kept from SetContents so the purchase result can check whether a bonus item was attached.
    /// </summary>
    private HeroStoneData mData;            // 商品データ


    // 親クラスから渡される
    private int mIndex;                     //Layoutのリストの中の番地(InitSetContentsで代入する)

    /// <summary>
    /// True while this bar's purchase is running; Update does nothing otherwise.
    /// </summary>
    bool flag = false;
    /// <summary>
    /// 0 waits to send the request, 1 waits for the result, and higher values do nothing.
    /// </summary>
    int networkPhase = 0;


    // ////////////////////////////
    // 変数アクセス
    // ////////////////////////////
    public int Index { get { return mIndex; } set { mIndex = value; } }

    public void SetContents(HeroStoneData data)
    {
        mData = data;
        mPrice.text = "￥" + data.price.ToString();
        mName.text = "英霊石" + data.GetSumStoneNum().ToString() + "個";
        // With free stones the breakdown lists paid plus free; with none, only the paid count is
        // shown.
        if (data.freeNum > 0)
        {
            mDetail.text = "有償" + data.chargeNum.ToString() + "個" + " + " + "無償" + data.freeNum.ToString() + "個";
        }
        else
        {
            mDetail.text = "有償" + data.chargeNum.ToString() + "個";
            mOmakeDeco.SetActive(false);
        }

        // The decoration appears for a bonus item or a discount. Each mark is toggled separately,
        // so both can show together, and the caption comes from infoText in either case.
        if (data.bonusItem != null || (data.isDiscount == 1))
        {
            mOmakeDeco.SetActive(true);
            mOmakeDeco.transform.Find("mark_omake").gameObject.SetActive((data.bonusItem != null));
            mOmakeDeco.transform.Find("mark_sale").gameObject.SetActive((data.isDiscount == 1));
            mOmakeDeco.transform.Find("txt_omake").GetComponent<UILabel>().text = data.infoText;
        } else {
            mOmakeDeco.SetActive(false);
        }
    }


    // ////////////////////////////
    // クラス内関数
    // ////////////////////////////
    // ProjectBehaviourからオーバーライドされる初期化関数
    public override void Initialize()
    {
        //ここは使わない
    }

    // Use this for initialization
    void Start()
    {
        EventDelegate.Add(mButton.onClick, ClickButton);
    }

    // Update is called once per frame
    void Update()
    {
        if (!flag)
        {
            return;
        }

        switch (networkPhase)
        {
            //現在のネットワーク状態を確認し、次の状態に進める
            case 0:
                {
                    // The purchase request is held until the network is idle (NONE), then sent once
                    // with this bar's list index.
                    if (NetworkManager.Stat == NETWORK_STATUS.NONE)
                    {
                        PurchaseManager.GetInstance().ResuestPurchase(mIndex);
                        networkPhase++;
                    }
                    break;
                }

            //購入結果の確認
            case 1:
                {
                    // Polled every frame until PurchaseManager reports a finished purchase.
                    if (PurchaseManager.GetInstance().IsFinishPurchase())
                    {
                        if (PurchaseManager.GetInstance().GetPurchaseResult() == PurchaseManager.PurchaseResult.SUCCESS)
                        {
                            var str = ResourceUtil.GetUnit(PRICE_TYPE.HERO_STONE);
                            // Refreshes the owned-stone count shown beside the buy window, then
                            // swaps the product list for the result text and OK button.
                            mBuyWindow.transform.parent.Find("Own_Eireiseki").Find("txt_num_eireiseki").gameObject.GetComponent<UILabel>().text = DataManager.GetUserData().GetHeroStone() + str;
                            flag = false;
                            mBuyWindow.SetActive(false);
                            mTxtInfo.SetActive(true);
                            mBtnOk.SetActive(true);

                            // Only a bonus purchase replaces the text mTxtInfo already holds.
                            if (mData.bonusItem != null)
                            {
                                mTxtInfo.GetComponent<UILabel>().text = "英霊石を購入しました\n\nキャンペーンのおまけは\nプレゼントに送られました";
                            }

                            // プロダクト更新開始通知の送信.
                            PurchaseManager.GetInstance().SetupProduct();

                            // The DorbetorId prompt is requested only when no DorbetorId is
                            // registered and the first-purchase tutorial step is not finished.
                            if (!(DataManager.IsRegistDorbetorId() || DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstBuyHeroStone)))
                            {
                                CmnWindow.GetInstance().isShowDorbetorId = true;
                            }

                            // Moves to phase 2, where no case matches, which ends this bar's flow.
                            networkPhase++;
                        }
                        else if (PurchaseManager.GetInstance().GetPurchaseResult() == PurchaseManager.PurchaseResult.FAILURE_LIMIT_AGE)
                        {
                            // An age refusal opens the age window in LIMITOVER mode and hides the
                            // Eirei window; flag stays set, but phase 2 does nothing.
                            CmnWindow.GetInstance().SetCmnWindowAge(true, CmnWindowAge.TYPE.LIMITOVER);
                            CmnWindow.GetInstance().SetEireiWindow(false);
                            networkPhase++;
                        }
                        else if (PurchaseManager.GetInstance().GetPurchaseResult() == PurchaseManager.PurchaseResult.FAILURE_COMMON)
                        {
                            var str = ResourceUtil.GetUnit(PRICE_TYPE.HERO_STONE);
                            mBuyWindow.transform.parent.Find("Own_Eireiseki").Find("txt_num_eireiseki").gameObject.GetComponent<UILabel>().text = DataManager.GetUserData().GetHeroStone() + str;
                            flag = false;
                            mBuyWindow.SetActive(false);
                            mTxtInfo.SetActive(true);
                            mBtnOk.SetActive(true);
                            mTxtInfo.GetComponent<UILabel>().text = "英霊石の購入を\nキャンセルしました";
                            networkPhase++;
                        }
                        // Runs for every finished result, releasing the lock so another bar can be
                        // tapped.
                        CmnWindow.GetInstance().isSelectProduct = false;
                    }

                    break;
                }
            default:
                break;
        }
    }

    // ボタンが押された際の処理
    void ClickButton()
    {
        // Taps are ignored while any product is being bought or while the Eirei window is not in
        // its LIVE step.
        if (CmnWindow.GetInstance().isSelectProduct || (CmnWindow.GetInstance().mEireiWindowStep != CmnWindow.INFO_OPEN_STEP.LIVE))
        {
            return;
        }

        if (DataManager.GetUserData().IsEnableBirthday)
        {
            flag = true;
            networkPhase = 0;
        }
        else
        {
            // Without a stored birthday the purchase is not started, and the FIRST_BUY age flow is
            // shown instead.
            CmnWindow.GetInstance().SetCmnWindowAge(true, CmnWindowAge.TYPE.FIRST_BUY);
            CmnWindow.GetInstance().SetEireiWindow(false);
        }

        // Set in both branches, so the other bars stay blocked while the age window is open as
        // well.
        CmnWindow.GetInstance().isSelectProduct = true;
        SoundManager.Play("srb_se_decide", false);
    }
}
