/*
 * Builds and runs the GUI for a screen driven by a SuPhaseManager. Initialize instantiates a main
 * prefab that holds a UI camera and two panels, and a separate window prefab, then makes both
 * visible. Each panel and the window get their controller component lazily: it is added and
 * initialized on first request with the shared phase manager. Initialize must run before
 * ProjectUpdate or any getter, since they read the objects it sets. Each frame, ProjectUpdate
 * updates the active panels and resets the common window once its OK or NO flag is set.
 */
using UnityEngine;
using UnityEngine.UI;


public class SuGUIManager
{
	/// <summary>
	/// Passed to every controller the getters create, and set only by Initialize.
	/// </summary>
	private SuPhaseManager phaseManager;
	private GameObject rootObj;
	private GameObject mainObj;
	private GameObject chapterListObj;
	private GameObject suGuiWindowObj;

	private Camera mainCamera;

	/// <summary>
	/// Each controller stays null until its getter first runs, so the first ProjectUpdate creates
	/// and initializes both panel controllers even if nothing else asked for them.
	/// </summary>
	private SuGuiMain sugorokuMain;					// モードSELECTオブジェクト
	private SuGUIChapterList chapterList;			// チャプターSELECTオブジェクト
	private SuGuiWindow suGuiWindow;				// Windowオブジェクト

	public SuGUIManager()
	{
	}

	/// <summary>
	/// Initialize
	/// </summary>
	/// <param name="inPhaseManager">inphasemanager</param>
	public void Initialize(SuPhaseManager inPhaseManager)
	{
		// メンバ初期化
		this.phaseManager = inPhaseManager;

		// UIPrefab表示
		this.rootObj = AssetUtil.InstantiateAssetBundle("GUI_Melmelsearch", null);
		// Transform.Find returns null for a missing child, so a prefab without these child names
		// fails here with a NullReferenceException.
		this.mainCamera = rootObj.transform.Find("UICamera").GetComponent<Camera>();
		this.mainObj = rootObj.transform.Find("Melmel_dungeon").gameObject;
		this.chapterListObj = rootObj.transform.Find("Melmel_top").gameObject;

		// windowはdontdestroyタイミングが違うので別プレハブで追加
		this.suGuiWindowObj = AssetUtil.InstantiateAssetBundle("Melmelsearch_window", null);

		// 表示状態にする
		this.rootObj.SetActive(true);
		this.suGuiWindowObj.SetActive(true);
	}

	/// <summary>
	/// 毎フレーム動作させるもの
	/// </summary>
	public void ProjectUpdate()
	{
		// メインUIオブジェクト
		if (this.GetModeSelectIncetance().gameObject.activeInHierarchy)
		{
			// オブジェクトがエネーブルならプロジェクトアップデート
			this.GetModeSelectIncetance().ProjectUpdate();
		}

		// チャプターリストオブジェクト
		if (this.GetChapterListIncetance().gameObject.activeInHierarchy)
		{
			// オブジェクトがエネーブルならプロジェクトアップデート
			this.GetChapterListIncetance().ProjectUpdate();
		}

		// 個別GUI表示管理
		if (CmnWindow.GetInstance().isActive())
		{
			// YESボタンもしくはNOボタンが押されていたら非表示
			if (CmnWindow.GetInstance().BtnOK || CmnWindow.GetInstance().BtnNO)
			{
				CmnWindow.GetInstance().SetWindowContents(false, "null_title", "null_text", CmnWindow.BUTTON_TYPE.BUTTON_TYPE_YES_NO, true);
			}
		}
	}

	/// <summary>
	/// モード用Sugorokuインスタンスを取得
	/// </summary>
	/// <returns></returns>
	public SuGuiMain GetModeSelectIncetance()
	{
		// 未取得なら作る
		if (this.sugorokuMain == null)
		{
			// コンポーネント追加
			this.sugorokuMain = this.mainObj.AddComponent<SuGuiMain>();
			this.sugorokuMain.Initialize(this.phaseManager);
		}

		return this.sugorokuMain;
	}

	/// <summary>
	/// チャプター用SuGUIChapterListインスタンスを取得
	/// </summary>
	/// <returns></returns>
	public SuGUIChapterList GetChapterListIncetance()
	{
		// 未取得なら作る
		if (this.chapterList == null)
		{
			// コンポーネント追加
			this.chapterList = this.chapterListObj.AddComponent<SuGUIChapterList>();
			// Unlike the other two controllers, the chapter list also receives the UI camera found
			// in Initialize.
			this.chapterList.Initialize(this.phaseManager, this.mainCamera);
		}
		
		return this.chapterList;
	}

	/// <summary>
	/// WindowUI用SuGuiWindowインスタンスを取得
	/// </summary>
	/// <returns></returns>
	public SuGuiWindow GetSuGuiWindowIncetance()
	{
		// 未取得なら作る
		if (this.suGuiWindow == null)
		{
			// コンポーネント追加
			this.suGuiWindow = this.suGuiWindowObj.AddComponent<SuGuiWindow>();
			this.suGuiWindow.Initialize(this.phaseManager);
		}

		return this.suGuiWindow;
	}
}
