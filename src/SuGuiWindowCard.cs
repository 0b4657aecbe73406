/*
 * Drives the card-reveal window through a Wait, Load, Play, Finish state machine that Update
 * advances each frame. Play records a texture path and moves to Load, but only from None, Wait or
 * Finish; Load starts an asset-bundle load. Once IsLoadTex reports the bundle ready, Play puts the
 * texture on the Cardtex UITexture and waits for the Auth_Card animation to stop. Finish then
 * clears and unloads the texture. OnEnable and OnDisable reset the machine and release the
 * texture, and Initialize must run first because they use the state manager it creates.
 */
using UnityEngine;
using AEAuth3;

public class SuGuiWindowCard : ProjectBehaviour
{
	//状態の定義
	public enum State
	{
		/// <summary>
		/// StateNone is the value before any state is entered. StateMax must equal the number of
		/// registered states, which Initialize checks.
		/// </summary>
		StateNone = -1,
		StateWait = 0,
		StateLoad,
		StatePlay,
		StateFinish,
		StateMax
	}
	
	/// <summary>
	/// Tracks one texture bundle. isLoad is true only when this component started the load itself,
	/// and that flag decides whether UnLoadTex releases it.
	/// </summary>
	public struct TexPathInfo
	{
		public string	texPath;	// テクスチャファイルへのパス
		public bool		isLoad;		// テクスチャの読み込み完了状態
		public bool		isSet;		// テクスチャの設定状態
		public void Init()
		{
			texPath	= string.Empty;
			isLoad	= false;
			isSet	= false;
		}
	}

	private NGUIAEImage anmC;			// カードアニメーション
	private float mFrame;				// 表示してないけどカウントする終わりフレーム数

	private TexPathInfo cardTexPath;

	// ステートマネージャ
	private StateManager stateManager;

	public override void Initialize()
	{
		// ステートの登録
		stateManager = new StateManager();
		StateManager.StateInfo[] stateInfoArray = new StateManager.StateInfo[]
		{
			new StateManager.StateInfo(
				(int)State.StateWait,
				new StateManager.InitStateFunc(InitStateWait),
				new StateManager.EndStateFunc(EndStateWait),
				new StateManager.UpdateStateFunc(UpdateStateWait)
			),
			new StateManager.StateInfo(
				(int)State.StateLoad,
				new StateManager.InitStateFunc(InitStateLoad),
				new StateManager.EndStateFunc(EndStateLoad),
				new StateManager.UpdateStateFunc(UpdateStateLoad)
			),
			new StateManager.StateInfo(
				(int)State.StatePlay,
				new StateManager.InitStateFunc(InitStatePlay),
				new StateManager.EndStateFunc(EndStatePlay),
				new StateManager.UpdateStateFunc(UpdateStatePlay)
			),
			new StateManager.StateInfo(
				(int)State.StateFinish,
				new StateManager.InitStateFunc(InitStateFinish),
				new StateManager.EndStateFunc(EndStateFinish),
				new StateManager.UpdateStateFunc(UpdateStateFinish)
			)
			
		};

		// Checks that each enum state from Wait to Finish has an entry: four entries against a
		// StateMax of 4.
		if((int)State.StateMax != stateInfoArray.Length)
		{
			string error = "[Error][SuGuiWindowCard::Initialize]Stateの数とstateInfoArrayの数が一致していません。";
			Debug.LogError(error);
			return;
		}

		foreach(var info in stateInfoArray)
		{
			stateManager.AddState(info.StateId, info.InitFunc, info.EndFunc, info.UpdateFunc);
		}

		// カードアニメーション生成
		// アニメーションは固定名で走ってほしいので
		// データ生成時にアニメーションパス取得はしない。
		anmC = ProjectUtil.GetComponentFromObj<NGUIAEImage>( transform, "Auth_Card" );
		if( anmC == null )
		{
			string error = "[Error][SuGuiWindowCard::Initialize]Authがみつかりませんでした";
			Debug.LogError(error);
		}

		// The animation duration minus 2; for example, a duration of 60 gives 58.
		mFrame = anmC.duration - 2.0f;

		InitAuth();
		TexClear();
		stateManager.StateInit();
		stateManager.SetNextState((int)State.StateWait);
	}

	// アニメーション初期化
	public void InitAuth()
	{
		// Puts the in, out and current times all at the animation's end with looping off, so
		// nothing visible plays while waiting.
		anmC.playInTime = anmC.playOutTime = anmC.playTime = anmC.duration;
		anmC.playLoop = false;
		anmC.autoPlay = true;
	}

	// アクティブになった時
	public void OnEnable()
	{
		TexClear();
		stateManager.StateInit();
		stateManager.SetNextState((int)State.StateWait);
	}

	// 非アクティブになった時
	public void OnDisable()
	{
		TexClear();
		stateManager.StateInit();
	}

	// テクスチャのロード
	private void LoadTex(ref TexPathInfo _TexPathInfo)
	{
		// A load starts only if the bundle is neither loaded nor loading. When another owner
		// already holds it, isLoad stays false, so UnLoadTex will not release it.
		if(!AssetUtil.CheckAssetBundleLoaded(_TexPathInfo.texPath) && !AssetUtil.IsLoadingAssetBundle(_TexPathInfo.texPath))
		{
			AssetUtil.LoadAssetBundle(_TexPathInfo.texPath, AssetManager.OWNER.SceneBattleSelector, 3);
			_TexPathInfo.isLoad = true;
		}
	}

