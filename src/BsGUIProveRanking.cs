/*
 * Runs a ranking screen for a proving quest. The left panel switches between this week's and last
 * week's results, and between the total, friend and score-rank-border views. The right panel shows
 * a scrollable ranking list, a per-rank border score table, or a placeholder when there is nothing
 * to show. Initialize builds the button arrays and callbacks once. SetActive(true) then loads the
 * ranking pack, picks today's weekday and calls ChangeWeek, which restyles the panel and forces
 * ChangeDisp. ChangeDisp stores the selection, updates toggle highlights and routes to RankingDisp
 * or BorderDisp.
 */
using System;
using UnityEngine;

//==========================================
//  ランキング表示画面
//==========================================
public class BsGUIProveRanking : ProjectBehaviour
{
	/// <summary>フレンドデータの取得数(自分から見たプラス)</summary>
	public static int LOAD_NUM_BACK = 2;
	/// <summary>フレンドデータの取得数(自分から見たマイナス)</summary>
	public static int LOAD_NUM_FORWARD = 4;
	/// <summary>フレンドデータの取得数</summary>
	public static int LOAD_NUM = LOAD_NUM_BACK + LOAD_NUM_FORWARD + 1;

	/// <summary>スクロールViewのオブジェのトランスフォーム</summary>
	private Transform scrollTrf;
	/// <summary>スクロールバーのオブジェのトランスフォーム</summary>
	private Transform scrollBarTrf;
	/// <summary>左側要素のトランスフォーム</summary>
	private Transform leftTrf;
	/// <summary>右側要素のトランスフォーム</summary>
	private Transform rightTrf;
	/// <summary>ミッシング(表示するものがない)のトランスフォーム</summary>
	private Transform missingTrf;
	/// <summary>スコアランクボーダー要素のトランスフォーム</summary>
	private Transform borderTrf;
	/// <summary>ランキング要素のトランスフォーム</summary>
	private Transform rankingTrf;
	/// <summary>スクロールViewのコントローラー</summary>
	private ProveRankingScrollView scrollCtrl;
	/// <summary>バー要素のトランスフォーム</summary>
	private Transform barTrf;

	/// <summary>ランキング種類ボタンのトグル</summary>
	private NGUIToggle[] btnList;
	/// <summary>曜日ボタンのトグル</summary>
	private NGUIToggle[] weekBtnList;
	/// <summary>曜日ボタンのトランスフォーム</summary>
	private Transform weekBtnTrf;

	/// <summary>ランキング種別ボタンの種類</summary>
	private enum BTN_TYPE
	{
		/// <summary>
		/// The member order matters: Initialize and ChangeDisp index btnList by (int)BTN_TYPE, and
		/// TypeButton casts the button's stored id back to this enum.
		/// </summary>
		TOTAL,
		FRIEND,
		BORDER
	}

	/// <summary>ランキング種別ボタンの種類</summary>
	private BTN_TYPE nowType;
	/// <summary>表示する曜日</summary>
	private DayOfWeek nowDay;
	/// <summary>
	/// True when a single weekday tab is selected and false when the cumulative tab is selected. It
	/// is never assigned in Initialize, so the first display starts on the cumulative tab.
	/// </summary>
	private bool isWeek;

	/// <summary>ランキングデータ</summary>
	private QuestProveRankingPackData rankingData;
	/// <summary>証明クエスト情報</summary>
	private QuestProve questProve;
	/// <summary>デッキ情報画面</summary>
	private BsGUIProveDeck proveDeck;

	/// <summary>
	/// Tracks the one-time friend ranking request. NONE means it has not been asked for, LOADING
	/// means TypeButton has requested it and ProjectUpdate is polling, and FINISH means it has been
	/// shown. Initialize resets it to NONE.
	/// </summary>
	private enum FRIEND_LOAD_STEP
	{
		NONE,
		LOADING,
		FINISH
	}
	private FRIEND_LOAD_STEP friendLoadStep = FRIEND_LOAD_STEP.NONE;

	/// <summary>クエスト情報</summary>
	public QuestProve QuestProve { set { this.questProve = value; } }

	/// <summary>ランキング表示/非表示設定</summary>
	/// <param name="isVisible">表示するかどうか</param>
	/// <param name="isWeek">週データ表示可能かどうか</param>
	private void SetVisibleRanking(bool isVisible, bool isWeek)
	{
		// 週データボタン
		this.weekBtnTrf.gameObject.SetActive(isWeek);
		// スクロールView
		this.scrollTrf.gameObject.SetActive(isVisible);
		// The scroll bar and scroll controller follow the same flag as the scroll view, so an
		// empty result leaves no stray scroll bar.
		this.scrollBarTrf.gameObject.SetActive(isVisible);
		// The ranking root stays active if either flag is true. RankingDisp passes (false, true)
		// when there is no data, which hides the list but keeps the weekday tabs visible.
		this.scrollCtrl.SetActive(isVisible);
		// ランキング表示
		this.rankingTrf.gameObject.SetActive(isVisible || isWeek);
	}

