/*
 * Runs a reward window with three tabs: ranking rewards, score-rank rewards, and high-score
 * rewards for each weekday. Initialize(Camera) must run first. It wires the buttons, hides the row
 * templates, clones the ranking scroll view for the score list, and builds the weekday tabs.
 * SetData and SetDataHiScore fill the scroll views. ChangeDisp switches which view and toggle are
 * shown, and nowDay picks the weekday whose high-score list is loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BsGUIProveRankItem : ProjectBehaviour
{
	private Transform scrollTrf_r;

	private Transform scrollTrf_s;

	private Transform scrollTrf_h;

	private Transform baseH;

	private Transform scrollBarTrf_r;

	private Transform scrollBarTrf_s;

	private Transform scrollBarTrf_h;

	private BsProveRewardScrollView scrollCtrl_r;

	private BsProveRewardScrollView scrollCtrl_s;

	private BsProveRewardScrollView scrollCtrl_h;

	private Transform itemListTrf;

	private Transform itemPartsTrf;

	private Transform itemHiTrf;

	private Transform cardIconTrf;

	private NGUIToggle rankBtn;

	private NGUIToggle scoreBtn;

	private NGUIToggle hiBtn;

	/// <summary>
	/// Weekday whose high-score rewards are loaded. ChangeDisp sets it on every call, so the
	/// ranking and score tabs set it to the default Monday.
	/// </summary>
	private DayOfWeek nowDay;

	/// <summary>
	/// Indexed by the DayOfWeek value (Sunday = 0), not by the order of the tabs on screen.
	/// </summary>
	private NGUIToggle[] weekBtnList;

	public Dictionary<DayOfWeek, List<QuestProveReward>> highScoreRewardMap;

	public Dictionary<DayOfWeek, long> highScoreMap;

	/// <summary>
	/// Shows exactly one of the three views and checks its toggle. Unless fouce is set, picking the
	/// high-score view for the day already shown does nothing, so clicking the current weekday tab
	/// is ignored.
	/// </summary>
	private void ChangeDisp(BsProveRewardScrollView.REWARD_TYPE inType, DayOfWeek day = DayOfWeek.Monday, bool fouce = false)
	{
		if (!fouce && inType == BsProveRewardScrollView.REWARD_TYPE.HI_SCORE && nowDay == day)
		{
			return;
		}
		nowDay = day;
		bool flag = inType == BsProveRewardScrollView.REWARD_TYPE.RANKING;
		bool flag2 = inType == BsProveRewardScrollView.REWARD_TYPE.SCORE_RANK;
		bool flag3 = inType == BsProveRewardScrollView.REWARD_TYPE.HI_SCORE;
		baseH.gameObject.SetActive(flag3);
		scrollTrf_r.gameObject.SetActive(flag);
		scrollBarTrf_r.gameObject.SetActive(flag);
		scrollCtrl_r.SetActive(flag);
		scrollTrf_s.gameObject.SetActive(flag2);
		scrollBarTrf_s.gameObject.SetActive(flag2);
		scrollCtrl_s.SetActive(flag2);
		scrollTrf_h.gameObject.SetActive(flag3);
		scrollBarTrf_h.gameObject.SetActive(flag3);
		scrollCtrl_h.SetActive(flag3);
		rankBtn.set(flag);
		scoreBtn.set(flag2);
		hiBtn.set(flag3);
		switch (inType)
		{
		case BsProveRewardScrollView.REWARD_TYPE.RANKING:
			scrollCtrl_r.SetPositionIndex(0);
			break;
		case BsProveRewardScrollView.REWARD_TYPE.SCORE_RANK:
			scrollCtrl_s.SetPositionIndex(0);
			break;
		case BsProveRewardScrollView.REWARD_TYPE.HI_SCORE:
		{
			// Reloads the list for the new nowDay. This needs highScoreRewardMap and highScoreMap
			// to be set and to contain that day, or the dictionary indexer throws.
			UpDateHiScore();
			scrollCtrl_h.SetPositionHi();
			for (int i = 0; i < Enum.GetNames(typeof(DayOfWeek)).Length; i++)
			{
				weekBtnList[i].set(i == (int)nowDay);
			}
			break;
		}
		}
	}

	/// <summary>
	/// Empty; the real setup is in the Camera overload below.
	/// </summary>
	public override void Initialize()
	{
	}

	/// <summary>
	/// Must run before any other method, because every field used elsewhere is assigned here.
	/// </summary>
	public void Initialize(Camera inCamera)
	{
		rankBtn = ProjectUtil.findObj(base.transform, "Btn_rank").gameObject.AddComponent<NGUIToggle>();
		scoreBtn = ProjectUtil.findObj(base.transform, "Btn_scorerank").gameObject.AddComponent<NGUIToggle>();
		hiBtn = ProjectUtil.findObj(base.transform, "Btn_highscore").gameObject.AddComponent<NGUIToggle>();
		rankBtn.set(false);
		scoreBtn.set(false);
		hiBtn.set(false);
		ProjectUtil.findObj(base.transform, "Btn_close").gameObject.AddComponent<NGUIOnClick>().add(CloseButton);
		rankBtn.gameObject.AddComponent<NGUIOnClick>().add(RankButton);
		scoreBtn.gameObject.AddComponent<NGUIOnClick>().add(ScoreButton);
		hiBtn.gameObject.AddComponent<NGUIOnClick>().add(HiButton);
		// These four instances are templates for rows and card icons. They are hidden and parked
		// at (-1000, -1000), and later handed to the scroll views in SetData and UpDateHiScore.
		itemListTrf = AssetUtil.InstantiateAssetBundle("ProveRanking_List_ScoreItem", null).transform;
		itemListTrf.SetParent(base.transform, worldPositionStays: false);
		itemPartsTrf = AssetUtil.InstantiateAssetBundle("ProveRanking_List_ScoreItem_Item", null).transform;
		itemPartsTrf.SetParent(base.transform, worldPositionStays: false);
		itemHiTrf = AssetUtil.InstantiateAssetBundle("ProveRanking_List_HighScoreItem", null).transform;
		itemHiTrf.SetParent(base.transform, worldPositionStays: false);
		// Parts the templates don't use are removed from the icon once here, so they don't have to
		// be removed from each row.
		cardIconTrf = AssetUtil.InstantiateAssetBundle("Card_Icon", base.transform).transform;
		cardIconTrf.localScale = Vector3.one;
		ProjectUtil.SetLayer(cardIconTrf.gameObject, LayerMask.NameToLayer("CmnWindow"));
		ProjectUtil.findObj(cardIconTrf, "Card").gameObject.AddComponent<CharCardIcon>();
		ProjectUtil.destroyObj(cardIconTrf, "wakeup");
		ProjectUtil.destroyObj(cardIconTrf, "txt_lv");
		ProjectUtil.destroyObj(cardIconTrf, "num_lv");
		ProjectUtil.destroyObj(cardIconTrf, "Auth_Limitover_color");
		ProjectUtil.destroyObj(cardIconTrf, "Auth_Limitover");
		ProjectUtil.destroyObj(cardIconTrf, "fnt_get");
		ProjectUtil.destroyObj(cardIconTrf, "gacha_info");
		ProjectUtil.destroyObj(cardIconTrf, "mark_explus");
		itemListTrf.gameObject.SetActive(false);
		itemListTrf.position = new Vector3(-1000f, -1000f);
		itemPartsTrf.gameObject.SetActive(false);
		itemPartsTrf.position = new Vector3(-1000f, -1000f);
		itemHiTrf.gameObject.SetActive(false);
		itemHiTrf.position = new Vector3(-1000f, -1000f);
		cardIconTrf.gameObject.SetActive(false);
		cardIconTrf.position = new Vector3(-1000f, -1000f);
		scrollTrf_r = ProjectUtil.findObj(base.transform, "ScrollView");
		// The score-rank list is a clone of the ranking ScrollView and Scroll_Bar. SetParent keeps
		// world position, so position and scale are copied from the source afterwards to lay the
		// clone over it.
		scrollTrf_s = UnityEngine.Object.Instantiate(scrollTrf_r.gameObject).transform;
		scrollTrf_s.SetParent(scrollTrf_r.parent);
		scrollTrf_s.position = scrollTrf_r.position;
		scrollTrf_s.localScale = scrollTrf_r.localScale;
		baseH = ProjectUtil.findObj(base.transform, "HighScore");
		scrollTrf_h = ProjectUtil.findObj(baseH, "ScrollView");
		scrollBarTrf_r = ProjectUtil.findObj(base.transform, "Scroll_Bar");
		scrollBarTrf_s = UnityEngine.Object.Instantiate(scrollBarTrf_r.gameObject).transform;
		scrollBarTrf_s.SetParent(scrollBarTrf_r.parent);
		scrollBarTrf_s.position = scrollBarTrf_r.position;
		scrollBarTrf_s.localScale = scrollBarTrf_r.localScale;
		scrollBarTrf_h = ProjectUtil.findObj(baseH, "Scroll_Bar");
		scrollCtrl_r = scrollTrf_r.GetComponent<BsProveRewardScrollView>();
		scrollCtrl_r.enabled = true;
		scrollCtrl_r.Initialize(inCamera, scrollBarTrf_r.GetComponent<UIScrollBar>());
		scrollCtrl_s = scrollTrf_s.GetComponent<BsProveRewardScrollView>();
		scrollCtrl_s.enabled = true;
		scrollCtrl_s.Initialize(inCamera, scrollBarTrf_s.GetComponent<UIScrollBar>());
		scrollCtrl_h = scrollTrf_h.GetComponent<BsProveRewardScrollView>();
		scrollCtrl_h.enabled = true;
		scrollCtrl_h.Initialize(inCamera, scrollBarTrf_h.GetComponent<UIScrollBar>());
		// Only the ranking controller is switched off here. The visible view is settled later by
		// ChangeDisp.
		scrollCtrl_r.SetActive(false);
		nowDay = TimeManager.Now.DayOfWeek;
		weekBtnList = new NGUIToggle[Enum.GetNames(typeof(DayOfWeek)).Length];
		// Tabbtn01 to Tabbtn06 map to Monday to Saturday (1 to 6), and Tabbtn07 maps to Sunday
		// (0), matching DayOfWeek values.
		weekBtnList[1] = ProjectUtil.findObj(baseH, "Tabbtn01").gameObject.AddComponent<NGUIToggle>();
		weekBtnList[2] = ProjectUtil.findObj(baseH, "Tabbtn02").gameObject.AddComponent<NGUIToggle>();
		weekBtnList[3] = ProjectUtil.findObj(baseH, "Tabbtn03").gameObject.AddComponent<NGUIToggle>();
		weekBtnList[4] = ProjectUtil.findObj(baseH, "Tabbtn04").gameObject.AddComponent<NGUIToggle>();
		weekBtnList[5] = ProjectUtil.findObj(baseH, "Tabbtn05").gameObject.AddComponent<NGUIToggle>();
		weekBtnList[6] = ProjectUtil.findObj(baseH, "Tabbtn06").gameObject.AddComponent<NGUIToggle>();
		weekBtnList[0] = ProjectUtil.findObj(baseH, "Tabbtn07").gameObject.AddComponent<NGUIToggle>();
		for (int i = 0; i < Enum.GetNames(typeof(DayOfWeek)).Length; i++)
		{
			weekBtnList[i].set(i == (int)nowDay);
		}
		for (int j = 0; j < Enum.GetNames(typeof(DayOfWeek)).Length; j++)
		{
			weekBtnList[j].gameObject.AddComponent<NGUIOnClick>().add(DayButton);
			// The stored id is the DayOfWeek value, which DayButton casts back to pick the day.
			BsGUIButtonCommonParam bsGUIButtonCommonParam = weekBtnList[j].gameObject.AddComponent<BsGUIButtonCommonParam>();
			bsGUIButtonCommonParam.id = j;
		}
	}

	public void ProjectUpdate()
	{
	}

	/// <summary>
	/// Hides the whole window through SetActive(false), so the tab reset in SetActive is skipped.
	/// </summary>
	public void CloseButton(GameObject obj)
	{
		SetActive(isActive: false);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	public void RankButton(GameObject obj)
	{
		ChangeDisp(BsProveRewardScrollView.REWARD_TYPE.RANKING);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	public void ScoreButton(GameObject obj)
	{
		ChangeDisp(BsProveRewardScrollView.REWARD_TYPE.SCORE_RANK);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	public void HiButton(GameObject obj)
	{
		// Forced, so the list is rebuilt even when nowDay is unchanged. nowDay may be Monday here
		// if a ranking or score tab was opened before.
		ChangeDisp(BsProveRewardScrollView.REWARD_TYPE.HI_SCORE, nowDay, fouce: true);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	public void DayButton(GameObject obj)
	{
		// Not forced, so choosing the day already shown leaves the list as it is.
		ChangeDisp(BsProveRewardScrollView.REWARD_TYPE.HI_SCORE, (DayOfWeek)obj.GetComponent<BsGUIButtonCommonParam>().id);
		SoundManager.Play("srb_se_click", false, null, false);
	}

	public void SetActive(bool isActive)
	{
		base.gameObject.SetActive(isActive);
		if (isActive)
		{
			// ChangeDisp sets nowDay to Monday, so today is restored on the next line. Swapping
			// the two lines would place the today marker under Monday.
			ChangeDisp(BsProveRewardScrollView.REWARD_TYPE.RANKING);
			nowDay = TimeManager.Now.DayOfWeek;
			Transform transform = ProjectUtil.findObj(baseH, "mark_today");
			Vector3 localPosition = transform.localPosition;
			// Moves the mark_today marker horizontally under today's tab, for example under
			// Tabbtn07 when today is Sunday.
			localPosition.x = weekBtnList[(int)nowDay].transform.localPosition.x;
			transform.localPosition = localPosition;
		}
	}

	/// <summary>
	/// Both lists are cleared first. A null reward list leaves its tab empty instead of showing old
	/// entries.
	/// </summary>
	public void SetData(QuestProveRewardPack rewardData)
	{
		scrollCtrl_r.Clear();
		scrollCtrl_s.Clear();
		if (rewardData.rankingRewardList != null)
		{
			scrollCtrl_r.SetData(rewardData, BsProveRewardScrollView.REWARD_TYPE.RANKING, itemListTrf, itemPartsTrf, cardIconTrf);
			scrollCtrl_r.CalcActiveObjNum();
		}
		if (rewardData.scoreRankRewardList != null)
		{
			scrollCtrl_s.SetData(rewardData, BsProveRewardScrollView.REWARD_TYPE.SCORE_RANK, itemListTrf, itemPartsTrf, cardIconTrf);
			scrollCtrl_s.CalcActiveObjNum();
		}
	}

	/// <summary>
	/// The high-score tab button appears only when both maps are given. Otherwise it is hidden,
	/// which stops the high-score view from being opened through that button.
	/// </summary>
	public void SetDataHiScore(Dictionary<DayOfWeek, List<QuestProveReward>> inHighScoreRewardMap, Dictionary<DayOfWeek, long> inHighScoreMap)
	{
		if (inHighScoreRewardMap != null && inHighScoreMap != null)
		{
			hiBtn.gameObject.SetActive(true);
			highScoreRewardMap = inHighScoreRewardMap;
			highScoreMap = inHighScoreMap;
			// Loads the list for the current nowDay right away, so it is ready before the tab is
			// opened.
			UpDateHiScore();
		}
		else
		{
			hiBtn.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Clears the high-score list and rebuilds it from the entry for nowDay. If that day's reward
	/// list is null, the view stays empty. highScoreMap must hold the same day, or its indexer
	/// throws.
	/// </summary>
	public void UpDateHiScore()
	{
		scrollCtrl_h.Clear();
		if (highScoreRewardMap[nowDay] != null)
		{
			scrollCtrl_h.SetDataHi(highScoreRewardMap[nowDay], itemHiTrf, highScoreMap[nowDay]);
			scrollCtrl_h.CalcActiveObjNum();
		}
	}
}
