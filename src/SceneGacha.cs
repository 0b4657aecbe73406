/*
 * Holds the state of the gacha (summon) scene and sets it up in two stages. Initialize clears the
 * pending menu, resets the step to INIT, finds the scene root object by this class's type name and
 * activates SceneAuth. initAsset then builds everything under that root: it instantiates the GUI
 * and staging prefabs, caches the buttons, wires their click handlers, and hides each panel,
 * button and stage until later steps show them. Because initAsset parents objects to
 * mScene.transform, it needs Initialize to have run first. LoadGachaList reads the gacha lineup
 * and requests the button banner texture bundle for each lineup entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AEAuth3;

//
//	ガチャシーン
//
public partial class SceneGacha : AbstractScene
{
	/// <summary>
	/// Menu to move to next; Initialize sets it to NONE.
	/// </summary>
	private CmnMenu.MENU mNext;
	/// <summary>
	/// Current step of the scene; Initialize resets it to STEP.INIT.
	/// </summary>
	private STEP mStep;

	private GameObject mScene;

	private GameObject mScnGacha;

	private GameObject mTutorialWindow;

	private List<SceneGachaSelectButton> listBtns = new List<SceneGachaSelectButton>();
	
	//演出関連
	private GameObject mCardRich;
	private GameObject mAuth;
	private NGUIAEImage mAuthFade;
	private GameObject mGachaAuth;
	
	private string mVoice = null;
	private VOICE_TYPE mVoiceType = VOICE_TYPE.GACHA01;

	private CharCardRich mTexRichCard = null;
	private UICamera mCamera = null;
    private FitsScrollView mRightBtnScrollCtrl = null;

    // ミコ用
    private GameObject mMikoCardRich = null;
    private MikoCardRich mTexMikoRichCard = null;

	private NGUIAEImage mFront;
	private NGUIAEImage mBack;
	private bool mPrepareBtns = true;
	private int mAuthPhase = 0;
	private int mResultPhase = 0;
	private int mItemResultPhase = 0;
    private int mMikoDetailPhase = 0;

	//タマシイ解放要求演出用
	private GOLD_AUTH_PHASE mGoldAuthPhase = GOLD_AUTH_PHASE.INIT;
	
	private string mNewSSRAuth = null;
	private string mNewSSRModel = null;
	private GameObject mNewSSRStage = null;
	private GameObject mNewSSRSky = null;
	/// <summary>
	/// These three tables run in parallel, each with four entries. Only the rarity part (R, SRA,
	/// SRB, SSR) and the trailing number block differ. An index from 0 to 3 picks the same rarity
	/// in each table.
	/// </summary>
	private string[] AuthName = { "AT@AT_OT_GAC_R_0001_","AT@AT_OT_GAC_SRA_0001_", "AT@AT_OT_GAC_SRB_0001_", "AT@AT_OT_GAC_SSR_0001_" };
	private string[] TicketAuthName = { "AT@AT_OT_GAC_R_0002_", "AT@AT_OT_GAC_SRA_0002_", "AT@AT_OT_GAC_SRB_0002_", "AT@AT_OT_GAC_SSR_0002_" };
	private string[] MediumTicketAuthName = { "AT@AT_OT_GAC_R_0005_", "AT@AT_OT_GAC_SRA_0005_", "AT@AT_OT_GAC_SRB_0005_", "AT@AT_OT_GAC_SSR_0005_" };

	/// <summary>
	/// Starts at MODE_MAX, and initAsset sets it back to that value.
	/// </summary>
	private Mode mMode = Mode.MODE_MAX;
    private List<GachaResult> spiritList = new List<GachaResult>();
    private List<GachaResult> itemList = new List<GachaResult>();
    private List<GachaResult> mikoList = new List<GachaResult>();
	/// <summary>
	/// Results the player had not obtained before (per the original comment: unacquired heroic
	/// spirits).
	/// </summary>
	private List<GachaResult> newSpiritList = new List<GachaResult>();	//未獲得の英霊リスト

    /// <summary>
    /// LoadGachaList replaces this whole list rather than adding to it.
    /// </summary>
    private List<GachaData> gachaDataList = new List<GachaData>();
    private List<GachaData> gachaDataList_show = new List<GachaData>();

    private bool isWaitLoadList = false;

	//ガチャ選択用(召喚ベースOBJ)
	private SELECT_AMOUNT mSelectGachaAmount;

	/// <summary>
	/// -1 marks that no gacha is selected yet.
	/// </summary>
	private int mSelectGachaId = -1;
	private int mSelectGachaIdOld = -1;
	private int mSelectGachaOrder = 0;
	/// <summary>
	/// Starts at -1, so it differs from the current order of 0 at the start.
	/// </summary>
	private int mSelectGachaOrderOld = -1;
	private SELECT_GACHA_TOP_TAB mSelectGachaTab = SELECT_GACHA_TOP_TAB.NORMAL;
	private bool changeTab;

	private List<GachaData.PlayParam> gachaParamSingle = new List<GachaData.PlayParam>();
	private List<GachaData.PlayParam> gachaParamMultiple = new List<GachaData.PlayParam>();
	private List<GachaResult> gachaResultList = new List<GachaResult>();
	private int mPriceItemId = 0;

	private GameObject mButtonFew;
	private GameObject mButtonMany;
	private GameObject mButtonSingle;
	private GameObject mButtonCenterMany;

	private GachaStartCmd startCmd = null;
	private GameObject mGachaAll;

	private GameObject mGachaLineupContainer;

	private GameObject mCardIcon;
	private GameObject mItemIcon;
    private GameObject mMikoCardIcon = null;

	private GameObject mResultAll;
	private GameObject mScrollResultAll;
	private UIScrollViewController scrollCtrl;
	private GameObject mUnUse;

	private bool isGachaResult;
	private bool isOmake;
	private TUTORIAL_MODE mTutorialPhase;
	private int gachaCount;
	private CharCardScenario mResultNewHeroImage;
	private bool mCheckChangeDay;
	private Transform mAuthNewComer;
	private CriAtomExPlayback mEffSE;
	private string rarity;
	private bool mWebView;
	private bool clickNoahPass;
	private GameObject mStepupBalloon;
	private bool newComerNext;
	private bool mBackTop;
	private bool mIsPlaying;
	private GameObject mAuthStage;
	private GameObject mAuthMikoStage;
	private ShareSocial shareSocial;

	private Dictionary<int, CharData> mDicCharData = new Dictionary<int, CharData>();
	private List<ProtocolItemData> mOmakeList = new List<ProtocolItemData>();
	/// <summary>
	/// Five timing slots, all zero until assigned.
	/// </summary>
	private float[] mAuthTiming = new float[5];

	/// <summary>
	/// Asset paths for the scene. The last segment of most entries matches a name that initAsset
	/// instantiates, such as GUI_Gacha, Card_Icon, st_gacha_a or sky_noon_a. GUI_Tutorial_Gacha,
	/// which initAsset also instantiates, is not listed.
	/// </summary>
	private static readonly string[] LoadList = new string[] { "Gacha/GUI/GUI_Gacha","Gacha/GUI/Gacha_Btn_bunner", "CardAll/Card_Middle",
											 "Gacha/GUI/Gacha_LineupContainer" ,"CardAll/Card_Icon","Gacha/GUI/ItemIcon_Gacha","CharBattle/Stage/st_gacha_a/st_gacha_a",
											 "CharBattle/Stage/st_gacha_b/st_gacha_b",
											 "Gacha/GUI/Gacha_Auth","Gacha/GUI/Gacha_Auth_NewComer","CardAll/Card_Rich",
											 "CharBattle/Stage/st_005_a/st_005_sa_a","CharBattle/Stage/sky/sky_noon_a","CharBattle/Stage/Put/put_grass_a","CharBattle/Stage/Put/put_tree_a",
											 "CardAll/MikoCard_Icon", "CardAll/MikoCard_Rich", "Gacha/GUI/Gacha_Auth_Result"};

	/// <summary>
	/// Resets the navigation state and locates the scene root. startCmd is cleared so no earlier
	/// start command carries over.
	/// </summary>
	public override void Initialize()
	{
		mNext = CmnMenu.MENU.NONE;
		mNextSceneParam = null;
		// Finds the root object by the class name "SceneGacha". initAsset uses this object as the
		// parent for everything it builds.
		mScene = GameObject.Find(this.GetType().ToString());
		
		mStep = STEP.INIT;
        startCmd = null;

        // Activates SceneAuth with no parameter.
        SceneManager.GetInstance().ActiveScene(typeof(SceneAuth), null);
    }

	bool mSkipGachaMovie = false;

    /// <summary>
    /// Builds the scene's objects from asset bundles. All presentation references are cleared
    /// first. Template objects are placed under a hidden holder, and handlers are wired before
    /// anything is shown.
    /// </summary>
    private void initAsset()
    {
        mScnGacha = AssetUtil.InstantiateAssetBundle("GUI_Gacha", mScene.transform);

        shareSocial = mScnGacha.AddComponent<ShareSocial>();
        // Holder for template prefabs. It is created at the hierarchy root, filled, deactivated,
        // and only then moved under mScene.
        mUnUse = new GameObject("UnUse");
        mVoice = null;
        mVoiceType = VOICE_TYPE.GACHA01;
        mAuthFade = null;
        mNewSSRModel = mNewSSRAuth = null;
        mFront = null;
        mBack = null;
        mAuth = null;
        // The UICamera component on the GUI's "UICamera" child.
        mCamera = ProjectUtil.findObj(mScnGacha.transform, "UICamera").GetComponent<UICamera>();

        mGachaLineupContainer = AssetUtil.InstantiateAssetBundle("Gacha_LineupContainer", mUnUse.transform);

        mCardIcon = AssetUtil.InstantiateAssetBundle("Card_Icon", mUnUse.transform);
        mItemIcon = AssetUtil.InstantiateAssetBundle("ItemIcon_Gacha", mUnUse.transform);
        mMikoCardIcon = AssetUtil.InstantiateAssetBundle("MikoCard_Icon", mUnUse.transform);
        // Adds the MikoCardIcon behaviour to the template's "Card" child, so any copy made from
        // this template already carries it.
        ProjectUtil.findObj(mMikoCardIcon.transform, "Card").gameObject.AddComponent<MikoCardIcon>();

        // Deactivating the holder hides every template under it without changing each template's
        // own active flag. Copies made later therefore come out active.
        mUnUse.SetActive(false);
        mUnUse.transform.parent = mScene.transform;

        mButtonFew = ProjectUtil.findObj(mScnGacha.transform, "Btn_gacha_few").gameObject;
        mButtonMany = ProjectUtil.findObj(mScnGacha.transform, "Btn_gacha_many").gameObject;
        mButtonSingle = ProjectUtil.findObj(mScnGacha.transform, "Btn_gacha_center").gameObject;
        mButtonCenterMany = ProjectUtil.findObj(mScnGacha.transform, "Btn_gacha_center_many").gameObject;
        mStepupBalloon = ProjectUtil.findObj(mScnGacha.transform, "Stepup").gameObject;

        mGachaAll = ProjectUtil.findObj(mScnGacha.transform, "Gacha_all_New").gameObject;

        // The right-hand button list scrolls with the GUI camera. It starts unlocked but hidden.
        mRightBtnScrollCtrl = mGachaAll.transform.Find("RightButtons").Find("ScrollView").GetComponent<FitsScrollView>();
        mRightBtnScrollCtrl.Initialize(mScnGacha.transform.Find("UICamera").GetComponent<Camera>(), null);
        mRightBtnScrollCtrl.enabled = true;
        mRightBtnScrollCtrl.IsLock = false;
        mRightBtnScrollCtrl.SetActive(false);

        // The few and many buttons share handlers with the center single and center many buttons.
        // Which pair is visible decides the layout, not the action.
        EventDelegate.Add(mButtonFew.GetComponent<UIButton>().onClick, this.ClickGachaFew);
        EventDelegate.Add(mButtonMany.GetComponent<UIButton>().onClick, this.ClickGachaMany);
        EventDelegate.Add(mButtonSingle.GetComponent<UIButton>().onClick, this.ClickGachaFew);
        EventDelegate.Add(mButtonCenterMany.GetComponent<UIButton>().onClick, this.ClickGachaMany);

        EventDelegate.Add(ProjectUtil.findObj(mGachaAll.transform, "Btn_LineupInfo").GetComponent<UIButton>().onClick, this.ClickLineup);
        EventDelegate.Add(ProjectUtil.findObj(mGachaAll.transform, "Btn_moreinfo").GetComponent<UIButton>().onClick, this.ClickMoreInfo);

        var gachaTabBtnsObj = ProjectUtil.findObj(mGachaAll.transform.Find("RightButtons"), "Tab_gachamenu");
        EventDelegate.Add(ProjectUtil.findObj(gachaTabBtnsObj.transform, "Btn_gachahero").GetComponent<UIButton>().onClick, this.ClickGachaTabNormal);
        EventDelegate.Add(ProjectUtil.findObj(gachaTabBtnsObj.transform, "Btn_gachatouen").GetComponent<UIButton>().onClick, this.ClickGachaTabTouen);
        // 初回開催を解放したら、アイコンを消す処理を追加
        ProjectUtil.findObj(gachaTabBtnsObj.transform, "Btn_gachatouen").Find("Iconlock").gameObject.SetActive(DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstPvpOpen) == false);

        // The touen button is hidden here, but its click handler is still wired.
        ProjectUtil.findObj(mScnGacha.transform, "Btn_gacha_touen").gameObject.SetActive(false);
        EventDelegate.Add(ProjectUtil.findObj(mScnGacha.transform, "Btn_gacha_touen").GetComponent<UIButton>().onClick, this.ClickPvpMenu);

        // The result panel starts hidden. It is cached again below as mResultAll.
        ProjectUtil.findObj(mScnGacha.transform, "Result_all_New").gameObject.SetActive(false);

        mGachaAll.SetActive(true);
        mButtonFew.SetActive(false);
        mButtonMany.SetActive(false);
        mButtonSingle.SetActive(false);
        mButtonCenterMany.SetActive(false);
        mStepupBalloon.SetActive(false);

        mGachaAll.transform.Find("Campaign").gameObject.SetActive(false);
        mGachaAll.transform.Find("Campaign_time").gameObject.SetActive(false);
        // The Noah pass button appears only when an offer flag is set and the player is not in the
        // spirit gacha tutorial step.
        if (NoahManager.GetOfferFlag() && DataManager.GetUserData().TutorialNo != UserData.TutorialData.TD_SpiritGacha)
        {
            EventDelegate.Add(ProjectUtil.findObj(mScnGacha.transform, "Btn_noah").GetComponent<UIButton>().onClick, this.ClickNoahPass);
            ProjectUtil.findObj(mScnGacha.transform, "Btn_noah").gameObject.SetActive(true);
        }
        else
        {
            ProjectUtil.findObj(mScnGacha.transform, "Btn_noah").gameObject.SetActive(false);
        }

        mResultAll = ProjectUtil.findObj(mScnGacha.transform, "Result_all_New").gameObject;
		mScrollResultAll = ProjectUtil.findObj(mResultAll.transform, "ScrollView").gameObject;

        // A UIScrollViewController is added to CardAll and bound to the result ScrollView. It
        // stays hidden but enabled.
        scrollCtrl = ProjectUtil.findObj(mResultAll.transform, "CardAll").gameObject.AddComponent<UIScrollViewController>();
        scrollCtrl.Initialize(mScrollResultAll);
        scrollCtrl.SetActive(false);
        scrollCtrl.SetEnabled(true);

        EventDelegate.Add(ProjectUtil.findObj(mResultAll.transform, "Btn_next").GetComponent<UIButton>().onClick, this.ClickResultNext);
        EventDelegate.Add(mResultAll.transform.Find("Btns_last").Find("Btn_next").GetComponent<UIButton>().onClick, this.ClickResultLastNext);
        EventDelegate.Add(mResultAll.transform.Find("Btns_last").Find("Btn_heropowerup").GetComponent<UIButton>().onClick, this.ClickGrowth);
        EventDelegate.Add(mResultAll.transform.Find("Btns_last").Find("Btn_party").GetComponent<UIButton>().onClick, this.ClickParty);
        EventDelegate.Add(mResultAll.transform.Find("Btns_last").Find("Btn_onemore").GetComponent<UIButton>().onClick, this.ClickGachaManyOneMode);
        // ミコカードにするボタンのアクションだけ追加しておく
        EventDelegate.Add(mResultAll.transform.Find("Btns_last").Find("Btn_touen").GetComponent<UIButton>().onClick, this.ClickMikoCardMenu);
        // The view toggle and the SNS share button work on the result panel. The share button is
        // made active here.
        EventDelegate.Add(ProjectUtil.findObj(mResultAll.transform, "Btn_view").GetComponent<UIButton>().onClick, this.ClickResultChangeView);
        EventDelegate.Add(ProjectUtil.findObj(mResultAll.transform, "Btn_sns").GetComponent<UIButton>().onClick, this.ClickSNSShare);
        ProjectUtil.findObj(mResultAll.transform, "Btn_sns").gameObject.SetActive(true);
		
		// Mode and tutorial phase start from neutral values each time initAsset runs.
		mMode = Mode.MODE_MAX;
        mTutorialPhase = TUTORIAL_MODE.NONE;
        mTutorialWindow = null;

        // The tutorial window exists only during the spirit gacha tutorial step. Otherwise
        // mTutorialWindow stays null.
        if (DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_SpiritGacha)
        {
            //チュートリアル用オブジェクト作成
			mTutorialWindow = AssetUtil.InstantiateAssetBundle("GUI_Tutorial_Gacha", mScene.transform);
            // Passing false keeps the window's local position and scale when it is reparented
            // under the GUI.
            mTutorialWindow.transform.SetParent(mScnGacha.transform, false);
            mTutorialWindow.SetActive(false);
        }

        // Both presentation stages go on the "Auth" layer and start hidden.
        mAuthStage = AssetUtil.InstantiateAssetBundle("st_gacha_a", mScene.transform);
        ProjectUtil.SetLayer(mAuthStage, LayerMask.NameToLayer("Auth"));
        mAuthStage.SetActive(false);

        mAuthMikoStage = AssetUtil.InstantiateAssetBundle("st_gacha_b", mScene.transform);
        ProjectUtil.SetLayer(mAuthMikoStage, LayerMask.NameToLayer("Auth"));
        mAuthMikoStage.SetActive(false);

        // The same name string is used for the bundle, the object's name and the "put_" anchor
        // lookup. This gives "put_st_005_sa_a".
        var name = "st_005_sa_a";
        mNewSSRStage = AssetUtil.InstantiateAssetBundle(name, mScene.transform);
        mNewSSRStage.name = name;
        var put = ProjectUtil.findObj(mNewSSRStage.transform, "put_" + name);
        // If the stage has no put anchor, no grass or tree is placed.
        if (put != null)
        {
            var grassName = "put_grass_a";
            // The grass and tree originals sit under the hidden holder, so only their copies show
            // in the stage.
            var grass = AssetUtil.InstantiateAssetBundle(grassName, mUnUse.transform);
            var treeName = "put_tree_a";
            var tree = AssetUtil.InstantiateAssetBundle(treeName, mUnUse.transform);
            foreach (Transform child in put)
            {
                // Matches by prefix. For example, a child named "put_grass_a_02" gets a grass
                // copy, and "put_tree_a_01" gets a tree copy. Children that match neither prefix
                // are left empty.
                if (child.name.IndexOf(grassName) == 0)
                {
                    // Each copy is attached without keeping world position, so it sits at its
                    // anchor's local origin.
                    GameObject.Instantiate(grass).transform.SetParent(child, false);
                }
                else if (child.name.IndexOf(treeName) == 0)
                {
                    GameObject.Instantiate(tree).transform.SetParent(child, false);
                }
            }
        }
        // The layer is set after the grass and tree copies are attached beneath the stage.
        ProjectUtil.SetLayer(mNewSSRStage, LayerMask.NameToLayer("Auth"));

        name = "sky_noon_a";
        mNewSSRSky = AssetUtil.InstantiateAssetBundle(name, mScene.transform);
        mNewSSRSky.name = name;
        ProjectUtil.SetLayer(mNewSSRSky, LayerMask.NameToLayer("Auth"));

        // The stage and sky for a new SSR stay hidden until they are shown elsewhere.
        mNewSSRStage.SetActive(false);
        mNewSSRSky.SetActive(false);
    }

    /// <summary>
    /// Requests one texture bundle for each lineup entry, owned by SceneGacha. For example, a
    /// labelTexName of "abc" loads "Textures/Gacha/GachaBtn/abc".
    /// </summary>
    private void LoadGachaList()
    {
        // The lineup is fetched with the argument false. The result becomes the list that the loop
        // below walks.
        gachaDataList = DataManager.GetGachaLineupData().GetGachaDataList(false);

        foreach(var id in gachaDataList)
        {
            var fileName = "Textures/Gacha/GachaBtn/" + id.labelTexName;
            AssetUtil.LoadAssetBundle(fileName, AssetManager.OWNER.SceneGacha, 0);
        }
    }

}
