/*
 * Runs a mission-clear popup through five states: Wait, Load, Play, Close, Finish. A caller fills
 * in the mission list, texts, character image path and sound name, then calls Play, which moves
 * the popup to Load. Load rebuilds the scrolled reward rows, fills the serif and title labels and
 * starts loading the character texture's asset bundle. Update ticks the state manager every frame,
 * and the manager moves on to Play once the texture is ready; Play shows the front and back
 * animations and plays the sound. A button click during Play moves to Close, and Finish follows
 * once both animations have stopped.
 */
using System.Collections.Generic;
using UnityEngine;

public class CmnMissionClearAuth : ProjectBehaviour {
	/// <summary>
	/// StateMax is a count rather than a real state; Initialize compares it with the table length
	/// so that each state gets exactly one entry.
	/// </summary>
	public enum State {
		StateWait,
		StateLoad,
		StatePlay,
		StateClose,
		StateFinish,
		StateMax
	}

	/// <summary>
	/// Tracks one asset bundle. isLoad records that this object started the load and so owes an
	/// unload, and isSet records whether the texture was applied. It is a struct, so the helpers
	/// take it by ref to change the field itself.
	/// </summary>
	public struct TexPathInfo {
		public string	texPath;		//テクスチャパス
		public bool		isLoad;			//ロードフラグ
		public bool		isSet;			//位置フラグ

		public void Init() {
			texPath = string.Empty;
			isLoad = false;
			isSet = false;
		}
	}

	//クリアしたミッションのリスト
	private List<MissionOneData> mClearMissionList = null;
	//タイトルテキスト
	private string mTitleText = null;
	//しゃべるセリフ
	private string mSerifText = null;
	//キャラクター
	private string mCharaImage = null;
	//再生SE
	private string mPlaySeName = null;
	//前カード
	private AEAuth3.NGUIAEImage mAnmF = null;
	//後カード
	private AEAuth3.NGUIAEImage mAnmB = null;

	//フレーム数
	private float mFrame = 0.0f;
	//キャラ画像
	TexPathInfo mCharTexPath;
	//閉じるボタン
	private UIButton mCloseButton = null;
	//GOボタン
	private UIButton mGoButton = null;

	private StateManager mStateManager;
	private HsScroll mScrMission;

	//********************************
	// 初期化
	//********************************
	public override void Initialize() {

		//0. ステートマネージャーの生成とステートの登録
		mStateManager = new StateManager();

		// Each entry binds init, end and update callbacks to a state id.
		StateManager.StateInfo[]	stateInfoArray = new StateManager.StateInfo[]{			
			new StateManager.StateInfo((int)CmnMissionClearAuth.State.StateWait,		InitStateWait,		EndStateWait,		UpdateStateWait),
			new StateManager.StateInfo((int)CmnMissionClearAuth.State.StateLoad,		InitStateLoad,		EndStateLoad,		UpdateStateLoad),
			new StateManager.StateInfo((int)CmnMissionClearAuth.State.StatePlay,		InitStatePlay,		EndStatePlay,		UpdateStatePlay),
			new StateManager.StateInfo((int)CmnMissionClearAuth.State.StateClose,		InitStateClose,		EndStateClose,		UpdateStateClose),
			new StateManager.StateInfo((int)CmnMissionClearAuth.State.StateFinish,		InitStateFinish,	EndStateFinish,		UpdateStateFinish),
		};
		// On a mismatch, Initialize logs and returns before it registers any state or looks up the
		// buttons and animations.
		if (stateInfoArray.Length != (int)CmnMissionClearAuth.State.StateMax) {
			string logStr = "[Error][SuGuiWindowModeOpen::Initialize]Stateの数とstateInfoArrayの数が一致していません。";
			Debug.LogError(logStr);
			return;
		}
		foreach(StateManager.StateInfo stateInfo in stateInfoArray) {
			mStateManager.AddState(stateInfo.StateId, stateInfo.InitFunc, stateInfo.EndFunc, stateInfo.UpdateFunc);
		}

		mGoButton = ProjectUtil.findObj(transform, "Btn_go").GetComponent<UIButton>();
		mCloseButton = ProjectUtil.findObj(transform, "Btn_close_center").GetComponent<UIButton>();
		// Both buttons route to ClickClose, which acts only during Play.
		EventDelegate.Add(mGoButton.onClick, ClickClose);
		EventDelegate.Add(mCloseButton.onClick, ClickClose);

		mAnmF = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(transform, "Auth_Front");
		mAnmB = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(transform, "Auth_Back");
		// A missing animation is only logged, and initialization goes on.
		if (mAnmF == null || mAnmB == null) {
			string logStr = "[Error][SuGuiWindowModeOpen::Initialize]Authがみつかりませんでした";
			Debug.LogError(logStr);
		}

		// Out time used while in Play; for example, a duration of 60 gives 59. InitStateClose
		// later raises it to the full duration.
		mFrame = mAnmF.duration - 1.0f;

		//スクロール作成
		Transform scrRoot = ProjectUtil.findObj(transform, "ScrollView");
		// The scroll component is added at runtime, and its children are the mission rows that are
		// destroyed in Load and toggled in Update.
		mScrMission = scrRoot.gameObject.AddComponent<HsScroll>();
		mScrMission.setMovement(HsScroll.MOVEMENT.VERTICAL);
		mScrMission.setOff(300);

		//1. 初期化
		InitAuth();

		//8. 初期ステートの初期化実行
		mStateManager.StateInit();

		//9. 初期ステートの登録
		mStateManager.SetNextState((int)CmnMissionClearAuth.State.StateWait);
	}
	
