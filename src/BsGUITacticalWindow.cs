/*
 * Shows a window with a five-slot party formation, the chosen tactical form's level, experience
 * and per-slot stat effects, and a stat comparison panel. Initialize must run first to build a
 * front and a back card icon for each slot and to cache the effect sprites, status panel and
 * animation. Callers then set the leader, SaIndex and form indices, the character list and the two
 * stat sets through the properties before calling SetData. SetData fills the slots and then runs
 * SetTactical, which in turn calls dispTactical. An animated close is finished by ProjectUpdate
 * once the clip stops.
 */
using UnityEngine;
using System.Collections.Generic;

public class BsGUITacticalWindow : ProjectBehaviour
{
	BsPhaseManager phaseManager;

	private Animation anim;
	private bool isOutAnim;

	/// <summary>
	/// Slot index whose leader label SetData shows; the property is write-only.
	/// </summary>
	private int leaderIndex;
	public int LeaderIndex {
		set { 
			this.leaderIndex = value;
		}
	}

	private int saIndex;
	public int SaIndex {
		set { 
			this.saIndex = value;
		}
	}

	private int tacticalFormIndex;
	public int TacticalFormIndex {
		set { 
			this.tacticalFormIndex = value;
		}
	}
	
	private List<CharData> charList;
	public List<CharData> CharList {
		get { return charList; }
		set { charList = value; }
	}

	/// <summary>
	/// One entry per slot, built in Initialize, where index i matches charList[i].
	/// </summary>
	private List<CharObjs> charObjs;

	private List<UISprite> effTactical;
	
	/// <summary>
	/// Per-slot handles. saIcon stays null when the slot has no mark_sa child, and each slot has a
	/// front and a back icon so a character can appear in either row.
	/// </summary>
	public struct CharObjs {
		public GameObject leaderIcon;
		public GameObject saIcon;
		public CharCardIcon charFront;
		public CharCardIcon charBack;
		
		public void Clear()
		{
			leaderIcon = null;
			saIcon = null;
			charFront = null;
			charBack = null;
		}
	}

	public void SetData(CharData inGuest)
	{
		// Stops at whichever is shorter, charObjs or charList. A null list fills no slots but
		// still refreshes the form display.
		for (int i = 0; i < charObjs.Count; ++i)
		{
			if( charList == null )
			{
				break;
			}

			if( charList.Count <= i )
			{
				break;
			}

			CharData charData = null;
			// A non-null guest replaces the fifth entry (index 4) of the list.
			if ( inGuest != null && i == 4) {
				charData = inGuest;
			} else {
				charData = charList [i];
			}

			// An empty slot hides the leader label and clears both icons, but leaves saIcon as it
			// was.
			if ( charData == null )
			{
				charObjs[i].leaderIcon.SetActive (false);
				charObjs[i].charFront.info = null;
				charObjs[i].charBack.info = null;
			}
			else
			{
				charObjs [i].leaderIcon.SetActive (leaderIndex == i);
				if (charObjs [i].saIcon != null) {
					charObjs [i].saIcon.SetActive (saIndex == i);
				}

				// Only the icon that matches the character's position gets the data, and any other
				// position leaves both icons empty.
				if (charData.position == CharController.POSITION.FRONT) {
					charObjs [i].charFront.info = charData;
					charObjs [i].charBack.info = null;
				} else if (charData.position == CharController.POSITION.BACK) {
					charObjs [i].charFront.info = null;
					charObjs [i].charBack.info = charData;
				} else {
					charObjs [i].charFront.info = null;
					charObjs [i].charBack.info = null;
				}
			}
		}

		SetTactical ();
	}

