/*
 * Base event page that is split into left and right halves, opens the event quest list or event
 * notice, and loads a texture onto the left side. Initialize wires the buttons and leaves loading
 * idle. SetTex arms a load that ProjectUpdate carries through request, loading and finish, while
 * SetTexWeb instead hands the path to a Banner component. An animated hide here only raises
 * isOutAnim, and ProjectUpdate deactivates the object once neither side animation is playing.
 */
using UnityEngine;

/// <summary>
/// イベントページ
/// </summary>
public class BsGUIEventPage : ProjectBehaviour
{
	protected BsPhaseManager	phaseManager;		// フェイズマネージャ
	private Transform			questBtnTrf;		// クエストボタン
	protected Transform			leftTrf;			// ページ左側
	protected Transform			rightTrf;			// ページ右側
	protected Animation			animLeft;			// ページ左側アニメ
	protected Animation			animRight;			// ページ右側アニメ
	private bool				isOutAnim;			// 退場アニメ中であるか
	protected UITexture			tex;				// 表示するテクスチャ
	protected string			texPath;			// テクスチャパス
	protected STEP				step;				// ステップ
	private bool				isSkipTutorial;		// チュートリアルをスキップするか

	// ====================================================

	public bool IsSkipTutorial
	{
		set { this.isSkipTutorial = value; }
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize()
	{
		// 何もしない
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public virtual void Initialize( BsPhaseManager inPhaseManager )
	{
		phaseManager		= inPhaseManager;
		leftTrf				= ProjectUtil.findObj( transform, "Left" );
		rightTrf			= ProjectUtil.findObj( transform, "Right" );
		animLeft			= leftTrf.GetComponent<Animation>();
		animRight			= rightTrf.GetComponent<Animation>();

		// クエスト一覧へ
		questBtnTrf			= ProjectUtil.findObj( transform, "Btn_EventQuest" );
		EventDelegate.Add( questBtnTrf.GetComponent<UIButton>().onClick, new EventDelegate.Callback( ClickQuest ) );
		EventDelegate.Add( ProjectUtil.findObj( transform, "Btn_Schedule" ).GetComponent<UIButton>().onClick, new EventDelegate.Callback( ClickBunner ) );
		// No texture is loaded until SetTex is called.
		texPath				= null;
		step				= STEP.FINISH;
	}

	/// <summary>
	/// 更新
	/// </summary>
	public virtual void ProjectUpdate()
	{
		if( isOutAnim == true )
		{
			// A missing Animation counts as stopped, so a side without one never blocks the hide.
			if( animLeft == null || animLeft.isPlaying == false )
			{
				if( animRight == null || animRight.isPlaying == false )
				{
					SetActive( false, false );
					isOutAnim = false;
				}
			}
		}

		// テクスチャのロード
		if( tex != null )
		{
			// Nothing loads until SetTex has found the texture.
			switch( step )
			{
			case STEP.TEX_LOAD_REQUEST:
				// 未ロードであればロードをリクエスト
				if( AssetUtil.CheckAssetBundleLoaded( texPath ) == false && AssetUtil.IsLoadingAssetBundle( texPath ) == false )
				{
					AssetUtil.LoadAssetBundle( texPath, AssetManager.OWNER.SceneBattleSelector, 3 );
				}
				// Moves to TEX_LOADING whether or not a load was started, so an already loaded
				// bundle is assigned on the next frame.
				step = STEP.TEX_LOADING;
				break;
			case STEP.TEX_LOADING:
				if( AssetUtil.CheckAssetBundleLoaded( texPath ) == true )
				{
					object obj = AssetUtil.GetAssetBundle( texPath );
					// A null bundle result clears the texture instead of being cast.
					tex.mainTexture = ( obj == null ) ? null : (Texture)obj;
					step		= STEP.FINISH;
				}
				break;
			case STEP.FINISH:
				break;
			}
		}
	}

	/// <summary>
	/// クエスト一覧へ
	/// </summary>
	public void ClickQuest()
	{
		// Clicks are ignored while hidden or leaving.
		if( gameObject.activeInHierarchy == false || isOutAnim == true )
		{
			return;
		}
		phaseManager.StartEventQuestList();
		SoundManager.Play( "srb_se_click" );
	}
	/// <summary>
	/// バナーボタンのクリック
	/// </summary>
	public void ClickBunner()
	{
		string url = "eventinfo/index.do";
		string title	= "イベント告知";

		if( string.IsNullOrEmpty( title ) == false )
		{
			SoundManager.Play( "srb_se_click" );
			CmnWindow.GetInstance().SetCmnWindowWebOpen( true, url, title, false );
		}
		SoundManager.Play( "srb_se_click" );
	}

	/// <summary>
	/// 表示の有効化設定
	/// </summary>
	/// <param name="isActive">表示するならtrue</param>
	/// <param name="isAnim">true アニメあり false アニメなし</param>
	public virtual void SetActive( bool isActive, bool isAnim = true )
	{
		isOutAnim = false;
		if( isAnim == true )
		{
			if( isActive == true )
			{
				gameObject.SetActive( true );
			}
			else
			{
				// No clip is played here; the object stays active until ProjectUpdate sees both
				// sides stopped.
				isOutAnim = true;
			}
		}
		else
		{
			gameObject.SetActive( isActive );
		}
		// チュートリアル表示
		if( isActive == true && DataManager.IsDispEventTutorial() && !isSkipTutorial )
		{
			string url = "eventinfo/index.do";
			string title	= "イベント告知";

			if( string.IsNullOrEmpty( title ) == false )
			{
				CmnWindow.GetInstance().SetCmnWindowWebOpen( true, url, title, false );
			}
			DataManager.RequestFinishEventTutorial();
		}
	}

	/// <summary>
	/// テクスチャの設定
	/// </summary>
	/// <param name="path">パス</param>
	protected void SetTex( string path )
	{
		// テクスチャ
		tex = ProjectUtil.findObj( transform, "Left" ).Find( "Cmn_Texture" ).GetComponent<UITexture>();
		texPath = path;
		step	= STEP.TEX_LOAD_REQUEST;
	}

	protected void SetTexWeb( string path )
	{
		// Reuses the Banner on Cmn_Texture or adds one; step and texPath are left untouched, so
		// ProjectUpdate loads nothing for this path.
		GameObject bannerObj = ProjectUtil.findObj( transform, "Left" ).Find("Cmn_Texture").gameObject;
		Banner banner = bannerObj.GetComponent<Banner>();
		if(banner == null)
		{
			banner = bannerObj.AddComponent<Banner>();
		}
		banner.banner = path;
	}

	/// <summary>
	/// ステップ
	/// </summary>
	protected enum STEP
	{
		TEX_LOAD_REQUEST,	// テクスチャロードリクエスト
		TEX_LOADING,		// テクスチャロード中
		FINISH,				// 更新完了
	}
}