	//テクスチャのロード
	private void LoadTex(ref TexPathInfo _TexPathInfo) {
		//ロードされていないかロードを行っていないならロードを実行
		if(AssetUtil.CheckAssetBundleLoaded(_TexPathInfo.texPath) == false && 
			AssetUtil.IsLoadingAssetBundle(_TexPathInfo.texPath) == false) {
			// isLoad is set only when this call starts the load, so UnLoadTex releases only loads
			// that this object made.
			AssetUtil.LoadAssetBundle(_TexPathInfo.texPath, GetType(), 3);
			_TexPathInfo.isLoad = true;
		}
	}
	//テクスチャのアンロード
	private void UnLoadTex(ref TexPathInfo _TexPathInfo) {
		// The bundle is unloaded only when this object started its load; Init then clears the path
		// and both flags either way.
		if(_TexPathInfo.texPath != null && _TexPathInfo.isLoad) {
			AssetUtil.UnloadAssetBundle(_TexPathInfo.texPath, GetType(), true);
		}
		_TexPathInfo.Init();
	}
	//テクスチャロードのチェック
	private bool IsLoadTex(ref TexPathInfo _TexPathInfo) {
		// Returns true when this object started no load, so there is nothing to wait for, or when
		// the bundle at texPath reports as loaded.
		bool isFlag = false;

		//ロードを行っていないかロードが完了していればTrue
		if(!_TexPathInfo.isLoad || (_TexPathInfo.texPath != null && AssetUtil.CheckAssetBundleLoaded(_TexPathInfo.texPath))) {
			isFlag = true;
		}

		return isFlag;
	}

