/*
 * Drives the left-hand panel of the proof quest screen. It shows the boss of the selected chapter,
 * the total score, the coin count, the next high-score reward border and the challenge draw
 * button. The owner must call the six-argument Initialize first, then SetProveData, and only then
 * SetActive(true) or SetChapterData, since both read questProve. Button callbacks and SetActive
 * only start requests or animations and set flags. ProjectUpdate, which is polled every frame,
 * finishes the work: it hides the panel after its out animation, shows the boss texture once its
 * bundles load, and opens the draw result, the ranking or the reward popup when their data is
 * ready.
 */
using UnityEngine;
using System.Collections.Generic;

public class BsGUILeftProve : ProjectBehaviour {

	private enum STEP : int
	{
		TEX_LOAD_REQUEST = 0,
		TEX_LOADING,
		FINISH,
	}

	//----------------------------------------
	//変数
	//----------------------------------------
	// 
	//各種Ui
	private BsPhaseManager phaseManager = null;

	//リクエスト
	private BsGUILeftProve.STEP step = BsGUILeftProve.STEP.FINISH;

	//_internal
	private Animation anim;
	/// <summary>
	/// Set while the out animation plays; the object stays active until ProjectUpdate sees the
	/// animation end and deactivates it without animating.
	/// </summary>
	private bool isOutAnim = false;
	private BsGUIChallengeGetWindow getWindow;
	private BsGUIChallengeItemList itemList;
	private BsGUIProveHiScore proveHiScore;
	private BsGUIProveRanking proveRanking;
	private BsGUIProveRankItem proveRankItem;

	private Transform challengePoint;
	private Transform challengeBtn;
	private Transform bossInfo;
	private Transform scoreInfo;
	private Transform coinInfo;
	/// <summary>
	/// Polling flags: each is set by a button and cleared by ProjectUpdate once DataManager reports
	/// the matching request as finished.
	/// </summary>
	private bool isChallengeNow = false;
	private bool isGetRankingNow = false;

	// リクエストデータ
	private QuestProve questProve;
	private GachaData challengeData;
	private int monsterDispId;
	/// <summary>
	/// Ids whose texture bundles have already been requested, so each id is loaded only once and
	/// ProjectUpdate can wait for all of them.
	/// </summary>
	private List<int> monsterId;
	private UITexture enemyTexture;
	/// <summary>
	/// False while a boss texture is waiting for its bundle; ProjectUpdate sets it back to true
	/// once it has tried to show the texture.
	/// </summary>
	private bool isDispEnemy = true;
	/// <summary>
	/// Pending popup text; ProjectUpdate shows it once no animation is playing and then clears it.
	/// </summary>
	private string rewardText = null;
	/// <summary>
	/// Limits the high-score reward popup to one per Initialize, even if SetProveData runs again.
	/// </summary>
	private bool isDispHiScoreReward = false;
	private bool isJumpRequest = false;
	/// <summary>
	/// oldScore, oldChapterId and newScore are set from outside before SetProveData, which uses
	/// them to find newly passed reward borders.
	/// </summary>
	private long oldScore = 0;
	private int oldChapterId = 0;
	private long newScore = 0;

	public bool IsJumpRequest
	{
		get
		{
			return this.isJumpRequest;
		}
		set
		{
			this.isJumpRequest = value;
		}
	}

	public long OldScore
	{
		get
		{
			return this.oldScore;
		}
		set
		{
			this.oldScore = value;
		}
	}

	public int OldChapterId
	{
		get
		{
			return this.oldChapterId;
		}
		set
		{
			this.oldChapterId = value;
		}
	}

	public long NewScore
	{
		get
		{
			return this.newScore;
		}
		set
		{
			this.newScore = value;
		}
	}