	/// <summary>ランキングデータを表示</summary>
	private void RankingDisp(BTN_TYPE type, bool inWeek, DayOfWeek week = DayOfWeek.Sunday)
	{
		// スコアランクボーダーの表示
		this.borderTrf.gameObject.SetActive(false);

		// 表示するランキングデータの取得
		QuestProveRankingInfo info = null;
		// With no pack loaded, info stays null and the else branch below shows the placeholder.
		if(this.rankingData != null)
		{
			// BORDER has no case here because ChangeDisp sends it to BorderDisp, so info would
			// stay null for it.
			switch(type)
			{
				case BTN_TYPE.TOTAL:	// 総合ランキング
					// Which member is read depends on two flags. isThisWeek chooses current or
					// previous data, and inWeek chooses the cumulative object or the per-weekday
					// dictionary indexed by DayOfWeek. For example, this week with Tuesday gives
					// currentWeekRanking[DayOfWeek.Tuesday].
					if(!inWeek)
					{
						//累計
						if (this.isThisWeek)
						{
							info = this.rankingData.currentTotalRanking;
						}
						else
						{
							info = this.rankingData.prevTotalRanking;
						}
					}
					else
					{
						//今週の結果or先週の結果
						if (this.isThisWeek)
						{
							// Each dictionary is null-checked before indexing. A null dictionary
							// leaves info null and leads to the placeholder.
							if (this.rankingData.currentWeekRanking != null)
							{
								info = this.rankingData.currentWeekRanking[week];
							}
						}
						else
						{
							if (this.rankingData.prevWeekRanking != null)
							{
								info = this.rankingData.prevWeekRanking[week];
							}
						}
					}
					break;
				// Mirrors the TOTAL branch, using the friend fields of the same pack.
				case BTN_TYPE.FRIEND:	// フレンドランキング
					if(!inWeek)
					{
						//累計
						if (this.isThisWeek)
						{
							info = this.rankingData.currentFriendRanking;
						}
						else
						{
							info = this.rankingData.prevFriendRanking;
						}
					}
					else
					{
						//今週の結果or先週の結果
						if (this.isThisWeek)
						{
							if (this.rankingData.currentWeekFriendRanking != null)
							{
								info = this.rankingData.currentWeekFriendRanking[week];
							}
						}
						else
						{
							if (this.rankingData.prevWeekFriendRanking != null)
							{
								info = this.rankingData.prevWeekFriendRanking[week];
							}
						}
					}

					break;
			}
		}

		// スクロールビューに設定する
		this.scrollCtrl.Clear();
		// The list is cleared first, so a previous result never remains under the placeholder.
		// Data is shown only when info exists and is flagged isEnable.
		if(info != null && info.isEnable)
		{
			SetVisibleRanking(true, true);
			this.missingTrf.gameObject.SetActive(false);

			// barTrf is the hidden row template built in Initialize. Passing this gives the scroll
			// view a reference back to the screen.
			this.scrollCtrl.SetData(info.rankingList, inWeek, this.barTrf, this);
			this.scrollCtrl.CalcActiveObjNum();
			// After the visible row count is computed, the list scrolls back to the top on every
			// content change.
			this.scrollCtrl.SetPositionIndex(0);
		}
		else
		{
			// Hides the list but keeps the ranking root and weekday tabs, so the user can still
			// pick another day.
			SetVisibleRanking(false, true);
			this.missingTrf.gameObject.SetActive(true);
		}
	}

