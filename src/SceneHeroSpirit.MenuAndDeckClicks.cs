/*
 * Handles taps in the hero and deck management scene: backing out of nested overlays and modes,
 * opening sub-screens from the normal and PvP top menus, switching deck tabs, rearranging party
 * slots and setting up the recommended-deck picker. Control runs through the shared mMode field
 * plus many overlay and confirm flags, and most handlers change only these fields. Top-menu
 * handlers require the matching top mode and an inactive common window, then call clearFlag to
 * reset all per-screen work before switching mode. Deck-editing handlers pass only when both
 * btnOK1 and btnOK2 allow it. Layout editing runs ClickPosition, then ClickPositionOk or
 * ClickPositionReset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class SceneHeroSpirit : AbstractScene
{
		// キャラ編成へボタン
	private void ClickReturn()
	{
		// チュートリアル中は戻るボタンを無効化
		if (mTutorial != TUTORIAL.NONE)
			return;

		// Stays true unless the tap only leaves or sits in a weapon-swap confirm state. When
		// false, the weapon-removal selection (mAcsRmv, mAcsRmvFilter, mAcsRmvLst) survives this
		// tap. The else-if chain below closes one layer per tap, innermost overlays first and mode
		// changes last, so its order decides what a back tap closes.
		bool bclearCounter = true;

		// 編成変更レイアウト表示中
		if (mPosition)
		{
			// ClickPositionReset returns early unless mPosition is true, so it must run before the
			// flag is cleared, or the edited layout would not be reverted.
			ClickPositionReset();
			// Stores the tactical tab count and hides every "mark_new" badge, so the badges stay
			// off once the layout view was opened and left.
			resetTacticalCount();
			mPosition = false;
		}
		// おすすめ編成表示中
		else if (mRecommend != 0)
		{
			mRecommend = 0;
		}
		// 変更レイアウト表示中
		else if (mChgLeader >= 0)
		{
			mChgLeader = -1;
		}
		// 武器付け替え選択画面
		else if (mAcsRmvConfirm == ACCERMV.CONFIRM)
		{
			mAcsRmvConfirm = ACCERMV.NONE;
			// Leaving the swap confirm keeps the removal selection so the same choices are shown
			// again.
			bclearCounter = false;
		}
		else if (mAcsRmvConfirm == ACCERMV.BUYCONFIRM || mAcsRmvConfirm == ACCERMV.BUY || mAcsRmvConfirm == ACCERMV.USECONFIRM)
		{
			// The back tap changes no confirm state here; only the shared resets after the chain
			// run, and the selection is kept.
			bclearCounter = false;
		}
		else if (mAcsRmvConfirm == ACCERMV.RESULT)
		{
			// After the result is shown, the hero list is flagged for re-sorting and the info
			// index goes back to 0.
			mAcsRmvConfirm = ACCERMV.NONE;
			mSortHero = true;
			mInfoNo = 0;
		}
		// 名前編集中
		else if (!string.IsNullOrEmpty(mNameChg))
		{
			mNameChg = null;
		}
		// 霊装情報画面
		else if (mBossInfo >= 0)
		{
			mBossInfo = -1;
		}

		// 戦略設定画面
		else if (mPvpStrat > 2)
		{
			// Strategy panels nest by depth: 3 or more returns to 1 and rebuilds via setPvpStrat,
			// 2 returns to 1 and refreshes the skill panel for hero mPvpStratHero, and 1 returns
			// to 0.
			mPvpStrat = 1;
			setPvpStrat();
		}
		else if (mPvpStrat > 1)
		{
			mPvpStrat = 1;
			UserDeckPvp deckPvp = mDeckPvp[DataManager.CurrentDeckPvp];
			Transform sholder = ProjectUtil.findObj(ProjectUtil.findObj(mScnPvpStrat.transform, "HeroSetting"), "SkillInfo");
			setPvpHeroSoul(sholder, deckPvp.charaId[mPvpStratHero]);
		}
		else if (mPvpStrat > 0)
		{
			mPvpStrat = 0;
		}
		// 奥義スロット情報表示
		else if (mPvpTakeSlotInfo)
		{
			mPvpTakeSlotInfo = false;
		}
		else if (mPvpChoice)
		{
			mPvpChoice = false;
		}

		// 戦力UP、奥義接収、剣練度UP、売却 確認
		else if (mPvpLvupConfirm == 1 || mPvpTakeConfirm == 1 || mPvpPwrupConfirm == 1 || mPvpSaleConfirm == 1 || mPvpSaleConfirm == 3)
		{
			// mPvpSaleConfirm values 1 and 3 are cancelled here. Any other nonzero value, such as
			// 2, falls through to the mode checks below.
			mPvpLvupConfirm = mPvpTakeConfirm = mPvpPwrupConfirm = mPvpSaleConfirm = 0;
		}

		// ホームへ戻る
		else if (mMode == MODE.TOP || mMode == MODE.TOP2)
		{
			// Records the home menu as the next destination in mNext; mMode is left as it is.
			mNext = CmnMenu.MENU.HOME;
		}
		// 「霊子解放」画面から「キャラ編成」へ戻る
		else if (mMode == MODE.PARTYCHG)
		{
			mMode = MODE.PARTY;
		}
		// 「霊子解放」画面から「霊装編成」へ戻る
		else if (mMode == MODE.RELICSCHG)
		{
			mMode = MODE.RELICS;
		}
		// 「巫女霊子解放」「巫女選択」画面から「巫女編成」へ戻る
		else if (mMode == MODE.MULTICHG || mMode == MODE.MIKOCHG || mMode == MODE.MIKO)
		{
			mMode = MODE.MULTI;
		}
		// ギルドメニューへ戻る
		else if (mMode == MODE.GUILD)
		{
			mNext = CmnMenu.MENU.GUILD;
			// Also zeroes the static SceneGuild.mChgHero before heading back to the guild menu.
			SceneGuild.mChgHero = 0;
		}
		// 「霊子解放」から「到達階編成」へ戻る
		else if (mMode == MODE.TOWERCHG)
		{
			mMode = MODE.TOWER;
		}
		// 「霊子解放」画面から「pvp自動編成組み合わせ選択」へ戻る
		else if (mMode == MODE.PVPCHG || mMode == MODE.PVPMIKOCHG)
		{
			mMode = MODE.PVPPARTY;
		}
		else if (mMode == MODE.PVPLVUPMAT)
		{
			mMode = MODE.PVPLVUP;
		}
		// 戦力UP 成長スロット情報表示
		else if (mPvpLvupSlot > 0)
		{
			mPvpLvupSlot = 0;
		}
		// 戦力UP 結果画面
		else if (mMode == MODE.PVPLVUPRSLT)
		{
			// On result screens a back tap never changes mode. While mPvpAuth is positive and the
			// result animation loops, it only advances mPvpAuth by one.
			if (mPvpAuth > 0 && mAnmResultPvpLvup.playLoop)
			{
				mPvpAuth++;
			}
		}
		// 戦力UP 元キャラ選択へ戻る
		else if (mMode == MODE.PVPLVUPBASE)
		{
			mMode = MODE.PVPLVUP;
		}
		// 奥義接収 結果画面
		else if (mMode == MODE.PVPTAKERSLT)
		{
			if (mPvpAuth > 0 && mAnmResultPvpTake.playLoop)
			{
				mPvpAuth++;
			}
		}
		// 奥義接収 元キャラ、合成素材を設定後、アイコンをタップされた時 or 元キャラ選択へ戻る
		else if (mMode == MODE.PVPTAKEMAT || mMode == MODE.PVPTAKEBASE)
		{
			mMode = MODE.PVPTAKE;
		}
		// 剣練度UP 結果画面
		else if (mMode == MODE.PVPPWRUPRSLT)
		{
			if (mPvpAuth > 0 && mAnmResultPvpPwrup.playLoop)
			{
				mPvpAuth++;
			}
		}
		// 剣練度UP キャラ選択へ戻る
		else if (mMode == MODE.PVPPWRUPMAT || mMode == MODE.PVPPWRUPBASE)
		{
			mMode = MODE.PVPPWRUP;
		}
		// 結成売却 売却するキャラをタップされた時
		else if (mMode == MODE.PVPSALESEL)
		{
			mMode = MODE.PVPSALE;
		}
		// pvp編成メニュー内メニューから、メニュー選択画面へ戻る
		else if (mMode == MODE.PVPLVUP || mMode == MODE.PVPTAKE || mMode == MODE.PVPPWRUP || mMode == MODE.PVPSALE)
		{
			mMode = MODE.TOP2;
		}

		// 受注場面へ戻る。
		else if (mFromBattle)
		{
			// Arriving from battle, the tap goes back to the quest menu with a parameter whose
			// state is FROM_DECK.
			var sceneParam = new SceneBattleSelectorParam();
			sceneParam.state = BsConstans.JUMP_STATE.FROM_DECK;
			mNextSceneParam = sceneParam;
			mNext = CmnMenu.MENU.QUEST;
		}

		// 「到達階編成」からの戻り先がギルドの場合はギルドメニューへ戻る
		else if (mMode == MODE.TOWER && mFromGuild > 0)
		{
			mNext = CmnMenu.MENU.GUILD;
		}

		else
		{
			// Fallback by enum value: modes numbered 17 or higher go back to the PvP top (TOP2),
			// lower ones to the normal top. For example, 17 gives TOP2 and 16 gives TOP.
			mMode = (int)mMode >= 17 ? MODE.TOP2 : MODE.TOP;
		}

		// These resets run after every branch, including the ones that only close an overlay.
		mChgDeckSingle = mChgDeckRelics = mChgDeckMulti = mChgDeckTower = mChgDeckPvp = 0;
		mSort = false;
		mFilterOpt = false;

		// After the RESULT branch the confirm is NONE and bclearCounter is true, so the selection
		// is cleared. After the CONFIRM branch bclearCounter is false, so it is kept.
		if (bclearCounter && mAcsRmvConfirm == ACCERMV.NONE)
		{
			mAcsRmv = false;
			mAcsRmvFilter = false;
			mAcsRmvLst = new Dictionary<int, List<int>>();
		}
	}

	// トップ画像：ゲストのキャラ切り替え
	private void ClickTopHero()
	{
		// Only the PvP top can switch back to the normal top view.
		if (mMode != MODE.TOP2)
			return;

		if (CmnWindow.GetInstance().isActive())
			return;

		mMode = MODE.TOP;
		SoundManager.Play("srb_se_click", false);
	}

	// トップ画像：PVPのキャラ切り替え
	private void ClickTopPvp()
	{
		if (mMode != MODE.TOP)
			return;

		// Switching is refused while the "mark_lock" object under the PvP menu's parent is
		// visible.
		if (ProjectUtil.findObj(mScnMenuPvp.transform.parent, "mark_lock").gameObject.activeSelf)
			return;

		if (CmnWindow.GetInstance().isActive())
			return;

		mMode = MODE.TOP2;
		SoundManager.Play("srb_se_click", false, null, false);
	}


	private void ClickTopChar(GameObject obj)
	{
		// With an empty mTopMember the loop never runs and id 0 is assigned.
		int nId = 0;
		for (int i = 0; i < mTopMember.Count; i++)
		{
			// Advances the shared DataManager.CurrentIdx cyclically and tries at most Count slots.
			// Entries of 0 or less are skipped; if every entry is, the last id examined is
			// assigned.
			if (++DataManager.CurrentIdx >= mTopMember.Count)
				DataManager.CurrentIdx = 0;

			int n = mTopLeader + DataManager.CurrentIdx;
			// Wraps by repeated subtraction, a modulo for non-negative sums. For example, with 5
			// members, leader 3 and index 4: 7 becomes 2.
			for (; n >= mTopMember.Count; n -= mTopMember.Count) ;

			nId = mTopMember[n];
			if (nId > 0) break;
		}
		mTexTopHero.id = nId;
	}

	// 戦士一覧
	private void ClickList()
	{
		if (mMode != MODE.TOP)
			return;

		if (CmnWindow.GetInstance().isActive())
			return;

		// clearFlag first wipes all work state; then the hero sort and stat flags are raised and
		// the info index is reset. ClickGrowth, ClickAccessory and ClickColchg follow the same
		// sequence.
		mMode = MODE.LIST;
		clearFlag();
		mSortHero = true;
		mStatHero = true;
		mInfoNo = 0;
		SoundManager.Play("srb_se_click", false);
	}

	// 編成
	private void ClickParty()
	{
		if (mMode != MODE.TOP)
			return;

		if (CmnWindow.GetInstance().isActive())
			return;

		mMode = MODE.PARTY;
		clearFlag();
		// Tab toggles carry a 1-based deck number after their sixth character; only the tab equal
		// to CurrentDeck + 1 is set on. A non-numeric suffix makes int.Parse throw.
		int deckNo = DataManager.CurrentDeck + 1;
		foreach (var btn in mTabBtnSingle)
		{
			btn.set(int.Parse(btn.name.Substring(6)) == deckNo);
		}

		for (int i = 0; i < mDeckSingleMax; i++)
		{
			int n = mDeckSingle[i].name.Length;
			// Tab labels show at most three characters: a five-character name shows its first
			// three, a two-character name shows whole.
			if (n > 3) n = 3;
			mTabBtnName[i].text = mDeckSingle[i].name.Substring(0, n);
		}

		SoundManager.Play("srb_se_click", false);
	}

	// 巫女編成
	private void ClickMulti()
	{
		if (mMode != MODE.TOP)
			return;

		if (CmnWindow.GetInstance().isActive())
			return;

		mMode = MODE.MULTI;
		clearFlag();
		SoundManager.Play("srb_se_click", false);
	}

	// 霊装編成
	private void ClickRelics()
	{
		if (mMode != MODE.TOP)
			return;

		if (CmnWindow.GetInstance().isActive())
			return;

		mMode = MODE.RELICS;
		clearFlag();

		int deckNo = DataManager.CurrentDeckRelics + 1;
		foreach (var btn in mTabBtnRelics)
		{
			btn.set(int.Parse(btn.name.Substring(6)) == deckNo);
		}

		SoundManager.Play("srb_se_click", false);
	}

	// 成長
	private void ClickGrowth()
	{
		if (mMode != MODE.TOP)
			return;

		if (CmnWindow.GetInstance().isActive())
			return;

		mMode = MODE.GROWTH;
		clearFlag();
		mSortHero = true;
		mStatHero = true;
		mInfoNo = 0;
		SoundManager.Play("srb_se_click", false);
	}

	// 武器付け替え
	private void ClickAccessory()
	{
		if (mMode != MODE.TOP)
			return;

		if (CmnWindow.GetInstance().isActive())
			return;

		mMode = MODE.ACCESSORY;
		clearFlag();
		mSortHero = true;
		mStatHero = true;
		mInfoNo = 0;
		SoundManager.Play("srb_se_click", false);
	}

	// 意識解放
	private void ClickColchg()
	{
		if (mMode != MODE.TOP)
			return;

		if (CmnWindow.GetInstance().isActive())
			return;

		mMode = MODE.COLCHG;
		clearFlag();
		mSortHero = true;
		mStatHero = true;
		mInfoNo = 0;
		SoundManager.Play("srb_se_click", false);
	}

	// 「結成」画面を開く
	private void ClickPvpParty()
	{
		if (mMode != MODE.TOP2)
			return;

		if (CmnWindow.GetInstance().isActive())
			return;

		mMode = MODE.PVPPARTY;
		clearFlag();
		SoundManager.Play("srb_se_click", false);
	}

	// 「戦力UP」画面を開く
	private void ClickPvpLvup()
	{
		if (mMode != MODE.TOP2)
			return;

		if (CmnWindow.GetInstance().isActive())
			return;

		mMode = MODE.PVPLVUP;
		clearFlag();
		SoundManager.Play("srb_se_click", false);
	}

	// 「奥義接収」画面を開く
	private void ClickPvpTake()
	{
		if (mMode != MODE.TOP2)
			return;

		if (CmnWindow.GetInstance().isActive())
			return;

		mMode = MODE.PVPTAKE;
		clearFlag();
		SoundManager.Play("srb_se_click", false);
	}

	// 「剣練度UP」画面を開く
	private void ClickPvpPwrup()
	{
		if (mMode != MODE.TOP2)
			return;

		if (CmnWindow.GetInstance().isActive())
			return;

		mMode = MODE.PVPPWRUP;
		clearFlag();
		SoundManager.Play("srb_se_click", false);
	}

	// 「結成売却」画面を開く
	private void ClickPvpSale()
	{
		if (mMode != MODE.TOP2)
			return;

		if (CmnWindow.GetInstance().isActive())
			return;

		mMode = MODE.PVPSALE;
		clearFlag();
		mSortPvp = true;
		SoundManager.Play("srb_se_click", false);
	}

	// 説明を開く
	private void ClickPvpInfo()
	{
		if (mMode != MODE.TOP2)
			return;

		if (CmnWindow.GetInstance().isActive())
			return;

		// Opens the shared info window for the PvP miko menu rather than changing mMode.
		CmnWindow.GetInstance().SetCmnWindowInfoOpen ( true , CmnWindowInfoOpen.NOW_SCENE.PVP_MIKO_MENU);
		SoundManager.Play("srb_se_click", false);
	}

	/// <summary>
	/// Returns every overlay, confirm, deck-change counter, PvP work list and strategy setting to
	/// its initial value. setPvpMat runs last, after the material lists are replaced with empty
	/// ones.
	/// </summary>
	private void clearFlag()
	{
		mSort = false;
		mFilterOpt = false;
		mAcsRmv = false;
		mAcsRmvFilter = false;
		mAcsRmvLst = new Dictionary<int, List<int>>();
		mAcsRmvConfirm = ACCERMV.NONE;
		mChgDeckSingle = mChgDeckRelics = mChgDeckMulti = mChgDeckTower = mChgDeckPvp = 0;
		mChgPvp = 0;
		mChgLeader = -1;
		mPosition = false;
		mRecommend = 0;

		// PVP編成関係のワークを初期値にもどす
		mPvpLvupConfirm = mPvpTakeConfirm = mPvpPwrupConfirm = mPvpSaleConfirm = 0;
		mPvpBaseNo = 0L;
		mPvpMatNo = new List<long>();
		mPvpLvupSlot = 0;
		mPvpTakeSlotL = mPvpTakeSlotR = 0;
		mPvpTakeSlotInfo = false;
		mPvpLvupOld = mPvpLvupNew = 0;
		mPvpLvupGageOld = mPvpLvupGageNew = 0;

		mPvpBaseTmp 	= 0L;
		mPvpMatTmp 		= new List<long>();

		// 戦略設定用
		mPvpStrat = 0;
		mPvpStratHero = 0;
		mPvpStratHeroCnd = SkillBase.START_COND.ALWAYS;
		mPvpStratHeroPrm = 0;
		mPvpStratMikoCnd = SkillBase.START_COND.ALWAYS;
		mPvpStratMikoPrm = 0;

		mPvpAuth = 0;
		mPvpChoice	 	= false;


		// PVP SE用リセット
		mPvpLvupSE		= false;

		setPvpMat();
	}

	// ボタン有効判定１（ボタン確認状態によって、ボタン押下を拒否する）
	private bool btnOK1()
	{
		// Refuses taps while any dialog, menu, info panel, pending confirm or PvP presentation is
		// active.
		return !isActiveInfo()
			&& !CmnWindow.GetInstance().isActive()
			&& !CmnMenu.GetInstance().isMenu()
			&& mAcsRmvConfirm == ACCERMV.NONE
			&& (mPvpLvupConfirm <= 0 && mPvpTakeConfirm <= 0 && mPvpPwrupConfirm <= 0 && mPvpSaleConfirm <= 0 && mPvpStrat <= 0 && !mPvpTakeSlotInfo && mPvpAuth <= 0)
			&& !mPvpChoice;
	}

	// ボタン有効判定２（戻るボタン以外によっても、ボタン押下判定を無効にしていた部分。）
	private bool btnOK2()
	{
		// Covers in-scene editing state: layout edit, leader change, an open recommendation, any
		// deck-change counter above zero, or any PvP confirm. Deck handlers require this and
		// btnOK1 together.
		return !mPosition
			&& mChgLeader < 0
			&& mRecommend == 0
			&& mChgDeckSingle <= 0 && mChgDeckRelics <= 0 && mChgDeckMulti <= 0 && mChgDeckTower <= 0 && mChgDeckPvp <= 0
			&& mAcsRmvConfirm == ACCERMV.NONE
			&& (mPvpLvupConfirm <= 0 && mPvpTakeConfirm <= 0 && mPvpPwrupConfirm <= 0 && mPvpSaleConfirm <= 0 && mPvpStrat <= 0 && !mPvpTakeSlotInfo && mPvpAuth <= 0)
			&& !mPvpChoice;
	}

	// 編成タブクリック
	private void ClickDeckTabSingle(NGUIToggle tgl)
	{
		if (!btnOK1() || !btnOK2())
			return;

		// Digits after the sixth character are 1-based, so a suffix of 3 gives deckNo 2. The same
		// tab row serves the party decks in PARTY mode and the tower decks in TOWER mode; other
		// modes ignore the tap.
		int deckNo = int.Parse(tgl.name.Substring(6)) - 1;
		if (mMode == MODE.PARTY)
		{
			// Re-tapping the current tab returns silently, without a sound or toggle refresh.
			if (DataManager.CurrentDeck == deckNo)
				return;

			DataManager.CurrentDeck = deckNo;
			foreach (var btn in mTabBtnSingle)
			{
				btn.set(btn == tgl);
			}
			SoundManager.Play("srb_se_click", false);
		}
		else if (mMode == MODE.TOWER)
		{
			if (DataManager.CurrentDeckTower == deckNo)
				return;

			DataManager.CurrentDeckTower = deckNo;
			foreach (var btn in mTabBtnSingle)
			{
				btn.set(btn == tgl);
			}
			SoundManager.Play("srb_se_click", false);
		}
	}

	// 霊装編成タブクリック
	private void ClickDeckTabRelics(NGUIToggle tgl)
	{
		if (mMode != MODE.RELICS || !btnOK1() || !btnOK2())
			return;

		// Same 1-based suffix rule as the party tabs, applied only in RELICS mode.
		int deckNo = int.Parse(tgl.name.Substring(6)) - 1;
		if (DataManager.CurrentDeckRelics == deckNo)
			return;

		DataManager.CurrentDeckRelics = deckNo;
		foreach (var btn in mTabBtnRelics)
		{
			btn.set(btn == tgl);
		}
		SoundManager.Play("srb_se_click", false);
	}

	// 巫女編成タブクリック
	private void ClickDeckTabMulti(NGUIToggle tgl)
	{
		if (mMode != MODE.MULTI || !btnOK1() || !btnOK2())
			return;

		int deckNo = int.Parse(tgl.name.Substring(6)) - 1;
		if (DataManager.CurrentDeckMulti == deckNo)
			return;

		DataManager.CurrentDeckMulti = deckNo;
		foreach (var btn in mTabBtnMulti)
		{
			btn.set(btn == tgl);
		}
		SoundManager.Play("srb_se_click", false);
	}

	// 協力霊子タブクリック
	private void ClickJob(NGUIToggle tgl)
	{
		if (mMode != MODE.MULTI || !btnOK1() || !btnOK2())
			return;

		// The job is the toggle's position in mTabBtnJob; a toggle not in the list leaves -1 and
		// the tap is ignored.
		int job = -1;
		for (int i = 0; i < mTabBtnJob.Count; i++)
		{
			if (mTabBtnJob[i] == tgl)
				job = i;
		}

		if (job < 0 || DataManager.CurrentDeckJob == job)
			return;

		DataManager.CurrentDeckJob = job;
		SoundManager.Play("srb_se_click", false);

		for (int i = 0; i < mTabBtnJob.Count; i++)
		{
			mTabBtnJob[i].set(i == DataManager.CurrentDeckJob);
		}

		// Refreshes six deck-name labels for the newly chosen job, trimmed to three characters, so
		// each job needs at least six decks and six labels.
		for (int i = 0; i < 6; i++)
		{
			string s = mDeckMulti[DataManager.CurrentDeckJob][i].name;
			int n = s.Length;
			if (n > 3) n = 3;
			mTabBtnNameMulti[i].text = s.Substring(0, n);
		}
	}

	// メインパーティ
	private void ClickMain()
	{
		if (mMode != MODE.PARTY || !btnOK1() || !btnOK2())
			return;

		// Nothing happens when the current party is already the main one; otherwise it becomes
		// main and an OK notice shows the 1-based party number.
		if (DataManager.MainDeck != DataManager.CurrentDeck)
		{
			DataManager.MainDeck = DataManager.CurrentDeck;
			CmnWindow.GetInstance().SetWindowContents(true, string.Empty,
														"パーティ" + (DataManager.MainDeck + 1) + "を\nメインパーティ設定しました\n\nメインパーティのリーダーが\nサブメンバーとして貸し出されます",
														CmnWindow.BUTTON_TYPE.BUTTON_TYPE_OK, true);
			SoundManager.Play("srb_se_decide", false);
		}
	}

	// 変更レイアウト
	private void ClickPosition()
	{
		if ((mMode != MODE.PARTY && mMode != MODE.RELICS && mMode != MODE.MULTI && mMode != MODE.TOWER && mMode != MODE.PVPPARTY)
			|| !btnOK1() || !btnOK2())
			return;

		mPosition = true;

		// The layout view starts from the deck's saved tactical form in RELICS and PARTY, and from
		// 0 in other modes.
		mChgTactical = mMode == MODE.RELICS ? mDeckRelics[DataManager.CurrentDeckRelics].tacticalForm :
						mMode == MODE.PARTY ? mDeckSingle[DataManager.CurrentDeck].tacticalForm : 0;

		if (mMode == MODE.PVPPARTY)
		{
			// In PvP the form comes from the deck's pvpInfo crypt data by rarity, and only when
			// both info.user and info.data exist; otherwise it stays 0.
			pvpInfo info = mPvpList[mDeckPvp[DataManager.CurrentDeckPvp].userPvpMediumDbid];
			PvpCryptData crypt = (info.user == null || info.data == null) ? null : info.user.GetPvpCryptData();
			if (crypt != null)
				mChgTactical = crypt.GetTacticalFormIndexByRarelity(info.data.rarelity);
		}

		mScrTactical = true;
		setTactical();

		// Badges show only in PARTY or RELICS after the first-party-position tutorial is done. Tab
		// i is badged while the stored count is at most i; with a stored 3 and five tabs, tabs 3
		// and 4 are badged.
		bool bNewTutorial = (mMode == MODE.PARTY || mMode == MODE.RELICS) && DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstPartyPosition);

		int newSeq = PlayerPrefs.GetInt(PREFS_KEY, PREFS_INIT);
		for (int i = 0; i < mTabTactical.Count; i++)
		{
			ProjectUtil.findObj(mTabTactical[i].transform, "mark_new").gameObject.SetActive(bNewTutorial && newSeq <= i);
		}

		SoundManager.Play("srb_se_click", false);
	}

	// 変更レイアウト確定
	private void ClickPositionOk()
	{
		if (!mPosition)
			return;

		mPosition = false;

		// mPositionMulti holds 1-based source slots: entries 0–1 for characters, 2–3 for mediums.
		// Old values are copied to tmp first so the reordering reads them unchanged.
		if (mMode == MODE.MULTI)
		{
			UserDeckMulti userDeck = mDeckMulti[DataManager.CurrentDeckJob][DataManager.CurrentDeckMulti];

			List<int> tmp = new List<int>();
			foreach (int id in userDeck.charaId)
			{
				tmp.Add(id);
			}

			int nLeader = -1;
			int nCurA = userDeck.leaderIndex;
			for (int i = 0; i < 2; i++)
			{
				int nIdx = mPositionMulti[i] - 1;
				userDeck.charaId[i] = tmp[nIdx];
				// The leader index follows its character. With mPositionMulti {2,1} and leader 0,
				// the characters swap and the leader becomes 1; if no new slot takes the old
				// leader slot, it becomes -1.
				if (nCurA == nIdx)
					nLeader = i;
			}
			userDeck.leaderIndex = nLeader;

			tmp.Clear();
			foreach (int id in userDeck.mediumId)
			{
				tmp.Add(id);
			}

			for (int i = 0; i < 2; i++)
			{
				int nIdx = mPositionMulti[2 + i] - 1;
				userDeck.mediumId[i] = tmp[nIdx];
			}
		}
		else if (mMode == MODE.PVPPARTY)
		{
			// PvP decks reorder five slots, and both the leader and the soul-arts index follow
			// their characters. The tactical form is not written here or for multi decks.
			UserDeckPvp userDeck = mDeckPvp[DataManager.CurrentDeckPvp];

			List<int> tmp = new List<int>();
			foreach (int id in userDeck.charaId)
			{
				tmp.Add(id);
			}

			int nLeader = -1;
			int nSoul = -1;
			int nCurL = userDeck.leaderIndex;
			int nCurS = userDeck.soulartsCharaIndex;
			for (int i = 0; i < 5; i++)
			{
				int nIdx = mPositionSingle[i] - 1;
				userDeck.charaId[i] = tmp[nIdx];
				if (nCurL == nIdx)
					nLeader = i;
				if (nCurS == nIdx)
					nSoul = i;
			}
			userDeck.leaderIndex = nLeader;
			userDeck.soulartsCharaIndex = nSoul;

		}
		else
		{
			// Tower, relics and single decks share this path, and they are the only ones that
			// store the chosen tactical form.
			UserDeck userDeck = mMode == MODE.TOWER ? mDeckTower[DataManager.CurrentDeckTower] :
								mMode == MODE.RELICS ? mDeckRelics[DataManager.CurrentDeckRelics] :
								mDeckSingle[DataManager.CurrentDeck];

			List<int> tmp = new List<int>();
			foreach (int id in userDeck.charaId)
			{
				tmp.Add(id);
			}

			int nLeader = -1;
			int nCurA = userDeck.leaderIndex;
			for (int i = 0; i < 5; i++)
			{
				int nIdx = mPositionSingle[i] - 1;
				userDeck.charaId[i] = tmp[nIdx];
				if (nCurA == nIdx)
					nLeader = i;
			}
			userDeck.leaderIndex = nLeader;
			userDeck.tacticalForm = mChgTactical;
		}

		resetPosition();
		resetTacticalCount();
		SoundManager.Play("srb_se_decide", false);
	}

	// 変更レイアウトリセット
	private void ClickPositionReset()
	{
		// Discards the edit by restoring slot order, then reloads the tactical form exactly as
		// ClickPosition does. The layout view stays open.
		if (!mPosition)
			return;

		resetPosition();

		mChgTactical = mMode == MODE.RELICS ? mDeckRelics[DataManager.CurrentDeckRelics].tacticalForm :
						mMode == MODE.PARTY ? mDeckSingle[DataManager.CurrentDeck].tacticalForm : 0;

		if (mMode == MODE.PVPPARTY)
		{
			pvpInfo info = mPvpList[mDeckPvp[DataManager.CurrentDeckPvp].userPvpMediumDbid];
			PvpCryptData crypt = (info.user == null || info.data == null) ? null : info.user.GetPvpCryptData();
			if (crypt != null)
				mChgTactical = crypt.GetTacticalFormIndexByRarelity(info.data.rarelity);
		}

		mScrTactical = true;
		setTactical();

		SoundManager.Play("srb_se_cancel", false);
	}

	/// <summary>
	/// Storing the tab count makes "newSeq &lt;= i" false for every existing tab, so no badge shows
	/// next time. Other modes only hide the badges.
	/// </summary>
	private void resetTacticalCount()
	{
		if (mMode == MODE.PARTY || mMode == MODE.RELICS)
		{
			PlayerPrefs.SetInt(PREFS_KEY, mTabTactical.Count);
		}

		for (int i = 0; i < mTabTactical.Count; i++)
		{
			ProjectUtil.findObj(mTabTactical[i].transform, "mark_new").gameObject.SetActive(false);
		}
	}

	// おすすめ編成
	private void ClickRecommend()
	{
		if (!btnOK1() || !btnOK2())
			return;

		// In MULTI the button opens miko selection instead. PARTY, RELICS and PVPPARTY open the
		// picker (mRecommend = -1) and select both default toggles through null arguments.
		if (mMode == MODE.MULTI)
		{
			mMode = MODE.MIKO;
			mSortMiko = true;
			mStatMiko = true;
			mInfoNo = 0;
			SoundManager.Play("srb_se_click", false);
		}
		else if (mMode == MODE.PARTY)
		{
			mRecommend = -1;
			ClickAutoAtr(null);
			ClickAutoStat(null);
			SoundManager.Play("srb_se_click", false);
		}
		else if (mMode == MODE.RELICS)
		{
			mRecommend = -1;
			ClickAutoAtr(null);
			ClickAutoStat(null);
			SoundManager.Play("srb_se_click", false);
		}
		else if (mMode == MODE.PVPPARTY)
		{
			mRecommend = -1;
			ClickAutoAtr(null);
			ClickAutoStat(null);
			SoundManager.Play("srb_se_click", false);
		}
	}

	// おすすめ編成 属性選択
	private void ClickAutoAtr(NGUIToggle tgl)
	{
		// Acts only while the picker is open. A null toggle selects "Btn_all" and turns it on
		// first, so the final check plays no sound. All other toggles in the container are
		// cleared.
		if (mRecommend < 0)
		{
			Transform ctn = ProjectUtil.findObj(mScnAutoSel.transform, "Select_color");

			if (tgl == null)
			{
				tgl = ProjectUtil.GetComponentFromObj<NGUIToggle>(ctn, "Btn_all");
				tgl.set(true);
			}

			foreach (Transform t in ctn)
			{
				NGUIToggle wid = t.GetComponent<NGUIToggle>();
				if (wid != null && wid != tgl)
				{
					wid.set(false);
				}
			}

			if (!tgl.get())
			{
				tgl.set(true);
				SoundManager.Play("srb_se_click", false);
			}
		}
	}

	// おすすめ編成 強化ステータス選択
	private void ClickAutoStat(NGUIToggle tgl)
	{
		// Same selection rule as the attribute row, with "Btn_allhero" as the default.
		if (mRecommend < 0)
		{
			Transform ctn = ProjectUtil.findObj(mScnAutoSel.transform, "Select_status");

			if (tgl == null)
			{
				tgl = ProjectUtil.GetComponentFromObj<NGUIToggle>(ctn, "Btn_allhero");
				tgl.set(true);
			}

			foreach (Transform t in ctn)
			{
				NGUIToggle wid = t.GetComponent<NGUIToggle>();
				if (wid != null && wid != tgl)
				{
					wid.set(false);
				}
			}

			if (!tgl.get())
			{
				tgl.set(true);
				SoundManager.Play("srb_se_click", false);
			}
		}
	}

	// おすすめ編成 デッキ編成ボタン
	private void ClickAutoOk()
	{
		if (mRecommend < 0)
		{
			// The first checked attribute toggle decides the attribute, its label text and
			// gradient colour; when none matches, all attributes stay targeted. IndexOf > 0
			// requires the marker after the name's first character.
			int nColor = (int)ATR.ALL;
			Transform ctn = ProjectUtil.findObj(mScnAutoSel.transform, "Select_color");
			UILabel txt = ProjectUtil.GetComponentFromObj<UILabel>(mScnAutoDeck, "txt_current");
			txt.text = "全属性対象";
			txt.gradientTop = ProjectUtil.GetColorFromInt(200, 200, 200, 255);
			foreach (Transform t in ctn)
			{
				NGUIToggle tgl = t.GetComponent<NGUIToggle>();
				if (tgl != null && tgl.get())
				{
					if (tgl.name.IndexOf("_sol") > 0)
					{
						nColor = (int)ATR.SOL;
						txt.text = "ソル属性優先";
						txt.gradientTop = ProjectUtil.GetColorFromInt(255, 181, 161, 255);
					}
					else if (tgl.name.IndexOf("_tera") > 0)
					{
						nColor = (int)ATR.TERA;
						txt.text = "テラ属性優先";
						txt.gradientTop = ProjectUtil.GetColorFromInt(161, 255, 161, 255);
					}
					else if (tgl.name.IndexOf("_luna") > 0)
					{
						nColor = (int)ATR.LUNA;
						txt.text = "ルナ属性優先";
						txt.gradientTop = ProjectUtil.GetColorFromInt(161, 208, 255, 255);
					}
					break;
				}
			}

			// The first checked status toggle decides the status; its "txt_btn" label text, when
			// present, replaces the default label.
			int nStatus = (int)STA.SOLAR;
			ctn = ProjectUtil.findObj(mScnAutoSel.transform, "Select_status");
			txt = ProjectUtil.GetComponentFromObj<UILabel>(mScnAutoDeck, "txt_current02");
			txt.text = "英霊力優先";
			foreach (Transform t in ctn)
			{
				NGUIToggle tgl = t.GetComponent<NGUIToggle>();
				if (tgl != null && tgl.get())
				{
					if (tgl.name.IndexOf("_hp") > 0)
					{
						nStatus = (int)STA.HP;
					}
					else if (tgl.name.IndexOf("_atk") > 0)
					{
						nStatus = (int)STA.ATK;
					}
					else if (tgl.name.IndexOf("_matk") > 0)
					{
						nStatus = (int)STA.MATK;
					}
					else if (tgl.name.IndexOf("_guard") > 0)
					{
						nStatus = (int)STA.DEF;
					}
					else if (tgl.name.IndexOf("_mguard") > 0)
					{
						nStatus = (int)STA.MDEF;
					}
					UILabel wid = ProjectUtil.GetComponentFromObj<UILabel>(tgl.transform, "txt_btn");
					if (wid != null)
					{
						txt.text = wid.text;
					}
					break;
				}
			}

			// Packs both choices into one value: with mDeckSingleMax 10, attribute 2 and status 3
			// this gives 32. While it is nonzero, btnOK2 refuses taps and ClickReturn first clears
			// it.
			mRecommend = nColor + nStatus * mDeckSingleMax;
			SoundManager.Play("srb_se_decide", false);
		}
	}
}