	//----------------------------------------
	//内部（ボタンデータ正規化）
	private void UpdateChallenge()
	{
		List<GachaData> getList = DataManager.GetGachaLineupData().GetGachaDataList(true);
		if (getList == null || getList.Count == 0)
		{
			challengeBtn.gameObject.SetActive(false);
			challengePoint.gameObject.SetActive(false);
			ProjectUtil.findObj(transform, "Btn_itemwindow").gameObject.SetActive(false);
			Debug.LogError("レリクスチャレンジ　ガチャデータがありません");
			return;
		}

		challengeData = getList[0];
		// Only the first lineup entry and its single-play cost are used. If the owned amount
		// covers the price, the button is shown; otherwise a progress gauge is shown instead, e.g.
		// 3 owned of 10 gives "3/10" and a fill of 0.3.
		int price = challengeData.GetPlayParam(GachaData.PlayType.SINGLE).price;

		ItemData item = DataManager.GetUserItem(challengeData.GetPlayParam(GachaData.PlayType.SINGLE).priceItemId);
		int num = (item != null) ? item.num : 0;

		if (num >= price)
		{
			challengeBtn.gameObject.SetActive(true);
			challengePoint.gameObject.SetActive(false);
		}
		else
		{
			challengeBtn.gameObject.SetActive(false);
			challengePoint.gameObject.SetActive(true);

			//ポイント数値化
			UILabel label1 = challengePoint.Find("num_challange").GetComponent<UILabel>();
			label1.text = num.ToString() + "/" + price;

			//ゲージ
			UISprite sprite1 = challengePoint.Find("relicschallanage_gage").GetComponent<UISprite>();
			sprite1.fillAmount = (float)num / (float)price;
		}
	}

	//----------------------------------------
	//初期化
	public override void Initialize()
	{

	}

	//オリジナル初期化
	public void Initialize(BsPhaseManager inPhaseManager, BsGUIChallengeGetWindow inGetWindow, BsGUIChallengeItemList inItemList, BsGUIProveHiScore inProveHiScore, BsGUIProveRanking inProveRanking, BsGUIProveRankItem inProveRankItem)
	{

		// Must run before every other method, because the Transform and UI fields that they read
		// are all looked up here.
		anim = GetComponent<Animation>();

		phaseManager = inPhaseManager;
		getWindow = inGetWindow;
		itemList = inItemList;
		proveHiScore = inProveHiScore;
		proveRanking = inProveRanking;
		proveRankItem = inProveRankItem;

		//ボタン
		ProjectUtil.findObj(transform, "Btn_getitem").gameObject.AddComponent<NGUIOnClick>().add(this.ChallengeButton);
		ProjectUtil.findObj(transform, "Btn_itemwindow").gameObject.AddComponent<NGUIOnClick>().add(this.ItemListButton);
		ProjectUtil.findObj(transform, "Btn_oldscore").gameObject.AddComponent<NGUIOnClick>().add(this.HiScoreButton);
		ProjectUtil.findObj(transform, "Btn_ranking").gameObject.AddComponent<NGUIOnClick>().add(this.RankingButton);
		ProjectUtil.findObj(transform, "Btn_scoreitem").gameObject.AddComponent<NGUIOnClick>().add(this.RankItemButton);
		ProjectUtil.findObj(transform, "Btn_shop").gameObject.AddComponent<NGUIOnClick>().add(this.GoShopButton);

		Transform challengeWindow = ProjectUtil.findObj(transform, "RelicsChallange");
		challengePoint = ProjectUtil.findObj(challengeWindow, "Challange");
		challengeBtn = ProjectUtil.findObj(challengeWindow, "Btn_getitem");

		//各データ
		bossInfo = ProjectUtil.findObj(transform, "BossInfo");
		scoreInfo = ProjectUtil.findObj(transform, "ScoreAll");
		coinInfo = ProjectUtil.findObj(transform, "Ownitem");

		isChallengeNow = false;
		isGetRankingNow = false;

		enemyTexture = bossInfo.Find("enemy_icon").GetComponent<UITexture>();
		enemyTexture.mainTexture = null;
		// A new material is created on each call; setTex with null arguments then clears any boss
		// image left from earlier use.
		enemyTexture.material = new Material(Shader.Find("SRB/CardKira"));
		CharUtil.setTex(enemyTexture, null, null, null);
		monsterDispId = 0;
		monsterId = new List<int>();
		isDispEnemy = true;

		ProjectUtil.findObj(transform, "Challange").gameObject.SetActive(false);

		questProve = null;	//証データ

		isJumpRequest = false;

		rewardText = null;
		isDispHiScoreReward = false;	//既に到達済みか

		this.step = BsGUILeftProve.STEP.FINISH;
	}

