/*
 * Drives the continue window shown during battle. Open fills the stone, wave and time labels,
 * chooses the button set that fits the player's stone count, plays the open animation and blurs
 * the main camera. Button handlers act only in OPEN and move the state to CONTINUE, PURCHASE or
 * ABORT. ProjectUpdate then advances that state each frame: it sends the continue request and
 * waits for DataManager, or ends the game, before playing the close animation. In NONE it hides
 * the window once that animation ends. The overloaded Initialize must run before Open or
 * AddTreasureBox.
 */
using UnityEngine;
using System.Collections.Generic;			// List<T>を使うのに必要

///////////////////////////////////////////////////////////////////
/// コンティニューウィンドウ

public class ContinueWindow : ProjectBehaviour {

	///////////////////////////////////////////////////////////////////
	/// 定数・定義

	/// <summary>コンティニューウィンドウ内部で使用する処理番号</summary>
	private enum Proc {
		NONE,			// 処理なし
		OPEN,			// 開いている
		PURCHASE,		// 課金処理中
		CONTINUE,		// コンティニュー
		CONTINUE_WAIT,	// コンティニューの応答待ち
		ABORT,			// 継続せず終了処理
	}

	/// <summary>
	/// Base path passed to RewardTreasureBox.GetSourceClipRarelity to choose each box's open clip.
	/// </summary>
	private static readonly string sourceClipPath = "CharBattle/GUI/SourceClip/CharBattle_Tresurebox_Open";


	///////////////////////////////////////////////////////////////////
	/// クラス [コンティニューウィンドウ] 専用データ

	/// <summary>コンティニューウィンドウの制御データクラス</summary>
	public class Data {
		/// <summary>コンティニューに必要な英霊石の個数</summary>
		public int needStone;

		/// <summary>アイテムの種類</summary>
		public int itemId;

		/// <summary>コンストラクタ</summary>
		public Data() {

			needStone = 0;
			// ITEM_ID_INVALID means no item, and AddTreasureBox skips that value.
			itemId = ItemData.ITEM_ID_INVALID;
		}
	}



	///////////////////////////////////////////////////////////////////
	/// メンバ変数

	/// <summary>自身が使う制御データ</summary>
	private Data continueData;

	/// <summary>ゲーム管理</summary>
	private GameManager gameManager;

	/// <summary>メインカメラぼかし</summary>
	private UnityStandardAssets.ImageEffects.Blur mainCameraBlur;

	/// <summary>処理状態</summary>
	private Proc proc;

	/// <summary>アニメコンポーネント</summary>
	private Animation anim;

	/// <summary>
	/// Shown when the player owns at least needStone stones: "yes" continues and "no" exits.
	/// </summary>
	private GameObject selAble;			// 英霊石が足りているとき

	/// <summary>
	/// Shown otherwise: "yes" opens the purchase window instead of continuing.
	/// </summary>
	private GameObject selDisable;		// 英霊石が足りないとき
	
	/// <summary>所持している英霊石の個数</summary>
	private UILabel ownStoneNum;

	/// <summary>宝箱リスト</summary>
	private List<AEAuth3.NGUIAEImage> itemList;

	private UIGrid grid;

	/// <summary>現ウェーブ数</summary>
	private UILabel numWave;

	/// <summary>秒</summary>
	private UILabel numTime;

	///////////////////////////////////////////////////////////////////
	/// メンバ関数

	/// <summary>初期化処理</summary>
	public override void Initialize() {
	}