	/// <summary>スコアランクボーダーデータを表示</summary>
	private void BorderDisp()
	{
		// ランキングの非表示
		SetVisibleRanking(false, false);

		// Borders come only from prevRankBorder, that is the previous period. A null or empty list
		// counts as no data.
		bool isBorder = false;

		if (this.rankingData != null && this.rankingData.prevRankBorder != null && this.rankingData.prevRankBorder.Count > 0)
		{
			isBorder = true;
		}

		// ミッシング表示
		if(isBorder){
			this.borderTrf.gameObject.SetActive(true);
			this.missingTrf.gameObject.SetActive(false);

			// Slot names in the border prefab, one per rank from SS down to D2, in the same order
			// as the switch below.
			string[] contentNames = new string[]{
				"contents01",
				"contents02",
				"contents03",
				"contents04",
				"contents05",
				"contents06",
				"contents07",
				"contents08",
				"contents09",
				"contents10",
				"contents11",
			};

			// ボーダー情報の値設定
			for (int i = 0; i < rankingData.prevRankBorder.Count; i++)
			{
				Transform titleTrf = null;
				// Each entry writes its score into the slot for its rank. For example, rank B1
				// goes to contentNames[5], "contents06". A rank outside the listed cases writes
				// into the first slot. Slots whose rank is absent from the list keep their
				// previous text.
				switch(rankingData.prevRankBorder[i].rank)
				{
					case QuestProveUserData.Rank.SS:
						titleTrf = this.borderTrf.Find(contentNames[0]);
						break;
					case QuestProveUserData.Rank.S1:
						titleTrf = this.borderTrf.Find(contentNames[1]);
						break;
					case QuestProveUserData.Rank.S2:
						titleTrf = this.borderTrf.Find(contentNames[2]);
						break;
					case QuestProveUserData.Rank.A1:
						titleTrf = this.borderTrf.Find(contentNames[3]);
						break;
					case QuestProveUserData.Rank.A2:
						titleTrf = this.borderTrf.Find(contentNames[4]);
						break;
					case QuestProveUserData.Rank.B1:
						titleTrf = this.borderTrf.Find(contentNames[5]);
						break;
					case QuestProveUserData.Rank.B2:
						titleTrf = this.borderTrf.Find(contentNames[6]);
						break;
					case QuestProveUserData.Rank.C1:
						titleTrf = this.borderTrf.Find(contentNames[7]);
						break;
					case QuestProveUserData.Rank.C2:
						titleTrf = this.borderTrf.Find(contentNames[8]);
						break;
					case QuestProveUserData.Rank.D1:
						titleTrf = this.borderTrf.Find(contentNames[9]);
						break;
					case QuestProveUserData.Rank.D2:
						titleTrf = this.borderTrf.Find(contentNames[10]);
						break;
					default:
						titleTrf = this.borderTrf.Find(contentNames[0]);
						break;
				}

				// Each slot is expected to have a child named num_score with a UILabel on it.
				UILabel label = titleTrf.Find("num_score").GetComponent<UILabel>();
				label.text = this.rankingData.prevRankBorder[i].borderScore.ToString();
			}
		}
		else
		{
			this.borderTrf.gameObject.SetActive(false);
			this.missingTrf.gameObject.SetActive(true);
		}
	}

	/// <summary>ランキング表示変更</summary>
	private void ChangeDisp(BTN_TYPE type, bool isWeek, DayOfWeek day, bool fouce = false)
	{
		// 前回と同じなら終了
		if (nowType == type && this.nowDay == day && this.isWeek == isWeek && fouce == false)
		{
			// Repeated clicks on the current selection do nothing unless fouce is true. ChangeWeek
			// always passes true, because the data source changes even when the selection does
			// not.
			return;
		}

		// 表示データ変更(状態保存)
		this.nowType = type;
		this.nowDay = day;
		this.isWeek = isWeek;

		// ランキングボタンの見た目の変更
		for (int i = 0; i < Enum.GetNames(typeof(BTN_TYPE)).Length; i++)
		{
			// Exactly one type button is highlighted: the one whose index equals the stored type.
			this.btnList[i].set(i == (int)this.nowType);
		}
		// 週ランキングボタンの見た目の変更
		this.weekBtnList[Enum.GetNames(typeof(DayOfWeek)).Length].set(this.isWeek == false);
		for (int i = 0; i < Enum.GetNames(typeof(DayOfWeek)).Length; i++)
		{
			this.weekBtnList[i].set(this.isWeek && i == (int)this.nowDay);
		}

		// ランキングの表示
		switch(this.nowType)
		{
			case BTN_TYPE.TOTAL:
			case BTN_TYPE.FRIEND:
				// TOTAL and FRIEND share RankingDisp and differ only in which members it reads.
				RankingDisp(this.nowType, isWeek, day);
				break;
			case BTN_TYPE.BORDER:
				BorderDisp();
				break;
		}

		// 表示ランキング名表示変更
		UILabel label = ProjectUtil.findObj(rightTrf, "txt_category").GetComponent<UILabel>();
		// The category label reads "cumulative" or a weekday name followed by "day", then
		// "ranking". The friend variant puts its prefix on a separate line. BORDER uses its own
		// fixed title.
		string text = null;
		switch(this.nowType)
		{
			case BTN_TYPE.TOTAL:
				if(!isWeek)
				{
					text = "累計";
				}
				else
				{
					switch(day)
					{
						case DayOfWeek.Monday: text = "月"; break;
						case DayOfWeek.Tuesday: text = "火"; break;
						case DayOfWeek.Wednesday: text = "水"; break;
						case DayOfWeek.Thursday: text = "木"; break;
						case DayOfWeek.Friday: text = "金"; break;
						case DayOfWeek.Saturday: text = "土"; break;
						case DayOfWeek.Sunday: text = "日"; break;
					}
					text += "曜日";
				}
				text += "ランキング";
				break;
			case BTN_TYPE.FRIEND:
				text = "フレンド\n";
				if (!isWeek)
				{
					text += "累計";
				}
				else
				{
					switch (day)
					{
						case DayOfWeek.Monday: text += "月"; break;
						case DayOfWeek.Tuesday: text += "火"; break;
						case DayOfWeek.Wednesday: text += "水"; break;
						case DayOfWeek.Thursday: text += "木"; break;
						case DayOfWeek.Friday: text += "金"; break;
						case DayOfWeek.Saturday: text += "土"; break;
						case DayOfWeek.Sunday: text += "日"; break;
					}
					text += "曜日";
				}
				text += "ランキング";
				break;
			case BTN_TYPE.BORDER:
				text = "スコアランクボーダー";
				break;
		}
		label.text = text;
	}

