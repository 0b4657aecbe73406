/*
 * Shows the pot rank-up popup and steps it through its phases with a state machine driven by
 * Update. ShowCanipodRankup(true, type) stores the starting pot type and resets the step to INIT.
 * INIT wires the buttons, starts the texture bundle load and plays the open animation. WAIT holds
 * until the bundle is loaded. AUTH watches the Auth animation's playTime and, each time it passes
 * checkTime, switches to the next evolved pot type that has not yet been played. LIVE waits for a
 * close or buy click, or for ShowCanipodRankup(false); any of these sets mAnimFlag and plays the
 * close animation. When that animation ends, LIVE releases the texture and bundle and moves to
 * SLEEP.
 */
using UnityEngine;

public class CanipodRankup : ProjectBehaviour
{
    [SerializeField]
    private GameObject mWindow;
    [SerializeField]
    private Animation mAnimation;
    [SerializeField]
    private UIButton mCloseBtn;

    private enum STEP
    {
        INIT,
        WAIT,
        AUTH,
        LIVE,
        SLEEP,
        NONE,
    }

    private STEP mStep;
    public bool mVisible = true;
    private CharCardScenario ccs;

    private UIButton mBuyBtn;
    private UserWonderPot mUserWonderPod;
    /// <summary>
    /// Set once a close animation has started. It blocks further close requests, and LIVE uses it
    /// to know when to tear down.
    /// </summary>
    private bool mAnimFlag = false;
    private CanipodManager.CanipodType mNowPlayCanipodType;
    /// <summary>
    /// playTime threshold in seconds on the Auth animation, after which AUTH moves on to the next
    /// evolved pot.
    /// </summary>
    private float checkTime = 3.8f;

    public override void Initialize()
    {
        mStep = STEP.INIT;
    }

    /// <summary>
    /// Runs from INIT on every show. ccs is created only once and then reused, and the Auth
    /// playTime is reset to 0 so the animation restarts.
    /// </summary>
    private void InitAsset()
    {
        EventDelegate.Add(mCloseBtn.onClick, ClickClose);
        AssetUtil.LoadAssetBundle("Textures/ModeOpen/modeopen_033", AssetManager.OWNER.SceneHome);

        if(ccs == null)
        {
            ccs = ProjectUtil.findObj(mWindow.transform, "CharImage").gameObject.AddComponent<CharCardScenario>();
        }
        ccs.id = 161;

        mBuyBtn = ProjectUtil.findObj(mWindow.transform, "Btn_buy").GetComponent<UIButton>();
        EventDelegate.Add(mBuyBtn.onClick, ClickBuyCanipod);

        mBuyBtn.transform.Find("txt_buy").GetComponent<UILabel>().text = "壺購入へ";

        mWindow.transform.Find("window_serif").Find("txt_01").GetComponent<UILabel>().text = "あれれっ？";
        mWindow.transform.Find("window_serif").Find("txt_02").GetComponent<UILabel>().text = "えと……これで間違いなしよ！";

        // アニメーションリセット
        mWindow.transform.Find("Auth").GetComponent<AEAuth3.NGUIAEImage>().playTime = 0;
        mAnimation.Play("cmn_window_open_black");
    }

    /// <summary>
    /// 進化後のツボを表示
    /// </summary>
    /// <param name="_CanipodType">表示するトス壺のタイプ</param>
    private void SetCanipod(CanipodManager.CanipodType _CanipodType)
    {
        // Sets the sprites from mNowPlayCanipodType rather than from the parameter, so callers set
        // that field first. Setting playTime to 0.2 drops it below checkTime, which stops AUTH
        // from switching again until the animation reaches checkTime once more.
        AEAuth3.NGUIAEImage niae = mWindow.transform.Find("Auth").GetComponent<AEAuth3.NGUIAEImage>();
        niae.playTime = 0.2f;

        UISprite podBefore = mWindow.transform.Find("Icon_pod_before").GetComponent<UISprite>();
        UISprite podAfter = ProjectUtil.GetComponentFromObj<UISprite>(this.mWindow.transform, "Icon_pod_after_color");
        UISprite addPod = ProjectUtil.GetComponentFromObj<UISprite>(this.mWindow.transform, "add");
        UISprite podEff = ProjectUtil.GetComponentFromObj<UISprite>(this.mWindow.transform, "Icon_pod_Eff");
        // The before, after and effect sprites all use the same pod sprite; only "add" uses the
        // add sprite.
        podBefore.spriteName = CanipodManager.GetInstance().GetPodSpriteName(mNowPlayCanipodType);
        podAfter.spriteName = CanipodManager.GetInstance().GetPodSpriteName(mNowPlayCanipodType);
        addPod.spriteName = CanipodManager.GetInstance().GetAddSpriteName(mNowPlayCanipodType);
        podEff.spriteName = CanipodManager.GetInstance().GetPodSpriteName(mNowPlayCanipodType);

        CanipodManager.GetInstance().EndEvolutionFlg(_CanipodType);
    }