	//テクスチャの設定
	private void SetTex(string _TransName, ref TexPathInfo _TexPathInfo, bool _IsUnset) {
		// isFlag is cleared only on success, either unsetting or applying the texture. A missing
		// node, a missing UITexture, an unfinished load or a null asset is therefore logged as an
		// error.
		bool isFlag = true;
		Transform tr = ProjectUtil.findObj(transform, _TransName);
		if(tr != null) {
			// カードタイプ
			UITexture tex = tr.GetComponent<UITexture>();
			if (tex != null) {
				if (_IsUnset) {
					tex.mainTexture = null;
					_TexPathInfo.isSet = false;
					isFlag = false;
				}
				else if (IsLoadTex(ref _TexPathInfo)) {
					Object obj = AssetUtil.GetAssetBundle(_TexPathInfo.texPath);
					if (obj != null) {
						// Each successful set builds a new material with the SRB/CardKira shader
						// before CharUtil.setTex applies the asset.
						tex.material = new Material(Shader.Find("SRB/CardKira"));
						CharUtil.setTex(tex, obj, null, null);
						_TexPathInfo.isSet = true;
						isFlag = false;
					}
				}
			}
		}

		if (isFlag) {
			string logStr = "[Error][SuGuiWindowModeOpen::SetTex]テクスチャ設定に失敗しました";
			Debug.LogError(logStr);
		}

	}
	//テクスチャオブジェクトのクリア
	private void TexClear() {
		// The texture is unset before its bundle is unloaded.
		SetTex("CharImage", ref mCharTexPath, true);
		UnLoadTex(ref mCharTexPath);
	}
	//********************************
	// 認証
	//********************************
	public void InitAuth() {
		// Chained assignment copies the front animation's duration into both animations.
		// InitStatePlay later rewinds these times before it shows them.
		mAnmB.playInTime  = mAnmF.playInTime  = mAnmF.duration;
		mAnmB.playOutTime = mAnmF.playOutTime = mAnmF.duration;
		mAnmB.playTime    = mAnmF.playTime    = mAnmF.duration;
		mAnmB.playLoop    = mAnmF.playLoop    = false;
		mAnmB.autoPlay    = mAnmF.autoPlay    = true;
		mAnmF.gameObject.SetActive(false);
		mAnmB.gameObject.SetActive(false);
	}

	public void SetGoButtonActive(bool _IsActive) {
		if(mGoButton != null) {
			mGoButton.gameObject.SetActive(_IsActive);
		}
	}

	public void SetCloseButtonActive(bool _IsActive) {
		if(mCloseButton != null) {
			mCloseButton.gameObject.SetActive(_IsActive);
		}
	}

	public void SetClearMissionList(List<MissionOneData> _ClearMissionList) {
		mClearMissionList = _ClearMissionList;
	}

	public void SetTitleText(string _TitleText) {
		mTitleText = _TitleText;
	}

	public void SetSerifText(string _SerifText) {
		mSerifText = _SerifText;
	}

	public void SetCharImage(string _CharaImage) {
		mCharaImage = _CharaImage;
	}

	public void SetSeName(string _PlaySeName) {
		mPlaySeName = _PlaySeName;
	}

	private void DestroyDispClearMissionList() {
		Transform scrRoot = ProjectUtil.findObj(transform, "ScrollView");
		foreach(Transform child in scrRoot) {
			Destroy(child.gameObject);
		}
	}

