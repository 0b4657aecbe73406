/*
 * Prepares the deck-editing scene's tabs and title bar and builds the scene's working deck lists.
 * initDeck reads each deck family from DataManager into new objects and pads each family to its
 * fixed count with default decks. initTab then reads those lists, so initDeck must run first. It
 * selects the tab matching DataManager's current deck indices and labels tabs with shortened deck
 * names. setTitle picks the menu title and prompt from mMode.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class SceneHeroSpirit : AbstractScene
{
	void initTab()
	{
		int no = (mMode == MODE.TOWER ? DataManager.CurrentDeckTower : DataManager.CurrentDeck) + 1;
		foreach (NGUIToggle btn in mTabBtnSingle) {
			// Each button's name must end in its 1-based deck number after "btnTab", or int.Parse
			// throws; e.g. "btnTab3" is selected when the current deck index is 2.
			btn.set(int.Parse(btn.name.Substring ("btnTab".Length)) == no);
		}
		for (int i = 0; i < mDeckSingleMax; i++) {
			string name = (mMode == MODE.TOWER ? mDeckTower[i].name : mDeckSingle[i].name);
			int len = name.Length;
			// Tab labels show at most three characters: a name "Alpha" becomes "Alp", while "12"
			// stays as it is.
			if (len > 3) {
				len = 3;
			}
			mTabBtnName[i].text = name.Substring(0, len);
		}
		no = DataManager.CurrentDeckRelics + 1;
		foreach (NGUIToggle btn in mTabBtnRelics) {
			btn.set(int.Parse(btn.name.Substring ("btnTab".Length)) == no);
		}
		no = DataManager.CurrentDeckMulti + 1;
		foreach (NGUIToggle btn in mTabBtnMulti) {
			btn.set(int.Parse(btn.name.Substring ("btnTab".Length)) == no);
		}
		// Job tabs are matched by list position rather than by name, so their order must follow
		// the job indices.
		for(int i = 0; i < mTabBtnJob.Count; ++i)
		{
			mTabBtnJob[i].set (i == DataManager.CurrentDeckJob);
		}
		for (int i = 0; i < 6; i++) {
			// Only the six decks of the current job are labelled; mDeckMulti must already hold
			// that job's row.
			string name = mDeckMulti[DataManager.CurrentDeckJob] [i].name;
			int len = name.Length;
			if (len > 3) {
				len = 3;
			}
			mTabBtnNameMulti[i].text = name.Substring(0, len);
		}
	}

	void setTitle()
	{
		string title = "英霊";
		string info = "メニューを選択してください";
		bool enable = mScnResultPvp.activeSelf;
		// While mScnResultPvp is shown, the title and prompt are cleared and the menu is hidden;
		// otherwise hideMenu(false) shows it again.
		if (enable) {
			title = null;
			info = null;
		}
		else if (mMode == MODE.GROWTH) {
			title = "英霊成長";
			info = "成長させたい英霊を選択してください";
		} else if (mMode == MODE.ACCESSORY) {
			title = "アクセサリ装備";
			info = "装備させたい英霊を選択してください";
		} else if (mMode == MODE.PARTY || mMode == MODE.PARTYCHG) {
			title = "パーティ編成";
			info = "入れ替えたい英霊を選択してください";
		} else if (mMode == MODE.RELICS || mMode == MODE.RELICSCHG) {
			title = "レリクスパーティ編成";
			info = "入れ替えたい英霊を選択してください";
		} else if (mMode == MODE.MULTI || mMode == MODE.MULTICHG || mMode == MODE.MIKOCHG) {
			title = "マルチパーティ編成";
			info = "入れ替えたいキャラクターを選択してください";
		} else if (mMode == MODE.MIKO) {
			title = "サポートキャラ一覧";
			info = "所持しているサポートキャラの詳細が確認できます";
		} else if (mMode == MODE.LIST) {
			title = "英霊一覧";
			info = "所持している英霊の詳細が確認できます";
		} else if (mMode == MODE.GUILD) {
			title = "ギルド編成";
			info = "入れ替えたい英霊を選択してください";
		} else if (mMode == MODE.COLCHG) {
			title = "カラー変更";
			info = "変更したい英霊を選択してください";
		} else if (mMode == MODE.TOWER || mMode == MODE.TOWERCHG) {
			title = "タワーパーティ編成";
			info = "入れ替えたい英霊を選択してください";
		} else if (mMode == MODE.PVPPARTY || mMode == MODE.PVPCHG || mMode == MODE.PVPMIKOCHG) {
			title = "魂の闘宴パーティ編成";
			info = "入れ替えたい英霊を選択してください";
		} else if (mMode == MODE.PVPLVUP || mMode == MODE.PVPLVUPBASE || mMode == MODE.PVPLVUPMAT || mMode == MODE.PVPLVUPRSLT) {
			title = "巫術強化";
			info = "巫女カードを消費して巫術を強化できます";
		} else if (mMode == MODE.PVPTAKE || mMode == MODE.PVPTAKEBASE || mMode == MODE.PVPTAKEMAT || mMode == MODE.PVPTAKERSLT) {
			title = "巫術継承";
			info = "他の巫女カードから巫術を継承できます";
		} else if (mMode == MODE.PVPPWRUP || mMode == MODE.PVPPWRUPBASE || mMode == MODE.PVPPWRUPMAT || mMode == MODE.PVPPWRUPRSLT) {
			title = "奥義強化";
			info = "巫女カードを消費して奥義を強化できます";
		} else if (mMode == MODE.PVPSALE || mMode == MODE.PVPSALESEL) {
			title = "巫女カード一覧";
			info = "所持している巫女カードの確認と売却ができます";
		}
		CmnMenu.GetInstance().setTitle(title);
		CmnMenu.GetInstance().setInfo(info);

		CmnMenu.GetInstance().hideMenu (enable);
	}
	
	void initDeck()
	{
		IList<UserDeck>	decks = DataManager.GetUserDeck ();
		mDeckSingle = new List<UserDeck> ();
		foreach (UserDeck deck in decks) {
			mDeckSingle.Add (new UserDeck (deck));
		}
		// The stored decks are padded up to mDeckSingleMax, and each id comes from the running
		// count. With 3 stored and a maximum of 5, decks 4 and 5 are added and named "4" and "5".
		while (mDeckSingle.Count < mDeckSingleMax) {
			UserDeck deck = new UserDeck ();
			deck.deckId = mDeckSingle.Count + 1;
			deck.name = deck.deckId.ToString ();
			// Every slot is cleared before slot 0 gets the first character, so a padded deck holds
			// one member, and that member is the leader.
			for (int j = 0; j < 5; ++j) {
				deck.charaId [j] = 0;
			}
			deck.charaId [0] = DataManager.GetFirstCharaId ();
			deck.leaderIndex = 0;
			mDeckSingle.Add (deck);
		}

		decks = DataManager.GetUserDeckProve ();
		mDeckRelics = new List<UserDeck> ();
		foreach (UserDeck deck in decks) {
			mDeckRelics.Add (new UserDeck (deck));
		}
		// Relics decks use ids from 201 and always total at least 7. With 2 stored, the next id is
		// 203 and its name is "3".
		while (mDeckRelics.Count < 7) {
			UserDeck deck = new UserDeck ();
			deck.deckId = mDeckRelics.Count + 201;
			deck.name = (deck.deckId - 200).ToString ();
			for (int j = 0; j < 5; ++j) {
				deck.charaId [j] = 0;
			}
			deck.charaId [0] = DataManager.GetFirstCharaId ();
			deck.leaderIndex = 0;
			mDeckRelics.Add (deck);
		}

		IList<UserDeckMulti> decksM = DataManager.GetUserDeckMulti ();
		mDeckMulti = new List<List<UserDeckMulti>>();
		// All 3 jobs × 6 decks start as defaults. Stored decks then replace them by job and id.
		for(int i = 0; i < 3; ++i)
		{
			List<UserDeckMulti> d = new List<UserDeckMulti>();
			for (int j = 0; j < 6; ++j) {
				UserDeckMulti deck = new UserDeckMulti ();
				deck.deckJob = i;
				deck.deckId = j + 1;
				deck.name = deck.deckId.ToString ();
				deck.charaId [0] = DataManager.GetFirstCharaId ();
				deck.charaId [1] = 0;
				deck.mediumId[0] = deck.mediumId[1] = 0;
				deck.leaderIndex = 0;
				
				d.Add(deck);
			}
			mDeckMulti.Add(d);
		}
		foreach (UserDeckMulti deck in decksM) {
			// A stored deckJob must be 0–2 and its deckId 1–6, or this indexing throws.
			mDeckMulti[deck.deckJob][deck.deckId - 1] = new UserDeckMulti (deck);
		}

		decks = DataManager.GetUserDeckTower ();
		mDeckTower = new List<UserDeck> ();
		foreach (UserDeck deck in decks) {
			mDeckTower.Add (new UserDeck (deck));
		}
		while (mDeckTower.Count < mDeckSingleMax) {
			UserDeck deck = new UserDeck ();
			// Tower decks use ids from 101, and their names drop the 100 offset.
			deck.deckId = mDeckTower.Count + 101;
			deck.name = (deck.deckId - 100).ToString ();
			for (int j = 0; j < 5; ++j) {
				deck.charaId [j] = 0;
			}
			deck.charaId [0] = DataManager.GetFirstCharaId ();
			deck.leaderIndex = 0;
			mDeckTower.Add (deck);
		}

		IList<UserDeckPvp> deckPvps = DataManager.GetUserDeckPvp ();
		mDeckPvp = new List<UserDeckPvp> ();
		foreach (UserDeckPvp deck in deckPvps) {
			mDeckPvp.Add (new UserDeckPvp (deck));
		}
		// At least one PvP deck always exists, with the soularts character index pointing at slot
		// 0.
		while (mDeckPvp.Count < 1) {
			UserDeckPvp deck = new UserDeckPvp ();
			deck.deckId = mDeckPvp.Count + 1;
			deck.name = deck.deckId.ToString ();
			for (int j = 0; j < 5; ++j) {
				deck.charaId [j] = 0;
			}
			deck.charaId [0] = DataManager.GetFirstCharaId();
			deck.leaderIndex = 0;
			deck.soulartsCharaIndex = 0;
			mDeckPvp.Add (deck);
		}

		// These flags and mDeckNo are reset each time the deck lists are rebuilt.
		mStatHero = true;
		mStatMiko = true;
		mDeckNo = -1;
	}
}
