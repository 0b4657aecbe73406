/*
 * Runs a confirmation window with three party slots (Left, Center, Right), one per class in the
 * selected quest. Each slot shows a deck number, two character card icons and, for one slot, a
 * shared leader marker. Initialize(phaseManager, deckSelect) must run first to find the slots,
 * clone the card icons and wire the buttons. SetActive(true) reloads the quest, seeds
 * deckIndexArray from the indices saved in BsStatics and redraws every slot through UpdateData and
 * UpdateDisp. The arrow buttons cycle one slot's deck, and DecideButton saves the choices and
 * passes them to FinishAllPhase. ProjectUpdate must be called every frame to finish the closing
 * animation and to switch off the animation panel updater.
 */
using UnityEngine;

public class BsGUIJobFreeWindow : ProjectBehaviour {
	private Transform[] baseObj;
	private Transform[][] charIconObj;
	private Transform leaderIcon;
	/// <summary>
	/// Enabled only while a window animation plays, and disabled again by ProjectUpdate once the
	/// Animation stops.
	/// </summary>
	private NGUIAnimationUpdatePanel animUpdate = null;
	private Animation anim;
	/// <summary>
	/// Set when the out animation starts, so ProjectUpdate deactivates the object only after that
	/// animation ends.
	/// </summary>
	private bool isOutAnim = false;

	private BsPhaseManager phaseManager;
	private BsGUIDeckSelect deckSelect;
	private QuestData questData;
	/// <summary>
	/// One deck index per slot, in the same order as baseObj and questData.multiClassList.
	/// SetActive(true) replaces it with an array sized to the quest's class count.
	/// </summary>
	private int[] deckIndexArray;