	//表示するクリアしたミッションのリストを作成
	private void CreateDispClearMissionList() {
		// Rows are spaced 150 apart, starting at -75. For three missions, y is -75, -225 and -375,
		// and the scroll size is 150*3+50 = 500.
		float SCR_OFF = 150;
		float posY = -SCR_OFF * 0.5f;

		mScrMission.Reset();
		// SetClearMissionList must have supplied a list before Play, because Count is read here.
		mScrMission.setSize(SCR_OFF * mClearMissionList.Count + 50);
		mScrMission.resetScroll(0.0f);

		foreach(MissionOneData missionData in mClearMissionList) {
			GameObject obj = AssetUtil.InstantiateAssetBundle("Cmn_Mission_Btn_ListBar");
			Transform tr = (obj).transform;
			obj.AddComponent<HsDragScroll>();
			tr.localPosition = new Vector3(0.0f, posY, 0.0f);
			posY -= SCR_OFF;

			// Rows take the scroll's layer, and SetParent with false keeps the local position set
			// above.
			ProjectUtil.SetLayer(obj, mScrMission.gameObject.layer);

			tr.SetParent(mScrMission.transform, false);

			ItemModel modelData = ItemUtil.GetItemModel(missionData.itemId);

			//ミッション
			Transform contentTitleTr = ProjectUtil.findObj(tr, "txt_missiontitle");
			if(contentTitleTr != null) {
				UILabel contentTitleLabel = contentTitleTr.GetComponent<UILabel>();
				if(contentTitleLabel != null) {
					contentTitleLabel.text = missionData.missionTitle;
				}
			}

			//報酬品名
			Transform productNameTr = ProjectUtil.findObj(tr, "txt_itemname");
			if(productNameTr != null) {
				UILabel productNameLabel = productNameTr.GetComponent<UILabel>();
				if(productNameLabel != null) {
					// Joins the item name and the count, for example a name followed by ×3.
					string productName = modelData.GetItemName() + "×" + missionData.num.ToString();
					productNameLabel.text = productName;
				}
			}

			//報酬
			if(ItemUtil.GetItemKind(missionData.itemId) == ItemKind.CHARA) {
				//カード
				Transform card = AssetUtil.InstantiateAssetBundle("Card_Icon").transform;
				// The card icon is raised by 20 in depth before it is placed into the row's
				// icon_card slot.
				ProjectUtil.OffsetDepth(card, 20);

				card.SetParent(ProjectUtil.findObj(tr, "icon_card"), false);

				// When the item model is not CharBaseData, an empty CharBaseData is used so that
				// the card icon still receives data.
				CharBaseData data = modelData as CharBaseData;
				if (data == null) {
					data = new CharBaseData();
				}
				Transform tr1 = ProjectUtil.findObj(card, "Card");
				if (tr1 != null) {
					CharCardIcon cci = tr1.gameObject.AddComponent<CharCardIcon>();
					cci.info = new CharData(data, new UserCharaData(), new CityRateParam(), null, true);
				}
				// Removes these child objects, and the drag and collider components, from the card
				// icon.
				ProjectUtil.destroyObj(card.transform, "Auth_Limitover");
				ProjectUtil.destroyObj(card.transform, "Auth_Limitover_color");
				ProjectUtil.destroyObj(card.transform, "num_lv");
				ProjectUtil.destroyObj(card.transform, "fnt_get");
				ProjectUtil.destroyObj(card.transform, "wakeup");
				ProjectUtil.destroyObj(card.transform, "gacha_info");
				ProjectUtil.destroyObj(card.transform, "mark_eventbonus");
				ProjectUtil.destroyObj(card.transform, "AcceInfo");
				ProjectUtil.destroyObj(card.transform, "SkllLv");
				ProjectUtil.destroyObj(card.transform, "mark_explus");
				ProjectUtil.destroyComponent<UIDragScrollView>(card.transform);
				ProjectUtil.destroyComponent<BoxCollider>(card.transform);
				//アイテム
			} else {
				// Rewards that are not characters go into the icon_item slot through ItemIcon.
				ItemIcon.setItemIcon(ProjectUtil.findObj(tr, "icon_item"), modelData);
			}
		}

	}

	//********************************
	// 各ステートの初期化処理
	//********************************
	//待機状態初期化
	private void InitStateWait() {
		//1. 認証 初期化
		InitAuth();
	}
	//ロード状態初期化
	private void InitStateLoad() {
		//オブジェクトのクリア
		TexClear();

		// Unity's Destroy takes effect at the end of the frame, so the old rows stay under the
		// scroll until then.
		DestroyDispClearMissionList();

		//表示するクリアしたミッションのリストを作成
		CreateDispClearMissionList();

		// TexClear has just reset mCharTexPath, so the path is taken fresh from mCharaImage before
		// loading.
		mCharTexPath.texPath = mCharaImage;
		LoadTex(ref mCharTexPath);

		//キャラクター会話枠
		Transform texTr = ProjectUtil.findObj(transform, "SerifWindow");
		if(texTr != null) {
			Transform texTitleTr = texTr.Find("txt_serif");
			if(texTitleTr != null) {
				UILabel texTitleLabel = texTitleTr.GetComponent<UILabel>();
				if(texTitleLabel != null) {
					texTitleLabel.text = mSerifText;
				}
			}
		}

		//タイトル
		Transform titleTr = ProjectUtil.findObj(transform, "Title");
		if(titleTr != null) {
			Transform titleInfoTr = titleTr.Find("txt_info");
			if(titleInfoTr != null) {
				UILabel titleInfoLabel = titleInfoTr.GetComponent<UILabel>();
				if(titleInfoLabel != null) {
					titleInfoLabel.text = mTitleText;
				}
			}
		}
	}
	//認証表示状態初期化
	private void InitStatePlay() {
		//1. タイム調整
		mAnmB.playTime = mAnmF.playTime = 0.0f;
		// Rewinds both animations to start at zero and play out to mFrame.
		mAnmB.playInTime = mAnmF.playInTime = 0.0f;
		mAnmB.playOutTime = mAnmF.playOutTime = mFrame;

		//2. 表示
		mAnmF.gameObject.SetActive(true);
		mAnmB.gameObject.SetActive(true);
		// Applies the character texture that Load judged ready.
		SetTex("CharImage", ref mCharTexPath, false);

		// No sound plays when the name is null or empty.
		if(mPlaySeName != null && mPlaySeName.Equals(string.Empty) == false) {
			SoundManager.Play(mPlaySeName);
		}
	}
	//閉じる状態初期化
	private void InitStateClose() {
		//1. 閉じるタイム設定
		mAnmB.playOutTime = mAnmF.playOutTime = mAnmF.duration;
	}
	//表示完了状態初期化
	private void InitStateFinish() {
		//1. 認証 初期化
		InitAuth();
	}

