/*
 * Runs the option menu scene as a step machine. INIT queues the option GUI bundle and a voice
 * sound. WAIT stays idle while the scene is inactive and shows a loading window until loading
 * finishes. It then builds the GUI and its option manager and goes LIVE. LIVE sleeps once the
 * scene is deactivated or a next menu is chosen, pushing settings through the option manager
 * first. SLEEP returns to LIVE when the scene becomes active again. NextScene maps the chosen menu
 * to a scene type through CmnMenu.
 */
using UnityEngine;

public class SceneMenuOption : AbstractScene {

	static readonly string[] LoadList = {
		"Menu/GUI/GUI_Option",
	};

	//============================================================
	// Private
	//============================================================
	private enum STEP{
		INIT,
		WAIT,
		LIVE,
		SLEEP,
		NONE,
	};
	private STEP mStep;
	private CmnMenu.MENU mNext;
	//============================================================
	// Object
	//============================================================
	private GameObject mScene;
	private GameObject mGuiOption;

	private MenuOptionManager mOptionManager;


	public override void Initialize () {
		mStep = STEP.INIT;

		mScene = GameObject.Find(this.GetType().ToString());
		mNext = CmnMenu.MENU.NONE;
	}

	void initAsset(){
		mGuiOption = AssetUtil.InstantiateAssetBundle("GUI_Option", mScene.transform);

		// Exactly one background is active: BgAll_New when the second volume is cleared, BgAll
		// otherwise.
		bool all_clear = DataManager.GetAllQuestData().CheckclearAnythingVolume( BsConstans.VOLUME_TYPE.SECOND );
		ProjectUtil.findObj( mGuiOption.transform, "BgAll" ).gameObject.SetActive( !all_clear );
		ProjectUtil.findObj( mGuiOption.transform, "BgAll_New" ).gameObject.SetActive( all_clear );

		mOptionManager = mGuiOption.AddComponent<MenuOptionManager>();
		mOptionManager.Initialize();
	}

	public override void Update () {
		switch(mStep){
		case STEP.INIT:
			// Priority 0 applies when the scene is visible; otherwise a deferred priority of 99 is
			// used.
			AssetUtil.LoadAssetBundles( LoadList, this.GetType(), (mScene.activeSelf) ? 0 : 99 );
			AssetUtil.LoadSound( "cv_0019", this.GetType(), (mScene.activeSelf) ? 0 : 99 );
			mStep = STEP.WAIT;
			break;
		
		case STEP.WAIT:
			if( !mScene.activeSelf ) break;

			// A load queued at 99 is raised to 0 once the scene becomes visible.
			if( AssetUtil.IsLoadingAssetBundle( this.GetType() ) ){
				AssetUtil.ChangeLoadAssetBundlePriority( this.GetType(), 0 );
				SceneManager.GetInstance().SetLoadingWindow( true );
			}else{
				SceneManager.GetInstance().SetLoadingWindow( false );
				// initAsset runs before the unload so the GUI is instantiated while the bundle is
				// loaded.
				initAsset();
				SoundManager.LoadCueSheet( "cv_0019" );
				AssetUtil.UnloadAssetBundle( (string)null, this.GetType(), true );
				
				mOptionManager.SetGui();
				
				mStep = STEP.LIVE;
			}
			break;
		
		case STEP.LIVE:
			if( CmnMenu.GetInstance().getReturn() == true ){
				// This sets mNext to ETCETRA, which is not NONE, so the check below sleeps in this
				// same frame.
				ClickReturn();
			}
			CmnMenu.GetInstance().setRetType( CmnMenu.RETURN.RETURN );

			CmnMenu.GetInstance().setTitle( "オプション" );
			CmnMenu.GetInstance().setInfo( "各種設定が行えます" );

			// A choice is latched once and kept until SLEEP clears it on reactivation.
			if( mNext == CmnMenu.MENU.NONE ){
				mNext = CmnMenu.GetInstance().getMenu();
			}

			if( !mScene.activeSelf || mNext != CmnMenu.MENU.NONE ){
				mOptionManager.Reflect();

				// Input is switched off while asleep and re-enabled on wake.
				ProjectUtil.findComponent<UICamera>(mScene.transform).enabled = false;
				IsEnd( true );
				mStep = STEP.SLEEP;
			}
			break;
		
		case STEP.SLEEP:
			if( mScene.activeSelf ){
				mNext = CmnMenu.MENU.NONE;
				IsEnd( false );
				ProjectUtil.findComponent<UICamera>(mScene.transform).enabled = true;
				mOptionManager.SetGui();
				mStep = STEP.LIVE;
			}
			break;
		}
	}

	public override void Dest(){
		SoundManager.UnloadCueSheet( "cv_0019" );
	}

	// ボタンを押した場所で次の画面に遷移することをきめる
	private void ClickReturn(){
		mNext = CmnMenu.MENU.ETCETRA;
	}

	public override System.Type NextScene(){
		return CmnMenu.GetInstance().getSceneType( mNext );
	}

	public override bool IsLive(){
		return mStep == STEP.LIVE;
	}
}