	/// <summary>
	/// True for the current week's results and false for the previous week's. It selects the data
	/// set in RankingDisp and DeckButton and the colour scheme in ChangeWeek. Initialize sets it to
	/// true.
	/// </summary>
	private bool isThisWeek;

	/// <summary>今週の結果なのか、先週の結果なのか切り替え</summary>
	private void ChangeWeek(bool inThisWeek)
	{
		// The flag must be stored before anything else, since every styling branch below and the
		// forced ChangeDisp at the end read it.
		this.isThisWeek = inThisWeek;
		Color color;

		// 画面カラー
		UISprite baseSprite = ProjectUtil.findObj(leftTrf, "weekbase").GetComponent<UISprite>();
		// Each colour pair is a fixed HTML hex string parsed into color. The first value is used
		// for this week and the second for last week.
		ColorUtility.TryParseHtmlString(isThisWeek ? "#00AEEE" : "#B0742A", out color);
		baseSprite.color = color;

		// 画面切り替えテキスト
		UILabel nowLable = ProjectUtil.findObj(leftTrf, "txt_week").GetComponent<UILabel>();
		nowLable.text = this.isThisWeek ? "今週の結果" : "先週の結果";
		ColorUtility.TryParseHtmlString(isThisWeek ? "#004D6A" : "#6A3A00", out color);
		nowLable.effectColor = color;
		ColorUtility.TryParseHtmlString(isThisWeek ? "#FFFFFF" : "#FFFFFF", out color);
		nowLable.gradientTop = color;
		ColorUtility.TryParseHtmlString(isThisWeek ? "#B3EAFF" : "#FFBE6E", out color);
		nowLable.gradientBottom = color;

		// カテゴリー
		UILabel categoryLabel = ProjectUtil.findObj(rightTrf, "txt_category").GetComponent<UILabel>();
		ColorUtility.TryParseHtmlString(isThisWeek ? "#00658C" : "#8C4D00", out color);
		categoryLabel.effectColor = color;
		ColorUtility.TryParseHtmlString(isThisWeek ? "#FFFFFF" : "#FFFFFF", out color);
		categoryLabel.gradientTop = color;
		ColorUtility.TryParseHtmlString(isThisWeek ? "#B3EAFF" : "#FFBE6E", out color);
		categoryLabel.gradientBottom = color;

		// 切り替えボタン
		UISprite weekBgSprite = ProjectUtil.findObj(leftTrf, "Btn_toggleweek").Find("Background").GetComponent<UISprite>();
		weekBgSprite.spriteName = this.isThisWeek ? "selectcmn_btn_ynormal_square_big" : "selectcmn_btn_bnormal_square_big";
		UILabel weekLable = ProjectUtil.findObj(leftTrf, "Btn_toggleweek").Find("txt_toggleweek").GetComponent<UILabel>();
		// The toggle button always names the other period, the one a click will switch to.
		weekLable.text = this.isThisWeek ? "先週の結果" : "今週の結果";

		// 合計スコア表記の文言切り替え
		Transform score = ProjectUtil.findObj(leftTrf, "score");
		UILabel label = score.Find("txt_label_score").GetComponent<UILabel>();
		label.text = this.isThisWeek ? "今週の途中スコア" : "先週の累計スコア";

		// 本日吹き出しの表示切り替え
		Transform todayMarkTrf = weekBtnTrf.Find("mark_today");
		// The today marker only makes sense for the current week, so it is hidden when last week
		// is shown.
		todayMarkTrf.gameObject.SetActive(this.isThisWeek);

		// 合計スコア情報(スコアとスコアランク)の更新
		bool isNonePrev = false;
		// This week takes its score and rank from questProve's live values. If questProve is null,
		// the score area keeps whatever was last written there.
		if (this.isThisWeek)
		{
			if (this.questProve != null)
			{
				// 今週の結果
				if (this.questProve.IsTotalScoreRankEnable())
				{
					// ランク表記
					UISprite rankMarkSprite = score.Find("mark_score").GetComponent<UISprite>();
					// Maps the rank to its badge sprite, for example S2 to prove_rank_s2. Unlisted
					// ranks and players who have not played yet get an empty sprite name, so no
					// badge is shown.
					switch (this.questProve.GetTotalScoreRank())
					{
						case QuestProveUserData.Rank.SS: rankMarkSprite.spriteName = "prove_rank_ss"; break;
						case QuestProveUserData.Rank.S1: rankMarkSprite.spriteName = "prove_rank_s1"; break;
						case QuestProveUserData.Rank.S2: rankMarkSprite.spriteName = "prove_rank_s2"; break;
						case QuestProveUserData.Rank.A1: rankMarkSprite.spriteName = "prove_rank_a1"; break;
						case QuestProveUserData.Rank.A2: rankMarkSprite.spriteName = "prove_rank_a2"; break;
						case QuestProveUserData.Rank.B1: rankMarkSprite.spriteName = "prove_rank_b1"; break;
						case QuestProveUserData.Rank.B2: rankMarkSprite.spriteName = "prove_rank_b2"; break;
						case QuestProveUserData.Rank.C1: rankMarkSprite.spriteName = "prove_rank_c1"; break;
						case QuestProveUserData.Rank.C2: rankMarkSprite.spriteName = "prove_rank_c2"; break;
						case QuestProveUserData.Rank.D1: rankMarkSprite.spriteName = "prove_rank_d1"; break;
						case QuestProveUserData.Rank.D2: rankMarkSprite.spriteName = "prove_rank_d2"; break;
						default: rankMarkSprite.spriteName = string.Empty; break;
					}
				}
				else
				{
					// 未出撃
					UISprite rankMarkSprite = score.Find("mark_score").GetComponent<UISprite>();
					rankMarkSprite.spriteName = string.Empty;
				}

				//スコア
				UILabel scoreLabel = score.Find("num_score").GetComponent<UILabel>();
				scoreLabel.text = this.questProve.GetTotalScore().ToString();
			}
		}
		else
		{
			// 先週の結果
			QuestProve.PrevInfo prevInfo = null;
			if (this.questProve != null)
			{
				prevInfo = this.questProve.GetPrevInfo();
			}

			// Last week counts as absent when no previous info exists or when it is not enabled.
			isNonePrev = prevInfo == null || prevInfo.isEnable == false;

			// There are three cases: enabled info shows the score and a badge, disabled info shows
			// the score with no badge, and missing info shows 0 with no badge.
			if (prevInfo != null && prevInfo.isEnable)
			{
				UILabel scoreLabel = score.Find("num_score").GetComponent<UILabel>();
				scoreLabel.text = prevInfo.totalScore.ToString();
				UISprite rankMarkSprite = score.Find("mark_score").GetComponent<UISprite>();
				// Unlike the this-week mapping, there is no default case here, so an unlisted rank
				// keeps the previous sprite name.
				switch (prevInfo.totalScoreRank)
				{
					case QuestProveUserData.Rank.SS: rankMarkSprite.spriteName = "prove_rank_ss"; break;
					case QuestProveUserData.Rank.S1: rankMarkSprite.spriteName = "prove_rank_s1"; break;
					case QuestProveUserData.Rank.S2: rankMarkSprite.spriteName = "prove_rank_s2"; break;
					case QuestProveUserData.Rank.A1: rankMarkSprite.spriteName = "prove_rank_a1"; break;
					case QuestProveUserData.Rank.A2: rankMarkSprite.spriteName = "prove_rank_a2"; break;
					case QuestProveUserData.Rank.B1: rankMarkSprite.spriteName = "prove_rank_b1"; break;
					case QuestProveUserData.Rank.B2: rankMarkSprite.spriteName = "prove_rank_b2"; break;
					case QuestProveUserData.Rank.C1: rankMarkSprite.spriteName = "prove_rank_c1"; break;
					case QuestProveUserData.Rank.C2: rankMarkSprite.spriteName = "prove_rank_c2"; break;
					case QuestProveUserData.Rank.D1: rankMarkSprite.spriteName = "prove_rank_d1"; break;
					case QuestProveUserData.Rank.D2: rankMarkSprite.spriteName = "prove_rank_d2"; break;
				}
			}
			else if (prevInfo != null)
			{
				UILabel scoreLabel = score.Find("num_score").GetComponent<UILabel>();
				scoreLabel.text = prevInfo.totalScore.ToString();
				UISprite rankMarkSprite = score.Find("mark_score").GetComponent<UISprite>();
				rankMarkSprite.spriteName = string.Empty;
			}
			else {
				UILabel scoreLabel = score.Find("num_score").GetComponent<UILabel>();
				scoreLabel.text = "0";
				UISprite rankMarkSprite = score.Find("mark_score").GetComponent<UISprite>();
				rankMarkSprite.spriteName = string.Empty;
			}
			//スコアランキングボーダーボタンを先週の場合は表示できないようにする。
			this.btnList[(int)BTN_TYPE.BORDER].gameObject.SetActive((prevInfo != null && prevInfo.isEnable));
		}

		//スコアランキングボーダーボタンを今週の場合は表示できないようにする。
		this.btnList[(int)BTN_TYPE.BORDER].gameObject.SetActive(this.isThisWeek == false && isNonePrev == false);
		// 今週の結果の表示のときはスコアランキングボーダーに切り替わらないように調整する
		if (this.isThisWeek && this.nowType == BTN_TYPE.BORDER)
		{
			// When moving to this week while border view is active, the screen falls back to the
			// total ranking, because the border button is now hidden.
			this.nowType = BTN_TYPE.TOTAL;
		}

		//更新
		this.ChangeDisp (this.nowType, this.isWeek, this.nowDay, true);
	}