	//********************************
	// 各ステートの更新処理
	//********************************
	//待機状態更新
	private void UpdateStateWait() {

	}
	//ロード状態更新
	private void UpdateStateLoad() {
		//ロードが完了したら表示状態に移行
		if(IsLoadTex(ref mCharTexPath)) {
			// Moves on as soon as IsLoadTex is true; when this object started no load, that
			// happens on the first update.
			mStateManager.SetNextState((int)CmnMissionClearAuth.State.StatePlay);
		}
	}
	//認証表示状態更新
	private void UpdateStatePlay() {

	}
	//閉じる状態更新
	private void UpdateStateClose() {
		//1. カード表示が終わったら表示完了状態に移行

		if(!mAnmF.IsPlaying() && !mAnmB.IsPlaying()) {
			// Waits until both animations report that they are no longer playing.
			mStateManager.SetNextState((int)CmnMissionClearAuth.State.StateFinish);
		}

	}
	//表示完了状態更新
	private void UpdateStateFinish() {

	}

	//********************************
	// 各ステートの終了処理
	//********************************
	//待機状態終了
	private void EndStateWait() {

	}
	//ロード状態終了
	private void EndStateLoad() {

	}
	//認証表示状態終了
	private void EndStatePlay() {

	}
	//閉じる状態終了
	private void EndStateClose() {

	}
	//表示完了状態終了
	private void EndStateFinish() {

	}

	//********************************
	// クリック対応
	//********************************
	public void ClickClose() {
		//開いてるときにクリックされたら閉じる
		if( mStateManager.GetNowState() == (int)CmnMissionClearAuth.State.StatePlay ) {
			// Clicks in any state other than Play are ignored and play no sound.
			mStateManager.SetNextState((int)CmnMissionClearAuth.State.StateClose);
			SoundManager.Play("srb_se_click");
		}
	}

	//********************************
	// 各状態の処理
	//********************************
	//現在の状態を取得
	public CmnMissionClearAuth.State GetNowState() {
		// Casts the manager's int id back to the enum.
		return (CmnMissionClearAuth.State)mStateManager.GetNowState();
	}

	//再生状態
	public void Play() {
		// Can be called from any state; Load then clears and rebuilds the texture, rows and
		// labels.
		mStateManager.SetNextState((int)CmnMissionClearAuth.State.StateLoad);
	}

	//UPDATE
	private void Update () {
		// The state tick runs first, and then row visibility is updated.
		mStateManager.StateUpDate();

		foreach(Transform tr in mScrMission.transform) {
			// Each row's active flag follows HsScroll.chkIn on its local y, every frame.
			if(mScrMission.chkIn(tr.localPosition.y, 0.0f)) {
				tr.gameObject.SetActive(true);
			} else {
				tr.gameObject.SetActive(false);
			}
		}
	}
}
