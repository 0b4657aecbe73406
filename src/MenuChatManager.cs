/*
 * Runs the chat stamp editing screen: 12 equip slots backed by mEquipList and a paged grid of
 * STOCK_NUM stock slots backed by the user's stock list. Initialize must run first; it finds child
 * objects and attaches a stamp component to each slot. SetGui then copies user data in and lays
 * out page 0, and Reflect commits the equip array only if some entry differs. Stamp items call
 * SetTouchStamp to select and SwapStamp to exchange or overwrite slots. Stock stamps that are
 * already equipped are greyed out and their colliders disabled.
 */
using UnityEngine;
using System.Collections.Generic;

//*********************************************************
// メニューチャットマネージャ.
//*********************************************************
public class MenuChatManager : ProjectBehaviour {
    /// <summary>
    /// MenuChatStockStamp also uses this to compute its list index, so it must equal the number of
    /// stock slots.
    /// </summary>
    public const int STOCK_NUM = 10;

    /// <summary>
    /// The size matches mEquipList, and SetGui requires the user's equip list to have exactly this
    /// many entries.
    /// </summary>
    private MenuChatEquipStamp[] mEquipStampList = new MenuChatEquipStamp[12];
    private MenuChatStockStamp[] mStockStampList = new MenuChatStockStamp[STOCK_NUM];

    private UILabel mPageText;
    private GameObject mSelectFrame;

    private UISprite mTouchStampSpr;
    private MenuChatStampItem mTouchedStamp;

    /// <summary>
    /// Working copy edited by swaps; it reaches user data only through Reflect.
    /// </summary>
    private int[] mEquipList = new int[12];
    private int mPage;
    private int mPageMax;
    /// <summary>
    /// Holds the user data's list object itself, assigned in SetGui.
    /// </summary>
    private List<int> mStockList;

    public MenuChatStampItem TouchedStamp { get { return mTouchedStamp; } }
    public int[] EquipList { get { return mEquipList; } }
    public List<int> StockList { get { return mStockList; } }
    public int Page { get { return mPage; } }

    public override void Initialize() {
        mSelectFrame = transform.Find("select_light").gameObject;
        mSelectFrame.SetActive(false);

        mTouchStampSpr = ProjectUtil.GetComponentFromObj<UISprite>(transform, "Stick_Stamp");
        mTouchStampSpr.gameObject.SetActive(false);

        Transform tempTrans = transform.Find("battlechatstamp").Find("stamp");
        for (int i = 0; i < mEquipStampList.Length; ++i) {
            // Children are named Stamp01 to Stamp12.
            mEquipStampList[i] = tempTrans.Find("Stamp" + (i + 1).ToString("D2")).gameObject.AddComponent<MenuChatEquipStamp>();
            mEquipStampList[i].Initialize(this, i, mTouchStampSpr.transform);
        }

        tempTrans = transform.Find("selectchatstamp");
        mPageText = ProjectUtil.GetComponentFromObj<UILabel>(tempTrans.Find("number"), "txt_number");

        UIButton tempButton = tempTrans.Find("btn_pointer01").GetComponent<UIButton>();
        EventDelegate.Add(tempButton.onClick, ClickArrowL);

        tempButton = tempTrans.Find("btn_pointer02").GetComponent<UIButton>();
        EventDelegate.Add(tempButton.onClick, ClickArrowR);

        tempTrans = tempTrans.Find("stamp");
        for (int i = 0; i < mStockStampList.Length; ++i) {
            mStockStampList[i] = tempTrans.Find("Stamp" + (i + 1).ToString("D2")).gameObject.AddComponent<MenuChatStockStamp>();
            mStockStampList[i].Initialize(this, i, mTouchStampSpr.transform);
        }
    }

    public void SetGui() {
        // 装備チャット.
        List<int> equipChaList = DataManager.GetUserData().equipChatID;
        // On a count mismatch only an error is logged, and the equip slots keep their previous ids
        // and sprites.
        if (equipChaList.Count == mEquipList.Length) {
            for (int i = 0; i < mEquipList.Length; ++i) {
                mEquipList[i] = equipChaList[i];
                mEquipStampList[i].UpdateSpr();
            }
        }
        else {
            Debug.LogError("SceneMenuChat.cs: チャットIDリストが取得できません");
        }

        // ストックチャット.
        mStockList = DataManager.GetUserData().stockChatID;
        // Ceiling division: 23 stamps over 10 slots gives 2 with remainder 3, so 3 pages; an empty
        // list gives 0 pages and the label "1/0".
        mPageMax = mStockList.Count / mStockStampList.Length;
        if (mStockList.Count % mStockStampList.Length != 0) {
            ++mPageMax;
        }
        mPage = 0;

        setPage();
    }

    // 再反映.
    public void Reflect() {
        SetTouchStamp(null);

        // 装備チャット（一個でもチェック）.
        List<int> equipChaList = DataManager.GetUserData().equipChatID;
        // The comparison avoids a save when nothing changed; any one difference commits the whole
        // array as a new list.
        if (equipChaList.Count == mEquipList.Length) {
            for (int i = 0; i < mEquipList.Length; ++i) {
                if (equipChaList[i] != mEquipList[i]) {
                    DataManager.GetUserData().SetEquipChat(new List<int>(mEquipList));
                    break;
                }
            }
        }

        // ストックチャットは使用しないので放置.
    }