	/// <summary>
	/// The parameterless override does nothing. Setup happens in the overload below, which needs
	/// the camera and the deck screen.
	/// </summary>
	public override void Initialize() { }

	/// <param name="inCamera">手前に表示するカメラ</param>
	/// <param name="inProveDeck">デッキ情報画面</param>
	public void Initialize(Camera inCamera, BsGUIProveDeck inProveDeck)
	{
		// Calling SetActive(false) here only deactivates the object. It does not touch the UI
		// fields, which are not found yet at this point.
		this.SetActive(false);
		this.proveDeck = inProveDeck;

		// 表示パラメータを初期化
		this.isThisWeek = true;
		this.nowType = BTN_TYPE.TOTAL;
		this.nowDay = DayOfWeek.Sunday;
		this.rankingData = null;

		// UIの設定
		{
			// 左
			leftTrf = ProjectUtil.findObj(transform, "Left");

			// ボタン
			btnList = new NGUIToggle[Enum.GetNames(typeof(BTN_TYPE)).Length];
			// NGUIToggle is added at runtime to each prefab button. The array index equals the
			// BTN_TYPE value, and later highlighting relies on that.
			btnList[(int)BTN_TYPE.TOTAL] = ProjectUtil.findObj(leftTrf, "Btn_total").gameObject.AddComponent<NGUIToggle>();
			btnList[(int)BTN_TYPE.FRIEND] = ProjectUtil.findObj(leftTrf, "Btn_friend").gameObject.AddComponent<NGUIToggle>();
			btnList[(int)BTN_TYPE.BORDER] = ProjectUtil.findObj(leftTrf, "Btn_border").gameObject.AddComponent<NGUIToggle>();

			// 初期ボタン
			for (int i = 0; i < Enum.GetNames(typeof(BTN_TYPE)).Length; i++)
			{
				btnList[i].set(i == (int)nowType);
			}

			// 右
			rightTrf = ProjectUtil.findObj(transform, "Right");

			// 曜日ボタン
			weekBtnTrf = ProjectUtil.findObj(rightTrf, "TabbtnAll");
			// There are eight slots: indices 0 to 6 follow DayOfWeek, so Sunday is 0, and index 7
			// holds the cumulative tab Tabbtn00. Tabbtn01 to Tabbtn06 are Monday to Saturday, and
			// Tabbtn07 is Sunday.
			weekBtnList = new NGUIToggle[Enum.GetNames(typeof(DayOfWeek)).Length + 1];
			weekBtnList[(int)DayOfWeek.Saturday + 1] = ProjectUtil.findObj(weekBtnTrf, "Tabbtn00").gameObject.AddComponent<NGUIToggle>();
			weekBtnList[(int)DayOfWeek.Monday] = ProjectUtil.findObj(weekBtnTrf, "Tabbtn01").gameObject.AddComponent<NGUIToggle>();
			weekBtnList[(int)DayOfWeek.Tuesday] = ProjectUtil.findObj(weekBtnTrf, "Tabbtn02").gameObject.AddComponent<NGUIToggle>();
			weekBtnList[(int)DayOfWeek.Wednesday] = ProjectUtil.findObj(weekBtnTrf, "Tabbtn03").gameObject.AddComponent<NGUIToggle>();
			weekBtnList[(int)DayOfWeek.Thursday] = ProjectUtil.findObj(weekBtnTrf, "Tabbtn04").gameObject.AddComponent<NGUIToggle>();
			weekBtnList[(int)DayOfWeek.Friday] = ProjectUtil.findObj(weekBtnTrf, "Tabbtn05").gameObject.AddComponent<NGUIToggle>();
			weekBtnList[(int)DayOfWeek.Saturday] = ProjectUtil.findObj(weekBtnTrf, "Tabbtn06").gameObject.AddComponent<NGUIToggle>();
			weekBtnList[(int)DayOfWeek.Sunday] = ProjectUtil.findObj(weekBtnTrf, "Tabbtn07").gameObject.AddComponent<NGUIToggle>();

			// 初期ボタン
			weekBtnList[Enum.GetNames(typeof(DayOfWeek)).Length].set(isWeek == false);
			for (int i = 0; i < Enum.GetNames(typeof(DayOfWeek)).Length; i++)
			{
				weekBtnList[i].set(isWeek && i == (int)nowDay);
			}

			// 閉じるボタン
			ProjectUtil.findObj(transform, "Btn_close").gameObject.AddComponent<NGUIOnClick>()
				.add(CloseButton);

			// 切り替えボタン
			ProjectUtil.findObj(leftTrf, "Btn_toggleweek").gameObject.AddComponent<NGUIOnClick>()
				.add(WeekButton);
			// The UIButton on the toggle is removed, leaving its click handling to the NGUIOnClick
			// added above.
			GameObject.Destroy(ProjectUtil.findObj(leftTrf, "Btn_toggleweek").GetComponent<UIButton>());

			// ボタンのコールバック
			for (int i = 0; i < Enum.GetNames(typeof(BTN_TYPE)).Length; i++)
			{
				btnList[i].gameObject.AddComponent<NGUIOnClick>()
					.add(TypeButton);
				BsGUIButtonCommonParam param = btnList[i].gameObject.AddComponent<BsGUIButtonCommonParam>();
				// The stored id equals the array index. TypeButton casts it to BTN_TYPE and
				// DayButton casts it to DayOfWeek, or treats 7 as the cumulative tab.
				param.id = (int)i;
			}
			for (int i = 0; i < Enum.GetNames(typeof(DayOfWeek)).Length + 1; i++)
			{
				weekBtnList[i].gameObject.AddComponent<NGUIOnClick>()
					.add(DayButton);
				BsGUIButtonCommonParam param = weekBtnList[i].gameObject.AddComponent<BsGUIButtonCommonParam>();
				param.id = (int)i;
			}

			// ランキングの要素作成
			barTrf = AssetUtil.InstantiateAssetBundle("ProveRanking_UserBar", null).transform;
			Transform cardTrf = AssetUtil.InstantiateAssetBundle("Card_Icon", this.transform).transform;
			cardTrf.localScale = Vector3.one;
			ProjectUtil.SetLayer(cardTrf.gameObject, LayerMask.NameToLayer("CmnWindow"));
			ProjectUtil.findObj(cardTrf, "Card").gameObject.AddComponent<CharCardIcon>();
			ProjectUtil.destroyObj(cardTrf, "fnt_get");
			ProjectUtil.destroyObj(cardTrf, "gacha_info");
			cardTrf.gameObject.name = "Card_Icon";
			// Passing false to SetParent keeps the card's local transform, so the scale of one set
			// above survives the reparent.
			cardTrf.SetParent(barTrf.Find("icon_chara"), false);
			Transform titleTrf = AssetUtil.InstantiateAssetBundle("UserTitle", null).transform;
			ProjectUtil.SetLayer(titleTrf.gameObject, LayerMask.NameToLayer("CmnWindow"));
			titleTrf.gameObject.name = "UserTitle";
			titleTrf.SetParent(barTrf.Find("UserTitle"), false);
			barTrf.gameObject.SetActive(false);
			barTrf.position = new Vector3(-1000, -1000);

			// 右側
			rankingTrf = ProjectUtil.findObj(rightTrf, "Ranking");
			rankingTrf.gameObject.SetActive(true);
				scrollTrf = ProjectUtil.findObj(rankingTrf, "ScrollView");
				scrollBarTrf = ProjectUtil.findObj(rankingTrf, "Scroll_Bar");
				scrollCtrl = scrollTrf.GetComponent<ProveRankingScrollView>();
				scrollCtrl.enabled = true;
				// The scroll view gets the camera passed in and the scroll bar component before
				// any data is set.
				scrollCtrl.Initialize(inCamera, scrollBarTrf.GetComponent<UIScrollBar>());

			// ミッシング(データなしのとき代わりに表示するもの)
			missingTrf = ProjectUtil.findObj(transform, "txt_none");
			missingTrf.gameObject.SetActive(false);

			// スコアランキングボーダー
			borderTrf = ProjectUtil.findObj(rightTrf, "Border");
			borderTrf.gameObject.SetActive(false);
		}
		// Resetting to NONE means the first friend press after each Initialize issues a new
		// request.
		friendLoadStep = FRIEND_LOAD_STEP.NONE;
	}

