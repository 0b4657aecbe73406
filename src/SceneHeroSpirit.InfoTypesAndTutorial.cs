/*
 * Holds the per-card record types used by the hero scene and runs its guided tutorials for
 * equipping, party building and awakening. initTutorial clears every tutorial field and, while the
 * user's tutorial number is below Max, builds the overlay, hooks its collision area to
 * ClickTutorial and looks up its child objects before calling setTutorial to pick a starting
 * state. updateTutorial is a state machine over mTutorial. Each case waits for a condition such as
 * a mode change, the click flag, the hero-info view or a leader choice, then moves layers, parents
 * or panel depths so the guided object shows with the overlay, and advances. ClickTutorial only
 * raises mTutorialClick, which the waiting cases read and clear.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class SceneHeroSpirit : AbstractScene {
	/// <summary>
	/// Entry of mHeroList; updateTutorial looks entries up by the same id it reads from data.id,
	/// and treats an entry with null data as no usable hero.
	/// </summary>
	public class heroInfo {
		public UserCharaData user;
		public CharData data;
		public long filter;
		public int filter2;
		/// <summary>
		/// Root of the hero's card; the tutorial reads its UIPanel to move the card onto or off the
		/// overlay's layer and depth.
		/// </summary>
		public Transform obj;
		public CharCardMiddle card;
		public UISprite tch;
		public GameObject mark;
		public GameObject equip;
		public GameObject eqpitm;
		public GameObject eqpex;
		public GameObject eqpacs;
		public GameObject eqpcol;
		public GameObject eqpcolnew;
		public GameObject simple;
		public GameObject splskl;
		public GameObject splacs;
		public GameObject splcol;
		public GameObject cost;
		public GameObject acsrmv;
		public int deck;
		public bool current = false;
		public bool touch = false;
		public float pos = 0.0f;
		public List<bool> promote;
		public List<bool> extra;
		public int wakeup;
		public List<int> accessory;
		public int acsopn;
		public int acseqp;
		public List<int> acscst;
		public List<int> acsstn;
		public int col;
		public int costnum = 0;
		public string tblinf;
	};
	/// <summary>
	/// Card record for a medium, holding the same position and touch fields as heroInfo without the
	/// equipment objects.
	/// </summary>
	public class mikoInfo {
		public UserMediumData user;
		public MediumData data;
		public Transform obj;
		public CharCardMiddle card;
		public UISprite tch;
		public GameObject mark;
		public bool current = false;
		public bool touch = false;
		public float pos = 0.0f;
	}
	/// <summary>
	/// Record for one PvP medium entry shown with a MikoCardIcon.
	/// </summary>
	public class pvpInfo {
		public UserPvpMediumData user;
		public PvpMediumData data;
		public Transform obj;
		public MikoCardIcon card;
		public GameObject mrk;
		public GameObject crnt;
		public GameObject sel;
		public UILabel selcol;
		public int disable;
		public Transform parent;
		public int filter;
		public int art;
		public int own;
	}
	/// <summary>
	/// One party slot in mMemberInfo; the deck tutorial lifts the panel on obj for slot 4.
	/// </summary>
	public class memberInfo {
		public Transform obj;
		public CharCardMiddle card;
		public UISprite touch;
		public GameObject leader;
		public GameObject cost;
		public GameObject sa;
	}
	public class iconInfo {
		public Transform obj;
		public CharCardIcon card;
	}
	public class recommendInfo {
		public Transform obj;
		public CharCardMiddle card;
	}
	/// <summary>
	/// One leader-change slot in mLeaderList; pos is the transform that the deck tutorial moves
	/// onto the overlay and back under mLeaderChange.
	/// </summary>
	public class leaderInfo {
		public Transform pos;
		public Transform obj;
		public CharCardIcon card;
		public UILabel skill;
		public GameObject current;
	}

	private void initTutorial() {
		mTutorial = TUTORIAL.NONE;
		mTutorialMask = null;
		mTutorialMenu = null;
		mTutorialInfo = null;
		mTutorialMsg = null;
		mTutorialBlack = null;
		mTutorialTouch = null;
		mTutorialFrame = null;
		mTutorialArrow = null;
		mTutorialClick = false;
		// -1 means no party slot is targeted; only DECK_PARTY_START sets a slot (4).
		mTutorialIdx = -1;
		mTutorialHero = 0;
		// The mask is built only while the tutorial number is below Max. setTutorial still decides
		// per step whether any sequence runs.
		if(DataManager.GetUserData().TutorialNo < UserData.TutorialData.Max) {
			// Created under mScene and moved under mScnHero below with worldPositionStays false,
			// so it takes its local layout under the hero scene.
			mTutorialMask = AssetUtil.InstantiateAssetBundle("GUI_Tutorial_Hero", mScene.transform);
			ProjectUtil.SetLayer(mTutorialMask, LayerMask.NameToLayer("CmnWindow"));
			GameObject obj;
			obj = ProjectUtil.findObj(mTutorialMask.transform, "collision").gameObject;
			// A tap anywhere on the overlay's collision child raises mTutorialClick for the
			// waiting states.
			obj.AddComponent<NGUIOnClick>().add(new NGUIOnClick.Callback(ClickTutorial));
			mTutorialMask.transform.SetParent(mScnHero.transform, false);
			mTutorialInfo = ProjectUtil.findObj(mTutorialMask.transform, "Window_info").gameObject;
			mTutorialMsg = ProjectUtil.GetComponentFromObj<UILabel>(mTutorialInfo, "txt_window_info");
			mTutorialTouch = ProjectUtil.findObj(mTutorialInfo.transform, "txt_touch").gameObject;
			mTutorialBlack = ProjectUtil.findObj(mTutorialMask.transform, "BlackOver").gameObject;
			mTutorialFrame = ProjectUtil.findObj(mTutorialMask.transform, "Act_frame01").gameObject;
			mTutorialArrow = ProjectUtil.findObj(mTutorialMask.transform, "img_yajirushi").gameObject;
			// Runs last because setTutorial uses the overlay objects found above, such as
			// mTutorialArrow.
			setTutorial();
		}
	}
	/// <summary>
	/// Hides the overlay, destroys any cloned menu object, clears the slot and hero, then maps the
	/// user's TutorialNo to the first state of one sequence.
	/// </summary>
	private void setTutorial() {
		if(mTutorialMask != null) {
			mTutorialMask.SetActive(false);
		}
		if(mTutorialMenu != null) {
			ProjectUtil.destroyObj(mTutorialMenu);
			mTutorialMenu = null;
		}
		mTutorialIdx = -1;
		mTutorialHero = 0;
		// Past tutorial TD_CityEnd, or at the first-chapter value, no guide runs. Below TD_CityEnd, any value
		// other than the three hero tutorials returns to home.
		if(DataManager.GetUserData().TutorialNo > UserData.TutorialData.TD_CityEnd || DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_1stChapter) {
			mTutorial = TUTORIAL.NONE;
		} else{
			mTutorialArrow.SetActive(false);
			if(DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_HeroEquip) {
				mTutorial = TUTORIAL.EQUIP_START;
			}
			else if(DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_HeroDeck) {
				mTutorial = TUTORIAL.DECK_PARTY_START;
			}
			else if(DataManager.GetUserData().TutorialNo == UserData.TutorialData.TD_HeroPromote) {
				mTutorial = TUTORIAL.AWAKE_START;
			}
			else {
				// Below TD_CityEnd but none of the three hero values: mTutorial keeps its value
				// and the scene asks to go home.
				mNext = CmnMenu.MENU.HOME;
			}
		}
	}
	/// <summary>
	/// Each call checks only the current state's condition, so a state that is not yet met is
	/// simply checked again on the next call.
	/// </summary>
	private void updateTutorial() {
		if(mTutorial == TUTORIAL.NONE) {
			return;
		}
		if(IsEnd()) {
			// MAX has no case, so later calls go through the switch without doing anything.
			mTutorial = TUTORIAL.MAX;
			return;
		}

		GameObject card = null;
		// This bool shadows the heroInfo type inside the method; it is true while SceneHeroInfo or
		// SceneMikoInfo is active or mFromBattleChara is positive, and is forced false once
		// mHeroInfoParam reports isTutorialEnd.
		bool heroInfo = SceneManager.GetInstance().IsActiveScene(typeof(SceneHeroInfo)) || SceneManager.GetInstance().IsActiveScene(typeof(SceneMikoInfo));
		if(mFromBattleChara > 0) {
			heroInfo = true;
		}
		if(heroInfo == true && mHeroInfoParam != null && mHeroInfoParam.isTutorialEnd == true) {
			heroInfo = false;
		}
		// The assignment inside the index sets DataManager.CurrentDeck to 0 on every call, so the
		// tutorial always edits deck 0.
		UserDeck deckData = mDeckSingle[DataManager.CurrentDeck = 0];

		// 装備
		switch(mTutorial) {
		// Clones Btn_Powerup onto the overlay at the original's world position and layer; the
		// copy's onClick calls ClickGrowth, while the original stays under BlackOver.
		case TUTORIAL.EQUIP_START:
			mMode = MODE.TOP;
			mTutorialHero = DataManager.GetProtagonistId();
			mTutorialMask.SetActive(true);
			mTutorialInfo.SetActive(false);
			mTutorialTouch.SetActive(false);
			mTutorialBlack.SetActive(true);
			mTutorialFrame.SetActive(false);
			card = ProjectUtil.findObj(mScnTop.transform, "Btn_Powerup").gameObject;
			mTutorialMenu = GameObject.Instantiate(card) as GameObject;
			mTutorialMenu.transform.SetParent(mTutorialMask.transform, false);
			mTutorialMenu.transform.position = card.transform.position;
			ProjectUtil.SetLayer(mTutorialMenu, mTutorialMask.layer);
			EventDelegate.Add(mTutorialMenu.GetComponent<UIButton>().onClick, ClickGrowth);
			// Stepping with ++ and -- relies on the TUTORIAL enum's declaration order.
			mTutorial++;
			break;
		// Waits until the mode becomes GROWTH, then the clone is no longer needed and is
		// destroyed.
		case TUTORIAL.EQUIP_MENU:
			if(mMode == MODE.GROWTH) {
				mTutorialMsg.text = "封印コードを解放する英霊を選択しましょう";
				mTutorialInfo.SetActive(true);
				mTutorialTouch.SetActive(true);
				mTutorialBlack.SetActive(true);
				mTutorialClick = false;
				mTutorialMenu.SetActive(false);
				ProjectUtil.destroyObj(mTutorialMenu);
				mTutorialMenu = null;
				mTutorial++;
			}
			break;
		case TUTORIAL.EQUIP_HERO:
			if(mTutorialClick == true) {
				mTutorialInfo.SetActive(false);
				mTutorialTouch.SetActive(false);
				mTutorialBlack.SetActive(true);
				mTutorial++;
			}
			break;
		case TUTORIAL.EQUIP_SEL:
			// If the protagonist is missing from the list or has no data, the hero id becomes 0
			// and the error message is shown instead.
			if(mHeroList.ContainsKey(mTutorialHero) != true || mHeroList[mTutorialHero].data == null) {
				mTutorialHero = 0;
			}
			if(mTutorialHero <= 0) {
				mTutorialMsg.text = "封印コードを解放できる英霊がいません";
				mTutorialInfo.SetActive(true);
				mTutorialTouch.SetActive(true);
				mTutorialBlack.SetActive(true);
				mTutorialClick = false;
				mTutorial = TUTORIAL.EQUIP_ERR;
			}
			else if(mHeroList[mTutorialHero].obj != null) {
				UIPanel maskPanel = mTutorialMask.GetComponent<UIPanel>();
				UIPanel heroPanel = mHeroList[mTutorialHero].obj.GetComponent<UIPanel>();
				ProjectUtil.SetLayer(heroPanel.gameObject, mTutorialMask.layer);
				// The card is lifted by adding the overlay's values: with a mask depth of 10 and a
				// card depth of 3, the card ends at 13 and draws above the overlay.
				heroPanel.depth += maskPanel.depth;
				heroPanel.sortingOrder += maskPanel.sortingOrder;
				mTutorial++;
			}
			break;
		case TUTORIAL.EQUIP_INFO:
			if(heroInfo == true) {
				UIPanel infoPanel = mCardH.GetComponent<UIPanel>();
				UIPanel heroPanel = mHeroList[mTutorialHero].obj.GetComponent<UIPanel>();
				ProjectUtil.SetLayer(heroPanel.gameObject, mCardH.layer);
				// Assigns rather than adds, which puts the lifted card level with the mCardH panel
				// before the overlay is hidden.
				heroPanel.depth = infoPanel.depth;
				heroPanel.sortingOrder = infoPanel.sortingOrder;
				mTutorialMask.SetActive(false);
				mTutorial++;
			}
			break;
		case TUTORIAL.EQUIP_END:
			// Finishes once the hero-info view has closed: the story menu is requested and the
			// user's current tutorial is marked done.
			if(heroInfo == false) {
				mNext = CmnMenu.MENU.SCENARIO;
				DataManager.GetUserData().EndThisTutrial();
				mTutorial = TUTORIAL.MAX;
			}
			break;
		case TUTORIAL.EQUIP_ERR:
			// A tap dismisses the error text and steps back one state, so the selection is tried
			// again.
			if(mTutorialClick == true) {
				mTutorialInfo.SetActive(false);
				mTutorialTouch.SetActive(false);
				mTutorial--;
			}
			break;
		
		// デッキ
		case TUTORIAL.DECK_PARTY_START:
			mMode = MODE.TOP;
			foreach(NGUIToggle btn in mTabBtnSingle) {
				// Switches on only the tab whose name, from its seventh character on, parses to
				// CurrentDeck + 1; int.Parse throws if that part is not a number.
				btn.set(int.Parse(btn.name.Substring(6)) == (DataManager.CurrentDeck + 1));
			}
			// member
			mTutorialIdx = 4;	// 5人目
			int idxHero = 0;
			int idxSecond = 0;
			int idxFourth = 0;
			int idxLow = 0;
			int idxHigh = 0;
			int pickUp = 0;
			mTutorialHero = 0;
			// Each hero goes into the first bucket that matches; a later hero in the same bucket
			// overwrites an earlier one, so the last one enumerated wins.
			foreach(heroInfo info in mHeroList.Values) {
				if(info.data == null) { }
				else if(DataManager.CheckProtagonistId(info.data.id)) {
					idxHero = info.data.id;
				}
				else if(info.data.id == 85) {
					idxSecond = info.data.id;
				}
				else if(info.data.id == 19) {
					idxFourth = info.data.id;
				}
				else if((int)info.data.rarelity == 0) {
					idxLow = info.data.id;
				}
				else if(info.data.rarelity == CharController.RARELITY.UC) {
					idxHigh = info.data.id;
				}
				else if((int)info.data.rarelity >= 3) {
					pickUp = info.data.id;
				}
				else {
					mTutorialHero = info.data.id;
				}
			}
			// Deck 0 is rebuilt from the buckets, and an empty bucket leaves id 0 in its slot;
			// slot 4 gets the rarity-0 hero, the one the user is led to replace.
			deckData.charaId[0] = idxHigh;
			deckData.charaId[1] = idxSecond;
			deckData.charaId[2] = idxHero;
			deckData.charaId[3] = idxFourth;
			deckData.charaId[mTutorialIdx] = idxLow;
			// The hero to insert is the rarity-3-or-higher pick if any, else the last hero left in
			// the final bucket, else the hero with id 19; 0 leads to DECK_ERR.
			if(pickUp > 0) {
				mTutorialHero = pickUp;
			}
			if(mTutorialHero == 0) {
				mTutorialHero = idxFourth;
			}
			// Index 2 is the slot just given the protagonist.
			deckData.leaderIndex = 2;
			DataManager.HeroFilter = 0;
			DataManager.HeroFilter2 = 0;
			// tutorial
			mTutorialMask.SetActive(true);
			mTutorialInfo.SetActive(false);
			mTutorialTouch.SetActive(false);
			mTutorialBlack.SetActive(true);
			mTutorialFrame.SetActive(false);
			// Same clone pattern as the equip start, with Btn_Party and ClickParty.
			card = ProjectUtil.findObj(mScnTop.transform, "Btn_Party").gameObject;
			mTutorialMenu = GameObject.Instantiate(card) as GameObject;
			mTutorialMenu.transform.SetParent(mTutorialMask.transform, false);
			mTutorialMenu.transform.position = card.transform.position;
			ProjectUtil.SetLayer(mTutorialMenu, mTutorialMask.layer);
			EventDelegate.Add(mTutorialMenu.GetComponent<UIButton>().onClick, ClickParty);
			mTutorial++;
			break;
		case TUTORIAL.DECK_PARTY_MENU:
			// Once in PARTY mode the clone is dropped, and the message depends on whether any hero
			// was chosen for insertion.
			if(mMode == MODE.PARTY) {
				mTutorialMenu.SetActive(false);
				ProjectUtil.destroyObj(mTutorialMenu);
				mTutorialMenu = null;
				if(mTutorialHero <= 0) {
					mTutorialMsg.text = "パーティに組み込める英霊がいません";
					mTutorialInfo.SetActive(true);
					mTutorialTouch.SetActive(true);
					mTutorialBlack.SetActive(true);
					mTutorialClick = false;
					mTutorial = TUTORIAL.DECK_ERR;
				}
				else {
					mTutorialMsg.text = "先ほど召喚した英霊をパーティに組み込みましょう";
					mTutorialInfo.SetActive(true);
					mTutorialBlack.SetActive(true);
					mTutorialTouch.SetActive(true);
					mTutorialClick = false;
					mTutorial++;
				}
			}
			break;
		case TUTORIAL.DECK_PARTY_SPACE:
			if(mTutorialClick == true) {
				mTutorialInfo.SetActive(false);
				mTutorialTouch.SetActive(false);
				mTutorial++;
			}
			break;
		case TUTORIAL.DECK_PARTY_SEL:
			// Waits for slot 4's card, then lifts it above the overlay with the same additive
			// depth rule.
			if(mMemberInfo[mTutorialIdx].obj != null) {
				UIPanel maskPanel = mTutorialMask.GetComponent<UIPanel>();
				UIPanel memberPanel = mMemberInfo[mTutorialIdx].obj.GetComponent<UIPanel>();
				ProjectUtil.SetLayer(memberPanel.gameObject, mTutorialMask.layer);
				memberPanel.depth += maskPanel.depth;
				memberPanel.sortingOrder += maskPanel.sortingOrder;
				mTutorialBlack.SetActive(true);
				mTutorial++;
			}
			break;
		case TUTORIAL.DECK_PARTY_HERO:
			// Waits for PARTYCHG and the chosen hero's card: slot 4 drops back to mCardD's layer
			// and depth, and the hero card is lifted instead.
			if(mMode == MODE.PARTYCHG && mHeroList[mTutorialHero].obj != null) {
				UIPanel highPanel = mCardD.GetComponent<UIPanel>();
				UIPanel memberPanel = mMemberInfo[mTutorialIdx].obj.GetComponent<UIPanel>();
				ProjectUtil.SetLayer(memberPanel.gameObject, mCardD.layer);
				memberPanel.depth = highPanel.depth;
				memberPanel.sortingOrder = highPanel.sortingOrder;
				highPanel = mTutorialMask.GetComponent<UIPanel>();
				memberPanel = mHeroList[mTutorialHero].obj.GetComponent<UIPanel>();
				ProjectUtil.SetLayer(memberPanel.gameObject, mTutorialMask.layer);
				memberPanel.depth += highPanel.depth;
				memberPanel.sortingOrder += highPanel.sortingOrder;
				HsScroll sr = mScrHero.GetComponent<HsScroll>();
				// The hero list is scrolled back to 0 and its scroll is turned off through
				// setEnable(false).
				sr.resetScroll(0);
				sr.setEnable(false);
				mTutorial++;
			}
			break;
		case TUTORIAL.DECK_PARTY_END1:
			// Back in PARTY mode, the hero card returns to mCardH's layer and depth before the
			// confirmation text shows.
			if(mMode == MODE.PARTY) {
				UIPanel infoPanel = mCardH.GetComponent<UIPanel>();
				UIPanel memberPanel = mHeroList[mTutorialHero].obj.GetComponent<UIPanel>();
				ProjectUtil.SetLayer(memberPanel.gameObject, mCardH.layer);
				memberPanel.depth = infoPanel.depth;
				memberPanel.sortingOrder = infoPanel.sortingOrder;

				mTutorialMsg.text = "新しい英霊がパーティに入りましたね！";
				mTutorialInfo.SetActive(true);
				mTutorialBlack.SetActive(true);
				mTutorialTouch.SetActive(true);
				mTutorialClick = false;
				mTutorial++;
			}
			break;
		// This state and the next only change the message on each tap, one text per click.
		case TUTORIAL.DECK_PARTY_END2:
			if(mTutorialClick == true) {
				mTutorialMsg.text = "さらに先ほど入れた英霊をリーダーに設定してみましょう";
				mTutorialClick = false;
				mTutorial++;
			}
			break;
		case TUTORIAL.DECK_LEADER_SEL1:
			if(mTutorialClick == true) {
				mTutorialMsg.text = "まずリーダー変更ボタンをタップしてください";
				mTutorialClick = false;
				mTutorial++;
			}
			break;
		case TUTORIAL.DECK_LEADER_SEL2:
			if(mTutorialClick == true) {
				mTutorialInfo.SetActive(false);
				mTutorialBlack.SetActive(true);
				mTutorialTouch.SetActive(false);
				// The leader button is hidden, moved under the overlay with worldPositionStays
				// true so it keeps its screen place, given the overlay's layer, and shown again.
				mBtnLeader.gameObject.SetActive(false);
				mBtnLeader.SetParent(mTutorialMask.transform, true);
				ProjectUtil.SetLayer(mBtnLeader.gameObject, mTutorialMask.layer);
				mBtnLeader.gameObject.SetActive(true);
				mTutorial++;
			}
			break;
		case TUTORIAL.DECK_LEADER_HERO1:
			// Waits until a leader change has begun (mChgLeader of 0 or more) and slot 4's leader
			// entry exists, then returns the button to mScnParty.
			if(mChgLeader >= 0 && mLeaderList[mTutorialIdx].obj != null) {
				mBtnLeader.gameObject.SetActive(false);
				mBtnLeader.SetParent(mScnParty.transform, true);
				ProjectUtil.SetLayer(mBtnLeader.gameObject, mScnParty.layer);
				mBtnLeader.gameObject.SetActive(true);
				mTutorialMsg.text = "英霊をタップすることで、その英霊がリーダーになります";
				mTutorialInfo.SetActive(true);
				mTutorialBlack.SetActive(true);
				mTutorialTouch.SetActive(true);
				mTutorialClick = false;
				mTutorial++;
			}
			break;
		case TUTORIAL.DECK_LEADER_HERO2:
			if(mTutorialClick == true) {
				mTutorialMsg.text = "先ほど入れた英霊を選択しましょう";
				mTutorialClick = false;
				mTutorial++;
			}
			break;
		case TUTORIAL.DECK_LEADER_HERO3:
			if(mTutorialClick == true) {
				mTutorialInfo.SetActive(false);
				mTutorialBlack.SetActive(true);
				mTutorialTouch.SetActive(false);
				Transform leaderTrans = mLeaderList[mTutorialIdx].pos;
				leaderTrans.gameObject.SetActive(false);
				// Slot 4's leader position is moved onto the overlay the same way, keeping its
				// world position.
				leaderTrans.SetParent(mTutorialMask.transform, true);
				ProjectUtil.SetLayer(leaderTrans.gameObject, mTutorialMask.layer);
				leaderTrans.gameObject.SetActive(true);
				mTutorial++;
			}
			break;
		case TUTORIAL.DECK_LEADER_HERO4:
			// Waits until slot 4 is picked as leader, then moves that position back under
			// mLeaderChange.
			if(mChgLeader == mTutorialIdx) {
				Transform leaderTrans = mLeaderList[mTutorialIdx].pos;
				leaderTrans.gameObject.SetActive(false);
				leaderTrans.SetParent(mLeaderChange.transform, true);
				ProjectUtil.SetLayer(leaderTrans.gameObject, mLeaderChange.layer);
				leaderTrans.gameObject.SetActive(true);
				mTutorialMsg.text = "決定ボタンをタップすることで、選択した英霊がリーダーになります";
				mTutorialInfo.SetActive(true);
				mTutorialTouch.SetActive(true);
				mTutorialClick = false;
				mTutorial++;
			}
			break;
		case TUTORIAL.DECK_LEADER_HERO5:
			if(mTutorialClick == true) {
				mTutorialInfo.SetActive(false);
				mBtnLeaderChange.gameObject.SetActive(false);
				// The decide button is lifted onto the overlay with the same hide, move and show
				// steps.
				mBtnLeaderChange.SetParent(mTutorialMask.transform, true);
				ProjectUtil.SetLayer(mBtnLeaderChange.gameObject, mTutorialMask.layer);
				mBtnLeaderChange.gameObject.SetActive(true);
				mTutorial++;
			}
			break;
		case TUTORIAL.DECK_LEADER_END1:
			// A negative mChgLeader means the leader change has closed; the decide button goes
			// back, and slot 4's panel is reset to mCardD's depth, which undoes the additive lift
			// from DECK_PARTY_SEL.
			if(mChgLeader < 0) {
				mBtnLeaderChange.gameObject.SetActive(false);
				mBtnLeaderChange.SetParent(mLeaderChange.transform, true);
				ProjectUtil.SetLayer(mBtnLeaderChange.gameObject, mLeaderChange.layer);
				mBtnLeaderChange.gameObject.SetActive(true);
				mTutorialMsg.text = "リーダーが変更され、戦闘時に発動する\nリーダースキルも変更されました";
				mTutorialInfo.SetActive(true);
				mTutorialBlack.SetActive(true);
				mTutorialTouch.SetActive(true);
				mTutorialFrame.SetActive(true);
				mTutorialClick = false;
				UIPanel highPanel = mCardD.GetComponent<UIPanel>();
				UIPanel memberPanel = mMemberInfo[mTutorialIdx].obj.GetComponent<UIPanel>();
				ProjectUtil.SetLayer(memberPanel.gameObject, mCardD.layer);
				memberPanel.depth = highPanel.depth;
				memberPanel.sortingOrder = highPanel.sortingOrder;
				// leaderskill_base is cloned onto the overlay for display only; no click handler
				// is added to it.
				card = ProjectUtil.findObj(mScnDeck.transform, "leaderskill_base").gameObject;
				mTutorialMenu = GameObject.Instantiate(card) as GameObject;
				mTutorialMenu.transform.SetParent(mTutorialMask.transform, false);
				mTutorialMenu.transform.position = card.transform.position;
				ProjectUtil.SetLayer(mTutorialMenu, mTutorialMask.layer);
				mTutorial++;
			}
			break;
		case TUTORIAL.DECK_LEADER_END2:
			if(mTutorialClick == true) {
				mTutorialMsg.text = "パーティに合わせてリーダーを変更することで\nより強いパーティを組むことができます";
				mTutorialClick = false;
				mTutorial++;
			}
			break;
		case TUTORIAL.DECK_LEADER_END3:
			if(mTutorialClick == true) {
				mTutorialMsg.text = "リーダースキルは意識的に見ていくと良いでしょう";
				mTutorialClick = false;
				mTutorial++;
			}
			break;
		case TUTORIAL.DECK_LEADER_END4:
			if(mTutorialClick == true) {
				mTutorialMsg.text = "これでパーティ編成の説明は終わりです";
				mTutorialClick = false;
				mTutorialFrame.SetActive(false);
				// The leader-skill clone is removed here, before the final tap ends the sequence.
				mTutorialMenu.SetActive(false);
				ProjectUtil.destroyObj(mTutorialMenu);
				mTutorialMenu = null;
				mTutorial++;
			}
			break;
		case TUTORIAL.DECK_END:
			// The last tap requests the story menu and marks the user's current tutorial as done.
			if(mTutorialClick == true) {
				mNext = CmnMenu.MENU.SCENARIO;
				DataManager.GetUserData().EndThisTutrial();
				mTutorial = TUTORIAL.MAX;
			}
			break;
		case TUTORIAL.DECK_ERR:
			if(mTutorialClick == true) {
				mTutorialInfo.SetActive(false);
				mTutorialTouch.SetActive(false);
				mTutorial--;
			}
			break;
		
		// 覚醒
		case TUTORIAL.AWAKE_START:
			mMode = MODE.TOP;
			mTutorialHero = DataManager.GetProtagonistId();
			mTutorialMask.SetActive(true);
			mTutorialInfo.SetActive(false);
			mTutorialTouch.SetActive(false);
			mTutorialBlack.SetActive(true);
			mTutorialFrame.SetActive(false);
			card = ProjectUtil.findObj(mScnTop.transform, "Btn_Powerup").gameObject;
			mTutorialMenu = GameObject.Instantiate(card) as GameObject;
			mTutorialMenu.transform.SetParent(mTutorialMask.transform, false);
			mTutorialMenu.transform.position = card.transform.position;
			ProjectUtil.SetLayer(mTutorialMenu, mTutorialMask.layer);
			EventDelegate.Add(mTutorialMenu.GetComponent<UIButton>().onClick, ClickGrowth);
			mTutorial++;
			break;
		case TUTORIAL.AWAKE_MENU:
			if(mMode == MODE.GROWTH) {
				mTutorialMsg.text = "封印コードを解放する英霊を選択しましょう";
				mTutorialInfo.SetActive(true);
				mTutorialTouch.SetActive(true);
				mTutorialBlack.SetActive(true);
				mTutorialClick = false;
				mTutorialMenu.SetActive(false);
				ProjectUtil.destroyObj(mTutorialMenu);
				mTutorialMenu = null;
				mTutorial++;
			}
			break;
		case TUTORIAL.AWAKE_HERO:
			if(mTutorialClick == true) {
				mTutorialInfo.SetActive(false);
				mTutorialBlack.SetActive(true);
				mTutorial++;
			}
			break;
		case TUTORIAL.AWAKE_SEL:
			// As in EQUIP_SEL, a missing or data-less protagonist entry turns into the AWAKE_ERR
			// message.
			if(mHeroList.ContainsKey(mTutorialHero) != true || mHeroList[mTutorialHero].data == null) {
				mTutorialHero = 0;
			}
			if(mTutorialHero <= 0) {
				mTutorialMsg.text = "封印コードを解放できる英霊がいません";
				mTutorialInfo.SetActive(true);
				mTutorialTouch.SetActive(true);
				mTutorialBlack.SetActive(true);
				mTutorialClick = false;
				mTutorial = TUTORIAL.AWAKE_ERR;
			}
			else if(mHeroList[mTutorialHero].obj != null) {
				UIPanel maskPanel = mTutorialMask.GetComponent<UIPanel>();
				UIPanel heroPanel = mHeroList[mTutorialHero].obj.GetComponent<UIPanel>();
				ProjectUtil.SetLayer(heroPanel.gameObject, mTutorialMask.layer);
				heroPanel.depth += maskPanel.depth;
				heroPanel.sortingOrder += maskPanel.sortingOrder;
				mTutorial++;
			}
			break;
		case TUTORIAL.AWAKE_INFO:
			// Same move onto mCardH as EQUIP_INFO, then the overlay is hidden while the hero info
			// is open.
			if(heroInfo == true) {
				UIPanel infoPanel = mCardH.GetComponent<UIPanel>();
				UIPanel heroPanel = mHeroList[mTutorialHero].obj.GetComponent<UIPanel>();
				ProjectUtil.SetLayer(heroPanel.gameObject, mCardH.layer);
				heroPanel.depth = infoPanel.depth;
				heroPanel.sortingOrder = infoPanel.sortingOrder;
				mTutorialMask.SetActive(false);
				mTutorial++;
			}
			break;
		case TUTORIAL.AWAKE_END:
			if(heroInfo == false) {
				mNext = CmnMenu.MENU.SCENARIO;
				DataManager.GetUserData().EndThisTutrial();
				mTutorial = TUTORIAL.MAX;
			}
			break;
		case TUTORIAL.AWAKE_ERR:
			if(mTutorialClick == true) {
				mTutorialInfo.SetActive(false);
				mTutorialTouch.SetActive(false);
				mTutorial--;
			}
			break;
		}
	}
	/// <summary>
	/// Only raises the flag and plays the click sound; the flag stays true until a state that waits
	/// on it sets it back to false.
	/// </summary>
	private void ClickTutorial(GameObject obj) {
		mTutorialClick = true;
		SoundManager.Play("srb_se_click", false, null, false);
	}

	public override System.Type NextScene() {
		// The target scene comes from mNext through CmnMenu, so the HOME or SCENARIO values set by
		// the tutorial decide where the scene goes next.
		return CmnMenu.GetInstance().getSceneType(mNext);
	}
	public override bool IsLive() {
		return (mStep == STEP.LIVE);
	}

	/// <summary>
	/// Resets the static top deck, leader and member values, which are kept in static fields rather
	/// than on a scene instance.
	/// </summary>
	public static void clearStaticWork() {
		mTopDeck = 0;
		mTopLeader = 0;
		mTopMember = null;
	}
	private enum ACCERMV {
		NONE,
		USECONFIRM,
		REMOVE,
		CONFIRM,
		BUYCONFIRM,
		BUY,
		RESULT
	}
}
