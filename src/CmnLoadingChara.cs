/*
 * Drives a loading screen with two modes: an animation view shown by Movie and a paged character
 * profile shown by Chara, with a progress gauge in each. One instance registers itself in Awake
 * and clears itself in OnDestroy, and the static helpers use that registration to check visibility
 * and unload the asset bundle. Initialize wires the skip and page buttons and hides the object.
 * Callers then show a mode, feed Gage a ratio, poll Skip(true) to consume a pending skip press,
 * and call Erase to hide the screen.
 */
using UnityEngine;


/// <summary>
/// ロード画面：キャラ用
/// </summary>
public class CmnLoadingChara : ProjectBehaviour
{
    /// <summary>
    /// スキップが押されたフラグ
    /// </summary>
    bool mSkip;


    /// <summary>
    /// ページ
    /// </summary>
    int mPage;


    /// <summary>
    /// コンストラクタ
    /// </summary>
    private CmnLoadingChara()
    {
    }
    
    
    /// <summary>
    /// インスタンス
    /// </summary>
    static CmnLoadingChara mInstance = null;


    /// <summary>
    /// インスタンスの取得
    /// </summary>
    /// <returns>インスタンス</returns>
    public static CmnLoadingChara GetInstance()
    {
        return mInstance;
    }
    
    
    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize()
    {
        // Detaching makes the object a scene root, so its former parent's transform or activation
        // no longer affects it.
        base.transform.parent = null;
        
        EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(base.gameObject, "Btn_Skip").onClick, clickSkip);
        EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(base.gameObject, "Btn_page01").onClick, clickLeft);
        EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(base.gameObject, "Btn_page02").onClick, clickRight);
        
        //　表示OFF
        base.gameObject.SetActive(false);
        
        //　初期化
        mSkip = false;
        mPage = 0;
    }
    
    
    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
    }

    
    /// <summary>
    /// スキップが押された
    /// </summary>
    void clickSkip()
    {
        // The flag stays set until Skip reads and clears it.
        mSkip = true;
    }
    
    
    /// <summary>
    /// 左
    /// </summary>
    void clickLeft()
    {
        Transform rRoot = ProjectUtil.findObj(transform, "page_data");
        int i;
        // Wraps around: with three pages, going left from page 0 lands on page 2.
        if(--mPage < 0) mPage = rRoot.childCount-1;
        i = 0;
        // Only the child whose index equals mPage stays active, and every other page is hidden.
        foreach(Transform rChild in rRoot) rChild.gameObject.SetActive(i++ == mPage);
    }
    
    
    /// <summary>
    /// 右
    /// </summary>
    void clickRight()
    {
        Transform rRoot = ProjectUtil.findObj(transform, "page_data");
        int i;
        // Going right from the last child wraps back to page 0.
        if(++mPage >= rRoot.childCount) mPage = 0;
        i = 0;
        foreach(Transform rChild in rRoot) rChild.gameObject.SetActive(i++ == mPage);
    }
    
    
    /// <summary>
    /// ムービー
    /// </summary>
    public void Movie()
    {
        base.gameObject.SetActive(true);
        ProjectUtil.findObj(transform, "anime").gameObject.SetActive(true);
        ProjectUtil.findObj(transform, "loading_chara_profile").gameObject.SetActive(false);
        
        // Passing false hides the skip button and discards any press made before the movie
        // started.
        Skip(false);
    }
    
    
    /// <summary>
    /// スキップ操作
    /// </summary>
    /// <param name="sw">ON/OFF</param>
    /// <returns>真のとき押されている</returns>
    public bool Skip(bool sw)
    {
        ProjectUtil.findObj(transform, "Btn_Skip").gameObject.SetActive(sw);
        
        // A press is reported only while sw is true, and the flag is cleared either way, so each
        // press is reported at most once.
        bool rRet = mSkip && sw;
        mSkip = false;
        return rRet;
    }
    
    
    /// <summary>
    /// キャラ
    /// </summary>
    public void Chara()
    {
        base.gameObject.SetActive(true);
        ProjectUtil.findObj(transform, "anime").gameObject.SetActive(false);
        ProjectUtil.findObj(transform, "loading_chara_profile").gameObject.SetActive(true);

        // A huge value makes clickRight's increment exceed childCount and wrap to 0, so the
        // profile opens on the first page.
        mPage = 9999999;

        clickRight();
    }
    
    
    /// <summary>
    /// ゲージの更新
    /// </summary>
    /// <param name="r">比率</param>
    public void Gage(float r)
    {
        // Both gauges get the same value, so whichever mode is visible shows the current progress.
        Transform[] rRoots = {ProjectUtil.findObj(transform, "Loadinggage_anime"), ProjectUtil.findObj(transform, "Loadinggage_chara")};
        foreach(var rRoot in rRoots)
        {
            ProjectUtil.GetComponentFromObj<UISprite>(rRoot, "loadinggage_gage").fillAmount = r;
            // The "0%" format multiplies by 100 and rounds, so 0.456 shows "46%".
            ProjectUtil.GetComponentFromObj<UILabel>(rRoot, "num_percent").text = r.ToString("0%");
        }
    }
    
    
    /// <summary>
    /// 消去
    /// </summary>
    public void Erase()
    {
        base.gameObject.SetActive(false);
    }
    
    
    /// <summary>
    /// ウェイク
    /// </summary>
    private void Awake()
    {
        // Whichever instance wakes last is the one GetInstance returns.
        mInstance = this;
    }
    
    
    /// <summary>
    /// 処理終了
    /// </summary>
    void OnDestroy()
    {
        mInstance = null;
    }
    
    
    /// <summary>
    /// 表示しているかどうか
    /// </summary>
    /// <returns>真のとき表示</returns>
    public static bool isActive()
    {
        // This uses activeSelf, the object's own flag, rather than whether a parent hides it.
        return GetInstance() != null && GetInstance().gameObject.activeSelf;
    }
    
    
    /// <summary>
    /// 破棄
    /// </summary>
    public static void Destroy()
    {
        // With no registered instance, this does nothing.
        if(GetInstance() != null)
        {
            AssetUtil.DestroyAssetBundle(GetInstance().gameObject);
            AssetUtil.UnloadAssetBundle("GUI_Loading_chara", AssetManager.OWNER.CmnWindow, true);
        }
    }
}
