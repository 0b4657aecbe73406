/*
 * Drives the skill gauge of one formation. Initialize builds a row of gauge boxes from named child
 * objects, keeping only as many as the formation's ActionMaxStock, and sets up a pool of three
 * "+N" pop-up numbers and a looping aura animation. ProjectUpdate, called each frame after that
 * Initialize, reads the formation's stock, energy and increase values. It opens boxes, fills them
 * left to right, starts fill animations with a sound, and queues the increase pop-ups so they
 * appear one per interval. It also turns the aura on during the last wave or against a boss
 * formation. The parameterless Initialize does nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// スキルゲージ表示を管理するマネージャー.<br />
/// バトル画面の左側に表示される.
/// </summary>
public class SkillGaugeDispManager : ProjectBehaviour
{

	#region private static フィールド

	/// <summary>
	/// 幅
	/// </summary>
	private const float spaceNum = 25f;

	/// <summary>
	/// ゲージ増加時の表示の表示時間
	/// </summary>
	private const float GAUGE_DISP_INTERVAL = 40f / 60f;

	/// <summary>
	/// ゲージに含まれるスプライトのリスト.
	/// </summary>
	private static string[] NameList = {
										  "Skill_gage_null01",
										  "Skill_gage_null02",
										  "Skill_gage_null03",
										  "Skill_gage_null04",
										  "Skill_gage_null05",
										  "Skill_gage_null06",
										  "Skill_gage_null07",
										  "Skill_gage_null08",
										  "Skill_gage_null09",
										  "Skill_gage_null10",
										  "Skill_gage_null11",
										  "Skill_gage_null12"
									  };

	#endregion


	#region private フィールド

	/// <summary>
	/// 要素のリスト.
	/// </summary>
	private List<SkillGaugeDisp> gaugeList;

	/// <summary>
	/// 出撃隊の更新
	/// </summary>
	private FormationController formationController;

	/// <summary>
	/// 直前の現在出撃中のキャラクター
	/// </summary>
	private CharController beforeCurrentChar;

	/// <summary>
	/// ゲージ総数表示に使用するラベル.
	/// </summary>
	private UILabel gaugeNum;

	/// <summary>
	/// ゲージMAX表示に使用するラベル.
	/// </summary>
	private UILabel gaugeMaxNum;

	/// <summary>
	/// 現在のストック数;
	/// </summary>
	private int gaugeMaxStock;

	/// <summary>
	/// ゲージ増加分表示のキュー
	/// </summary>
	private Queue<int> gaugeIncQueue;

	/// <summary>
	/// ゲージ増加分表示の表示時間
	/// </summary>
	private float gaugeIncInterval;

	/// <summary>
	/// ゲージ増加分数値表示オブジェクト
	/// </summary>
	private List<NumDisp> gaugeIncDisp;

	/// <summary>
	/// 放射されるオーラのアニメーション
	/// </summary>
	private AEAuth3.NGUIAEImage frameAnim;

	/// ゲームマネージャー
	private GameManager gameManager;

	#endregion

	#region ProjectBehaviour メンバ
	/// <summary>
	/// インスタンスが作成されたときに行う初期化処理.
	/// </summary>
	public override void Initialize()
	{
	}

	/// <summary>
	/// 初期化処理を行います
	/// </summary>
	/// <param name="inGameManager">ゲームマネージャー</param>
	/// <param name="inFormation">表示対象となる出撃隊.</param>
	public void Initialize(GameManager inGameManager, FormationController inFormation)
	{
		gameManager = inGameManager;
		formationController = inFormation;
		// Seeds the previous character with the current one, so the first ProjectUpdate compares
		// against a real value.
		beforeCurrentChar = formationController.CurrentChar;
		// ゲージ行列の初期化.
		int count = NameList.Length;
		// 最大ストック数を超える箱は出さないようにする.
		gaugeList = new List<SkillGaugeDisp>(count);
		// Only trailing boxes are skipped, so list index and child index stay equal. For example,
		// with ActionMaxStock 5, children 0–4 go into gaugeList and 5–11 are hidden, giving
		// gaugeList.Count 5.
		for (int i = 0; i < count; ++i)
		{
			if (i >= formationController.ActionMaxStock)
			{
				GameObject gaugeObj = transform.Find(NameList[i]).gameObject;
				gaugeObj.SetActive(false);
			}
			else
			{
				GameObject gaugeObj = transform.Find(NameList[i]).gameObject;
				gaugeList.Add(gaugeObj.AddComponent<SkillGaugeDisp>());
				// スキルコストの初期化.
				gaugeList[i].Initialize();
			}
		}

		// ゲージ総数表示部の初期化.
		gaugeNum = ProjectUtil.GetComponentFromObj<UILabel>(transform, "num_action_current");
		gaugeNum.text = "0";

		// MAXのゲージ数の初期化.
		gaugeMaxNum = ProjectUtil.GetComponentFromObj<UILabel>(transform, "num_action_max");
		// Both labels start at "0". gaugeMaxStock is also reset to 0 below, so the first
		// ProjectUpdate sees a different ActionMaxStock (when it is non-zero), opens the boxes and
		// writes the real maximum.
		gaugeMaxNum.text = "0";

		// ゲージ増加分表示の初期化
		gaugeIncQueue = new Queue<int>(4);
		gaugeIncInterval = 0;

		// The capacity of 3 is also the loop bound below, so exactly three pop-up objects are
		// created and reused.
		gaugeIncDisp = new List<NumDisp>(3);	// 最大で同時に3つまで表示
		GameObject disp = AssetUtil.InstantiateEmptyGameObject();
		disp.name = "gaugeInc";
		// PVPは配置が逆向きなので表示位置変更
		Vector3 pos = Vector3.zero;
		// Only PVP moves the pop-up container: x is 354 for the friend team and 32 for the other
		// team. Other game types keep it at the origin.
		if (inGameManager.GameType == GameManager.GAME_TYPE.PVP)
		{
			pos.x = inFormation.TeamType == TeamController.TEAM_TYPE.FRIEND ? 354f : 32f;
		}
		disp.transform.localPosition = pos;
		// Passing false keeps the local position just set, relative to the new parent.
		disp.transform.SetParent(transform, false);
		for (int i = 0; i < gaugeIncDisp.Capacity; ++i)
		{
			GameObject incNum = AssetUtil.InstantiateAssetBundle("Num_actiongage_up");
			incNum.transform.SetParent(disp.transform, false);
			incNum.SetActive(false);
			gaugeIncDisp.Add(new NumDisp(incNum.GetComponent<Animation>(), incNum.GetComponent<UILabel>(), incNum.GetComponent<UIWidget>()));
		}

		// エンブレム周りの初期化.
		gaugeMaxStock = 0;

		// 放射されるオーラ.
		frameAnim = ProjectUtil.GetComponentFromObj<AEAuth3.NGUIAEImage>(transform, "Auth");
		// The aura is set to loop but starts stopped and rewound to its intro point. It stays that
		// way until SetFrameAnim switches it on.
		frameAnim.playLoop = true;
		frameAnim.autoPlay = false;
		frameAnim.playTime = frameAnim.playInTime;
		frameAnim.Stop();
	}

	/// <summary>
	/// オーラのON/OFF処理
	/// </summary>
	/// <param name="inSw"></param>
	private void SetFrameAnim(bool inSw)
	{
		// Acts only when the requested state differs from the playing state, so calling it every
		// frame does not restart the animation. Turning it off rewinds to playInTime, so the next
		// start plays the intro again.
		bool playing = frameAnim.IsPlaying();
		if (inSw && !playing)
		{
			frameAnim.autoPlay = true;
			frameAnim.Play();
		}
		else if (!inSw && playing)
		{
			frameAnim.Stop();
			frameAnim.autoPlay = false;
			frameAnim.playTime = frameAnim.playInTime;
		}
	}

	/// <summary>
	/// 毎フレームの更新処理
	/// </summary>
	/// <param name="deltaTime">前回の処理実行時からの経過時間</param>
	public void ProjectUpdate(float deltaTime)
	{
		// ストック数量の箱と総数表示の更新処理.
		if (gaugeMaxStock != formationController.ActionMaxStock)
		{
			// When the maximum stock changes, all boxes are closed first, and then exactly the
			// first ActionMaxStock boxes are reopened.
			foreach (SkillGaugeDisp disp in gaugeList)
			{
				disp.setOpenGauge(false);
			}

			for (int i = 0; i < formationController.ActionMaxStock; ++i)
			{
				gaugeList[i].setOpenGauge(true);
			}
			gaugeMaxStock = formationController.ActionMaxStock;
			// ストック値の表示更新
			gaugeMaxNum.text = gaugeMaxStock.ToString();
		}
		// The current stock label is rewritten every frame, whether or not it changed.
		gaugeNum.text = formationController.NowActionStock.ToString();

		// 現キャラの取得
		CharController chara = formationController.CurrentChar;
		// 行動可能かどうか(ターン開始・前回の直前と現在のキャラが異なる時に再発動用)
		bool isSuccess = chara.CanAction();	// 始動した時の発動判定だけは先にしておく(演出でストック消費済みはありえない)
		isSuccess |= chara.CanAction() && beforeCurrentChar != chara;
		// 現キャラを記録
		beforeCurrentChar = chara;

		// ゲージの数の更新処理.
		float gauge = formationController.NowActionEnergy;
		int incGauge = formationController.IncActionEnergyTotal;
		int incGaugeNum = formationController.IncActionEnergy;
		int count = 0;
		// Energy is spread over the boxes in order: full boxes get 1, the next box gets the
		// fraction, and the rest get 0. For example, 2.4 energy over 5 boxes gives 1, 1, 0.4, 0,
		// 0.
		for (int i = 0; i < gaugeList.Count; ++i)
		{
			if (gauge <= 0)
			{
				gaugeList[i].setGauge(0);
			}
			else if (gauge >= 1f)
			{
				gaugeList[i].setGauge(1f);
				gauge -= 1f;
			}
			else
			{
				gaugeList[i].setGauge(gauge);
				gauge = 0;
			}

			// incGauge is the number of box animations still to start this frame. Boxes already
			// animating are passed over. For example, with incGauge 2 and box 0 busy, boxes 1 and
			// 2 start. The gauge-up sound plays only for the first box started in a frame.
			if (incGauge > 0)
			{
				if (!gaugeList[i].isPlayAnimation())
				{
					gaugeList[i].startAnimation();
					incGauge--;
					if (count == 0)
					{
						SoundManager.Play("srb_se_ui_skill_gaugeup");
					}
					count++;
				}
			}
			else
			{	// コルーチンで時次的に再生する事を想定しているので.
				incGauge = 0;
			}
		}

		// ゲージ増加分表示の更新処理
		count = incGaugeNum;
		// Any positive increase reported this frame is queued, so several increases arriving close
		// together are shown in turn.
		if (count > 0)
		{	// 増加分がある→キューに追加.
			gaugeIncQueue.Enqueue(count);
		}
		// While the interval runs, it only counts down and no pop-up starts. This spaces pop-ups
		// at least 40/60 s (about 0.67 s) apart.
		if (gaugeIncInterval > 0)
		{	// 表示間隔中卯＞経過処理.
			gaugeIncInterval = Mathf.Max(0, gaugeIncInterval - deltaTime);
		}
		else if (gaugeIncQueue.Count > 0)
		{
			count = gaugeIncQueue.Dequeue();
			// 未使用、または最も奥に追加された物から順に表示を開始する.
			NumDisp target = null;	// 表示
			NumDisp prim = null;	// 未使用
			int depth = 0;
			// A finished element whose count is 0 is preferred. Failing that, the playing element
			// with the highest count, meaning the one that has played longest, is reused. Every
			// playing element drops one widget depth, so the new one set to depth 100 draws in
			// front.
			foreach (NumDisp ele in gaugeIncDisp)
			{
				if (ele.anime.isPlaying)
				{	// 再生中の場合
					if (ele.count >= depth)
					{	// 再生中の物の内、１番奥になっている物
						target = ele;
						depth = ele.count;
					}
					ele.widget.depth = ele.widget.depth - 1;
				}
				else if (ele.count == 0)
				{	// 未使用状態だったら使用
					prim = ele;
				}
			}
			if (prim != null)
			{	// 未使用状態の物を表示
				target = prim;
			}
			// Resetting count marks the element as just started, so it will not be chosen as the
			// oldest on the next pop-up.
			target.count = 0;
			target.num.text = "+" + count.ToString();
			target.anime.gameObject.SetActive(true);
			target.anime.Rewind();
			target.anime.Play();
			target.widget.depth = 100;

			gaugeIncInterval = GAUGE_DISP_INTERVAL;
		}
		// Playing elements count frames since they started. Finished ones reset to 0 and are
		// hidden, which returns them to the free pool.
		foreach (NumDisp ele in gaugeIncDisp)
		{
			if (ele.anime.isPlaying)
			{
				ele.count++;
			}
			else
			{
				ele.count = 0;
				ele.anime.gameObject.SetActive(false);
			}
		}

		// エンブレム周りの更新.
		bool sw = false;
		// The last wave always turns the aura on. Otherwise it is on only in the BATTLE state
		// while the enemy team's current formation is a boss formation.
		if (gameManager.IsLastWave)
		{
			sw = true;
		}
		else if (formationController.FormState == FormationController.FORMATION_STATE.BATTLE)
		{	// バトル中の時のみ
			if (formationController.BelongTeam.EnemyTeam.CurrentFormation.IsBossFormation())
			{
				sw = true;
			}
		}
		SetFrameAnim(sw);
	}

	#endregion

	#region クラス宣言
	/// <summary>
	/// One pooled pop-up number. count is the number of frames it has been playing, and 0 means it
	/// is idle.
	/// </summary>
	private class NumDisp
	{
		public int count = 0;
		public Animation anime;
		public UILabel num;
		public UIWidget widget;
		public NumDisp(Animation inAnime, UILabel inNum, UIWidget inWidget)
		{
			count = 0;
			anime = inAnime;
			num = inNum;
			widget = inWidget;
		}
	}
	#endregion
}
