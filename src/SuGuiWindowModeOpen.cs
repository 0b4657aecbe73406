/*
 * Plays the mode-open window: front and back NGUIAEImage animations with a character image, a
 * background, speech text and a coloured map title. A Wait, Load, Play, Close, Finish state
 * machine, advanced by Update each frame, drives it. Play stores its inputs and requests Load, but
 * only from None, Wait or Finish; Load fetches both texture bundles. When both are ready, Play
 * shows the animations, fills the labels and textures, plays a sound and loops until OK or Go
 * moves to Close. Close plays out the remaining frames, then Finish unloads the textures. OnEnable
 * and OnDisable reset the machine, so Initialize must run before anything else.
 */
using UnityEngine;
using AEAuth3;

public class SuGuiWindowModeOpen : ProjectBehaviour
{
	//状態の定義
	public enum State
	{
		/// <summary>
		/// StateMax must equal the number of registered states, which here is 5.
		/// </summary>
		StateNone = -1,
		StateWait = 0,
		StateLoad,
		StatePlay,
		StateClose,
		StateFinish,
		StateMax
	}
	
	/// <summary>
	/// isLoad marks a load that this component started, and it decides whether UnLoadTex releases
	/// the bundle.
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

	private NGUIAEImage anmF;			// アニメーション前面
	private NGUIAEImage anmB;			// アニメーション背面
	private float mFrame;				// 表示してないけどカウントする終わりフレーム数

	private TexPathInfo charTexPath;
	private TexPathInfo backTexPath;
	/// <summary>
	/// Copied in by Play and applied to the labels in InitStatePlay.
	/// </summary>
	private string serifText;
	private string mapTitleText;
	/// <summary>
	/// Parsed from the HTML colour strings passed to Play.
	/// </summary>
	private Color mapTitleColorTop;
	private Color mapTitleColorBottom;
	private Color mapTitleColorEffect;
	private string playSeName;

