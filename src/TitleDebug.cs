/*
 * Holds title-screen debug state: the debug mode and command, whether the scene has ended, whether
 * it ended into the tutorial, and a scene type to jump to. Awake runs Initialize, which resets
 * every field. IsEndScene reports isEnd and hands back isTutorial through its out parameter.
 */
using UnityEngine;
using System;

/// <summary>
/// TitleDebug
/// タイトルデバッグ コマンド類
/// </summary>
public class TitleDebug : ProjectBehaviour
{
	// ↓ 内部用

	// タイトルのデバッグモードのサイズ、あんまり大きいと隣のボタンおしちゃうのであんまり大きくしないように
	private static readonly float DMODE_BTN_SIZE = 80f;

	// タイトルのデバッグの状態
	private enum TITLE_DBG_MODE
	{
		NORMAL = 0,
		DEBUG,
		MAX,
	}

	private TITLE_DBG_MODE mode;

	// リクエスト用
	// 実行したいコマンド
	private DEBUG_REQ_TYPE dbgCmd;

	// 終わったか
	public bool isEnd;

	// チュートリアルだった？
	public bool isTutorial;

	// チュートリアルの通し番号
	public UserData.TutorialData tutorialNo;

	// Debugシーンに進みたい
	public System.Type dbgNext;

	// ↑ 内部用

	// 終わったか
	public bool IsEndScene(out bool outIsTutorial) {
		outIsTutorial = this.isTutorial;
		return this.isEnd;
	}

	/*
	 * Awake
	 */
	public void Awake() {
		Initialize();
	}

	/*
	 * Initialize
	 */
	public override void Initialize() {
		this.isEnd = false;
		this.isTutorial = false;
		this.tutorialNo = UserData.TutorialData.Max;
		this.dbgNext = null;
		this.dbgCmd = DEBUG_REQ_TYPE.MAX;
		this.mode = TITLE_DBG_MODE.NORMAL;
	}

	// ------------------------------------
}