	public void ProjectUpdate()
	{
		// ProjectUpdate polls DataManager for the friend request to finish. The friend view is
		// then drawn once, and the step moves to FINISH so polling stops.
		if(this.friendLoadStep == FRIEND_LOAD_STEP.LOADING && DataManager.IsFinishQuestProveRankingPackData())
		{
			this.ChangeDisp(BTN_TYPE.FRIEND, this.isWeek, this.nowDay, false);
			this.friendLoadStep = FRIEND_LOAD_STEP.FINISH;
		}

		// 吹き出し操作可能変更
		bool isExist = this.proveDeck.isActiveAndEnabled;
		// Locks scroll interaction for as long as the deck detail screen is active and enabled.
		this.scrollCtrl.IsLock = isExist;
	}

	/// <summary>閉じるボタン</summary>
	public void CloseButton(GameObject obj)
	{
		this.SetActive(false);

		SoundManager.Play("srb_se_click", false);
	}

	public void WeekButton(GameObject obj)
	{
		// Flips between this week and last week. ChangeWeek restyles the panel and forces a
		// redraw.
		this.ChangeWeek(!this.isThisWeek);
		SoundManager.Play("srb_se_click", false);
	}

	/// <summary>特定ランキングのみ表示</summary>
	public void TypeButton(GameObject obj)
	{
		BsGUIButtonCommonParam param = obj.GetComponent<BsGUIButtonCommonParam>();
		BTN_TYPE type = (BTN_TYPE)(param.id);
		// Border view has no weekday tabs, so week mode is cleared first and the cumulative tab is
		// highlighted.
		if (type == BTN_TYPE.BORDER) this.isWeek = false;
		if(type == BTN_TYPE.FRIEND && (int)this.friendLoadStep == (int)FRIEND_LOAD_STEP.NONE)
		{
			// The first friend press only sends the request. The display switches later, when
			// ProjectUpdate sees the load finish.
			DataManager.RequestQuestProveRankingPackData(true);
			this.friendLoadStep = FRIEND_LOAD_STEP.LOADING;
		}
		else
		{
			this.ChangeDisp(type, this.isWeek, this.nowDay);
		}
		SoundManager.Play("srb_se_click", false);
	}