    private void setPage() {
        // Index of the first stock entry on this page, e.g. page 2 starts at entry 20.
        int selTempIdx = mPage * mStockStampList.Length;
        for (int i = 0; i < mStockStampList.Length; ++i) {
            if (selTempIdx < mStockList.Count) {
                // The stock item's StampId depends on mPage, so its sprite must be refreshed on
                // every page change.
                mStockStampList[i].UpdateSpr();
                // A stamp already equipped is greyed out and loses its collider, so it cannot be
                // picked again.
                if (System.Array.IndexOf(mEquipList, mStockList[selTempIdx]) < 0) {
                    mStockStampList[i].StampColor = Color.white;
                    mStockStampList[i].Collision = true;
                }
                else {
                    mStockStampList[i].StampColor = Color.grey;
                    mStockStampList[i].Collision = false;
                }
                mStockStampList[i].gameObject.SetActive(true);
            }
            else {
                // Slots past the end of the list are hidden, and only the trailing slots of the
                // last page can be hidden.
                mStockStampList[i].gameObject.SetActive(false);
            }
            ++selTempIdx;
        }

        mPageText.text = (mPage + 1).ToString() + "/" + mPageMax.ToString();
    }

    public void SetTouchStamp(MenuChatStampItem inTouchedStamp) {
        mTouchedStamp = inTouchedStamp;

        if (inTouchedStamp != null) {
            // The touch sprite is the drag target of every item, so it starts at the touched
            // item's position.
            mTouchStampSpr.transform.position = inTouchedStamp.transform.position;
            mTouchStampSpr.spriteName = ChatStampGUIBase.GetStampSprite(inTouchedStamp.StampId);
            mTouchStampSpr.gameObject.SetActive(true);

            // The frame is reparented with its local offsets kept, so it sits on the selected
            // item.
            mSelectFrame.transform.SetParent(inTouchedStamp.transform, false);
            mSelectFrame.SetActive(true);
        }
        else {
            mTouchStampSpr.gameObject.SetActive(false);
            mSelectFrame.SetActive(false);
        }
    }

    // 装備枠のチャットをストック枠のチャットで上書き.
    private void equipStamp(MenuChatEquipStamp inDst, MenuChatStockStamp inSrc) {
        // 元居た場所を色灰色に.
        inSrc.StampColor = Color.grey;
        inSrc.Collision = false;

        // Searches only the current page for the stamp being replaced and re-enables it. It stops
        // at the first hidden slot because hidden slots only trail the page.
        for (int i = 0; i < mStockStampList.Length; ++i) {
            if (!mStockStampList[i].gameObject.activeSelf) {
                break;
            }

            // ストック枠から元装備枠のチャットと一致するものを色白に.
            if (mStockStampList[i].StampId == inDst.StampId) {
                mStockStampList[i].StampColor = Color.white;
                mStockStampList[i].Collision = true;
                break;
            }
        }

        // 装備枠のチャットを変更.
        inDst.StampId = inSrc.StampId;
        inDst.UpdateSpr();
    }

    // チャット入れ替え.
    public bool SwapStamp(MenuChatStampItem inDst, MenuChatStampItem inSrc) {
        // 同じスタンプ同士の入れ替えの場合.
        if (inDst == inSrc) {
            // False tells the caller to skip the click sound.
            return false;
        }

        // For an equip and stock pair in either order, the equip item is the one overwritten and
        // the stock item is never changed.
        if (inDst is MenuChatEquipStamp && inSrc is MenuChatEquipStamp) {
            int temp = inDst.StampId;
            inDst.StampId = inSrc.StampId;
            inSrc.StampId = temp;
            // スプライトも入れ替え.
            inDst.UpdateSpr();
            inSrc.UpdateSpr();
        }
        else if (inDst is MenuChatEquipStamp && inSrc is MenuChatStockStamp) {
            equipStamp((MenuChatEquipStamp)inDst, (MenuChatStockStamp)inSrc);
        }
        else if (inDst is MenuChatStockStamp && inSrc is MenuChatEquipStamp) {
            equipStamp((MenuChatEquipStamp)inSrc, (MenuChatStockStamp)inDst);
        }

        return true;
    }

    // 左矢印を押した時.
    private void ClickArrowL() {
        // スタンプ間入れ替えインターバル中は矢印のクリックを受け取らない.
        if (mTouchedStamp != null && mTouchedStamp is MenuChatStockStamp) {
            // Arrows are ignored mid-drag. Otherwise a stock selection is dropped, because paging
            // would change which stamp that item refers to.
            if (mTouchedStamp.IsDrag) {
                return;
            }
            else {
                SetTouchStamp(null);
            }
        }

        // Paging wraps around; with 0 pages, mPage stays 0.
        if (--mPage < 0) {
            // Left from page 0 wraps to the last page, e.g. 3 pages gives page 2.
            mPage = mPageMax > 0 ? mPageMax - 1 : 0;
        }
        setPage();

        // 決定SE.
        SoundManager.Play("srb_se_click");
    }

    // 右矢印を押した時.
    private void ClickArrowR() {
        // スタンプ間入れ替えインターバル中は矢印のクリックを受け取らない.
        if (mTouchedStamp != null && mTouchedStamp is MenuChatStockStamp) {
            if (mTouchedStamp.IsDrag) {
                return;
            }
            else {
                SetTouchStamp(null);
            }
        }

        // Right from the last page wraps to 0; with 0 pages the increment gives 1 >= 0, so mPage
        // returns to 0.
        if (++mPage >= mPageMax) {
            mPage = 0;
        }
        setPage();

        // 決定SE.
        SoundManager.Play("srb_se_click");
    }

}