	/// <summary>初期化処理（オーバーロード）</summary>
	/// <param name="inData">情報</param>
	/// <param name="inGameManager">ゲーム管理</param>
	/// <param name="inMainCamera">メインカメラ</param>
	public void Initialize(Data inData, GameManager inGameManager, Camera inMainCamera) {

		// 自身が使うべき制御データへの参照を取得
		continueData = inData;
		gameManager = inGameManager;
		mainCameraBlur = inMainCamera.GetComponent<UnityStandardAssets.ImageEffects.Blur>();

		// アニメコンポーネントへの参照を取得
		anim = GetComponent<Animation>();
		anim.Stop();

		// １段目のルートオブジェクトへの参照を取得
		GameObject rootObj1 = transform.Find("WindowAll").gameObject;

		// ２段目のルートオブジェクトへの参照を取得
		selAble = rootObj1.transform.Find("Able").gameObject;
		selDisable = rootObj1.transform.Find("Disable").gameObject;

		// ボタンに処理引き渡し
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(selAble, "Btn_yes").onClick, ClickContinue);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(selAble, "Btn_no").onClick, ClickExit);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(selDisable, "Btn_yes").onClick, ClickPurchase);
		EventDelegate.Add(ProjectUtil.GetComponentFromObj<UIButton>(selDisable, "Btn_no").onClick, ClickExit);

		// 個数等をテキストに反映

		// 質問文
		GameObject tmpBaseObj = rootObj1.transform.Find("txt_continue_q").gameObject;

		// 石の数
		ownStoneNum = ProjectUtil.GetComponentFromObj<UILabel>(tmpBaseObj, "num_own");

		// 必要な石数
		UILabel tmpLabel = ProjectUtil.GetComponentFromObj<UILabel>(tmpBaseObj, "num_eireiseki");
		tmpLabel.text = continueData.needStone.ToString();

		// 取得した所持金を反映
		tmpLabel = ProjectUtil.GetComponentFromObj<UILabel>(rootObj1, "num_gold");
		// The currency earned so far is written once here; Open does not refresh it.
		tmpLabel.text = gameManager.QuestData.rewardCurrency.ToString();

		// 宝箱リストを生成
		itemList = new List<AEAuth3.NGUIAEImage>();
		grid = ProjectUtil.GetComponentFromObj<UIGrid>(rootObj1, "Grid_Tresurebox");

		// ウェーブ数と残り時間のラベルを取得
		numWave = ProjectUtil.GetComponentFromObj<UILabel>(rootObj1, "num_wave");
		numTime = ProjectUtil.GetComponentFromObj<UILabel>(rootObj1, "num_time");

		// 自身を無効化
		gameObject.SetActive(false);

		// 処理状態を無し状態へ設定
		proc = Proc.NONE;
	}

	/// <summary>宝箱を追加</summary>
	/// <param name="inItem">入手したアイテムの種類</param>
	public void AddTreasureBox(int inItem) {

		// 終了時ドロップアイテムを指定しない場合（ドロップアイテムなし）は描画しない
		if (inItem == ItemData.ITEM_ID_INVALID) {
			return;
		}

		// 10個以上になったら抜ける
		if (itemList.Count >= 10) {
			// The display is capped at 10 boxes, and further drops are ignored.
			return;
		}

		// 宝箱を取得
		GameObject obj = AssetUtil.InstantiateAssetBundle("Icon_Tresurebox_big");
		obj.transform.SetParent(grid.gameObject.transform, false);
		// Reposition lays the new box out in the grid alongside the earlier ones.
		grid.Reposition();

		// 演出データ取得
		AEAuth3.NGUIAEImage ngui = obj.GetComponent<AEAuth3.NGUIAEImage>();
		ngui.sourceClip = AssetUtil.GetAssetBundle(RewardTreasureBox.GetSourceClipRarelity(inItem, sourceClipPath)) as AEAuth3.SourceClip;
		// Autoplay is off and Play is called directly, so each box starts opening as soon as it is
		// added.
		ngui.autoPlay = false;
		ngui.Play();

		// Depthが重ならないようにここで描画順を制御する
		UIWidget widget = obj.GetComponent<UIWidget>();
		// Each box is drawn one depth above the previous one: the first keeps its prefab depth and
		// the third gets +2.
		widget.depth += itemList.Count;

		// 宝箱リストに登録
		itemList.Add(ngui);
	}

	/// <summary>毎フレーム処理</summary>
	public void ProjectUpdate() {
		switch(proc) {
		case Proc.NONE:

			// 無効化されているなら何もしない
			if (gameObject.activeSelf == false) {
				break;
			}

			// アニメ再生中でないなら自身を無効化
			if (anim.isPlaying == false) {
				// After a close animation finishes, the window hides itself.
				anim.Stop();
				gameObject.SetActive(false);
			}
			break;
		case Proc.PURCHASE:

			// ウィンドウが閉じてから処理
			if (CmnWindow.GetInstance().isActive() == true) {
				// Waits until the shared purchase window has closed.
				break;
			}

			// テキストを再描画
			int heroStone = DataManager.GetUserData().GetHeroStone();
			// The stone count is read again because a purchase may have raised it.
			ownStoneNum.text = heroStone.ToString();

			// 必要な英霊石が確認できていたらコンティニュー処理が準備完了とみなす
			if (heroStone >= continueData.needStone) {
				// With enough stones, the continue request goes out without a second button press.
				// Otherwise the window returns to OPEN for another choice.
				proc = Proc.CONTINUE;
			} else {
				proc = Proc.OPEN;
			}
			break;
		case Proc.CONTINUE:

			// コンティニュー要求パケット
			DataManager.ContinueQuest(false, continueData.itemId);
			// The request is sent once; later frames only poll until DataManager stops updating.
			proc = Proc.CONTINUE_WAIT;
			break;
		case Proc.CONTINUE_WAIT:

			// コンティニュー要求の応答待ち
			if (DataManager.IsUpdating()) {
				break;
			}

			// ゲームを継続
			gameManager.Continue(true);

			// アニメ終了設定
			anim.Play("cmn_window_close_black");

			// カメラぼかし解除
			mainCameraBlur.enabled = false;

			proc = Proc.NONE;
			break;
		case Proc.ABORT:

			// ゲームを終了
			gameManager.Continue(false);

			// アニメ終了設定
			anim.Play("cmn_window_close_black");

			// カメラぼかし解除
			mainCameraBlur.enabled = false;

			proc = Proc.NONE;
			break;
		}
	}

	/// <summary>コンティニューウィンドウを開く</summary>
	public void Open() {

		// 必要な情報を渡す
		int heroStone = DataManager.GetUserData().GetHeroStone();
		ownStoneNum.text = heroStone.ToString();
		// The wave is shown as now/max, for example 3/5.
		numWave.text = gameManager.NowWave.ToString() + "/" + gameManager.MaxWave.ToString();
		// Remaining time is rounded up, so 12.2 seconds shows as 13.
		numTime.text = Mathf.CeilToInt(gameManager.RestPlayTime).ToString();

		// ボタン表示切替
		if (heroStone >= continueData.needStone) {
			selAble.SetActive(true);
			selDisable.SetActive(false);
		} else {
			selAble.SetActive(false);
			selDisable.SetActive(true);
		}

		gameObject.SetActive(true);
		anim.Play("cmn_window_open_black");
		// カメラぼかしをかける
		mainCameraBlur.enabled = true;

		proc = Proc.OPEN;
	}

	/// <summary>ゲーム終了ボタンが押されたときの処理</summary>
	private void ClickExit() {
		// The OPEN check drops clicks made while a request or close is in progress, so repeated
		// taps cannot send a second request.
		if (proc == Proc.OPEN) {
			SoundManager.Play("srb_se_continue_no", false);
			proc = Proc.ABORT;
		}
	}

	/// <summary>コンティニューボタンが押されたときの処理</summary>
	private void ClickContinue() {
		if (proc == Proc.OPEN) {
			SoundManager.Play("srb_se_continue_yes", false);
			proc = Proc.CONTINUE;
		}
	}

	/// <summary>課金ウィンドウを表示するボタンが押されたときの処理</summary>
	private void ClickPurchase() {
		if (proc == Proc.OPEN) {
			SoundManager.Play("srb_se_continue_yes", false);
			// Opens the shared purchase window; the PURCHASE state waits for it to close.
			CmnWindow.GetInstance().SetEireiWindow(true, true);
			proc = Proc.PURCHASE;
		}
	}
}