	//------------------------------------------------------------------------------
	private void UpdateDisp(int index){
		//デッキ番号更新
		baseObj[index].Find("num_party").GetComponent<UILabel>().text = (deckIndexArray[index] + 1).ToString();
		//キャラアイコン状態更新
		var deckInfo = phaseManager.DeckMultiList[(int)deckSelect.MultiClassList[index]][deckIndexArray[index]];
		// The deck is looked up by the slot's class and the slot's current deck index, and each of
		// its characters fills the card icon of the same position.
		var charaNum = deckInfo.charaId.Length;
		for(int i=0; i<charaNum; i++){
			var data = phaseManager.GetCharInfoFromDeckMulti((int)deckSelect.MultiClassList[index], deckIndexArray[index], i);
			charIconObj[index][i].Find("Card").gameObject.GetComponent<CharCardIcon>().info = data;
			//リーダーアイコン設定
			if(index == phaseManager.QuestList[phaseManager.SelectedQuestId].multiClassLeaderIndex){
				// Only the slot named by the quest's multiClassLeaderIndex moves the leader
				// marker, and only over the card that is that deck's leader.
				if(i == deckInfo.leaderIndex){
					var pos = leaderIcon.localPosition;
					// x is picked by slot and card, keeping y and z. For example, slot 1 with
					// leader card 1 gives 80, and slot 2 with card 0 gives 300. Any other pair
					// keeps the current x.
					switch(index){
					case 0:
						if (i == 0) {
							pos.x = -500f;
						} else if (i == 1) {
							pos.x = -320f;
						}
						break;
					case 1:
						if (i == 0) {
							pos.x = -100f;
						} else if (i == 1) {
							pos.x = 80f;
						}
						break;
					case 2:
						if (i == 0) {
							pos.x = 300f;
						} else if (i == 1) {
							pos.x = 480f;
						}
						break;
					}
					leaderIcon.localPosition = pos;
				}
			}
		}
	}
	//------------------------------------------------------------------------------
	private void UpdateData() {
		//メッセージ文更新
		string disp = "以下のパーティで";
		// Single-multi uses the "game" wording, and matchmaking uses the "matching" wording.
		disp += phaseManager.SelectedIsSingleMulti ? "ゲーム" : "マッチング";
		disp += "を開始します";
		ProjectUtil.findObj(transform, "label_position").GetComponent<UILabel>().text = disp;

		//リーダー設定
		leaderIcon.gameObject.SetActive(true);

		//職業ごとのデッキ情報更新
		for (int i=0; i<baseObj.Length; i++) {
			// Slots past the quest's class count are left as they were, so a two-class quest
			// updates only Left and Center.
			if (questData.multiClassList.Count <= i) {
				break;
			}
			// In single-multi mode the mark tells the player's own slot (deckSelect.ClassIndex)
			// from the NPC slots.
			if (phaseManager.SelectedIsSingleMulti) {
				baseObj[i].Find("mark_player").gameObject.SetActive(true);
				string spriteName = (i == deckSelect.ClassIndex) ? "mark_you" : "mark_npc";
				baseObj[i].Find("mark_player").GetComponent<UISprite>().spriteName = spriteName;
			} else {
				baseObj[i].Find("mark_player").gameObject.SetActive(false);
			}

			//1個人マルチだったら、自分が選んだデッキは変更出来ない
			baseObj[i].Find("Btn_Right").gameObject.SetActive(!phaseManager.SelectedIsSingleMulti || i != deckSelect.ClassIndex);
			baseObj[i].Find("Btn_Left").gameObject.SetActive(!phaseManager.SelectedIsSingleMulti || i != deckSelect.ClassIndex);

			// Each class sets its icon, its Japanese and English names and its label and
			// background colours. A class outside these three cases keeps the slot's previous
			// visuals.
			switch (questData.multiClassList[i]){
			case MediumData.MATCHING_CLASS.ATTACKER:
				baseObj[i].Find("icon_job").GetComponent<UISprite>().spriteName = "jobicon_atacker";
				UILabel txt_job = baseObj[i].Find("txt_job").GetComponent<UILabel>();
				txt_job.text = "アタッカー";
				Color color;
				ColorUtility.TryParseHtmlString("#FF957C", out color);
				txt_job.gradientTop = color;
				ColorUtility.TryParseHtmlString("#410C00", out color);
				txt_job.effectColor = color;
				baseObj[i].Find("txt_job_dec").GetComponent<UILabel>().text = "Attacker";
				ColorUtility.TryParseHtmlString("#FF2E006E", out color);
				baseObj[i].Find("bg_color").GetComponent<UISprite>().color = color;
				ColorUtility.TryParseHtmlString("#C86752FF", out color);
				baseObj[i].Find("base_party").GetComponent<UISprite>().color = color;
				break;

			case MediumData.MATCHING_CLASS.TANKER:
				baseObj[i].Find("icon_job").GetComponent<UISprite>().spriteName = "jobicon_defender";
				UILabel txt_job2 = baseObj[i].Find("txt_job").GetComponent<UILabel>();
				txt_job2.text = "ディフェンダー";
				Color color2;
				ColorUtility.TryParseHtmlString("#7CBCFF", out color2);
				txt_job2.gradientTop = color2;
				ColorUtility.TryParseHtmlString("#001F41", out color2);
				txt_job2.effectColor = color2;
				baseObj[i].Find("txt_job_dec").GetComponent<UILabel>().text = "Defender";
				ColorUtility.TryParseHtmlString("#007DFF6E", out color2);
				baseObj[i].Find("bg_color").GetComponent<UISprite>().color = color2;
				ColorUtility.TryParseHtmlString("#528CC8FF", out color2);
				baseObj[i].Find("base_party").GetComponent<UISprite>().color = color2;
				break;

			case MediumData.MATCHING_CLASS.HEALER:
				baseObj[i].Find("icon_job").GetComponent<UISprite>().spriteName = "jobicon_Healer";
				UILabel txt_job3 = baseObj[i].Find("txt_job").GetComponent<UILabel>();
				txt_job3.text = "ヒーラー";
				Color color3;
				ColorUtility.TryParseHtmlString("#80FF7C", out color3);
				txt_job3.gradientTop = color3;
				ColorUtility.TryParseHtmlString("#014100", out color3);
				txt_job3.effectColor = color3;
				baseObj[i].Find("txt_job_dec").GetComponent<UILabel>().text = "Healer";
				ColorUtility.TryParseHtmlString("#07FF006E", out color3);
				baseObj[i].Find("bg_color").GetComponent<UISprite>().color = color3;
				ColorUtility.TryParseHtmlString("#55C852FF", out color3);
				baseObj[i].Find("base_party").GetComponent<UISprite>().color = color3;
				break;
			}
			// Fills the deck number and card icons after the class visuals are set.
			UpdateDisp(i);
		}
	}
	//------------------------------------------------------------------------------
	public override void Initialize() {
	}
	/// <summary>
	/// The parameterless override does nothing, so this overload is the one that prepares the
	/// window.
	/// </summary>
	public void Initialize(BsPhaseManager inPhaseManager, BsGUIDeckSelect inDeckSelect) {
		phaseManager = inPhaseManager;
		deckSelect = inDeckSelect;
		anim = transform.GetComponent<Animation>();
		deckIndexArray = new int[3];

		//デフォルトオブジェ取得
		baseObj = new Transform[3];
		baseObj[0] = ProjectUtil.findObj(transform, "Left");
		baseObj[1] = ProjectUtil.findObj(transform, "Center");
		baseObj[2] = ProjectUtil.findObj(transform, "Right");

		//キャラアイコン生成
		charIconObj = new Transform[baseObj.Length][];
		// The prefab is loaded once as a template, cloned twice per slot, and the template is
		// destroyed afterwards.
		GameObject iconObj = AssetUtil.InstantiateAssetBundle("Card_Icon", transform);
		iconObj.transform.localScale = Vector3.one;
		ProjectUtil.SetLayer(iconObj, LayerMask.NameToLayer("CmnWindow"));
		for (int i=0; i<charIconObj.Length; i++) {
			charIconObj[i] = new Transform[2];
			for (int j=0; j<charIconObj[i].Length; j++) {
				// Each clone loses its fnt_get and gacha_info children and gets a depth offset of
				// 100, so it draws above the slot art.
				charIconObj[i][j] = Instantiate(iconObj).transform;
				ProjectUtil.destroyObj(charIconObj[i][j], "fnt_get");
				ProjectUtil.destroyObj(charIconObj[i][j], "gacha_info");
				charIconObj[i][j].name = "Card_Icon";
				ProjectUtil.OffsetDepth(charIconObj[i][j], 100);
				// Clones go under CardIcon01 and CardIcon02. The false argument keeps their local
				// layout relative to that anchor.
				charIconObj[i][j].SetParent(baseObj[i].Find("CardIcon" + (j+1).ToString("D2")), false);
				charIconObj[i][j].Find("Card").gameObject.AddComponent<CharCardIcon>().info = null;
			}
		}
		Destroy(iconObj);
		leaderIcon = ProjectUtil.findObj(transform, "mark_leader");

		//ボタン系イベント登録
		for (int i=0; i<baseObj.Length; i++) {
			// Every slot's arrows share the RButton and LButton handlers. The slot index is stored
			// on the button so the handler knows which slot to change.
			baseObj[i].Find("Btn_Right").gameObject.AddComponent<NGUIOnClick>().add(this.RButton);
			baseObj[i].Find("Btn_Right").gameObject.AddComponent<BsGUIButtonCommonParam>().id = i;
			baseObj[i].Find("Btn_Left").gameObject.AddComponent<NGUIOnClick>().add(this.LButton);
			baseObj[i].Find("Btn_Left").gameObject.AddComponent<BsGUIButtonCommonParam>().id = i;
		}
		ProjectUtil.findObj(transform, "btn_yes").gameObject.AddComponent<NGUIOnClick>().add(this.DecideButton);
		ProjectUtil.findObj(transform, "btn_no").gameObject.AddComponent<NGUIOnClick>().add(this.CloseButton);

		animUpdate = gameObject.AddComponent<NGUIAnimationUpdatePanel>();
		animUpdate.enabled = false;
	}

