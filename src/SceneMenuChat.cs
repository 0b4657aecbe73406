/*
 * Runs the chat stamp editing menu scene as a step machine advanced once per Update call, after
 * Initialize has reset the step and found the scene root object by this class's type name. INIT
 * starts loading the one asset bundle and WAIT waits for it while the scene is active, then builds
 * the UI, attaches a MenuChatManager and fills it. LIVE polls the shared CmnMenu for a back press
 * or menu choice; on leaving it calls the manager's Reflect, disables touch and sleeps until the
 * scene is active again. NextScene turns the stored choice into a scene type.
 */
using UnityEngine;

// チャット編集.
public class SceneMenuChat : AbstractScene {
    // ロードリスト.
    private static readonly string[] LoadList = new string[] {	
		"Menu/GUI/GUI_chatcustomize",
  	};

    // パブリック.
    public SceneMenuChat() { }

	//---------------------------------------------------------------------------
    // 更新.
    //---------------------------------------------------------------------------

    // ステップ.
    private STEP	mStep = STEP.INIT;
	/// <summary>
	/// Steps run INIT, WAIT, LIVE, then alternate between LIVE and SLEEP; only Initialize sets the
	/// step back to INIT.
	/// </summary>
	private enum STEP {
		INIT	= 0,
		WAIT,
		LIVE,
		SLEEP,
        NONE
	}

	// ネクスト.
	private CmnMenu.MENU mNext = CmnMenu.MENU.NONE;

    //--------------------------------------------
    
    // メインオブジェクト.
    private GameObject mScene = null;

    // UIオブジェクト.
    private GameObject	mGuiChatCstm	= null;
    
    // マネージャー.
    private MenuChatManager mChatCstmManager	= null;
    
    //--------------------------------------------
    
    //---------------------------------------------------------------------------
    /*! @brief	初期化
    *   @param  なし
    *   @retval なし
    */
    //---------------------------------------------------------------------------
	public override void Initialize() {
		// ステップ.
        mStep = STEP.INIT;

        // シーン.
        mScene = GameObject.Find(this.GetType().ToString());

        // ネクスト.
        mNext = CmnMenu.MENU.NONE;
	}
    
    //---------------------------------------------------------------------------
    /*! @brief	アセットの初期化
    *   @param  なし
    *   @retval なし
    */
    //---------------------------------------------------------------------------
    private void initAsset() {
        // UIをロード.
        mGuiChatCstm = AssetUtil.InstantiateAssetBundle("GUI_chatcustomize", mScene.transform);

        // ボトムのオブジェクト.
        bool mIsClear = DataManager.GetAllQuestData().CheckclearAnythingVolume(BsConstans.VOLUME_TYPE.SECOND);
        // Exactly one of these two backgrounds ends up active: BgAll when the SECOND volume check
        // returns false, BgAll_New when it returns true.
        ProjectUtil.findObj(mGuiChatCstm.transform,"BgAll"    ).gameObject.SetActive(!mIsClear);
        ProjectUtil.findObj(mGuiChatCstm.transform,"BgAll_New").gameObject.SetActive(mIsClear);

        // コンポーネントを取得.
        mChatCstmManager    = mGuiChatCstm.AddComponent<MenuChatManager>();
        
        // 初期化.
        mChatCstmManager.Initialize();
    }
    