	private void SetTactical () {
		TacticalFormData.TacticalFormParam tacticalFormParam = TacticalForm.GetTacticalFormParam (tacticalFormIndex);

		// This local shadows the component's transform. Its parent is where the level, gauge and
		// exp widgets are looked up.
		Transform transform = ProjectUtil.findObj (this.transform, "txt_positonname");
		transform.GetComponent<UILabel> ().text = tacticalFormParam.formName;
		int lv = TacticalForm.GetNowLevel (tacticalFormIndex);
		int exp = TacticalForm.GetNowExp (tacticalFormIndex);
		// At maximum level nextExp is 0, which fills the gauge and turns the remaining-exp text
		// into a dash.
		int nextExp = 
			(lv < UserUtil.GetMaxTacticalFormLevel ())
			? UserUtil.GetNextTacticalFormLevelExp (lv)
			: 0;
		Transform obj = transform.parent.Find ("txt_positonlv");
		if (obj != null) {
			// Form index 0 hides the level, gauge and exp widgets.
			obj.gameObject.SetActive (tacticalFormIndex > 0);
			obj.Find ("num_lv").GetComponent<UILabel> ().text = lv.ToString ();
		}
		obj = transform.parent.Find ("position_exp_gage");
		if (obj != null) {
			obj.gameObject.SetActive (tacticalFormIndex > 0);
			// For example, 30 exp toward 120 gives a quarter-filled gauge, and the clamp keeps any
			// overshoot at full.
			obj.GetComponent<UISprite> ().fillAmount = 
				(nextExp > 0)
				? Mathf.Clamp01((float)exp/nextExp)
				: 1.0f;
		}
		obj = transform.parent.Find ("txt_positonexp");
		if (obj != null) {
			obj.gameObject.SetActive (tacticalFormIndex > 0);
			// Shows the exp still needed, for example 120 - 30 = 90 Exp.
			obj.Find ("num_exp").GetComponent<UILabel> ().text = 
				(0 < nextExp && exp < nextExp)
				? (nextExp-exp).ToString () + " Exp."
				: "－";
		}

		// Up to five effect panels, stopping early when the form defines fewer params; panels past
		// that point keep their old contents.
		for (int index = 0; index < 5; index++) {
			if (tacticalFormParam.param.Length <= index) {
				break;
			}

			UISprite sprite = effTactical [index];
			int buffNum = 0;
			int debuffNum = 0;
			List<string> strList = new List<string> ();
			// Each coefficient becomes a signed per-mille change. 1.05 gives (int)1050.5 - 1000 =
			// 50, shown as HP+5.0%. 0.95 gives -50, which prints its own minus sign. A value that
			// rounds to 1.000 adds nothing.
			TacticalFormData.TacticalFormParamOne param = tacticalFormParam.GetParam (index, lv);
			int store = (int)(param.hpCoeff * 1000.0f + 0.5f)-1000;
			if (store > 0) {
				buffNum++;
				strList.Add ("HP+" + (store*0.1f).ToString ("f1") + "%");
			} else if (store < 0) {
				debuffNum++;
				strList.Add ("HP" + (store*0.1f).ToString ("f1") + "%");
			}
			store = (int)(param.physicsAttackCoeff * 1000.0f + 0.5f)-1000;
			if (store > 0) {
				buffNum++;
				strList.Add ("物攻+" + (store*0.1f).ToString ("f1") + "%");
			} else if (store < 0) {
				debuffNum++;
				strList.Add ("物攻" + (store*0.1f).ToString ("f1") + "%");
			}
			store = (int)(param.physicsDefenceCoeff * 1000.0f + 0.5f)-1000;
			if (store > 0) {
				buffNum++;
				strList.Add ("物防+" + (store*0.1f).ToString ("f1") + "%");
			} else if (store < 0) {
				debuffNum++;
				strList.Add ("物防" + (store*0.1f).ToString ("f1") + "%");
			}
			store = (int)(param.magicAttackCoeff * 1000.0f + 0.5f)-1000;
			if (store > 0) {
				buffNum++;
				strList.Add ("魔攻+" + (store*0.1f).ToString ("f1") + "%");
			} else if (store < 0) {
				debuffNum++;
				strList.Add ("魔攻" + (store*0.1f).ToString ("f1") + "%");
			}
			store = (int)(param.magicDefenceCoeff * 1000.0f + 0.5f)-1000;
			if (store > 0) {
				buffNum++;
				strList.Add ("魔防+" + (store*0.1f).ToString ("f1") + "%");
			} else if (store < 0) {
				debuffNum++;
				strList.Add ("魔防" + (store*0.1f).ToString ("f1") + "%");
			}
			// Panel colour and label outline depend on what was found: buffs and debuffs together,
			// only buffs, only debuffs, or neither, which is grey.
			Color effectColor = Color.white;
			if (buffNum > 0) {
				if (debuffNum > 0) {
					sprite.color = new Color(0.99609375f, 0.84375f, 0.16796875f);
					effectColor = new Color (0.4375f, 0.35546875f, 0.0f);
				} else {
					sprite.color = new Color(0.16796875f, 0.77734375f, 0.99609375f);
					effectColor = new Color (0.0f, 0.44140625f, 0.59765625f);
				}
			} else if (debuffNum > 0) {
				sprite.color = new Color(0.99609375f, 0.30859375f, 0.171875f);
				effectColor = new Color (0.58984375f, 0.09765625f, 0.0f);
			} else {
				sprite.color = new Color(0.26171875f, 0.26171875f, 0.26171875f);
				effectColor = new Color (0.26171875f, 0.26171875f, 0.26171875f);
			}
			// Exactly one arrow shows for each mix, and none when there are no effects.
			ProjectUtil.findObj (sprite.transform, "img_yaji_up").gameObject.SetActive (buffNum > 0 && debuffNum <= 0);
			ProjectUtil.findObj (sprite.transform, "img_yaji_down").gameObject.SetActive (buffNum <= 0 && debuffNum > 0);
			ProjectUtil.findObj (sprite.transform, "img_yaji_updown").gameObject.SetActive (buffNum > 0 && debuffNum > 0);
			// Each panel has only two text lines, so a third or later effect is not shown, and
			// unused lines are blanked.
			for (int dispIndex = 0; dispIndex < 2; dispIndex++) {
				UILabel label = ProjectUtil.GetComponentFromObj<UILabel>(sprite.transform, "txt_eff0"+(dispIndex+1).ToString ());
				label.effectColor = effectColor;
				label.text = (dispIndex < strList.Count) ? strList [dispIndex] : string.Empty;
			}
		}

		dispTactical ();
	}