	//------------------------------------------------------------------------------
	public void ProjectUpdate() {
		//アウトアニメ単体スピードの関係上、他のアニメと同時再生出来ないので、ここで無効化してやる
		if (isOutAnim && !anim.isPlaying) {
			// SetActive(false, false) hides the window without another animation and clears
			// isOutAnim.
			SetActive(false, false);
			isOutAnim = false;
		}
		if (!anim.isPlaying) {
			animUpdate.enabled = false;
		}
	}
	//------------------------------------------------------------------------------
	public void DecideButton (GameObject obj) {
		//デッキ保存
		if (phaseManager.SelectedIsSingleMulti) {
			// The choices are saved per class, so the next opening restores them from the same
			// array.
			for (int i=0; i<questData.multiClassList.Count; i++) {
				BsStatics.singleMultiDeckArray[(int)questData.multiClassList[i]] = deckIndexArray[i];
			}
			// Single-multi passes the player's own deck and class along with all slot indices.
			phaseManager.FinishAllPhase(deckSelect.DeckIndex, deckIndexArray, deckSelect.MultiClassList[deckSelect.ClassIndex]);
		}else{
			for (int i=0; i<questData.multiClassList.Count; i++) {
				BsStatics.jobFreeDeckArray[(int)questData.multiClassList[i]] = deckIndexArray[i];
			}
			// Job-free mode passes a fixed 0 and ATTACKER, and the slot choices travel only in
			// deckIndexArray.
			phaseManager.FinishAllPhase(0, deckIndexArray, MediumData.MATCHING_CLASS.ATTACKER);
		}

		SoundManager.Play("srb_se_decide");
		// Closes with the out animation, which ProjectUpdate completes.
		SetActive(false);
	}
	//------------------------------------------------------------------------------
	public void CloseButton (GameObject obj) {
		SetActive(false);
		SoundManager.Play("srb_se_cancel");
	}
	//------------------------------------------------------------------------------
	public void RButton (GameObject obj) {
		int index = obj.GetComponent<BsGUIButtonCommonParam>().id;
		deckIndexArray[index]++;
		// Past the last deck it wraps to 0. With 4 decks, index 3 becomes 0.
		if (phaseManager.DeckMultiList[(int)deckSelect.MultiClassList[index]].Count <= deckIndexArray[index]) {
			deckIndexArray[index] = 0;
		}
		UpdateDisp(index);
		SoundManager.Play("srb_se_click");
	}
	public void LButton (GameObject obj) {
		int index = obj.GetComponent<BsGUIButtonCommonParam>().id;
		deckIndexArray[index]--;
		// Below 0 it wraps to the last deck. With 4 decks, index 0 becomes 3.
		if (deckIndexArray[index] < 0) {
			deckIndexArray[index] = phaseManager.DeckMultiList[(int)deckSelect.MultiClassList[index]].Count-1;
		}
		UpdateDisp(index);
		SoundManager.Play("srb_se_click");
	}