	// テクスチャのアンロード
	private void UnLoadTex(ref TexPathInfo _TexPathInfo)
	{
		// Unloads only a bundle this component started loading, then resets the path and flags.
		if(_TexPathInfo.texPath != null && _TexPathInfo.isLoad)
		{
			AssetUtil.UnloadAssetBundle(_TexPathInfo.texPath, AssetManager.OWNER.SceneBattleSelector, true);
		}
		_TexPathInfo.Init();
	}

	// テクスチャの読み込み完了状態の取得
	private bool IsLoadTex(ref TexPathInfo _TexPathInfo)
	{
		bool isLoaded = false;
		// Counts as loaded when no load was started here, which includes a bundle that was already
		// loaded, or when the bundle is now reported as loaded.
		if(	!_TexPathInfo.isLoad || 
			(_TexPathInfo.texPath != null && AssetUtil.CheckAssetBundleLoaded(_TexPathInfo.texPath)))
		{
			isLoaded = true;
		}
		return isLoaded;
	}

	// 待機状態の初期化
	public void InitStateWait()
	{
		InitAuth();
	}
	
	// 読み込み状態の初期化
	public void InitStateLoad()
	{
		InitAuth();
		
		LoadTex(ref cardTexPath);
	}
	
	// プレイ状態の初期化
	public void InitStatePlay()
	{
		// Rewinding the in and current times to 0, while the out time stays at the duration, plays
		// the card once from the start; autoPlay and no-loop come from InitAuth.
		anmC.playInTime = anmC.playTime = 0.0f;
		// The texture is set only after UpdateStateLoad has seen IsLoadTex return true.
		SetCardTex(false);
	}
	
	// 完了状態の初期化
	public void InitStateFinish()
	{
		TexClear();
	}
	
	// 待機状態の終了
	public void EndStateWait()
	{
		return;
	}
	
	// 読み込み状態の終了
	public void EndStateLoad()
	{
		return;
	}
	
	// プレイ状態の終了
	public void EndStatePlay()
	{
		return;
	}
	
	// 完了状態の終了
	public void EndStateFinish()
	{
		return;
	}
	
	// 待機状態の更新
	public void UpdateStateWait()
	{
		return;
	}
	
	// 読み込み状態の更新
	public void UpdateStateLoad()
	{
		if(IsLoadTex(ref cardTexPath))
		{
			stateManager.SetNextState((int)State.StatePlay);
		}
	}
	
	// プレイ状態の更新
	public void UpdateStatePlay()
	{
		// Finish is requested once the animation reports that it has stopped.
		if(!anmC.IsPlaying())
		{
			stateManager.SetNextState((int)State.StateFinish);
		}
	}
	
	// 完了状態の更新
	public void UpdateStateFinish()
	{
		return;
	}
	
	// テクスチャ関連のクリア
	private void TexClear()
	{
		// The texture is detached from the UITexture before its bundle is unloaded.
		SetCardTex(true);
		UnLoadTex(ref cardTexPath);
	}
	
	// 再生開始
	public void Play(
		string _LoadCardTexPath)
	{
		State	state = (State)stateManager.GetNowState();
		// Calls during Load or Play change nothing, so a reveal cannot be restarted partway
		// through.
		if(state == State.StateNone || state == State.StateWait || state == State.StateFinish)
		{
			// Clearing must come before setting the path, since TexClear resets texPath to empty.
			TexClear();
			cardTexPath.texPath = _LoadCardTexPath;

			stateManager.SetNextState((int)State.StateLoad);
		}
	}
	
	/// <summary>
	/// Unity calls this each frame while the component is enabled, and it runs the current state's
	/// registered update function.
	/// </summary>
	void Update()
	{
		stateManager.StateUpDate();
	}
		
	// キャラクター画像のテクスチャの設定
	private void SetCardTex(bool _IsUnset)
	{
		SetTex("Cardtex", ref cardTexPath, _IsUnset);
	}

	// テクスチャの設定
	private void SetTex(string _TransName, ref TexPathInfo _TexPathInfo, bool _IsUnset)
	{
		// Stays true unless the texture was cleared or a bundle object was assigned. A missing
		// child, a missing UITexture, an unfinished load or a null bundle all log the error.
		bool isError = true;
		Transform trans = ProjectUtil.findObj(transform, _TransName);
		if(trans != null)
		{
			UITexture uiTexture = trans.GetComponent<UITexture>();
			if(uiTexture != null)
			{
				if(_IsUnset)
				{
					uiTexture.mainTexture = null;
					_TexPathInfo.isSet = false;
					isError = false;
				}
				else if(IsLoadTex(ref _TexPathInfo))
				{
					Object obj = AssetUtil.GetAssetBundle(_TexPathInfo.texPath);
					if(obj != null)
					{
						uiTexture.mainTexture = obj as Texture2D;
						_TexPathInfo.isSet = true;
						isError = false;
					}
				}
			}
		}
		
		if(isError)
		{
			string error = "[Error][SuGuiWindowCard::SetTex]テクスチャ設定に失敗しました";
			Debug.LogError(error);
		}
	}
	
	/// <summary>
	/// Callers can poll this for StateFinish to learn that the reveal is over.
	/// </summary>
	public State GetNowState()
	{
		return (State)stateManager.GetNowState();
	}
}