	/// <summary>
	/// okButton is bound to Btn_ok and backButton to Btn_go; in this file both only move Play to
	/// Close.
	/// </summary>
	private UIButton okButton;
	private UIButton backButton;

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
				(int)State.StateClose,
				new StateManager.InitStateFunc(InitStateClose),
				new StateManager.EndStateFunc(EndStateClose),
				new StateManager.UpdateStateFunc(UpdateStateClose)
			),
			new StateManager.StateInfo(
				(int)State.StateFinish,
				new StateManager.InitStateFunc(InitStateFinish),
				new StateManager.EndStateFunc(EndStateFinish),
				new StateManager.UpdateStateFunc(UpdateStateFinish)
			)
		};

		// Checks that there are five entries, Wait to Finish, against StateMax.
		if((int)State.StateMax != stateInfoArray.Length)
		{
			string error = "[Error][SuGuiWindowModeOpen::Initialize]Stateの数とstateInfoArrayの数が一致していません。";
			Debug.LogError(error);
			return;
		}

		foreach(var info in stateInfoArray)
		{
			stateManager.AddState(info.StateId, info.InitFunc, info.EndFunc, info.UpdateFunc);
		}

		// マップオープンアニメーション生成
		// アニメーションは固定名で走ってほしいので
		// データ生成時にアニメーションパス取得はしない。
		anmF = ProjectUtil.GetComponentFromObj<NGUIAEImage>( transform, "Auth_Front" );
		anmB = ProjectUtil.GetComponentFromObj<NGUIAEImage>( transform, "Auth_Back" );
		if( anmF == null || anmB == null )
		{
			string error = "[Error][SuGuiWindowModeOpen::Initialize]Authがみつかりませんでした";
			Debug.LogError(error);
		}

		// Marks where the looping section ends: the front animation's duration minus 2, so a
		// duration of 100 gives 98.
		mFrame = anmF.duration - 2.0f;

		okButton = ProjectUtil.GetComponentFromObj<UIButton>(transform, "Btn_ok");
		if(okButton != null)
		{
			// Clearing onClick before adding keeps a repeat Initialize from registering the
			// handler twice.
			okButton.onClick.Clear();
			EventDelegate.Add(okButton.onClick, ClickOkButton);
		}
		else
		{
			string error = "[Error][SuGuiWindowModeOpen::Initialize]ボタン情報の取得に失敗しました";
			Debug.LogError(error);
		}

		backButton = ProjectUtil.GetComponentFromObj<UIButton>(transform, "Btn_go");
		if(backButton != null)
		{
			backButton.onClick.Clear();
			EventDelegate.Add(backButton.onClick, ClickBackButton);
		}
		else
		{
			string error = "[Error][SuGuiWindowModeOpen::Initialize]ボタン情報の取得に失敗しました";
			Debug.LogError(error);
		}

		InitAuth();
		TexClear();
		stateManager.StateInit();
		stateManager.SetNextState((int)State.StateWait);
	}

	// アニメーション初期化
	public void InitAuth()
	{
		// Both layers are timed by the front animation's duration so they stay in step, and both
		// are hidden until Play.
		anmB.playInTime = anmF.playInTime = anmF.duration;
		anmB.playOutTime = anmF.playOutTime = anmF.duration;
		anmB.playTime = anmF.playTime = anmF.duration;
		anmF.playLoop = anmB.playLoop = false;
		anmB.autoPlay = anmF.autoPlay = true;
		anmF.gameObject.SetActive(false);
		anmB.gameObject.SetActive(false);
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
		// Starts a load only when the bundle is neither loaded nor loading, so isLoad is true only
		// for loads this component owns.
		if(!AssetUtil.CheckAssetBundleLoaded(_TexPathInfo.texPath) && !AssetUtil.IsLoadingAssetBundle(_TexPathInfo.texPath))
		{
			AssetUtil.LoadAssetBundle(_TexPathInfo.texPath, AssetManager.OWNER.SceneBattleSelector, 3);
			_TexPathInfo.isLoad = true;
		}
	}

	// テクスチャのアンロード
	private void UnLoadTex(ref TexPathInfo _TexPathInfo)
	{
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
		// Ready when no load was started here, or when the started bundle now reports as loaded.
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
		// Both bundles are requested here, and UpdateStateLoad waits until both are ready.
		InitAuth();
		
		LoadTex(ref charTexPath);
		LoadTex(ref backTexPath);
	}
	
	// プレイ状態の初期化
	public void InitStatePlay()
	{
		anmF.gameObject.SetActive(true);
		anmB.gameObject.SetActive(true);

		// The loop runs from 0 to mFrame + 1. UpdateStatePlay later moves the in point to mFrame,
		// so repeats cover only the last short span; with a duration of 100, that span is 98 to
		// 99.
		anmB.playInTime = anmF.playInTime = 0.0f;
		anmB.playOutTime = anmF.playOutTime = mFrame + 1.0f;
		anmB.playTime   = anmF.playTime   = 0.0f;
		anmB.playLoop   = anmF.playLoop   = true;
		anmB.autoPlay   = anmF.autoPlay   = true;

		// Labels are looked up on each entry, and a missing one is skipped without an error.
		UILabel serifLabel = ProjectUtil.GetComponentFromObj<UILabel>(transform, "txt_serif");
		if(serifLabel != null)
		{
			serifLabel.text = serifText;
		}

		UILabel mapTitleLabel = ProjectUtil.GetComponentFromObj<UILabel>(transform, "Txt_Location");
		if(mapTitleLabel != null)
		{
			mapTitleLabel.text = mapTitleText;
			mapTitleLabel.gradientTop = mapTitleColorTop;
			mapTitleLabel.gradientBottom = mapTitleColorBottom;
			mapTitleLabel.effectColor = mapTitleColorEffect;
		}

		// Textures are applied only here, after both loads are confirmed.
		SetCharTex(false);
		SetBackTex(false);
		SoundManager.Play(playSeName);
	}
	
	// アウト状態の初期化
	public void InitStateClose()
	{
		// Close continues from the loop's out point to the full duration without looping, so the
		// outro plays once; with the example times, it runs from 99 to 100.
		anmB.playTime = anmF.playTime = anmF.playOutTime;
		anmB.playOutTime = anmF.playOutTime = anmF.duration;
		anmF.playLoop = anmB.playLoop = false;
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
	
	// クローズ状態の終了
	public void EndStateClose()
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
		if(IsLoadTex(ref charTexPath) && IsLoadTex(ref backTexPath))
		{
			stateManager.SetNextState((int)State.StatePlay);
		}
	}
	
	// プレイ状態の更新
	public void UpdateStatePlay()
	{
		// Once the current time passes mFrame, the loop's start moves to mFrame, so the pose near
		// the end repeats until a button is clicked.
		if(anmF.playTime > mFrame)
		{
			anmF.playInTime = mFrame;
		}
		if(anmB.playTime > mFrame)
		{
			anmB.playInTime = mFrame;
		}
	}
	
	// クローズ状態の更新
	public void UpdateStateClose()
	{
		// Only the front animation is checked, since both layers share the same timings.
		if(!anmF.IsPlaying())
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
		SetCharTex(true);
		SetBackTex(true);
		UnLoadTex(ref charTexPath);
		UnLoadTex(ref backTexPath);
	}
	
	// 再生開始
	public void Play(
		string _LoadCharaTexPath, 
		string _LoadBackTexPath, 
		string _SerifText, 
		string _MapTitleText, 
		string _MapTitleColorTop,
		string _MapTitleColorBottom,
		string _MapTitleColorEffect,
		string _PlaySeName)
	{
		State	state = (State)stateManager.GetNowState();
		// Calls during Load, Play or Close change nothing, so a running window cannot be
		// restarted.
		if(state == State.StateNone || state == State.StateWait || state == State.StateFinish)
		{
			TexClear();
			charTexPath.texPath = _LoadCharaTexPath;
			backTexPath.texPath = _LoadBackTexPath;
			// Accepts forms such as "#FF0000", which parses to red. The return value is not
			// checked.
			ColorUtility.TryParseHtmlString(_MapTitleColorTop, out mapTitleColorTop);
			ColorUtility.TryParseHtmlString(_MapTitleColorBottom, out mapTitleColorBottom);
			ColorUtility.TryParseHtmlString(_MapTitleColorEffect, out mapTitleColorEffect);
			serifText = _SerifText;
			mapTitleText = _MapTitleText;
			playSeName = _PlaySeName;

			// Resets the timings and hides both layers before Load starts.
			InitAuth();
			stateManager.SetNextState((int)State.StateLoad);
		}
	}
	
	void Update()
	{
		stateManager.StateUpDate();
	}

	// okボタンの有効状態を設定
	public void SetEnableOkButton(bool _IsEnable)
	{
		// Toggles the whole button object, so a hidden button cannot be clicked.
		if(okButton.gameObject != null)
		{
			okButton.gameObject.SetActive(_IsEnable);
		}
	}

	// ゴーボタンの有効状態を設定
	public void SetEnableBackButton(bool _IsEnable)
	{
		if(backButton.gameObject != null)
		{
			backButton.gameObject.SetActive(_IsEnable);
		}
	}

	// マップタイトルテキストの有効状態を設定
	public void SetEnableMapTitleText(bool _IsEnable)
	{
		UILabel mapTitleLabel = ProjectUtil.GetComponentFromObj<UILabel>(transform, "Txt_Location");
		if(mapTitleLabel != null && mapTitleLabel.gameObject != null)
		{
			mapTitleLabel.gameObject.SetActive(_IsEnable);
		}
	}
		
	// キャラクター画像のテクスチャの設定
	private void SetCharTex(bool _IsUnset)
	{
		// Only the character image takes the material path in SetTex.
		SetTex("CharImage", ref charTexPath, _IsUnset, true);
	}
	
	// 背景画像のテクスチャの設定
	private void SetBackTex(bool _IsUnset)
	{
		SetTex("Texture", ref backTexPath, _IsUnset);
	}
	
	// テクスチャの設定
	private void SetTex(string _TransName, ref TexPathInfo _TexPathInfo, bool _IsUnset, bool _IsSetMaterial = false)
	{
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
						if(_IsSetMaterial)
						{
							// The character texture gets a new material with the SRB/CardKira
							// shader on each call and goes through CharUtil.setTex instead of
							// mainTexture.
							uiTexture.material = new Material(Shader.Find("SRB/CardKira"));
							CharUtil.setTex(uiTexture, obj);
						}
						else
						{
							uiTexture.mainTexture = obj as Texture2D;
						}
						_TexPathInfo.isSet = true;
						isError = false;
					}
				}
			}
		}
		
		if(isError)
		{
			string error = "[Error][SuGuiWindowModeOpen::SetTex]テクスチャ設定に失敗しました";
			Debug.LogError(error);
		}
	}

	// okボタンクリック時のコールバック
	private void ClickOkButton()
	{
		// Clicks outside Play change nothing, so a second click during Close does not restart the
		// outro or replay the sound.
		if(stateManager.GetNowState() == (int)State.StatePlay)
		{
			stateManager.SetNextState((int)State.StateClose);
			SoundManager.Play("srb_se_click");
		}
	}

	// バックボタンクリック時コールバック
	private void ClickBackButton()
	{
		// Go behaves exactly like OK.
		if(stateManager.GetNowState() == (int)State.StatePlay)
		{
			stateManager.SetNextState((int)State.StateClose);
			SoundManager.Play("srb_se_click");
		}
	}

	/// <summary>
	/// Callers can poll this for StateFinish to learn that the window has closed.
	/// </summary>
	public State GetNowState()
	{
		return (State)stateManager.GetNowState();
	}
}