	/// <summary>特定曜日のランキング表示</summary>
	public void DayButton(GameObject obj)
	{
		BsGUIButtonCommonParam param = obj.GetComponent<BsGUIButtonCommonParam>();
		// The cumulative tab's id is 7, the number of days. Any other id is a weekday and turns
		// week mode on.
		bool isWeek = param.id != Enum.GetNames(typeof(DayOfWeek)).Length;
		this.ChangeDisp(this.nowType, isWeek, (DayOfWeek)param.id);
		SoundManager.Play("srb_se_click", false);
	}

	/// <summary>使用デッキ表示</summary>
	public void DeckButton(GameObject obj)
	{
		// The button's id is the row index within the shown ranking list. It is used below to pick
		// the user name and deck info.
		BsGUIButtonCommonParam param = obj.GetComponent<BsGUIButtonCommonParam>();

		// ランキングリストの取得
		QuestProveRankingInfo info;
		if ((int)this.nowType == (int)BTN_TYPE.TOTAL)
		{
			// Reads the per-weekday dictionary for the stored day, choosing current or previous
			// data by isThisWeek. TOTAL uses the overall dictionaries, and the other types use the
			// friend ones.
			info = this.isThisWeek ? this.rankingData.currentWeekRanking[this.nowDay] : this.rankingData.prevWeekRanking[this.nowDay];
		}
		else
		{
			info = this.isThisWeek ? this.rankingData.currentWeekFriendRanking[this.nowDay] : this.rankingData.prevWeekFriendRanking[this.nowDay];
		}

		// デッキ情報の表示
		this.proveDeck.SetData(info.rankingList[param.id].baseData.userName, info.rankingList[param.id].deckInfo);
		// Opens the deck screen. While it is active, ProjectUpdate keeps the ranking scroll
		// locked.
		this.proveDeck.SetActive(true, true);
		SoundManager.Play("srb_se_click", false);
	}

