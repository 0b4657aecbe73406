/*
 * Drives the hero-spirit scene's formation editor, its recommended-party preview and its filtered
 * hero card list. In edit mode updatePosition moves cards only part of the way per call, so it
 * relies on repeated calls; it reads drag state, swaps card numbers in mPositionSingle and
 * mPositionMulti, and eases cards toward their slots, while resetPosition restores those arrays to
 * identity order. updateRecommend builds the preview from heroes sorted by sortRecommend and keeps
 * each shown id in the preview card's name, which its later calls read back. sortHero rebuilds
 * HeroList, filters it by mode and filter bits, gives each listed heroInfo a pos and prunes
 * mAcsRmvLst to the listed heroes. The comparators at the end serve its List.Sort calls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class SceneHeroSpirit : AbstractScene {
	
	/// <summary>
	/// Handles three independent slot groups in turn: five single-party slots, two multi-party hero
	/// slots and two miko slots. For each group it finds the dragged card, works out which slot its
	/// x falls into, and swaps that card's number into that slot of the order array. It then moves
	/// every other card toward the x of the slot it now holds, while the dragged card follows the
	/// pointer.
	/// </summary>
	private void updatePosition() {
		// 並び順
		int idx = 0;
		int mov = -1;
		// Five slots span mMinPositionSgl to mMaxPositionSgl, giving four gaps; e.g. min -200 and
		// max 200 give size 100 and slot centres at -200, -100, 0, 100, 200.
		float size = (mMaxPositionSgl - mMinPositionSgl) / 4f;
		// The first cut point is halfway between slot 0 and slot 1, and each further one is one
		// size to the right; with the example above the cut points are -150, -50, 50 and 150.
		float border = mMinPositionSgl + size / 2f;
		// 並び順1:挿入
		{
			foreach(Transform obj in mDrgPositionSingle.transform) {
				bool drg = false;
				// Child names carry the card number from character 13 on; this is the number
				// mPositionSingle stores per slot.
				int no = int.Parse(obj.name.Substring(13));
				NGUIDepth dep = obj.GetComponent<NGUIDepth>();
				// Cards can only be grabbed while mPosition is set.
				obj.GetComponent<BoxCollider>().enabled = mPosition;
				if(mPosition && obj.GetComponent<HsDragDropItem>().isDrag()){
					// idx counts how many cut points the dragged card has passed, giving its
					// target slot 0 to 4; with the cut points above, x = 60 passes three and lands
					// in slot 3.
					idx = 0;
					float line = border;
					if(obj.localPosition.x > line) idx++;
					line += size;
					if(obj.localPosition.x > line) idx++;
					line += size;
					if(obj.localPosition.x > line) idx++;
					line += size;
					if(obj.localPosition.x > line) idx++;
					// mov becomes the slot that currently holds the dragged card's number; it
					// stays -1 when nothing is dragged.
					for(int i = 0; i <= 5; i++) {
						if(no == mPositionSingle[i])
						{
							// ドラッグ中のものが、どの位置にあるか
							mov = i;
							break;
						}
					}
					drg = true;
				}
				// The dragged card draws above the others at depth 600, and the rest get
				// number*100, so their relative order follows card number. Only the dragged card
				// shows its touch child.
				if(drg){
					no = 600;
				}
				else{
					no *= 100;
				}
				dep.setDepth(no);
				ProjectUtil.findObj(obj,"touch").gameObject.SetActive(drg);
			}
			// Swapping rather than shifting keeps every number in exactly one slot. After the swap
			// the dragged number sits at idx, which the positioning loop below relies on.
			if(mov >= 0 && mov != idx) {
				int val = mPositionSingle[mov];
				mPositionSingle[mov] = mPositionSingle[idx];
				mPositionSingle[idx] = val;
				
				// Only the single-party group refreshes the tactical display after a reorder.
				dispTactical();
			}
		}
		// 挿入した位置を参考に座標を与える
		float rate = size * 0.2f;
		// Cards are placed by the slot that holds their number, not by child order; when a card is
		// dragged, slot idx is skipped so that card stays under the pointer.
		foreach(Transform obj in mDrgPositionSingle.transform) {
			int no = int.Parse(obj.name.Substring(13));
			for(int i = 0; i < 5; i++) {
				if(no == mPositionSingle[i]) {
					if(mov < 0 || i != idx) {
						float xpos = i * size + mMinPositionSgl;
						Vector3 pos = obj.localPosition;
						if(mPosition)
						{
							// In edit mode a card eases toward its slot: a gap larger than size
							// moves 20% of it per call, a gap between rate and size moves exactly
							// rate, and anything within rate snaps. With size 100: a gap of 250
							// moves 50, a gap of 60 moves 20, and a gap of 10 moves 10.
							xpos -= pos.x;
							if(xpos > size) xpos *= 0.2f;
							else if(xpos > rate) xpos = rate;
							else if(xpos < -size) xpos *= 0.2f;
							else if(xpos < -rate) xpos = -rate;
							pos.x += xpos;
						}
						else {
							// Outside edit mode cards jump straight to their slot x.
							pos.x = xpos;
						}
						obj.localPosition = pos;
						break;
					}
				}
			}
		}
		
		// 並び順1:挿入
		idx = 0;
		mov = -1;
		{
			// With only two slots the whole range is one gap, and the single cut point is its
			// midpoint, so idx is 0 or 1.
			size = (mMaxPositionMlt - mMinPositionMlt);
			border = mMinPositionMlt + size / 2f;
			for(int i = 0; i < 2; i++) {
				bool drg = false;
				int no = i + 1;
				// Multi cards are found by fixed names ending in 1 and 2, matching the 1-based
				// values held in mPositionMulti[0] and mPositionMulti[1].
				Transform obj = ProjectUtil.findObj(mDrgPositionMulti.transform, "Card_position0" + no.ToString());
				NGUIDepth dep = obj.GetComponent<NGUIDepth>();
				obj.GetComponent<BoxCollider>().enabled = mPosition;
				if(mPosition && obj.GetComponent<HsDragDropItem>().isDrag()){
					idx = 0;
					if(obj.localPosition.x > border) idx++;
					for(int j = 0; j < 2; j++) {
						if(no == mPositionMulti[j])
						{
							// ドラッグ中のものが、どの位置にあるか
							mov = j;
							break;
						}
					}
					drg = true;
				}
				if(drg){
					no = 600;
				}
				else{
					no *= 100;
				}
				dep.setDepth(no);
				ProjectUtil.findObj(obj,"touch").gameObject.SetActive(drg);
			}
			// Unlike the single group, no tactical refresh follows this swap.
			if(mov >= 0 && mov != idx) {
				int val = mPositionMulti[mov];
				mPositionMulti[mov] = mPositionMulti[idx];
				mPositionMulti[idx] = val;
			}
		}
		// 挿入した位置を参考に座標を与える
		rate = size * 0.2f;
		for(int i = 0; i < 2; i++) {
			int no = i + 1;
			Transform obj = ProjectUtil.findObj(mDrgPositionMulti.transform, "Card_position0" + no.ToString());
			for(int j = 0; j < 2; j++) {
				if(no == mPositionMulti[j]) {
					if(mov < 0 || j != idx) {
						float xpos = j * size + mMinPositionMlt;
						Vector3 pos = obj.localPosition;
						if(mPosition)
						{
							xpos -= pos.x;
							if(xpos > size) xpos *= 0.2f;
							else if(xpos > rate) xpos = rate;
							else if(xpos < -size) xpos *= 0.2f;
							else if(xpos < -rate) xpos = -rate;
							pos.x += xpos;
						}
						else {
							pos.x = xpos;
						}
						obj.localPosition = pos;
						break;
					}
				}
			}
		}
		
		// 並び順1:挿入
		idx = 0;
		mov = -1;
		{
			// Miko slots reuse the same two-slot logic but keep their order in mPositionMulti[2]
			// and mPositionMulti[3], so every read and write is offset by 2.
			size = (mMaxPositionMik - mMinPositionMik);
			border = mMinPositionMik + size / 2f;
			for(int i = 0; i < 2; i++) {
				bool drg = false;
				int no = i + 1;
				Transform obj = ProjectUtil.findObj(mDrgPositionMulti.transform, "Card_position_miko0" + no.ToString());
				NGUIDepth dep = obj.GetComponent<NGUIDepth>();
				obj.GetComponent<BoxCollider>().enabled = mPosition;
				if(mPosition && obj.GetComponent<HsDragDropItem>().isDrag()){
					idx = 0;
					if(obj.localPosition.x > border) idx++;
					for(int j = 0; j < 2; j++) {
						if(no == mPositionMulti[2 + j])
						{
							// ドラッグ中のものが、どの位置にあるか
							mov = j;
							break;
						}
					}
					drg = true;
				}
				if(drg){
					no = 600;
				}
				else{
					no *= 100;
				}
				dep.setDepth(no);
				ProjectUtil.findObj(obj,"touch").gameObject.SetActive(drg);
			}
			if(mov >= 0 && mov != idx) {
				int val = mPositionMulti[2 + mov];
				mPositionMulti[2 + mov] = mPositionMulti[2 + idx];
				mPositionMulti[2 + idx] = val;
			}
		}
		// 挿入した位置を参考に座標を与える
		rate = size * 0.2f;
		for(int i = 0; i < 2; i++) {
			int no = i + 1;
			Transform obj = ProjectUtil.findObj(mDrgPositionMulti.transform, "Card_position_miko0" + no.ToString());
			for(int j = 0; j < 2; j++) {
				if(no == mPositionMulti[2 + j]) {
					if(mov < 0 || j != idx) {
						float xpos = j * size + mMinPositionMik;
						Vector3 pos = obj.localPosition;
						if(mPosition)
						{
							xpos -= pos.x;
							if(xpos > size) xpos *= 0.2f;
							else if(xpos > rate) xpos = rate;
							else if(xpos < -size) xpos *= 0.2f;
							else if(xpos < -rate) xpos = -rate;
							pos.x += xpos;
						}
						else {
							pos.x = xpos;
						}
						obj.localPosition = pos;
						break;
					}
				}
			}
		}
		
		// 置くモード陣形のスクロール制御
		if(mScnPositionPreset.activeInHierarchy){
			// The tactical preset tab strip scrolls to the selected tab on request and shows left
			// and right arrows when more tabs lie off that side.
			UIScrollView scr = ProjectUtil.GetComponentFromObj<UIScrollView>(mScnPositionPreset.transform, "ScrollView");
			// mScrTactical is a one-shot request that is cleared below, so the scroll position is
			// forced only once after each time it is set.
			if(mScrTactical){
				// n is the index of the tab whose name parses to mChgTactical; if none matches, n
				// ends at the tab count.
				int n = 0, s = mTabTactical.Count;
				foreach(NGUIToggle b in mTabTactical){
					if(int.Parse(b.name) == mChgTactical){
						break;
					}
					n++;
				}
				// The drag amount runs from 0 to 1 across s-4 steps, so with 7 tabs and the
				// selected one at index 2 the amount is 2/3, and index 3 gives 1. With four or
				// fewer tabs the factor is 1.
				float rate1 = s > 4 ? 1f/(s - 4) : 1f;
				scr.SetDragAmount(rate1 * n, 0f, false);
				mScrTactical = false;
			}
			// スクロールのコンポーネントにセットがない…
			float xpos = -336f -scr.transform.localPosition.x;
			ProjectUtil.findObj(mScnPositionPreset.transform,"img_yaji_l").gameObject.SetActive(xpos > 100f);
			// Each tab beyond four subtracts 225, and the right arrow shows while xpos is still
			// below -100 after that adjustment.
			if(mTabTactical.Count > 4) {
				xpos -= 225f * (mTabTactical.Count - 4);
			}
			ProjectUtil.findObj(mScnPositionPreset.transform,"img_yaji_r").gameObject.SetActive(xpos < -100f);
		}

	}
	/*
	 * 並び順リセット
	 */
	private void resetPosition()
	{
		// 配置リセット
		for(int i = 0; i < 5; i++)
		{
			// Each order array goes back to identity, with slot i holding number i+1, matching the
			// numbers in the card names.
			mPositionSingle[i] = i + 1;
		}
		for(int i = 0; i < 2; i++)
		{
			mPositionMulti[i] = i + 1;
		}
		for(int i = 0; i < 2; i++)
		{
			mPositionMulti[2 + i] = i + 1;
		}
		// Drag items in both containers are reset, so no card stays marked as dragged.
		foreach(Transform obj in mDrgPositionSingle.transform) {
			obj.GetComponent<HsDragDropItem>().Reset();
		}
		foreach(Transform obj in mDrgPositionMulti.transform) {
			obj.GetComponent<HsDragDropItem>().Reset();
		}
	}
	/*
	 * おすすめ編成
	 */
	private void updateRecommend() {
		// A positive mRecommend means an emphasis is chosen; zero or less clears the preview.
		if(mRecommend > 0) {
			mLblAuto.text = "こちらの英霊で設定します";
			// おすすめ編成の作成
			if(mRecommendList[0].obj == null || int.Parse(mRecommendList[0].obj.name.Substring(4)) == 0) {
					
					// 並び順1:パワー順に並んだリスト
					List<int> arr = new List<int>();
					// The preview is rebuilt only when its first card is missing or its name still
					// ends in 0000, which the clear branch writes; otherwise only the stat labels
					// below are refreshed. Candidates are the character ids of every hero with
					// data.
					foreach(heroInfo hi in mHeroList.Values) {
						if(hi.data != null) {
							arr.Add(hi.data.userData.charaId);
						}
					}
					// リスト並び替え
					arr.Sort(sortRecommend);
					// Padding with 0 makes sure indexes 0 to 4 exist even when there are fewer
					// than five heroes.
					while(arr.Count < 5) {
						arr.Add(0);
					}
				
					// おすすめ編成
					int i;
					UILabel lbl = ProjectUtil.GetComponentFromObj<UILabel>(mScnAutoDeck, "num_deck");
					// In multi mode slots 2 and 3 take up to two miko ids in dictionary order, and
					// every slot from no up to 4 is zeroed, so slot 4 is always 0 there.
					if(mMode == MODE.MULTI) {
						// マルチ
						int no = 2;
						foreach(mikoInfo hi in mMikoList.Values) {
							if(hi.data != null) {
								arr[no++] = hi.data.id;
								if(no >= 4) {
									break;
								}
							}
						}
						// 残りの枠には0を入れる
						while(no < 5) {
							arr[no++] = 0;
						}
						// For the deck label, job 0 gives A, job 2 gives H and any other job gives
						// D, followed by the 1-based multi deck number.
						lbl.text = (DataManager.CurrentDeckJob == 0) ? "A" : (DataManager.CurrentDeckJob == 2) ? "H" : "D";
						lbl.text += (DataManager.CurrentDeckMulti + 1).ToString();
					}
					else if(mMode == MODE.TOWER) {
						// タワー
						lbl.text = "101";
					}
					else if(mMode == MODE.PVPPARTY) {
						// PvPパーティ
						lbl.text = (DataManager.CurrentDeckPvp + 1).ToString();
					}
					else {
						// シングル(レリック)
						lbl.text = (1 + ((mMode == MODE.RELICS) ? DataManager.CurrentDeckRelics : DataManager.CurrentDeck)).ToString();
					}
					
					// リーダースキル説明設定
					ProjectUtil.GetComponentFromObj<UILabel>(mScnAutoDeck, "txt_leaderskill").text = mHeroList[arr[0]].data.leaderSkillName;
					// The leader skill comes from the hero in slot 0, the top of the sorted list.
					ProjectUtil.GetComponentFromObj<UILabel>(mScnAutoDeck, "txt_leaderskill_info").text = mHeroList[arr[0]].data.leaderSkillText;
					
					Transform cardAll = ProjectUtil.findObj(mScnAutoDeck.transform, "CardAll");
					for(i = 0; i < 5; i++) {
						recommendInfo rci = mRecommendList[i];
						if(rci.obj == null) {
							// Card objects are created on first use and then kept. The name holds
							// the 1-based slot as three digits, an underscore, and a four-digit id
							// filled in below.
							rci.obj = ((GameObject)GameObject.Instantiate(mCardR)).transform;
							rci.obj.name = (i + 1).ToString("D3") + "_0000";
							rci.card = ProjectUtil.GetComponentFromObj<CharCardMiddle>(rci.obj, "Card");
							// Cards are centred on slot 2: with a card width of 150, slot 0 sits
							// at -300 and slot 4 at 300.
							rci.obj.localPosition = new Vector3(mCardSize.x * (i - 2), 0f, 0f);
							rci.obj.SetParent(cardAll, false);
						}
						
						// The slot is read back from the name prefix, so 003_0000 shows arr[2].
						// The id suffix written next is what later passes use to find the shown
						// character.
						int pos = int.Parse(rci.obj.name.Substring(0, 3)) - 1;
						int idx = arr[pos];
						// Multi slots 2 and 3 bind miko data, and multi slot 4 is left as it was.
						if(mMode == MODE.MULTI && i >= 2) {
							// マルチバトル3人目4人目が死に神なら
							if(i < 4) {
								mikoInfo mii = mMikoList[idx];
								rci.obj.name = rci.obj.name.Substring(0, 4) + idx.ToString("D4");
								rci.card.userMiko = mii.user;
								rci.card.miko = mii.data;
							}
						}
						else {
							rci.obj.name = rci.obj.name.Substring(0, 4) + idx.ToString("D4");
							rci.card.info = mHeroList[idx].data;
						}
						// Only the card whose prefix is 001 shows the leader mark.
						ProjectUtil.findObj(rci.obj, "txt_leader").gameObject.SetActive(int.Parse(rci.obj.name.Substring(0, 3)) == 1);
					}
					
					// 属性
					UILabel lblPos = ProjectUtil.GetComponentFromObj<UILabel>(mScnAutoDeck, "txt_position");
					// Until the first-party-position tutorial is finished, the label shows that no
					// formation effect applies; after it, the label shows the name of tactical
					// form 0.
					if(DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstPartyPosition)) {
						lblPos.text = TacticalForm.GetTacticalFormParam(0).formName;
					}
					else {
						lblPos.text = "配置効果なし";
					}
				}
				// おすすめ編成の属性
				for(int i = 0; i < 5; i++) {
					// Runs on every call, whether or not the preview was rebuilt, so changing the
					// emphasis only relabels the cards.
					recommendInfo rci = mRecommendList[i];
					if(rci.obj == null) continue;
					// Miko slots in multi mode have no hero stat to show.
					if(mMode == MODE.MULTI && i >= 2 && i < 4) continue;
					// The id suffix selects the hero, and cards whose hero has no data are
					// skipped.
					CharData chara = mHeroList[int.Parse(rci.obj.name.Substring(4))].data;
					if(chara == null) continue;
					string title = "英霊力";
					int point = chara.totalPoint;
					// The quotient of mRecommend by mDeckSingleMax picks the stat: 2 gives HP, 3
					// to 6 give the attack and defence values, and any other value gives the total
					// power.
					int rec = mRecommend / mDeckSingleMax;
					if(rec == 2) {
						title = "ＨＰ";
						point = chara.totalCharParam.hp;
					}
					else if(rec == 3) {
						title = "物攻";
						// Float stats are rounded to a whole number by formatting them with "0"
						// and parsing the result back.
						point = int.Parse(chara.totalCharParam.physicsAttack.ToString("0"));
					}
					else if(rec == 4) {
						title = "魔攻";
						point = int.Parse(chara.totalCharParam.magicAttack.ToString("0"));
					}
					else if(rec == 5) {
						title = "物防";
						point = int.Parse(chara.totalCharParam.physicsDefence.ToString("0"));
					}
					else if(rec == 6) {
						title = "魔防";
						point = int.Parse(chara.totalCharParam.magicDefence.ToString("0"));
					}
					ProjectUtil.GetComponentFromObj<UILabel>(rci.obj, "txt_power").text = title;
					// PadLeft(5) right-aligns values of up to five digits; longer values are shown
					// whole.
					ProjectUtil.GetComponentFromObj<UILabel>(rci.obj, "num_power").text = point.ToString().PadLeft(5);
				}
		}
		else {
			// おすすめ編成解除
			mLblAuto.text = "重視する項目を選択してください";
			// Clearing sets each card's suffix back to 0000, which makes the next positive
			// mRecommend rebuild the preview.
			for(int i = 0; i < 5; i++) {
				recommendInfo rci = mRecommendList[i];
				if(rci.obj == null) continue;
				//（名前は残しておくけど表示はされない）
				rci.card.info = null;
				rci.obj.name = rci.obj.name.Substring(0, 4) + "0000";
			}
		}
	}
	/*
	 * 並び順
	 */
	private void sortHero() {
		// 非表示部分を保存領域に移動
		int cnt = 0;
		// Every card is first parked in mCardStock with pos 0; cnt counts the heroes with data for
		// the count label.
		foreach(heroInfo hi in mHeroList.Values) {
			hi.pos = 0f;
			if(hi.obj != null) {
				hi.obj.SetParent(mCardStock, false);
			}
			if(hi.data != null) {
				cnt++;
			}
		}
		// フィルタのトグル施設を反映(属性)
		foreach(NGUIToggle tgl in mTglFilter) {
			// Toggle names carry an enum member name from character 11 on, and a name that matches
			// no member makes Enum.Parse throw. Each toggle is set from the matching bit of the
			// saved filter mask.
			FILTER key = (FILTER)Enum.Parse(typeof(FILTER), tgl.gameObject.name.Substring(11));
			tgl.set((DataManager.HeroFilter & filterMask(key)) != 0);
		}
		// フィルタのトグル施設を反映(アクセサリ)
		foreach(NGUIToggle tgl in mTglFilter2) {
			FILTER2 key = (FILTER2)Enum.Parse(typeof(FILTER2), tgl.gameObject.name.Substring(11));
			tgl.set((DataManager.HeroFilter2 & filterMask2(key)) != 0);
		}
		
		// フィルタの取得
		heroInfo own = null;
		// own is the hero being swapped out when a single slot is replaced; it is left out of the
		// filtered list and placed first instead.
		List<GuildRoundTable.HeroCondition> guildRoundTable = null;
		// Slot numbers are 1-based, hence the -1 when indexing charaId. Only the first matching
		// mode is used.
		if(mChgDeckSingle > 0) {
			// ひとつ入れ替えの場合、入れ替える英霊は除く
			UserDeck deck = mDeckSingle[DataManager.CurrentDeck];
			own = mHeroList[deck.charaId[mChgDeckSingle - 1]];
		}
		else if(mChgDeckRelics > 0) {
			// ひとつ入れ替えの場合、入れ替える英霊は除く
			UserDeck deck = mDeckRelics[DataManager.CurrentDeckRelics];
			own = mHeroList[deck.charaId[mChgDeckRelics - 1]];
		}
		else if(mChgDeckMulti > 0 && mChgDeckMulti <= 2) {
			// ひとつ入れ替えの場合、入れ替える英霊は除く
			UserDeckMulti deck = mDeckMulti[DataManager.CurrentDeckJob][DataManager.CurrentDeckMulti];
			// A multi swap applies only to slots 1 and 2.
			own = mHeroList[deck.charaId[mChgDeckMulti - 1]];
		}
		else if(mChgDeckTower > 0) {
			UserDeck deck = mDeckTower[DataManager.CurrentDeckTower];
			own = mHeroList[deck.charaId[mChgDeckTower - 1]];
		}
		else if(mChgDeckPvp > 0) {
			UserDeckPvp deck = mDeckPvp[DataManager.CurrentDeckPvp];
			own = mHeroList[deck.charaId[mChgDeckPvp - 1]];
		}
		else if(mChgGuild >= 0) {
			// TryGetValue leaves own null when mChgGuild is not a known id.
			mHeroList.TryGetValue(mChgGuild, out own);
			// ギルド専用編成画面なら円卓に出ているキャラのみとする
			if(mFromGuild == 1) {
				// 在籍していてギルドが円卓をマスタしているなら対象キャラを取得
				GuildBaseData joinData = DataManager.getGuildBasicManager().getJoinGuildBaseData();
				// The round-table list is set only when every link in this chain is present;
				// otherwise no round-table filter applies.
				if(joinData != null && joinData.mineInfo != null && joinData.mineInfo.guildRoundTable != null) {
					guildRoundTable = joinData.mineInfo.guildRoundTable.getHeroConditionList();
				}
			}
		}
		
		// リスト複製
		HeroList = new List<int>();
		// HeroList holds the ids of heroes with data and is sorted in place by the chosen
		// comparator.
		foreach(heroInfo hi in mHeroList.Values) {
			if(hi.data != null) {
				HeroList.Add(hi.data.userData.charaId);
			}
		}
		// ソート
		int sort = DataManager.HeroSort % 100;
		// Only the last two digits of HeroSort choose the comparator, and an unmatched value sorts
		// by id.
		if(sort == 0) {
			HeroList.Sort(sortAtr);
		}
		else if(sort == 1) {
			HeroList.Sort(sortRare);
		}
		else if(sort == 2) {
			HeroList.Sort(sortLv);
		}
		else if(sort == 3) {
			HeroList.Sort(sortGet);
		}
		else if(sort == 4) {
			HeroList.Sort(sortTotal);
		}
		else if(sort == 5) {
			HeroList.Sort(sortHp);
		}
		else if(sort == 6) {
			HeroList.Sort(sortAtk);
		}
		else if(sort == 7) {
			HeroList.Sort(sortAtkM);
		}
		else if(sort == 8) {
			HeroList.Sort(sortGuard);
		}
		else if(sort == 9) {
			HeroList.Sort(sortGuardM);
		}
		else if(sort == mDeckSingleMax) {
			HeroList.Sort(sortParty);
		}
		else if(sort == 11) {
			HeroList.Sort(sortWakeup);
		}
		else if(sort == 12) {
			HeroList.Sort(sortEquipable);
		}
		else if(sort == 13) {
			HeroList.Sort(sortAccegrade);
		}
		else if(sort == 14) {
			HeroList.Sort(sortActionskill);
		}
		else if(sort == 15) {
			HeroList.Sort(sortAutoatack);
		}
		else if(sort == 16) {
			HeroList.Sort(sortSoularts);
		}
		else {
			HeroList.Sort(sortId);
		}
		
		// 並び替え対象をリストに追加
		List<int> arr = new List<int>();
		foreach(int no in HeroList) {
			heroInfo hi = mHeroList[no];
			// own and the tutorial hero are skipped here and placed at the front below.
			if(hi == own) {
				// 入れ替えで外す英霊
				continue;
			}
			if(no == mTutorialHero) {
				continue;
			}
			// 合体モード時は合成素材になる英霊のみ
			if(mMode == MODE.COLCHG && hi.col <= 0) {
				// Combine mode keeps only heroes whose col is above zero.
				continue;
			}
			// アクセサリ装備時は装備可能なもの
			if(mMode == MODE.ACCESSORY) {
				// Accessory mode filters on filter2 only; the ordinary filters below are not
				// applied.
				if(!chkFilter2(hi.filter2, filterAtr2)) {
					continue;
				}
				if(!chkFilter2(hi.filter2, filterAcs)) {
					continue;
				}
				
				// アクセサリ外し中
				if(mAcsRmv) {
					// アクセサリを装備していない英霊は除く
					if(hi.acseqp <= 0) {
						// While accessories are being removed, heroes with none equipped are
						// dropped. With mAcsRmvFilter on, a hero also needs at least one acscst
						// entry equal to 0.
						continue;
					}
					else if(mAcsRmvFilter) {
						bool isRmv = false;
						foreach(int rdx in hi.acscst) {
							if(rdx == 0) {		// 外せるアクセサリを持ってる
								isRmv = true;
								break;
							}
						}
						if(!isRmv) {			// 外せるアクセサリを持ってない
							continue;
						}
					}
				}
			}
			else {
				// それ以外の時は属性、タイプによる除外
				if(!chkFilter(hi.filter, filterAtr)) {
					// Every filter must pass, and the first failure skips the hero.
					continue;
				}
				if(!chkFilter(hi.filter, filterJob)) {
					continue;
				}
				if(!chkFilter(hi.filter, filterRar)) {
					continue;
				}
				if(!chkFilter(hi.filter, filterPos)) {
					continue;
				}
				if(!chkFilter(hi.filter, filterSex)) {
					continue;
				}
				if(!chkFilter(hi.filter, filterAtk)) {
					continue;
				}
				if(!chkFilter(hi.filter, filterLvl)) {
					continue;
				}
				// 可能な突破回数
				if(!chkFilter(hi.filter, filterPrm)) {
					continue;
				}
				// 現在の系譜
				if(!chkFilter(hi.filter, filterAdd)) {
					continue;
				}
				// 現在の特性
				if(!chkFilter(hi.filter, filterTrt)) {
					continue;
				}
				if(!chkFilter(hi.filter, filterRss)) {
					continue;
				}
			}
			// When a round-table list exists, only heroes whose id appears in it are kept.
			if(guildRoundTable != null && guildRoundTable.Find((GuildRoundTable.HeroCondition item)=>{return (item.charaId == no);}) == null) {
				continue;
			}
			arr.Add(no);
		}
		{
			// 並び順2:リストから移動
			int num = arr.Count;
			// An empty round-table result switches mGuildRoundTable from 0 to 1.
			if(guildRoundTable != null && mGuildRoundTable == 0 && num <= 0) { 
				mGuildRoundTable = 1;
			}
			// Cards are laid out left to right one width apart, with the first centre at half a
			// width plus 20. own and the tutorial hero come first and are added to num.
			float xpos = mCardSize.x * 0.5f + 20f;
			if(own != null && own.data != null) {
				own.pos = xpos;
				xpos += mCardSize.x;
				if(own.obj != null) {
					own.obj.localPosition = Vector3.zero;
				}
				num++;
			}
			// チュートリアル専用
			if(mTutorialHero > 0) {
				heroInfo hi = mHeroList[mTutorialHero];
				hi.pos = xpos;
				xpos += mCardSize.x;
				if(hi.obj != null) {
					hi.obj.localPosition = Vector3.zero;
				}
				num++;
			}
			float infpos = 0f;
			foreach(int no in arr) {
				heroInfo hi = mHeroList[no];
				// infpos is one width left of the mInfoNo card's centre, because it is taken
				// before xpos advances; it stays 0 if that card is not listed.
				if(mInfoNo == no) {
					infpos = xpos - mCardSize.x;
				}
				hi.pos = xpos;
				xpos += mCardSize.x;
				if(hi.obj != null) {
					hi.obj.localPosition = Vector3.zero;
				}
			}
			
			// スクロールの調整
			HsScroll drg = mScrHero.GetComponent<HsScroll>();
			// After n cards xpos is width/2 + 20 + n*width, so the size is n*width + 60, leaving
			// 20 before the first card and 40 after the last. For example, width 100 and 5 cards
			// give 560.
			drg.setSize(xpos - mCardSize.x * 0.5f + 40f);
			// The scroll returns to the info card, clamped to the negated range the scroll
			// reports.
			infpos = Mathf.Clamp(infpos, -drg.getMax(), -drg.getMin());
			drg.resetScroll(infpos);
			// num counts the cards shown, and cnt counts all heroes with data.
			mLblHeroNum.text = num + "/" + cnt;
		}
		
		// アクセサリ外し用
		if(mAcsRmvConfirm == ACCERMV.NONE){
			List<int> rmv = new List<int>();
			foreach(int key in mAcsRmvLst.Keys) {
				if(arr.Contains(key)) {
					// With the filter on, indexes whose acscst is not 0 are dropped. They are
					// collected first because a list cannot change while it is being enumerated.
					if(mAcsRmvFilter) {
						List<int> filter = new List<int>();
						foreach(int acs in mAcsRmvLst[key]) {
							if(mHeroList[key].acscst[acs] != 0) {
								// アクセサリ持ってない
								filter.Add(acs);
							}
						}
						// いらないものを削除
						foreach(int chk in filter) {
							mAcsRmvLst[key].Remove(chk);
						}
					}
					else {
						// 外すものに全部入れる
						for(int i = 0; i < mHeroList[key].acscst.Count; i++) {
							if(mHeroList[key].acscst[i] < 0) {
								// 持ってない
								continue;
							}
							if(mAcsRmvLst[key].Contains(i)) {
								// リストにもう入ってる
								continue;
							}
							mAcsRmvLst[key].Add(i);
						}
					}
				}
				else {
					// Keys that are no longer in the filtered list are removed after the loop,
					// because a dictionary cannot change while it is enumerated.
					rmv.Add(key);
				}
			}
			// 在庫処分
			foreach(int key in rmv) {
				mAcsRmvLst.Remove(key);
			}
		}
	}
	// 自動並び替え1：ID順
	private int sortId(int a, int b) 
	{
		// Every comparator passes its key comparison plus both ids to sortCommon and returns what
		// sortCommon returns.
		return sortCommon(a.CompareTo(b), a, b);
	}
	// 自動並び替え2：属性順
	private int sortAtr(int a, int b) 
	{
		// Attribute order compares only the attribute bits of each hero's filter mask.
		long mask = filterMask(filterAtr);
		return sortCommon((mHeroList[a].filter & mask).CompareTo(mHeroList[b].filter & mask), a, b);
	}
	// 自動並び替え3：レア度順
	private int sortRare(int a, int b) 
	{
		return sortCommon(mHeroList[a].data.rarelity.CompareTo(mHeroList[b].data.rarelity), a, b);
	}
	// 自動並び替え4:レベル順
	private int sortLv(int a, int b) 
	{
		return sortCommon(mHeroList[a].data.userData.level.CompareTo(mHeroList[b].data.userData.level), a, b);
	}
	// 自動並び替え5:入手順
	private int sortGet(int a, int b) 
	{
		// Acquisition order compares insertTimeTick.
		return sortCommon(mHeroList[a].data.userData.insertTimeTick.CompareTo(mHeroList[b].data.userData.insertTimeTick), a, b);
	}
	// 自動並び替え6:合計能力
	private int sortTotal(int a, int b) 
	{
		return sortCommon(mHeroList[a].data.totalPoint.CompareTo(mHeroList[b].data.totalPoint), a, b);
	}
	// 自動並び替え7:HP
	private int sortHp(int a, int b) 
	{
		return sortCommon(mHeroList[a].data.totalCharParam.hp.CompareTo(mHeroList[b].data.totalCharParam.hp), a, b);
	}
	// 自動並び替え8:物攻
	private int sortAtk(int a, int b) 
	{
		// The attack and defence comparators compare the float stats directly, without rounding.
		return sortCommon(mHeroList[a].data.totalCharParam.physicsAttack.CompareTo(mHeroList[b].data.totalCharParam.physicsAttack), a, b);
	}
	// 自動並び替え9:魔攻
	private int sortAtkM(int a, int b) 
	{
		return sortCommon(mHeroList[a].data.totalCharParam.magicAttack.CompareTo(mHeroList[b].data.totalCharParam.magicAttack), a, b);
	}
	// 自動並び替え10:物防
	private int sortGuard(int a, int b) 
	{
		return sortCommon(mHeroList[a].data.totalCharParam.physicsDefence.CompareTo(mHeroList[b].data.totalCharParam.physicsDefence), a, b);
	}
	// 自動並び替え11:魔防
	private int sortGuardM(int a, int b) 
	{
		return sortCommon(mHeroList[a].data.totalCharParam.magicDefence.CompareTo(mHeroList[b].data.totalCharParam.magicDefence), a, b);
	}
}