    //---------------------------------------------------------------------------
    /*! @brief	更新
    *   @param  なし
    *   @retval なし
    */
    //---------------------------------------------------------------------------
    // シーン更新.
	public override void Update() {
		switch(mStep) {
            //--------------------------------------------------
            // アセットロード.
            case STEP.INIT: {
                // ロード開始.
                AssetUtil.LoadAssetBundles(LoadList, this.GetType(), (mScene.activeSelf) ? 0 : 99);

                // ステップを進める.
                mStep = STEP.WAIT;
                
                // The state change takes effect on the next Update, so WAIT is first checked one
                // frame after loading starts.
                break;
            }

            // アセットロード待ち.
            case STEP.WAIT: {
                // シーンがアクティブでなければ進まない.
                if(!mScene.activeSelf) break;

                // If the scene was inactive during INIT, loading started at priority 99; once the
                // scene is active, the priority is raised to 0 on each frame that loading
                // continues. After loading, initAsset must run before SetGui because it creates
                // mChatCstmManager, and the bundle is unloaded only after the UI has been
                // instantiated from it.
                if(AssetUtil.IsLoadingAssetBundle(this.GetType())) {
                    // 優先度を上げる.
                    AssetUtil.ChangeLoadAssetBundlePriority(this.GetType(), 0);

                    // ロード表示.
                    SceneManager.GetInstance().SetLoadingWindow(true);

                } else {
                    // ロード表示.
                    SceneManager.GetInstance().SetLoadingWindow(false);
                    
                    // アセット初期化.
                    initAsset();
                    
                    // アンロード.
                    AssetUtil.UnloadAssetBundle(null, this.GetType(), true);
                    
                    // 画面にデータを割り当てる.
                    mChatCstmManager.SetGui();
                    
                    // ステップを進める.
                    mStep = STEP.LIVE;
                }

                break;
            }

            //--------------------------------------
            // メインループ.
            case STEP.LIVE: {
                // 戻るボタン.
                if(CmnMenu.GetInstance().getReturn()) {
                    // ClickReturn only sets mNext, so the exit check below ends the scene in this
                    // same frame.
                    ClickReturn();
                }
                // The return type, title and info text are sent to CmnMenu again on every LIVE
                // frame.
                CmnMenu.GetInstance().setRetType(CmnMenu.RETURN.RETURN);

                // タイトル.
                CmnMenu.GetInstance().setTitle("チャット編集");

                // タイトルインフォメーション.
                CmnMenu.GetInstance().setInfo("マルチクエストに持ち込むチャットスタンプを変更できます");

                // メニュー.
                if(mNext == CmnMenu.MENU.NONE) {
                    // mNext is read from CmnMenu only while it is still NONE, so a back press
                    // handled earlier in this frame is not overwritten.
                    mNext = CmnMenu.GetInstance().getMenu();
                }

                // 終了.
                if(!mScene.activeSelf ||  mNext != CmnMenu.MENU.NONE) {
                    // 反映.
                    mChatCstmManager.Reflect();
                    
                    // タッチ無効.
                    ProjectUtil.findComponent<UICamera>(mScene.transform).enabled = false;

                    // 次のシーンに行けるよ～.
                    IsEnd(true);

                    // ステップ.
                    mStep = STEP.SLEEP;
                }

                break;
            }

            // スリープ.
            case STEP.SLEEP: {
                // SLEEP waits for the scene object to become active again. mNext is then cleared
                // first so the old choice does not end LIVE right away, touch is restored, and
                // SetGui refills the screen.
                if(mScene.activeSelf) {
                    // ネクストをnullに.
                    mNext = CmnMenu.MENU.NONE;

                    // シーンに入れるよ～.
                    IsEnd(false);

                    // タッチ有効.
                    ProjectUtil.findComponent<UICamera>(mScene.transform).enabled = true;

                    // 画面にデータを割り当てる.
                    mChatCstmManager.SetGui();

                    // ステップ.
                    mStep = STEP.LIVE;
                }

                break;
            }
        }
    }
    
    //------------------------------------------
    // 戻るボタン.
	private void ClickReturn() {
		// After a back press, NextScene passes ETCETRA to getSceneType.
		mNext = CmnMenu.MENU.ETCETRA;
	}

	//---------------------------------------------------------------------------
    /*! @brief	次のシーン
    *   @param  なし
    *   @retval シーン
    */
    //---------------------------------------------------------------------------
	public override System.Type NextScene() {
        // mNext keeps the choice that ended LIVE until SLEEP clears it, so this returns that scene
        // type. It is called with NONE if nothing was chosen.
        return CmnMenu.GetInstance().getSceneType(mNext);
    }
    
    //---------------------------------------------------------------------------
    /*! @brief	稼働しているかどうか
    *   @param  なし
    *   @retval なし
    */
    //---------------------------------------------------------------------------
    public override bool IsLive() {
        // Only LIVE counts as live; INIT, WAIT and SLEEP all return false.
        return (mStep == STEP.LIVE) ? true : false;
    }
}