	GameObject statusObj;
	BsGUIDeckSelect.DispParam charParam;
	BsGUIDeckSelect.DispParam charTacticalParam;

	/// <summary>
	/// Compares each stat of charTacticalParam with the same stat in charParam. A higher value gets
	/// upColor and the up arrow, a lower one gets downColor and the down arrow, and an equal one
	/// stays white with neither arrow. Both stat sets must be set before SetData runs.
	/// </summary>
	private void dispTactical () {
		Color upColor = new Color(0.33203125f, 0.8203125f, 0.99609375f);
		Color downColor = new Color(0.99609375f, 0.47265625f, 0.328125f);
		Transform transform = statusObj.transform;

		UILabel totalLabel = ProjectUtil.GetComponentFromObj<UILabel>(transform, "num_total");
		int totalStore = charTacticalParam.totalPoint;
		// The total is right-aligned to six characters, the other stats to five.
		totalLabel.text = totalStore.ToString ().PadLeft (6);
		GameObject upObj = ProjectUtil.findObj (ProjectUtil.findObj (transform, "txt_total"), "img_up").gameObject;
		GameObject downObj = ProjectUtil.findObj (ProjectUtil.findObj (transform, "txt_total"), "img_down").gameObject;
		int standard = charParam.totalPoint;
		if (standard < totalStore) {
			totalLabel.color = upColor;
			upObj.SetActive (true);
			downObj.SetActive (false);
		} else if (standard > totalStore) {
			totalLabel.color = downColor;
			upObj.SetActive (false);
			downObj.SetActive (true);
		} else {
			totalLabel.color = Color.white;
			upObj.SetActive (false);
			downObj.SetActive (false);
		}

		UILabel storeLabel = ProjectUtil.GetComponentFromObj<UILabel>(transform, "num_hp");
		int store = charTacticalParam.hp;
		storeLabel.text = (store.ToString ()).PadLeft (5);
		upObj = ProjectUtil.findObj (ProjectUtil.findObj (transform, "txt_hp"), "img_up").gameObject;
		downObj = ProjectUtil.findObj (ProjectUtil.findObj (transform, "txt_hp"), "img_down").gameObject;
		standard = charParam.hp;
		if (standard < store) {
			storeLabel.color = upColor;
			upObj.SetActive (true);
			downObj.SetActive (false);
		} else if (standard > store) {
			storeLabel.color = downColor;
			upObj.SetActive (false);
			downObj.SetActive (true);
		} else {
			storeLabel.color = Color.white;
			upObj.SetActive (false);
			downObj.SetActive (false);
		}

		storeLabel = ProjectUtil.GetComponentFromObj<UILabel>(transform, "num_atk");
		// Stats are truncated to int before both display and comparison, so a difference smaller
		// than one counts as equal.
		store = (int)charTacticalParam.physicsAttack;
		storeLabel.text = (store.ToString ()).PadLeft (5);
		upObj = ProjectUtil.findObj (ProjectUtil.findObj (transform, "txt_atk"), "img_up").gameObject;
		downObj = ProjectUtil.findObj (ProjectUtil.findObj (transform, "txt_atk"), "img_down").gameObject;
		standard = (int)charParam.physicsAttack;
		if (standard < store) {
			storeLabel.color = upColor;
			upObj.SetActive (true);
			downObj.SetActive (false);
		} else if (standard > store) {
			storeLabel.color = downColor;
			upObj.SetActive (false);
			downObj.SetActive (true);
		} else {
			storeLabel.color = Color.white;
			upObj.SetActive (false);
			downObj.SetActive (false);
		}

		storeLabel = ProjectUtil.GetComponentFromObj<UILabel>(transform, "num_guard");
		store = (int)charTacticalParam.physicsDefence;
		storeLabel.text = (store.ToString ()).PadLeft (5);
		upObj = ProjectUtil.findObj (ProjectUtil.findObj (transform, "txt_guard"), "img_up").gameObject;
		downObj = ProjectUtil.findObj (ProjectUtil.findObj (transform, "txt_guard"), "img_down").gameObject;
		standard = (int)charParam.physicsDefence;
		if (standard < store) {
			storeLabel.color = upColor;
			upObj.SetActive (true);
			downObj.SetActive (false);
		} else if (standard > store) {
			storeLabel.color = downColor;
			upObj.SetActive (false);
			downObj.SetActive (true);
		} else {
			storeLabel.color = Color.white;
			upObj.SetActive (false);
			downObj.SetActive (false);
		}

		storeLabel = ProjectUtil.GetComponentFromObj<UILabel>(transform, "num_m_atk");
		store = (int)charTacticalParam.magicAttack;
		storeLabel.text = (store.ToString ()).PadLeft (5);
		upObj = ProjectUtil.findObj (ProjectUtil.findObj (transform, "txt_m_atk"), "img_up").gameObject;
		downObj = ProjectUtil.findObj (ProjectUtil.findObj (transform, "txt_m_atk"), "img_down").gameObject;
		standard = (int)charParam.magicAttack;
		if (standard < store) {
			storeLabel.color = upColor;
			upObj.SetActive (true);
			downObj.SetActive (false);
		} else if (standard > store) {
			storeLabel.color = downColor;
			upObj.SetActive (false);
			downObj.SetActive (true);
		} else {
			storeLabel.color = Color.white;
			upObj.SetActive (false);
			downObj.SetActive (false);
		}

		storeLabel = ProjectUtil.GetComponentFromObj<UILabel>(transform, "num_m_guard");
		store = (int)charTacticalParam.magicDefence;
		storeLabel.text = (store.ToString ()).PadLeft (5);
		upObj = ProjectUtil.findObj (ProjectUtil.findObj (transform, "txt_m_guard"), "img_up").gameObject;
		downObj = ProjectUtil.findObj (ProjectUtil.findObj (transform, "txt_m_guard"), "img_down").gameObject;
		standard = (int)charParam.magicDefence;
		if (standard < store) {
			storeLabel.color = upColor;
			upObj.SetActive (true);
			downObj.SetActive (false);
		} else if (standard > store) {
			storeLabel.color = downColor;
			upObj.SetActive (false);
			downObj.SetActive (true);
		} else {
			storeLabel.color = Color.white;
			upObj.SetActive (false);
			downObj.SetActive (false);
		}
	}