    private void Update()
    {
        switch(mStep)
        {
            case STEP.INIT:
                InitAsset();
                mVisible = true;
                mWindow.SetActive(true);
                SoundManager.Play("srb_se_kani_rankup");
                mStep = STEP.WAIT;
            break;
        
            case STEP.WAIT:
                // Polled every frame until the bundle reports loaded, then its texture is
                // assigned.
                if(AssetUtil.CheckAssetBundleLoaded("modeopen_033"))
                {                    
                    ProjectUtil.findObj(this.mWindow.transform, "InfoTexture").GetComponent<UITexture>().mainTexture = AssetUtil.GetAssetBundle("modeopen_033") as Texture2D;
                    mStep = STEP.AUTH;
                }
            break;
        
            case STEP.AUTH:
                AEAuth3.NGUIAEImage niae = mWindow.transform.Find("Auth").GetComponent<AEAuth3.NGUIAEImage>();
                // Example: the starting type is shown; when playTime reaches 3.8 and a later
                // unplayed evolution exists, it becomes current and playTime drops to 0.2. When
                // none is left, AUTH waits for the animation to stop and then enters LIVE.
                CanipodManager.CanipodType nextEvolutionPod = CheckNextEvolution();
                if (niae.playTime >= checkTime &&
                    nextEvolutionPod != CanipodManager.CanipodType.CaniPodType_End)
                {
                    mNowPlayCanipodType = nextEvolutionPod;
                    SetCanipod(mNowPlayCanipodType);
                }
                else if (!niae.IsPlaying())
                {
                    mStep = STEP.LIVE;
                }
            break;

            case STEP.LIVE:
                // Leaves only after a close was requested and the close animation has finished. It
                // then clears the character id and texture and unloads the bundle.
                if(mAnimFlag && !mAnimation.isPlaying)
                {
                    mWindow.SetActive(false);
                    mAnimFlag = false;
                    mStep = STEP.SLEEP;
                    if(ccs != null)
                    {
                        ccs.id = 0;
                    }
                    ProjectUtil.findObj(this.mWindow.transform, "InfoTexture").GetComponent<UITexture>().mainTexture = null;
                    AssetUtil.UnloadAssetBundle("modeopen_033",AssetManager.OWNER.SceneHome, true);
                }
            break;

            case STEP.SLEEP:
                // Runs every frame while asleep and keeps the popup hidden until
                // ShowCanipodRankup(true) resets the step.
                mVisible = false;
                mAnimation.gameObject.SetActive(false);
            break;

            default:
            break;
        }
    }

    private void ClickClose()
    {
        // Ignored outside LIVE or while a close animation is already running.
        if(mAnimFlag || mStep != STEP.LIVE) return;
        mAnimFlag = true;
        mAnimation.Play("cmn_window_close_black");
        SoundManager.Play("srb_se_cancel");
    }

    private void ClickBuyCanipod()
    {
        if(mAnimFlag || mStep != STEP.LIVE) return;
        // Opens the pot window through CmnWindow, then closes this popup the same way the close
        // button does.
        CmnWindow.GetInstance().SetCanipodWindow(true);
        mAnimFlag = true;
        mAnimation.Play("cmn_window_close_black");
        SoundManager.Play("srb_se_decide");
    }

    /// <summary>
    /// Passing true starts the sequence from the given type. Passing false only starts the close
    /// animation when the popup is active, in LIVE, and not already closing; otherwise it does
    /// nothing.
    /// </summary>
    public void ShowCanipodRankup(bool flag, CanipodManager.CanipodType canipodType = CanipodManager.CanipodType.CaniPodType_End)
    {
        if(flag)
        {
            // 進化アニメーションを開始
            mNowPlayCanipodType = canipodType;
            SetCanipod(mNowPlayCanipodType);
            mStep = STEP.INIT;
            mVisible = true;
            mAnimation.gameObject.SetActive(true);
        }
        else
        {
            if(mAnimation.gameObject.activeSelf && mStep == STEP.LIVE && !mAnimFlag)
            {
                mAnimFlag = true;
                mAnimation.Play("cmn_window_close_black");
            }
        }
    }

    /// <summary>
    /// 次に再生する進化後トス壺が残っているか
    /// </summary>
    private CanipodManager.CanipodType CheckNextEvolution()
    {
        // Walks the enum values after the current one in declaration order. It returns the first
        // type that is an evolution pod and not yet flagged as played, or CaniPodType_End when
        // none is found.
        for (CanipodManager.CanipodType type = mNowPlayCanipodType + 1; type < CanipodManager.CanipodType.CaniPodType_End; type++)
        {
            if (CanipodManager.GetInstance().IsEvolutionPod(type, false) && !CanipodManager.GetInstance().CheckPlayEvolutionFlg(type))
            {
                return type;
            }
        }
        return CanipodManager.CanipodType.CaniPodType_End;
    }
}