	public void SetActive (bool isActive, bool isAnim=true) {
		if (isAnim) {
			if (isActive) {
				// The object must be active before its Animation can play.
				gameObject.SetActive(true);
				isOutAnim = false;
				anim.Play("Window_Jobfree_in");
				SoundManager.Play("srb_se_dialog_disp");
				animUpdate.enabled = true;
			}else{
				// The object stays active here, and ProjectUpdate deactivates it when the clip
				// finishes.
				anim.Play("Window_Jobfree_out");
				SoundManager.Play("srb_se_dialog_close");
				animUpdate.enabled = true;
				isOutAnim = true;
			}
		}else{
			// The non-animated path toggles the object at once and cancels any pending
			// out-animation shutdown.
			isOutAnim = false;
			gameObject.SetActive(isActive);
		}

		//表示時に情報更新
		if (isActive) {
			// Data is reloaded on every show, so arrow changes not confirmed through DecideButton
			// are thrown away.
			questData = phaseManager.QuestList[phaseManager.SelectedQuestId];
			deckIndexArray = new int[questData.multiClassList.Count];
			//シングルマルチ時は前回マルチ使ったデッキが各立場ごとに登録されている
			if (phaseManager.SelectedIsSingleMulti) {
				for (int i=0; i<questData.multiClassList.Count; i++) {
					// The player's own slot always takes the deck picked on the deck select
					// screen, not a saved value.
					if (i == deckSelect.ClassIndex) {
						deckIndexArray[i] = deckSelect.DeckIndex;
					}else{
						deckIndexArray[i] = BsStatics.singleMultiDeckArray[(int)questData.multiClassList[i]];
					}
				}
			}else{
				//ジョブフリー
				for (int i=0; i<questData.multiClassList.Count; i++) {
					deckIndexArray[i] = BsStatics.jobFreeDeckArray[(int)questData.multiClassList[i]];
				}
			}
			UpdateData();
		}
		
	}
	//------------------------------------------------------------------------------
}
