/*
 * Refreshes the party-editing screen for the current mode: single, relics, multi, tower or PVP.
 * First it applies any pending card placement (mChgCard plus one 1-based mChgDeck* slot) to the
 * matching deck. Then it redraws leader icons, member cards, PVP strategy widgets and drag icons
 * from the deck arrays. Fields such as mOldLeader, mTacticalOld and mDeckNo hold what was last
 * shown; any mismatch, or a slot whose card id changed, sets isChanged, which recomputes leader
 * skill text, tactical label, summed stats, tower costs and party name. The helpers below it fill
 * drag icons and build per-slot flag lists from a CharData.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class SceneHeroSpirit : AbstractScene {
	/// <summary>
	/// All five deck kinds are fetched up front even though the mode selects one, because later
	/// blocks (PVP strategy widgets, multi drag icons, single drag icons) read several decks
	/// regardless of mode.
	/// </summary>
	private void updateDeck ()
	{
		//変更があったかどうか
		bool isChanged = false;

		//各スクロールに表示するパーティのデータです
		var singleDeck = mDeckSingle[DataManager.CurrentDeck];
		var relicsDeck = mDeckRelics[DataManager.CurrentDeckRelics];
		// Multi decks are indexed first by job, then by deck number within that job.
		var multiDeck = mDeckMulti [DataManager.CurrentDeckJob] [DataManager.CurrentDeckMulti];

		//舞ノ神殿用のパーティデータです
		var towerDeck = mDeckTower[DataManager.CurrentDeckTower];
		//ＰＶＰ用パーティデータです
		var pvpDeck = mDeckPvp[DataManager.CurrentDeckPvp];
		
		//キャラ画面から飛んできた時にパーティのデータに反映させます
		if(mChgCard > 0){
			// Each mChgDeck* value is a 1-based slot number where zero means no request; only the
			// first nonzero one in this else-if order is applied for the pending card.
			if(mChgDeckSingle > 0){
				//PvE Party

				//0オリジン
				int id = mChgDeckSingle - 1;
				//selDeckから見て、配置されているカードを探す
				for(int ii=0; ii<5; ii++){
					// If the card already sits in another slot, that slot takes whatever occupies
					// the target, so the two swap. Example: the card is in slot index 2 and
					// mChgDeckSingle is 1 (id 0); index 2 gets the old index 0 card and index 0
					// gets the card. If the card is not in the deck, nothing swaps and the target
					// is simply overwritten.
					if(singleDeck.charaId[ii] == mChgCard){
						//配置されている場合は変更予定の配置先からカードを移動する
						singleDeck.charaId[ii] = singleDeck.charaId[id];
						// When the swap leaves the old slot empty and that slot was the leader,
						// the leader index follows the card to the target slot.
						if(singleDeck.charaId[ii] == 0 && singleDeck.leaderIndex == ii){
							//先頭ナイトが空になる場合は、先頭ナイトがいないのはおかしいので変更予定の配置先に
							singleDeck.leaderIndex = id;
						}
						break;
					}
				}
				//カードを変更予定の配置先に移動する
				singleDeck.charaId[id] = mChgCard;
			}else if(mChgDeckRelics > 0){
				//Relics Party

				//0オリジン
				int id = mChgDeckRelics - 1;
				//deckRelicsから見て、配置されているカードを探す
				for(int ii=0; ii<5; ii++){
					// Same swap-and-leader rule as the single deck, applied to the relics deck.
					if(relicsDeck.charaId[ii] == mChgCard){
						//配置されている場合は変更予定の配置先からカードを移動する
						relicsDeck.charaId[ii] = relicsDeck.charaId[id];
						if(relicsDeck.charaId[ii] == 0 && relicsDeck.leaderIndex == ii){
							//先頭ナイトが空になる場合は、先頭ナイトがいないのはおかしいので変更予定の配置先に
							relicsDeck.leaderIndex = id;
						}
						break;
					}
				}
				//カードを変更予定の配置先に移動する
				relicsDeck.charaId[id] = mChgCard;
			}else if(mChgDeckMulti > 2){
				//マルチデッキの助っ人を変更する

				//0オリジン
				int id = mChgDeckMulti - 1 - 2;
				//仮想助っ人枠は除外
				if(id < 2){
					//deckMulti.mediumIdから見て、配置されているカードを探す
					for(int ii=0; ii<2; ii++){
						// Helper slots carry no leader, so only the ids are swapped here.
						if(multiDeck.mediumId[ii] == mChgCard){
							//配置されている場合は変更予定の配置先からカードを移動する
							multiDeck.mediumId[ii] = multiDeck.mediumId[id];
							break;
						}
					}
					//カードを変更予定の配置先に移動する
					multiDeck.mediumId[id] = mChgCard;
				}

			}else if(mChgDeckMulti > 0){
				//0オリジン
				int id = mChgDeckMulti - 1;
				//deckMulti.charaIdから見て、配置されているカードを探す
				for(int ii=0; ii<2; ii++){
					// Values 1 and 2 address the two multi chara slots, with the same
					// swap-and-leader rule as the five-slot decks.
					if(multiDeck.charaId[ii] == mChgCard){
						//配置されている場合は変更予定の配置先からカードを移動する
						multiDeck.charaId[ii] = multiDeck.charaId[id];
						if(multiDeck.charaId[ii] == 0 && multiDeck.leaderIndex == ii){
							//先頭ナイトが空になる場合は、先頭ナイトがいないのはおかしいので変更予定の配置先に
							multiDeck.leaderIndex = id;
						}
						break;
					}
				}
				//カードを変更予定の配置先に移動する
				multiDeck.charaId[id] = mChgCard;
			}else if(mChgDeckTower > 0){
				//0オリジン
				int id = mChgDeckTower - 1;
				for(int ii=0; ii<5; ii++){
					// Tower deck uses the same five-slot swap-and-leader rule.
					if(towerDeck.charaId[ii] == mChgCard){
						//配置されている場合は変更予定の配置先からカードを移動する
						towerDeck.charaId[ii] = towerDeck.charaId[id];
						if(towerDeck.charaId[ii] == 0 && towerDeck.leaderIndex == ii){
							//先頭ナイトが空になる場合は、先頭ナイトがいないのはおかしいので変更予定の配置先に
							towerDeck.leaderIndex = id;
						}
						break;
					}
				}
				//カードを変更予定の配置先に移動する
				towerDeck.charaId[id] = mChgCard;
			}else if(mChgDeckPvp > 0){
				//0オリジン
				int id = mChgDeckPvp - 1;
				for(int ii=0; ii<5; ii++){
					if(pvpDeck.charaId[ii] == mChgCard){
						//配置されている場合は変更予定の配置先からカードを移動する
						pvpDeck.charaId[ii] = pvpDeck.charaId[id];
						if(pvpDeck.charaId[ii] == 0 && pvpDeck.leaderIndex == ii){
							//先頭ナイトが空になる場合は、先頭ナイトがいないのはおかしいので変更予定の配置先に
							pvpDeck.leaderIndex = id;
						}
						// PVP decks also track a soul arts slot; like the leader, it moves to the
						// target when its old slot becomes empty.
						if(pvpDeck.charaId[ii] == 0 && pvpDeck.soulartsCharaIndex == ii){
							//必殺技キャラクターが空になる場合
							pvpDeck.soulartsCharaIndex = id;
						}
						break;
					}
				}
				//カードを変更予定の配置先に移動する
				pvpDeck.charaId[id] = mChgCard;
			}
			
			// Clearing every request prevents the next updateDeck call from applying the same move
			// again.
			mChgCard = mChgDeckSingle = mChgDeckRelics = mChgDeckMulti = mChgDeckTower = mChgDeckPvp = 0;
		}

		//リーダー変更処理 mChgLeaderに
		if(mChgLeader >= 0){
			//キャラスロットループ
			for(int ii=0; ii<5; ii++){
				//リーダーキャラアイコンをセットしていく
				CharData _data;
				// Leader icons are created lazily, the first time a leader change is shown.
				leaderInfo _leaderInfo = mLeaderList[ii];
				if(_leaderInfo.obj == null){
					//キャラ情報格納変数がnullだったら
					//アイコン生成
					_leaderInfo.obj = UnityEngine.Object.Instantiate(mIcon).transform;
					//アイコンの位置を整えて
					ProjectUtil.OffsetDepth(_leaderInfo.obj,100);
					_leaderInfo.obj.name = "0000";
					//親をセット
					_leaderInfo.obj.SetParent(ProjectUtil.findObj(_leaderInfo.pos,"icon_card"),false);
					//アイコンスロットの一つを取得し代入
					_leaderInfo.card = ProjectUtil.GetComponentFromObj<CharCardIcon>(_leaderInfo.obj,"Card");
				}

				//配置場所 名前の特定のための変数
				int currentID = 0;
				//配置場所を取る
				Vector3 _position = _leaderInfo.pos.localPosition;

				//どのスクロールビューか
				if(mMode == MODE.MULTI){
					//協力（マルチプレイ）
					//キャラスロットが0か１の時
					if(ii < 2){
						currentID = multiDeck.charaId[ii];
						// Multi shows two leader rows at y 60 and -60; the other three rows are
						// pushed off screen.
						_position.y = 60f - 120f * ii;
					}else{
						//キャラ番号が２以上だったら
						//座標変更は画面外に
						_position.y = 10000;
					}
				}else{
					//マルチ以外は、５人までいけるように
					currentID = (mMode == MODE.TOWER ? towerDeck.charaId[ii] : mMode == MODE.RELICS ? relicsDeck.charaId[ii] : mMode == MODE.PVPPARTY ? pvpDeck.charaId[ii] : singleDeck.charaId[ii]);
					//表示位置をローカル座標の変数に代入
					_position.y = 210f - 120f * ii;
				}
				//ローカル座標で座標変更する
				_leaderInfo.pos.localPosition = _position;

				// Card info and skill text are rewritten only when the slot's id differs from the
				// cached name.
				if(currentID != int.Parse(_leaderInfo.obj.name)){
					//表示中のキャラと異なる場合
					_data = mHeroList[currentID].data;
					//カード情報アップデート
					_leaderInfo.card.info = _data;
					//名前を正す
					_leaderInfo.obj.name = currentID.ToString("D4");
					//リーダーテキスト（ナイトスキル）アップデート
					_leaderInfo.skill.text = _data == null ? string.Empty : _data.leaderSkillText;
				}

				//選択中かどうか
				_leaderInfo.current.SetActive(mChgLeader == ii);
			}
		}else{
			//リーダー変更処理を呼ばなかったら
			for(int ii=0; ii<5; ii++){
				//リーダーがいる場合はカード情報を空に
				leaderInfo _leaderInfo = mLeaderList[ii];
				// Outside leader selection the icons are kept but emptied, and their names reset
				// to "0000" so the next leader change redraws any slot with a nonzero id.
				if(_leaderInfo.obj != null){
					_leaderInfo.card.info = null;
					_leaderInfo.obj.name = "0000";
					_leaderInfo.skill.text = string.Empty;
				}
			}
		}

		//リーダーが変わっているなら、isChanged = trueにして後で更新対象になるようにする
		if(mMode == MODE.MULTI){
			// mOldLeader is shared by all modes, so switching modes onto a deck with a different
			// leader index also counts as a change.
			if(mOldLeader != multiDeck.leaderIndex){
				mOldLeader = multiDeck.leaderIndex;
				isChanged = true;
			}
		}else if(mMode == MODE.TOWER){
			if(mOldLeader != towerDeck.leaderIndex){
				mOldLeader = towerDeck.leaderIndex;
				isChanged = true;
			}
		}else if(mMode == MODE.RELICS){
			if(mOldLeader != relicsDeck.leaderIndex){
				mOldLeader = relicsDeck.leaderIndex;
				isChanged = true;
			}
		}else if(mMode == MODE.PVPPARTY){
			if(mOldLeader != pvpDeck.leaderIndex){
				mOldLeader = pvpDeck.leaderIndex;
				isChanged = true;
			}
		}else{
			if(mOldLeader != singleDeck.leaderIndex){
				mOldLeader = singleDeck.leaderIndex;
				isChanged = true;
			}
		}

		//新戦術を見たかどうか
		bool isNewDeckTacticalForm = false;
		// Tactical form is tracked only after this tutorial step is finished; before that
		// isNewDeckTacticalForm stays false.
		if(DataManager.GetUserData().IsFinishSingleTutorial(UserData.SingleTutorial.ST_FirstPartyPosition)){
			//パーティ編成を見た
			if(mMode == MODE.RELICS){
				if(mTacticalOld != relicsDeck.tacticalForm){
					mTacticalOld = relicsDeck.tacticalForm;
					isChanged = true;
				}
			}else if(mMode == MODE.PARTY){
				if(mTacticalOld != singleDeck.tacticalForm){
					mTacticalOld = singleDeck.tacticalForm;
					isChanged = true;
				}		
			}else{
				// Modes without a tactical form store -1, which later shows the
				// no-placement-effect label.
				if(mTacticalOld >= 0){
					mTacticalOld = -1;
				}
			}
			
			// The new mark shows in party or relics mode while the stored prefs value is below the
			// number of tactical tabs.
			isNewDeckTacticalForm = (mMode == MODE.PARTY || mMode == MODE.RELICS) && 
				PlayerPrefs.GetInt(PREFS_KEY,PREFS_INIT) < mTabTactical.Count;
		}
		//新規表示
		ProjectUtil.findObj(mBtnPosition,"mark_new").gameObject.SetActive( isNewDeckTacticalForm );

		//「詳細」があるかどうか
		bool newActiveInfo = isActiveInfo();
		// Coming from a battle chara view counts as showing details, which disables card touch
		// below.
		if( mFromBattleChara > 0 ){
			newActiveInfo = true;
		}

		//キャラを設置するスロット　５つ
		for(int ii=0; ii<5; ii++){
			// Member cards are instantiated lazily, once per slot, and reused on later calls.
			memberInfo _memberInfo = mMemberInfo[ii];
			if(_memberInfo.obj == null){
				//なかったら
				//カードを生成して情報格納オブジェクトに格納
				_memberInfo.obj = UnityEngine.Object.Instantiate(mCardD).transform;
				//名前初期化
				_memberInfo.obj.name = "0000";
				//ミドルカードアイコンを格納
				_memberInfo.card = ProjectUtil.GetComponentFromObj<CharCardMiddle>(_memberInfo.obj,"Card");

				NGUIOnClick _onClick = _memberInfo.obj.GetComponent<NGUIOnClick>();
				// Slot indices 1 to 4 map to ClickCardDeck2 to 5; slot 0 and any other index fall
				// through to ClickCardDeck1.
				if(ii == 1){
					_onClick.add(ClickCardDeck2);
				}else if(ii == 2){
					_onClick.add(ClickCardDeck3);
				}else if(ii == 3){
					_onClick.add(ClickCardDeck4);
				}else if(ii == 4){
					_onClick.add(ClickCardDeck5);
				}else{
					_onClick.add(ClickCardDeck1);
				}

				_onClick.addLong(ClickCardDeckLong);

				//タッチ判定
				_memberInfo.touch = ProjectUtil.GetComponentFromObj<UISprite>(_memberInfo.obj,"Touch");
				//リーダーマーク
				_memberInfo.leader = ProjectUtil.findObj( _memberInfo.obj, "txt_leader" ).gameObject;
				//コスト表示
				_memberInfo.cost = ProjectUtil.findObj( _memberInfo.obj, "Cost" ).gameObject;
				//SAマーク
				_memberInfo.sa = ProjectUtil.findObj( _memberInfo.obj, "mark_sa" ).gameObject;

				//親をセット
				_memberInfo.obj.SetParent(mScrDeck,false);
			}

			//配置位置に応じて中の情報を更新
			int currentID = 0;
			// Multi layout: x starts at mCardSize.x * (ii - 2), then adds 160 for the two chara
			// slots and 180 for the two helper slots; slot 4 holds id 0 and is moved 10000 up, off
			// screen.
			bool isLeader = false;

			//どのスクロールビューか
			if(mMode == MODE.MULTI || mMode == MODE.MULTICHG){
				//協力（マルチプレイ）
				Vector3 _position = mCardD.transform.localPosition;
				//カード並ぶようにデザイン
				_position.x += mCardSize.x * (ii - 2);
				//キャラ番号が0と1の時
				if(ii < 2){
					//キャラIDに配置されているヒーローのIDを代入
					currentID = multiDeck.charaId[ii];
					_position.x += 160f;
					//助っ人IDに設定されている助っ人のIDを代入
				}else if(ii < 4){
					currentID = multiDeck.mediumId[ii - 2];
					_position.x += 180f;
				}else{
					currentID = 0;
					_position.y += 10000;
				}
				_memberInfo.obj.localPosition = _position;
				//キャラ番号が、deckMulti.leaderIndexが同じだったらtrue
				isLeader = multiDeck.leaderIndex == ii;
			}else{
				// Non-multi modes keep the five cards in one row around the template card's
				// position.
				if(mMode == MODE.TOWER){
					//カード配列を調べて配置されているキャラＩＤを取得
					currentID = towerDeck.charaId[ii];
					isLeader = towerDeck.leaderIndex == ii;
				}else if(mMode == MODE.RELICS){
					currentID = relicsDeck.charaId[ii];
					isLeader = relicsDeck.leaderIndex == ii;
				}else if(mMode == MODE.PVPPARTY){
					currentID = pvpDeck.charaId[ii];
					isLeader = pvpDeck.leaderIndex == ii;
				}else{
					currentID = singleDeck.charaId[ii];
					isLeader = singleDeck.leaderIndex == ii;
				}
				Vector3 _position = mCardD.transform.localPosition;
				//ローカルポジションを変えてカードを横に並ぶように
				_position.x += mCardSize.x * (ii - 2);
				_memberInfo.obj.localPosition = _position;
			}
			// Ids from 2000 to 2999 are looked up in mMikoList; all others are looked up in
			// mHeroList, so exactly one of the two infos is chosen.
			mikoInfo _mikoInfo = currentID >= 2000 && currentID < 3000 ? mMikoList[currentID] : null;
			heroInfo _heroInfo = currentID >= 2000 && currentID < 3000 ? null : mHeroList[currentID];
			if(_mikoInfo != null){
				// Only a changed id marks isChanged; the card fields below are reassigned on every
				// call.
				if(currentID != int.Parse(_memberInfo.obj.name)){
					//割り込んできたカードと置き換わる処理
					_memberInfo.obj.name = currentID.ToString("D4");
					isChanged = true;
				}
			}else if(_heroInfo != null){
				if(currentID != int.Parse(_memberInfo.obj.name)){
					//割り込んできたカードと置き換わる処理
					_memberInfo.obj.name = currentID.ToString("D4");
					isChanged = true;
				}
			}

			if(_mikoInfo != null){
				_memberInfo.card.userMiko = _mikoInfo.user;
				_memberInfo.card.miko = _mikoInfo.data;
			}else if(_heroInfo != null){
				_memberInfo.card.promote = _heroInfo.promote;
				_memberInfo.card.extra = _heroInfo.extra;
				_memberInfo.card.accessory = _heroInfo.accessory;
				_memberInfo.card.info = _heroInfo.data;
			}


			//カードタッチ（カード押下ボタン）
			bool enable = 
				(mMode == MODE.PARTY || mMode == MODE.RELICS || mMode == MODE.MULTI || mMode == MODE.TOWER || mMode == MODE.PVPPARTY) //パーティ画面のみ
				&& !mOptCamera.enabled  //チュートリアル時など
				&& !newActiveInfo //「詳細」があるかどうか
				&& !CmnMenu.GetInstance().isMenu();//メニュー表示時

			// While a leader is being chosen, empty slots and miko slots cannot be picked.
			if(mChgLeader >= 0){
				//リーダー切り替え中
				if(currentID <= 0 || _mikoInfo != null){
					//APIが弾くので交代対象にしない
					enable = false;
				}
			}
			// With the tutorial mask up, only slot mTutorialIdx stays touchable, and none while
			// mTutorialInfo is showing.
			if(enable && mTutorialMask != null && mTutorialMask.activeSelf){
				if(ii != mTutorialIdx || mTutorialInfo.activeSelf){
					enable = false;
				}
			}
			
			if(mTouch != null){
				//カードタッチの色を合わせる
				_memberInfo.touch.color = mTouch.color;
			}
			//カードタッチ（カード押下ボタン）のオブジェクトを有効化
			_memberInfo.touch.gameObject.SetActive(enable);

			//リーダーの要素の表記をアクティブ化
			_memberInfo.leader.SetActive(isLeader);
			//コスト表示をアクティブ化
			_memberInfo.cost.SetActive(mMode == MODE.TOWER);

			//PVP編成で
			//パーティの必殺技キャラと今見ているカードが一緒だったらＳＡマークを表示
			_memberInfo.sa.SetActive(mMode == MODE.PVPPARTY && ii == pvpDeck.soulartsCharaIndex);
		}

		//ＰＶＰ用ミコカード
		mTexDeckMiko.info = mPvpList[pvpDeck.userPvpMediumDbid].user;
		//ＰＶＰ用途の編成を変更した時にupdate用意
		if(mChgPvp > 0 && mMode != MODE.PVPMIKOCHG){
			//エンブレムの切り替え中以外
			if(mChgPvp != mDeckPvp[DataManager.CurrentDeckPvp].userPvpMediumDbid){
				//カード情報アップデート
				isChanged = true;
			}
			//終わり
			mChgPvp = 0;
		}

		// mPvpStrat 0 clears the single hero and miko views, 1 shows the hero at mPvpStratHero
		// with the deck's miko, and 2 leaves them alone and fills the list below instead.
		if(mPvpStrat < 2){
			//PVP用の編成
			//選択中のキャラ
			mTexPvpStratHiro.info = mPvpStrat > 0 ? mHeroList[pvpDeck.charaId[mPvpStratHero]].data : null;
			//選択中のミコ
			mTexPvpStratMiko.info = mPvpStrat > 0 ? mPvpList[pvpDeck.userPvpMediumDbid].user : null;
		}
		// List entries at index 5 or higher are always cleared, since a PVP deck has five heroes.
		for(int ii=0; ii<mTexPvpStratHiroLst.Count; ii++){
			//PVP用編成リスト
			mTexPvpStratHiroLst[ii].info = mPvpStrat == 2 && ii < 5 ? mHeroList[pvpDeck.charaId[ii]].data : null;
		}

		// The leader and current-hero markers take the x of each entry's grandparent transform;
		// the leader marker sits 9 units left of it. Both are skipped when the index is beyond the
		// list.
		if(pvpDeck.leaderIndex < mTexPvpStratHiroLst.Count){
			Vector3 _position = mTrsPvpStratLeader.localPosition;
			_position.x = mTexPvpStratHiroLst[pvpDeck.leaderIndex].transform.parent.parent.localPosition.x - 9;
			mTrsPvpStratLeader.localPosition = _position;
		}
		if(mPvpStratHero < mTexPvpStratHiroLst.Count){
			Vector3 _position = mTrsPvpStratCrnt.localPosition;
			_position.x = mTexPvpStratHiroLst[mPvpStratHero].transform.parent.parent.localPosition.x;
			mTrsPvpStratCrnt.localPosition = _position;
		}

		//ドラッグ用		
		for(int ii=0;ii<5;ii++){
			//ドラッグ用アイコンをアップデートする
			UserDeck _deckData = (mMode == MODE.TOWER ? towerDeck : mMode == MODE.RELICS ? relicsDeck : singleDeck);
			// PVP reads the PVP deck; tower and relics read their own decks; every other mode,
			// multi included, fills these single drag icons from the single deck.
			int heroID = (mMode == MODE.PVPPARTY ? pvpDeck.charaId[ii] : _deckData.charaId[ii]);
			int leaderID = (mMode == MODE.PVPPARTY ? pvpDeck.leaderIndex : _deckData.leaderIndex);
			// Outside PVP the soul arts index is -1, so no slot shows the SA mark.
			int soulArtsID = (mMode == MODE.PVPPARTY ? pvpDeck.soulartsCharaIndex : -1);

			//変更対象取得
			Transform _posTr = ProjectUtil.findObj(mDrgPositionSingle.transform,"Card_position0" + (ii+1).ToString());
			//ドラッグ用アイコン　文字　リーダーと文字 SAマークと文字
			ProjectUtil.findObj(_posTr,"txt_leader").gameObject.SetActive(leaderID == ii && mPosition);
			// Leader and SA marks on the drag icons appear only while mPosition is true.
			ProjectUtil.findObj(_posTr,"mark_sa").gameObject.SetActive(soulArtsID == ii && mPosition);

			//把握用情報を取得
			iconInfo _iconInfo = mDrgIconSingle[ii];
			// Drag icon info is built on first use and cached in mDrgIconSingle.
			if(_iconInfo == null){
				_iconInfo = makeIconInfo(_posTr);
				mDrgIconSingle[ii] = _iconInfo;
			}
			//アイコンをセット
			setDeckIcon(heroID,_iconInfo,_posTr);
		}

		//マルチデッキのドラッグ用
		for(int ii=0;ii<2;ii++){
			//配置されているキャラのID
			int heroID = multiDeck.charaId[ii];
			//ドラッグ情報取得（リーダー文字とかの）
			Transform _posTr = ProjectUtil.findObj(mDrgPositionMulti.transform,"Card_position0" + (ii+1).ToString());
			ProjectUtil.findObj(_posTr,"txt_leader").gameObject.SetActive(multiDeck.leaderIndex == ii && mPosition);

			// Multi drag icons are cached the same way in mDrgIconMulti, for the two chara slots.
			iconInfo _iconInfo = mDrgIconMulti[ii];
			if(_iconInfo == null){
				_iconInfo = makeIconInfo(_posTr);
				mDrgIconMulti[ii] = _iconInfo;
			}
			//セット
			setDeckIcon(heroID,_iconInfo,_posTr);
		}
		//助っ人の画像使ってる
		for(int ii=0;ii<2;ii++){
			//ドラッグ時に表示しているのはミコカードなのでnewMikoIDは助っ人のID
			int newMikoID = multiDeck.mediumId[ii];
			// Helper drag cards show miko data looked up by each mediumId.
			mikoInfo _mikoInfo = mMikoList[newMikoID];
			ProjectUtil.GetComponentFromObj<CharCardIcon>(mDrgPositionMulti,"Card_position_miko0" + (ii+1).ToString()).miko = _mikoInfo.data;
		}

		//デッキ番号更新
		int newDeckNo = DataManager.CurrentDeck;
		if(mMode == MODE.MULTI){
			// Each deck gets one number for change detection: single uses CurrentDeck, multi uses
			// mDeckSingleMax + job * 6 + deck (job 2, deck 3 gives max + 15), tower 101+, relics
			// 201+, PVP 301+.
			newDeckNo = mDeckSingleMax + DataManager.CurrentDeckJob * 6 + DataManager.CurrentDeckMulti;
		}else if(mMode == MODE.TOWER){
			newDeckNo = 101 + DataManager.CurrentDeckTower;
		}else if(mMode == MODE.RELICS){
			newDeckNo = 201 + DataManager.CurrentDeckRelics;
		}else if(mMode == MODE.PVPPARTY){
			newDeckNo = 301 + DataManager.CurrentDeckPvp;
		}

		//デッキ変更した
		if(mDeckNo != newDeckNo){
			mDeckNo = newDeckNo;
			isChanged = true;
			// A new deck number resets positions and forces the full refresh below.
			resetPosition();
		}


		//何か変わったら表示を更新
		if(isChanged){
			int leaderID = 0;
			if(mMode == MODE.MULTI){
				// The leader's chara id comes from the deck's leaderIndex slot and drives the
				// leader skill labels.
				leaderID = multiDeck.charaId[multiDeck.leaderIndex];
			}else if(mMode == MODE.TOWER){
				leaderID = towerDeck.charaId[towerDeck.leaderIndex];
			}else if(mMode == MODE.RELICS){
				leaderID = relicsDeck.charaId[relicsDeck.leaderIndex];
			}else if(mMode == MODE.PVPPARTY){
				leaderID = pvpDeck.charaId[pvpDeck.leaderIndex];
			}else{
				leaderID = singleDeck.charaId[singleDeck.leaderIndex];
			}

			//リーダーの文字
			heroInfo _hero = mHeroList[leaderID];

			//名前
			ProjectUtil.GetComponentFromObj<UILabel>(mScnDeck,"txt_leaderskill").text =
				_hero.data == null ? null : _hero.data.leaderSkillName;
			//詳細
			ProjectUtil.GetComponentFromObj<UILabel>(mScnDeck,"txt_leaderskill_info").text =
				_hero.data == null ? null : _hero.data.leaderSkillText;

			//戦術編成表示
			int tacticalOld = mTacticalOld;
			if( mMode == MODE.PVPPARTY ){
				// PVP replaces the tactical index with one from the emblem's crypt data for the
				// miko's rarity; without emblem user or data it is -1.
				pvpInfo pvpInfo = mPvpList[pvpDeck.userPvpMediumDbid];
				PvpCryptData cryptData = ( pvpInfo.user != null && pvpInfo.data != null ? pvpInfo.user.GetPvpCryptData() : null );
				if( cryptData == null ){
					//エンブレムなしだと不要なので
					tacticalOld = -1;
				}
				else{
					tacticalOld = cryptData.GetTacticalFormIndexByRarelity( pvpInfo.data.rarelity );
				}
			}
			//編成位置
			ProjectUtil.GetComponentFromObj<UILabel>(mBtnTactical,"txt_positonname").text = 
				tacticalOld < 0 ? "配置効果なし" : TacticalForm.GetTacticalFormParam( tacticalOld ).formName;
			
			Transform _lvBase = mBtnTactical.transform.Find("Lv_base");
			if(_lvBase != null){
				// The level badge shows only for an index above zero whose form is not a PVP form.
				if(tacticalOld > 0 && !TacticalForm.GetTacticalFormParam( tacticalOld ).isPvp){
					_lvBase.gameObject.SetActive(true);
					ProjectUtil.GetComponentFromObj<UILabel>(_lvBase,"txt_positionlv").text = 
						"Lv." + TacticalForm.GetNowLevel( tacticalOld ).ToString();
				}else{
					_lvBase.gameObject.SetActive(false);
				}
			}



			//ステータス再計算
			int sumPoint = 0;
			int sumHp = 0;
			int sumAttackP = 0;
			int sumAttackM = 0;
			int sumDefenceP = 0;
			int sumDefenceM = 0;

			// Per-rarity cost caps, indices 0 to 4 as CharController.RARELITY, plus flags for
			// which caps got an arena bonus.
			int[] tCostMax = new int[5];
			bool[] tCostArena = new bool[5];
			int tCostSum = 0;

			if(mMode == MODE.MULTI){
				//マルチ用
				for(int ii=0;ii<2;ii++){
					_hero = mHeroList[multiDeck.charaId[ii]];
					if(_hero.data == null){
						//キャラがいなければ
						//continueで飛ばします
						continue;
					}
					sumPoint += _hero.data.totalPoint;
					sumHp += _hero.data.totalCharParam.hp;
					// ToString("0") rounds the stat to a whole number before parsing, so 12.6 adds
					// 13.
					sumAttackP += int.Parse(_hero.data.totalCharParam.physicsAttack.ToString("0"));
					sumAttackM += int.Parse(_hero.data.totalCharParam.magicAttack.ToString("0"));
					sumDefenceP += int.Parse(_hero.data.totalCharParam.physicsDefence.ToString("0"));
					sumDefenceM += int.Parse(_hero.data.totalCharParam.magicDefence.ToString("0"));
				}
			}else if(mMode == MODE.TOWER){
				//神殿用
				GuildTowerConfig guildConfig = DataManager.getGuildBasicManager().getGuildTowerConfig();
				//ギルド情報を取得
				GuildTowerInfo guildInfo = DataManager.getGuildBasicManager().getGuildTowerInfo();
				GuildUserTower userInfo = null;
				//ギルド詳細情報が存在するかどうか
				if( DataManager.getGuildBasicManager().getMyGuildUserData() != null ){
					userInfo = DataManager.getGuildBasicManager().getMyGuildUserData().mineInfo.tower;
				}
				if(guildConfig != null){
					for(int ii=0;ii<5;ii++){
						tCostMax[ii] = guildConfig.getTowerCharaCostByRare((CharController.RARELITY)ii,false);
						
						if(guildInfo != null && userInfo != null){
							bool isArena = false;
							int arena = guildInfo.GetFloorInfo( userInfo.playEnableHierarchy - 1 ).GetArc( (CharController.RARELITY)ii );
							isArena = (arena > 0);
							tCostArena[ii] = isArena;
							tCostMax[ii] += arena;
						}
					}
				}
				
				for(int ii=0;ii<5;ii++){
					//神殿スロット分だけ情報取得
					_hero = mHeroList[towerDeck.charaId[ii]];
					if(_hero.data == null){
						continue;
					}
					// Slots whose item model is not a CharBaseData are skipped, so they add
					// neither stats nor cost.
					CharBaseData _userChar = ItemUtil.GetItemModel(_hero.data.id) as CharBaseData;
					if(_userChar == null){
						continue;
					}
					//キャラのステータスを計算
					CharData _tData = new CharData(_userChar,_hero.user,mCity,null,true);
					sumPoint += _tData.totalPoint;
					sumHp += _tData.totalCharParam.hp;
					sumAttackP += int.Parse(_tData.totalCharParam.physicsAttack.ToString("0"));
					sumAttackM += int.Parse(_tData.totalCharParam.magicAttack.ToString("0"));
					sumDefenceP += int.Parse(_tData.totalCharParam.physicsDefence.ToString("0"));
					sumDefenceM += int.Parse(_tData.totalCharParam.magicDefence.ToString("0"));
					if(guildConfig != null){
						// The cost total adds each hero's tower cost plus the arena bonus for that
						// hero's rarity.
						tCostSum += guildConfig.getTowerCharaCost(_hero.data.userData,false);
					}
					//ギルド情報を取得
					GuildTowerInfo tower_guildInfo = DataManager.getGuildBasicManager().getGuildTowerInfo();
					// This reads the guild user data with the same null check used above.
					GuildUserTower tower_userInfo = DataManager.getGuildBasicManager().getMyGuildUserData() != null ? DataManager.getGuildBasicManager().getMyGuildUserData().mineInfo.tower : null;
					if( tower_guildInfo != null && tower_userInfo != null ){
						//アリーナボーナスのパラメータ取得
						tCostSum += tower_guildInfo.GetFloorInfo( tower_userInfo.playEnableHierarchy - 1 ).GetArc( _hero.data.rarelity );
					}

				}
			}else if(mMode == MODE.PVPPARTY){
				//PVP用
				for(int ii=0;ii<5;ii++){
					_hero = mHeroList[pvpDeck.charaId[ii]];
					if(_hero.data == null){
						continue;
					}
					CharBaseData _userChar = ItemUtil.GetItemModel(_hero.data.id) as CharBaseData;
					if(_userChar == null){
						continue;
					}
					CharData _tData = new CharData(_userChar,_hero.user,mCity,(tacticalOld < 0 ? null : new TacticalForm( tacticalOld, ii, 1 )),true );
					sumPoint += _tData.totalPoint;
					sumHp += _tData.totalCharParam.hp;
					sumAttackP += int.Parse(_tData.totalCharParam.physicsAttack.ToString("0"));
					sumAttackM += int.Parse(_tData.totalCharParam.magicAttack.ToString("0"));
					sumDefenceP += int.Parse(_tData.totalCharParam.physicsDefence.ToString("0"));
					sumDefenceM += int.Parse(_tData.totalCharParam.magicDefence.ToString("0"));
				}
			}else{
				//通常・聖遺物用
				for(int ii=0;ii<5;ii++){
					_hero = (mMode == MODE.RELICS ? mHeroList[relicsDeck.charaId[ii]] : mHeroList[singleDeck.charaId[ii]]);
					if(_hero.data == null){
						continue;
					}
					CharBaseData _userChar = ItemUtil.GetItemModel(_hero.data.id) as CharBaseData;
					if(_userChar == null){
						continue;
					}
					//キャラクターステータス更新
					CharData _tData = new CharData(_userChar,_hero.user,mCity,(tacticalOld < 0 ? null : new TacticalForm( tacticalOld, ii, TacticalForm.GetNowLevel( tacticalOld ) )),true );
					sumPoint += _tData.totalPoint;
					sumHp += _tData.totalCharParam.hp;
					sumAttackP += int.Parse(_tData.totalCharParam.physicsAttack.ToString("0"));
					sumAttackM += int.Parse(_tData.totalCharParam.magicAttack.ToString("0"));
					sumDefenceP += int.Parse(_tData.totalCharParam.physicsDefence.ToString("0"));
					sumDefenceM += int.Parse(_tData.totalCharParam.magicDefence.ToString("0"));
				}
			}

			//ステータス挿入
			ProjectUtil.GetComponentFromObj<UILabel>(mScnDeckStat.transform,"num_total").text = sumPoint.ToString().PadLeft(6);
			ProjectUtil.GetComponentFromObj<UILabel>(mScnDeckStat.transform,"num_hp").text = sumHp.ToString().PadLeft(5);
			ProjectUtil.GetComponentFromObj<UILabel>(mScnDeckStat.transform,"num_atk").text = sumAttackP.ToString().PadLeft(5);
			ProjectUtil.GetComponentFromObj<UILabel>(mScnDeckStat.transform,"num_guard").text = sumDefenceP.ToString().PadLeft(5);
			ProjectUtil.GetComponentFromObj<UILabel>(mScnDeckStat.transform,"num_m_atk").text = sumAttackM.ToString().PadLeft(5);
			ProjectUtil.GetComponentFromObj<UILabel>(mScnDeckStat.transform,"num_m_guard").text = sumDefenceM.ToString().PadLeft(5);

			//コスト挿入
			ProjectUtil.GetComponentFromObj<UILabel>(mScnDeckCost,"num_cost").text = tCostSum.ToString();

			//ＰＶＰ用の総合値
			ProjectUtil.GetComponentFromObj<UILabel>(mScnDeckStatPvp.transform, "num_total").text = sumPoint.ToString().PadLeft(6);
			
			//レアリティごとのコスト上限をアップデートする
			//アリーナボーナスがあるものは色を変える
			for(int ii=0;ii<tCostMax.Length;ii++){
				// Labels are found by appending the rarity index to "num_costinfo0".
				var item = ProjectUtil.GetComponentFromObj<UILabel>(mBtnCostInfo,"num_costinfo0" + ii.ToString());
				item.text = tCostMax[ii].ToString();
				Color _color = Color.white;
				// Caps raised by an arena bonus are tinted; all others stay white.
				if(tCostArena[ii]) {
					ColorUtility.TryParseHtmlString( "#FF9977", out _color );
				}
				item.color = _color;
			}
			
			//編成名
			if(mMode == MODE.MULTI){
				// The party name label follows the mode's deck, like the other label blocks here.
				mLblPartyName.text = multiDeck.name;
			}else if(mMode == MODE.TOWER){
				mLblPartyName.text = towerDeck.name;
			}else if(mMode == MODE.RELICS){
				mLblPartyName.text = relicsDeck.name;
			}else if(mMode == MODE.PVPPARTY){
				mLblPartyName.text = pvpDeck.name;
			}else{
				mLblPartyName.text = singleDeck.name;
			}
		}
	}
	//デッキアイコンをセットする
	private void setDeckIcon(int id,iconInfo icon,Transform parent){
		// Card info is set on every call, but the show/hide and reparenting run only when the
		// cached name differs from the id.
		heroInfo info = mHeroList[id];
		icon.card.info = info.data;
		if(int.Parse(icon.obj.name) == id) {
			return;
		}
		icon.obj.name = id.ToString("D4");
		// An id with no data hides the icon; otherwise the icon moves under the front or back
		// anchor, based on the chara's position.
		if(info.data == null){
			//情報が存在しない
			icon.obj.gameObject.SetActive(false);
		}else{
			icon.obj.gameObject.SetActive(true);
			//前衛か後衛か　ポジション
			Transform _parent = ProjectUtil.findObj( parent, info.data.position == CharController.POSITION.FRONT ? "icon_front" : "icon_back");
			icon.obj.SetParent(_parent,false);
		}
	}
	//昇格アイテムの枠ごとにtrueとかfalseとか入れる
	private void setEquipInfo(out List<bool> lst,CharData dat){
		// Six flags, one per promote item slot, each true when that item is not yet set and
		// checkPromote returns 0 for the item's id at the current promote rank.
		lst = new List<bool>();
		for(int ii=0;ii<6;ii++){
			lst.Add(!dat.userData.promoteItem[ii] && SceneHeroInfo.checkPromote(dat.promoteData.GetPromoteId(dat.userData.promoteNum,ii)) == 0);
		}
	}
	private void setExtraInfo(out List<bool> lst,CharData dat){
		// Extra flags exist only from promote 4 upward, in the order HP, physical attack, magic
		// attack, physical defence, magic defence; below rank 4 the list is null.
		if(dat.userData.promoteNum >= 4){
			lst = new List<bool>();
			lst.Add(dat.userData.extraHpParam < dat.promoteExtra.maxHpParam && SceneHeroInfo.checkExtra(1));
			lst.Add(dat.userData.extraPAtkParam < dat.promoteExtra.maxPAtkParam && SceneHeroInfo.checkExtra(2));
			lst.Add(dat.userData.extraMAtkParam < dat.promoteExtra.maxMAtkParam && SceneHeroInfo.checkExtra(3));
			lst.Add(dat.userData.extraPDefParam < dat.promoteExtra.maxPDefParam && SceneHeroInfo.checkExtra(4));
			lst.Add(dat.userData.extraMDefParam < dat.promoteExtra.maxMDefParam && SceneHeroInfo.checkExtra(5));
		}else{
			lst = null;
		}
	}
	private void setAccessoryInfo(out List<int> lst,CharData dat){
		lst = new List<int>();
		for(int ii=0;ii<dat.EquipAccessoryCategory.Length;ii++){
			int tValue = 0;
			// Each entry is a bit set: 1 when the slot's category is valid and checkAccessory
			// passes, 2 when the removal filter is on and the equipped item is above five stars,
			// so values range from 0 to 3.
			if(dat.EquipAccessoryCategory[ii] != ItemAccessory.Category.INVALID && SceneHeroInfo.checkAccessory(dat.EquipAccessoryCategory[ii],dat.id)){
				tValue |= 1;
			}
			ItemAccessory item = ItemUtil.GetItemModel(dat.userData.equipAccessory[ii]) as ItemAccessory;
			if(mAcsRmvFilter && item != null && item.starRare > 5){
				tValue |= 2;
			}
			lst.Add(tValue);
		}
	}
}