	/// <summary>
	/// Activating reloads the pack before ChangeWeek, because ChangeWeek's forced ChangeDisp reads
	/// rankingData. questProve must already be set through the QuestProve property.
	/// </summary>
	public void SetActive(bool isActive)
	{
		gameObject.SetActive(isActive);

		// データを見つけて、表示
		if (isActive)
		{
			// データ取得
			this.rankingData = DataManager.GetQuestProveRankingPackData();

			// 日にち切り替え
			this.nowDay = this.questProve.GetCurrentInfo(TimeManager.Now).dayOfWeek;
			Transform todayMarkTrf = weekBtnTrf.Find("mark_today");
			Vector3 pos = todayMarkTrf.localPosition;
			pos.x = weekBtnList[(int)this.nowDay].transform.localPosition.x;
			todayMarkTrf.localPosition = pos;

			// 先週ボタンの操作可能設定
			bool isEnableAction = this.rankingData.isEnablePrevRankingByVersionFormat;
			Transform trf = ProjectUtil.findObj(leftTrf, "Btn_toggleweek");
			trf.GetComponent<NGUIOnClick>().enabled = isEnableAction;
			ProjectUtil.findObj(trf, "disable").gameObject.SetActive(!isEnableAction);

			// 表示データ再設定
			ChangeWeek(this.isThisWeek);
		}

	}
}