	//----------------------------------------
	//更新
	public void ProjectUpdate()
	{
		// Finishes a hide that SetActive started with an out animation.
		if (isOutAnim && !anim.isPlaying)
		{
			SetActive(false,false);
			isOutAnim = false;
		}

		if (!isDispEnemy)
		{
			bool isFinish = true;
			// The current boss is shown only after every requested bundle has loaded, not just its
			// own. Ids are padded to four digits, so 12 becomes "0012".
			foreach (int id in monsterId)
			{
				string assetName = "Textures/CharImage/QuestInfo/card_questinfo_" + id.ToString("D4");
				if (!AssetUtil.CheckAssetBundleLoaded(assetName))
				{
					isFinish = false;
					break;
				}
			}
			if (isFinish)
			{
				string assetName = "Textures/CharImage/QuestInfo/card_questinfo_" + monsterDispId.ToString("D4");
				if (AssetUtil.CheckAssetBundleLoaded(assetName))
				{
					UnityEngine.Object asset = AssetUtil.GetAssetBundle(assetName);
					if (asset != null)
					{
						CharUtil.setTex(enemyTexture, asset, null, null);
						enemyTexture.gameObject.SetActive(true);
					}
				}
				// Set even when the asset came back null, so a failed load stops the polling and
				// leaves the texture hidden.
				isDispEnemy = true;
			}
		}

		if (isChallengeNow)
		{
			// Waits for the draw request to finish, then refreshes the cost display and shows only
			// the first item of the last result.
			if (!DataManager.IsUpdating())
			{
				UpdateChallenge();

				//チャレンジ報酬を表示
				GachaResultPack resultPack = DataManager.GetGachaLineupData().GetLastGachaResult();
				if (resultPack != null && resultPack.gachaResultList != null && resultPack.gachaResultList.Count > 0)
				{
					ProtocolItemData getItem = resultPack.gachaResultList[0].itemData;
					getWindow.SetData(getItem.itemId, getItem.num);
					getWindow.SetActive(true, true);
				}

				isChallengeNow = false;
			}
		}

		if (isGetRankingNow)
		{
			if (DataManager.IsFinishQuestProveRankingPackData())
			{
				proveRanking.SetActive(true);
				isGetRankingNow = false;
			}
		}

		// Held back until the panel animation stops, so the popup does not open during the
		// slide-in.
		if (!string.IsNullOrEmpty(rewardText) && !anim.isPlaying)
		{
			CmnWindow.GetInstance().SetWindowContents(true, "ハイスコア更新達成", rewardText, CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
			rewardText = null;
		}
	}

	//ボタンコールバック
	public void ItemListButton(GameObject obj)
	{
		itemList.ChallengeData = challengeData;
		itemList.SetActive(true, true);
		SoundManager.Play("srb_se_click", false);
	}

	public void ChallengeButton(GameObject obj)
	{
		// Ignores presses while a request is still running, so only one draw is sent at a time.
		if (DataManager.IsUpdating())
			return;

		//ダイアログを開いている最中は他のコールバックを発動させない
		if (phaseManager.IsEndSceneRequest)
			return;

		//ガチャを引いて入手して消費する
		DataManager.SetCachaPlayRequest(challengeData.id, GachaData.PlayType.SINGLE);
		// ProjectUpdate picks this up once DataManager has finished updating.
		isChallengeNow = true;

		SoundManager.Play("srb_se_click", false);
	}

	public void HiScoreButton(GameObject obj)
	{
		proveHiScore.SetActive(true, true);
		SoundManager.Play("srb_se_click", false);
	}

	public void RankingButton(GameObject obj)
	{
		//ランキング要求
		//ランキングを見るときは更新
		DataManager.RequestQuestProveRankingPackData(false);
		// The ranking window opens in ProjectUpdate after the ranking data has arrived, not here.
		isGetRankingNow = true;
		SoundManager.Play("srb_se_click", false);
	}

	public void RankItemButton(GameObject obj)
	{
		if (DataManager.IsUpdating())
			return;

		proveRankItem.SetActive(true);
		SoundManager.Play("srb_se_click", false);
	}

	public void GoShopButton(GameObject obj)
	{
		if (DataManager.IsUpdating())
			return;

		//ショップへ誘導
		isJumpRequest = true;

		SoundManager.Play("srb_se_click", false);
	}

	//----------------------------------------
	//外部操作
	public void SetActive(bool isActive, bool isAnim = true)
	{
		// With animation, hiding plays the out clip and leaves the object active until
		// ProjectUpdate deactivates it. Without animation, the active state changes at once.
		if (isAnim)
		{
			if (isActive)
			{
				this.gameObject.SetActive(true);
				anim.Stop();
				anim.Play("Sq_Left_in");
				isOutAnim = false;
			}
			else
			{
				anim.Stop();
				anim.Play("Sq_Left_out");
				isOutAnim = true;
			}
		}
		else
		{
			this.gameObject.SetActive(isActive);
		}

		// Every show refreshes the coin count and the challenge state. It also opens the
		// high-score list with its extra flag when questProve has a pending notification, then
		// marks that notification as done.
		if (isActive)
		{
			//所持している証コインの表示
			UILabel coin = coinInfo.Find("num_owncoin").GetComponent<UILabel>();
			ItemData item = DataManager.GetUserItem(20009);
			int num = (item != null) ? item.num : 0;
			coin.text = num.ToString();

			UpdateChallenge();

			//最高得点更新リストを出す必要があるか
			if (questProve.IsPrevNotification())
			{
				proveHiScore.SetActive(true, true, true);
				questProve.FinishPrevNotification();
			}

			//ハイスコア報酬
			if(questProve.GetQuestProveRewardPack().isEnableHighScoreReward)
			{
				Dictionary<System.DayOfWeek, List<QuestProveReward>> highScoreRewardMap = questProve.GetQuestProveRewardPack().highScoreRewardMap;
				Dictionary<System.DayOfWeek, long> highScoreBorderMap = new Dictionary<System.DayOfWeek, long>();
				// Loops over the seven DayOfWeek values and matches each to the week info with the
				// same day number. The info's high score becomes that day's border for the reward
				// list.
				for (int i = 0; i < System.Enum.GetNames(typeof(System.DayOfWeek)).Length; ++i)
				{
					QuestProve.InfoByWeek info = questProve.GetInfoByWeekList().Find( (ibw) =>
					{
						return (int)ibw.dayOfWeek == i;
					});
					highScoreBorderMap.Add((System.DayOfWeek)i, info.highScore);
				}
				proveRankItem.SetDataHiScore(questProve.GetQuestProveRewardPack().highScoreRewardMap, highScoreBorderMap);
			}
			else
			{
				proveRankItem.SetDataHiScore(null, null);
			}
		}

		//動作をリセットしておく
		isJumpRequest = false;
	}

	//表示チャプター情報を設定
	public void SetChapterData(ChapterData inData)
	{
		//フレーバーテキスト
		UILabel flavorText = bossInfo.Find("txt_bossinfo").GetComponent<UILabel>();
		flavorText.text = inData.flavorText;
		//ボス名
		UILabel bossName = bossInfo.Find("txt_bossname").GetComponent<UILabel>();
		// The boss is the first enemy of the chapter's first quest, and its item model must cast
		// to CharBaseData for the name.
		monsterDispId = inData.questList[0].enemyIdList[0];
		CharBaseData cbd = ItemUtil.GetItemModel(monsterDispId) as CharBaseData;
		bossName.text = cbd.charName;

		//モンスター
		if (monsterDispId > 0)
		{
			isDispEnemy = false;

			// Requests the texture bundle only the first time an id is seen; ProjectUpdate shows
			// it later.
			if (!monsterId.Contains(monsterDispId))
			{
				monsterId.Add(monsterDispId);

				string assetName = "Textures/CharImage/QuestInfo/card_questinfo_" + monsterDispId.ToString("D4");
				AssetUtil.LoadAssetBundle(assetName, AssetManager.OWNER.SceneBattleSelector);
			}
		}

		//次の報酬追加点数
		string rewardScore = "--";

		UILabel getScore = scoreInfo.Find("num_nextscore").GetComponent<UILabel>();
		if (questProve.GetQuestProveRewardPack().isEnableHighScoreReward)
		{
			Dictionary<System.DayOfWeek, List<QuestProveReward>> highScoreRewardMap = questProve.GetQuestProveRewardPack().highScoreRewardMap;
			long highScore = 0;
			QuestProve.InfoByWeek info = questProve.GetInfoById(inData.chapterId);
			if (info != null)
			{
				highScore = info.highScore;
			}
			if (info != null 
			    && questProve.GetQuestProveRewardPack().isEnableHighScoreReward
				&& highScoreRewardMap.ContainsKey(info.dayOfWeek))
			{
				List<QuestProveReward> questProveRewardList = highScoreRewardMap[info.dayOfWeek];
				// Shows the gap to the first border in list order above the chapter's high score,
				// e.g. borders 1000 and 5000 with a high score of 1200 give "3800". It stays "--"
				// when no border is higher or no info exists.
				foreach (QuestProveReward questProveReward in questProveRewardList)
				{
					if (questProveReward.highScoreBorder > highScore)
					{
						rewardScore = (questProveReward.highScoreBorder - highScore).ToString();
						break;
					}
				}
			}
		}

		getScore.text = rewardScore;
	}

	//ハイスコアデータ設定
	public void SetProveData(QuestProve inData)
	{
		questProve = inData;
		rewardText = null;

		//ハイスコアデータを正規化する
		UILabel score = scoreInfo.Find("num_score").GetComponent<UILabel>();
		long highScore = questProve.GetTotalScore();
		score.text = highScore.ToString();

		//ハイスコア達成情報
		proveRankItem.SetData(questProve.GetQuestProveRewardPack());

		proveRanking.QuestProve = questProve;
		proveHiScore.QuestProve = questProve;

		//ハイスコア報酬
		long highScoreP = 0;
		// The reached score comes from the stored info for oldChapterId, or falls back to newScore
		// when that chapter has no info.
		QuestProve.InfoByWeek info = questProve.GetInfoById(oldChapterId);
		if (info != null)
		{
			highScoreP = info.highScore;
		}
		else
		{
			highScoreP = newScore;
		}
		List<QuestProveReward> rList = questProve.GetHighScoreReward(this.oldChapterId, this.oldScore, highScoreP);
		if (rList.Count > 0 && !isDispHiScoreReward)
		{
			int hCount = 0;
			int gCount = 0;
			foreach (QuestProveReward q in rList)
			{
				// Counts only borders in the range (oldScore, highScoreP] and only the first item
				// of each. For example, oldScore 900 and highScoreP 2100 with stone×5 at 1000 and
				// at 2000 give hCount 10.
				if (oldScore < q.highScoreBorder && q.highScoreBorder <= highScoreP && q.itemList != null && q.itemList.Count > 0)
				{
					ItemData innerItem = q.itemList[0];
					if (ItemDef.IsHeroStone(innerItem.itemId))
					{
						hCount += innerItem.num;
					}
					else
					{
						gCount += innerItem.num;
					}
				}
			}
			rewardText = "ハイスコア更新おめでとうございます！\n";
			if (hCount > 0)
			{
				rewardText += "英霊石×" + hCount + "\n";
			}
			if (gCount > 0)
			{
				rewardText += "アイテム×" + gCount + "\n";
			}
			rewardText += "をプレゼントに送りました";
			isDispHiScoreReward = true;
		}
	}

	/// <summary>
	/// True if any of the five sub-windows is active and enabled.
	/// </summary>
	public bool IsOpenAnyWindow()
	{
		bool isOpen = false;
		isOpen |= getWindow.isActiveAndEnabled;
		isOpen |= itemList.isActiveAndEnabled;
		isOpen |= proveHiScore.isActiveAndEnabled;
		isOpen |= proveRanking.isActiveAndEnabled;
		isOpen |= proveRankItem.isActiveAndEnabled;
		return isOpen;
	}
}