	public BsGUIDeckSelect.DispParam CharParam {
		set {
			charParam = value;
		}
	}

	public BsGUIDeckSelect.DispParam CharTacticalParam {
		set {
			charTacticalParam = value;
		}
	}
	
	public override void Initialize()
	{
	}
	
	public void Initialize(BsPhaseManager inPhaseManager )
	{
		phaseManager = inPhaseManager;

		ProjectUtil.findObj(transform, "Btn_close").gameObject.AddComponent<NGUIOnClick>().add(CloseButton);

		charObjs = new List<CharObjs>();

		// One template is loaded, cloned twice per slot, and destroyed after the loop.
		GameObject cardIconTemplate = AssetUtil.InstantiateAssetBundle ("Card_Icon", transform);
		cardIconTemplate.transform.localScale = Vector3.one;
		for (int cardIndex = 0; cardIndex < 5; cardIndex++) {
			CharObjs bufObjs;
			bufObjs = new CharObjs ();

			Transform obj = ProjectUtil.findObj (transform, "Card_position"+(cardIndex+1).ToString ("D2"));

			bufObjs.leaderIcon = obj.Find ("txt_leader").gameObject;
			if (obj.Find ("mark_sa") != null) {
				bufObjs.saIcon = obj.Find ("mark_sa").gameObject;
			}

			GameObject buf = Instantiate (cardIconTemplate) as GameObject;
			// Removes these children from each clone before it is placed.
			ProjectUtil.destroyObj(buf.transform, "fnt_get");
			ProjectUtil.destroyObj(buf.transform, "gacha_info");
			ProjectUtil.destroyObj(buf.transform, "num_lv");
			ProjectUtil.destroyObj(buf.transform, "wakeup");
			ProjectUtil.destroyObj(buf.transform, "mark_explus");
			buf.name = "Card_Icon";
			// Passing false keeps the clone's local position, rotation and scale relative to its
			// new parent.
			buf.transform.SetParent (ProjectUtil.findObj (obj, "icon_front"), false);
			bufObjs.charFront = buf.transform.Find ("Card").gameObject.AddComponent<CharCardIcon> ();

			buf = Instantiate (cardIconTemplate) as GameObject;
			ProjectUtil.destroyObj(buf.transform, "fnt_get");
			ProjectUtil.destroyObj(buf.transform, "gacha_info");
			ProjectUtil.destroyObj(buf.transform, "num_lv");
			ProjectUtil.destroyObj(buf.transform, "wakeup");
			ProjectUtil.destroyObj(buf.transform, "mark_explus");
			buf.name = "Card_Icon";
			buf.transform.SetParent (ProjectUtil.findObj (obj, "icon_back"), false);
			bufObjs.charBack = buf.transform.Find ("Card").gameObject.AddComponent<CharCardIcon> ();

			// Both icons start empty until SetData fills them.
			bufObjs.charFront.info = null;
			bufObjs.charBack.info = null;

			charObjs.Add (bufObjs);
		}

		Destroy (cardIconTemplate);

		effTactical = new List<UISprite>();
		for (int effIndex = 0; effIndex < 5; effIndex++) {
			// Finds position_eff01 to position_eff05, which SetTactical indexes by slot.
			effTactical.Add (ProjectUtil.findObj (transform, "position_eff" + (effIndex + 1).ToString ("D2")).GetComponent<UISprite>());
		}

		statusObj = ProjectUtil.findObj(transform, "CurrentDeck_Status").gameObject;

		anim = this.GetComponent<Animation>();
		isOutAnim = false;
	}
	
	public void ProjectUpdate()
	{
		// Finishes an animated close by hiding the object without animation once the clip stops.
		if ( isOutAnim )
		{
			if ( anim.isPlaying == false )
			{
				SetActive(false,false);
				isOutAnim = false;
			}
		}
	}
	
	public void CloseButton(GameObject obj)
	{
		SetActive(false,true);
	}
	
	public void SetActive(bool isActive,bool isAnim=true)
	{
		if ( isAnim == true )
		{
			if ( isActive == true )
			{
				gameObject.SetActive(true);
				// Clears a pending close, so reopening during the close clip is not hidden by
				// ProjectUpdate.
				isOutAnim = false;
				anim.Play("cmn_window_open_black");
				SoundManager.Play("srb_se_dialog_disp");
			}
			else
			{
				anim.Play("cmn_window_close_black");
				SoundManager.Play("srb_se_dialog_close");
				
				isOutAnim = true;
			}
		}
		else
		{
			// An immediate show or hide also cancels any pending animated close.
			isOutAnim = false;
			
			gameObject.SetActive(isActive);
		}
	}
}
