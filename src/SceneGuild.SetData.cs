/*
 * Fills every part of the guild scene's UI from the guild data held in mData, the player's own
 * data and the master tables. It runs clrData first, then reads the player's guild user data and
 * the joined guild's base data. When there is no guild, most values fall back to empty text, zero
 * or a default enum. It builds guild bars with makeGuildBar and user bars with makeUserBar, stacks
 * them in their scroll views and records each one in the matching list field. It also rebuilds the
 * mGuild and mUser dictionaries, keyed by guild public id and by friend id, which the lookup near
 * the end reads. The member lists, the round table and the facilities are built only when
 * isJoinGuild is true and guildbase exists. PlayerPrefs are written for the role, only when that
 * key is missing, and for the member sort.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Globalization;
using AEAuth3;

// ギルドシーン処理.
public partial class SceneGuild : AbstractScene {
	// 表示前の設定.
	private void setData()
	{
		// エラー判定要素の初期化.
		this.clrData();
		
		// グローバルデータの取得.
		GuildUserData guilduser = this.mData.getMyGuildUserData();
		// Taken once, so the attendance checks further down all compare against the same instant.
		DateTime time_now = TimeManager.Now;

		// ヒーロー設定.
		this.mHero[0].id = guilduser.heroIdByTower;
		this.mHero[1].id = guilduser.heroIdByLobby;
		this.mHero[2].id = guilduser.heroIdByBuff;
		// Slots 0, 1 and 2 hold the tower, lobby and buff heroes. For each card the sibling
		// "Status" object is filled in. When the user chara data or the base model cannot be
		// found, charcard stays null and every field shows empty text, "0" or the inactive
		// sprites.
		foreach (CharCardScenario hero in this.mHero) {
			// カードデータ取得.
			UserCharaData userchar = DataManager.GetUserCharadata(hero.id);
			CharBaseData charbase = ItemUtil.GetItemModel(hero.id) as CharBaseData;
			// A CharData is built only when both lookups succeed. Either one missing is treated as
			// "no hero".
			CharData charcard = userchar != null && charbase != null ? new CharData(charbase, userchar, DataManager.mCityParam) : null;
			// カード表示.
			Transform t = ProjectUtil.findObj(hero.transform.parent, "Status");
			ProjectUtil.GetComponentFromObj<UILabel>(t, "txt_name").text = charcard == null ? string.Empty : charcard.charName;
			UISprite s = ProjectUtil.GetComponentFromObj<UISprite>(t, "img_rarity");
			// The suffix starts as "c", so any rarity not named below keeps it. The same suffix
			// picks both the name sprite and the plus-mark sprite, so the two always match.
			string ex = "c";
			if (charcard != null) {
				if (charcard.rarelity == CharController.RARELITY.SSR) {
					ex = "ssr";
				} else if (charcard.rarelity == CharController.RARELITY.SR) {
					ex = "sr";
				} else if (charcard.rarelity == CharController.RARELITY.R) {
					ex = "r";
				} else if (charcard.rarelity == CharController.RARELITY.UC) {
					ex = "uc";
				}
			}
			s.spriteName = charcard == null ? string.Empty : "fnt_heroname_" + ex;
			// The plus mark shows only when isAllExtra is nonzero. An empty sprite name hides it.
			ProjectUtil.GetComponentFromObj<UISprite>(s.transform, "mark_plus").spriteName = charcard == null || charcard.userData.isAllExtra == 0 ? string.Empty : "mark_explus_" + ex;
			// PadLeft(2) right-aligns one-digit levels: 7 becomes " 7", while 10 or 100 are
			// unchanged.
			ProjectUtil.GetComponentFromObj<UILabel>(t, "num_lv").text = charcard == null ? "0" : charcard.userData.level.ToString().PadLeft(2);
			Transform p = ProjectUtil.findObj(t, "Limitover");
			// The four gauge sprites memori01 to memori04 light up while their index is at or
			// below limitOverNum. For example, limitOverNum 2 lights 01 and 02 and leaves 03 and
			// 04 as "nor".
			for (int j = 1; j <= 4; j++) {
				s = ProjectUtil.GetComponentFromObj<UISprite>(p, "memori0" + j.ToString());
				s.spriteName = charcard == null || charcard.userData.limitOverNum < j ? "hero_limit_memori_nor" : "hero_limit_memori_act";
			}
			p = ProjectUtil.findObj(t, "Rebirth");
			// Same four-step gauge, driven by promoteNum instead.
			for (int j = 1; j <= 4; j++) {
				s = ProjectUtil.GetComponentFromObj<UISprite>(p, "memori0" + j.ToString());
				s.spriteName = charcard == null || charcard.userData.promoteNum < j ? "hero_rebirth_memori_nor" : "hero_rebirth_memori_act";
			}
			// バージョン表示.
			UILabel l = ProjectUtil.GetComponentFromObj<UILabel>(t, "txt_version");
			l.text = charcard == null ? string.Empty : charcard.variationName;
			// The version label is hidden whenever its text is null or empty, which also covers a
			// missing card.
			l.gameObject.SetActive(!string.IsNullOrEmpty(l.text));
		}

		// 自分のロール.
		this.mRole = guilduser.role;
		// The role is saved only if no value is stored yet. An existing stored role is never
		// overwritten here, while mRole always takes the current role.
		if (!PlayerPrefs.HasKey(PREFS_GUILD_ROLE)) {
			// 保存されていないので、取得する.
			PlayerPrefs.SetInt(PREFS_GUILD_ROLE, (int)this.mRole);
		}

		// ギルド参加情報を取得.
		GuildBaseData guildbase = this.mData.getJoinGuildBaseData();
		// These four fields get fixed defaults when the player has no guild: not limited, id 0,
		// TYPE_1 and AUTO.
		this.mLimited = guildbase == null ? false : guildbase.isLimitedGuild;
		this.mGuildId = guildbase == null ? 0 : guildbase.publicId;
		this.mPolicy = guildbase == null ? GuildActivityPolicy.TYPE_1 : guildbase.activityPolicy;
		this.mRule = guildbase == null ? GuildApprovalRule.AUTO : guildbase.approvalRule;

		// 主力ヒーロー.
		int mastercharid = this.mLimited ? 0 : guildbase == null ? guilduser.heroIdByLobby : guildbase.masterHeroId;
		this.mMenuHero.id = mastercharid;
		this.mEditHero.id = mastercharid;
		this.mSettingHero.id = mastercharid;

		// ギルド情報を表示.
		string name = guildbase == null ? string.Empty : guildbase.guildName;
		// The chained assignment puts the guild name into the edit label and the local variable in
		// one step. The local is then copied to the menu and lobby labels.
		name = this.mLblEditName.text = name;
		this.mLblMenuName.text = name;
		this.mLblLobbyName.text = name;
		this.mLblEditComment.text = guildbase == null ? string.Empty : guildbase.guildComment;
		ProjectUtil.GetComponentFromObj<UILabel>(this.mGuiMenu, "txt_comment").text = guildbase == null ? string.Empty : guildbase.guildComment;
		// name is reused here for the total guild level text, with "0" when there is no guild.
		name = guildbase == null ? "0" : guildbase.guildTotalLevel.ToString();
		this.mLblEditLvl.text = name;
		this.mLblMenuLvl.text = name;
		this.mLblLobbyLvl.text = name;
		// Start and end of the limited period, both formatted with the ja-JP culture as month and
		// day. They are joined into one range string for the menu and lobby labels.
		name = this.mData.getLimitedStartTime().ToString("M月d日～", new CultureInfo("ja-JP")) + this.mData.getLimitedEndTime().ToString("M月d日迄", new CultureInfo("ja-JP"));
		this.mLblMenuLmt.text = name;
		this.mLblLobbyLmt.text = name;
		// Every limited-guild element (lobby label and button, menu label and both caution texts)
		// is shown or hidden by the same mLimited flag.
		this.mLblLobbyLmt.gameObject.SetActive(this.mLimited);
		this.mBtnLobbyLmt.SetActive(this.mLimited);
		this.mLblMenuLmt.gameObject.SetActive(this.mLimited);
		ProjectUtil.findObj(this.mGuiMenu.transform, "txt_caution_limitedguild").gameObject.SetActive(this.mLimited);
		ProjectUtil.findObj(this.mGuiPowerup.transform, "txt_caution_limited").gameObject.SetActive(this.mLimited);
		Transform t3;
		t3 = ProjectUtil.findObj(this.mGuiLobby.transform, "HeaderAll");
		ProjectUtil.GetComponentFromObj<UILabel>(t3, "num_tlv").text = guilduser.guildLevel.ToString();
		// The gauge fill is guildExp divided by the exp for the next level, with 0 when that value
		// is not positive. For example, 300 out of 1200 gives 0.25. Exp above the threshold is
		// clamped to a full gauge by Clamp01.
		int exp_next = UserUtil.GetNextGuildLevelExp(guilduser.guildLevel);
		float exp_rate = exp_next > 0 ? (float)guilduser.guildExp / exp_next : 0.0f;
		ProjectUtil.GetComponentFromObj<UISprite>(t3, "gage_gage").fillAmount = Mathf.Clamp01(exp_rate);
		ProjectUtil.GetComponentFromObj<UISprite>(t3, "icon_guildcoin").spriteName = "icon_gildcoin";
		// Shows the count of user item 20011, or "0" when the player does not hold it.
		ItemData guildcoin = DataManager.GetUserItem(20011);
		ProjectUtil.GetComponentFromObj<UILabel>(t3, "num_guildcoin").text = guildcoin == null ? "0" : guildcoin.num.ToString();
		ProjectUtil.findObj(t3, "mark_topguild").gameObject.SetActive( guildbase != null && guildbase.isTowerRankingEmblem );
		// Each sub-master label reads OFF with a black-to-grey gradient when sub-masters are
		// disabled or the guild is limited. Otherwise it reads ON with a blue gradient.
		// GetColorFromInt takes RGBA components in 0 to 255.
		for (int i = 0; i < this.mLblSettingSubmaster.Length; i++) {
			if (guilduser.disableSubMaster || this.mLimited) {
				this.mLblSettingSubmaster[i].text = "OFF";
				this.mLblSettingSubmaster[i].gradientTop = ProjectUtil.GetColorFromInt(0, 0, 0, 255);
				this.mLblSettingSubmaster[i].gradientBottom = ProjectUtil.GetColorFromInt(121, 121, 121, 255);
			} else {
				this.mLblSettingSubmaster[i].text = "ON";
				this.mLblSettingSubmaster[i].gradientTop = ProjectUtil.GetColorFromInt(0, 175, 225, 255);
				this.mLblSettingSubmaster[i].gradientBottom = ProjectUtil.GetColorFromInt(12, 64, 97, 255);
			}
		}
		// Unlike the sub-master setting, this switch depends only on disableActivityWrite. A
		// limited guild does not force it to OFF.
		for (int i = 0; i < this.mLblSettingActivity.Length; i++) {
			if (guilduser.disableActivityWrite) {
				this.mLblSettingActivity[i].text = "OFF";
				this.mLblSettingActivity[i].gradientTop = ProjectUtil.GetColorFromInt(0, 0, 0, 255);
				this.mLblSettingActivity[i].gradientBottom = ProjectUtil.GetColorFromInt(121, 121, 121, 255);
			} else {
				this.mLblSettingActivity[i].text = "ON";
				this.mLblSettingActivity[i].gradientTop = ProjectUtil.GetColorFromInt(0, 175, 225, 255);
				this.mLblSettingActivity[i].gradientBottom = ProjectUtil.GetColorFromInt(12, 64, 97, 255);
			}
		}
		// "誰？" stays as the text for any role other than master, sub-master or member.
		string role = "誰？";
		if (this.mRole == GuildUserRole.MASTER) {
			role = "マスター";
		} else if (this.mRole == GuildUserRole.SUB_MASTER) {
			role = "サブマスター";
		} else if (this.mRole == GuildUserRole.MEMBER) {
			role = "メンバー";
		}
		// The bracketed hex values are NGUI color tags in RRGGBBAA form. "[-]" returns to the
		// previous color, so only the role name is highlighted.
		ProjectUtil.GetComponentFromObj<UILabel>(this.mGuiMenu, "txt_userposition").text = "[341B00FF]あなたは[009EB9FF]" + role + "[-]です";
		// Member count is shown against a fixed "/30" in the text.
		ProjectUtil.GetComponentFromObj<UILabel>(this.mGuiMenu, "num_member").text = (guildbase == null ? "0" : guildbase.memberNum.ToString()) + "/30";
		List<FriendUserData> memberlist = this.mData.getJoinGuildMemberList();
		// The master's name comes from the member list entry whose role is MASTER. If there is
		// none, it falls back to guildbase.masterName, then to empty text.
		FriendUserData master = (memberlist == null) ? null : memberlist.Find(itm => (itm.guildData != null && itm.guildData.role == GuildUserRole.MASTER));
		ProjectUtil.GetComponentFromObj<UILabel>(this.mGuiMenu, "txt_mastername").text = master == null ? (guildbase == null ? string.Empty : guildbase.masterName) : master.userName;
		ProjectUtil.GetComponentFromObj<UILabel>(this.mGuiMenu, "txt_policy").text = GuildBaseData.getActivityPolicyStr(this.mPolicy);
		ProjectUtil.GetComponentFromObj<UILabel>(this.mGuiMenu, "txt_approval").text = GuildBaseData.getGuildApprovalRuleStr(this.mRule);
		ProjectUtil.GetComponentFromObj<UILabel>(this.mGuiSetting, "txt_yourposition").text = "あなたは" + role + "です";
		for (int i = 0; i < this.mBtnSettingCandi.Length; i++) {
			// Master-change candidate buttons show only when the guild's mineInfo allows a master
			// change and the guild is not limited.
			this.mBtnSettingCandi[i].SetActive(guildbase != null && guildbase.mineInfo != null && guildbase.mineInfo.enableMasterChange && !mLimited);
		}
		this.setGuildInfo(ProjectUtil.findObj(this.mWinGuildJoin.transform, "GuildCmn_guildbar"), guildbase);
		// The invite button is for master and sub-master only, and both buttons are hidden in a
		// limited guild.
		ProjectUtil.findObj(this.mGuiLobby.transform, "Btn_invite").gameObject.SetActive((this.mRole == GuildUserRole.MASTER || this.mRole == GuildUserRole.SUB_MASTER) && !mLimited);
		ProjectUtil.findObj(this.mGuiLobby.transform, "Btn_message").gameObject.SetActive(!mLimited);


		// ギルド情報を表示(詳細画面).
		this.mGuild = new Dictionary<int, GuildBaseData>();
		if (guildbase != null) {
			this.mGuild.Add(guildbase.publicId, guildbase);
		}
		this.mUser = new Dictionary<string, FriendUserData>();
		#region おすすめギルドの表示
		// Bars are stacked downward: each bar is placed at vecEntry, then y drops by mSizGuildBar.
		// The scroll size is the stacked height plus a third of a bar. For example, three bars of
		// height 90 end at y = -270 and give a size of 270 + 30 = 300.
		Vector3 vecEntry = Vector3.zero;
		List<GuildBaseData> guilds = this.mData.getCustomGuildList(GuildBasicManager.CustomListType.GUILD_Recommend);
		foreach (GuildBaseData itm in guilds) {
			if (!this.mGuild.ContainsKey(itm.publicId))
			{
				this.mGuild.Add(itm.publicId, itm);
			}
			// Every guild bar in these lists has its Btn_ok turned on.
			Transform t = this.makeGuildBar(itm);
			ProjectUtil.findObj(t, "Btn_ok").gameObject.SetActive(true);
			t.localPosition = vecEntry;
			vecEntry.y -= this.mSizGuildBar;
			this.mLstEntry[0].Add(t);
		}
		this.mScrEntry[0].setSize(-vecEntry.y + this.mSizGuildBar / 3);
		#endregion おすすめギルドの表示
		#region フレンドギルドの申請から来た人が申請してきたギルドの表示
		vecEntry = Vector3.zero;
		guilds = this.mData.getCustomGuildList(GuildBasicManager.CustomListType.GUILD_RequestJoinFromUserToGuild);
		foreach (GuildBaseData itm in guilds) {
			if (!this.mGuild.ContainsKey(itm.publicId))
			{
				this.mGuild.Add(itm.publicId, itm);
			}
			Transform t = this.makeGuildBar(itm);
			ProjectUtil.findObj(t, "Btn_ok").gameObject.SetActive(true);
			t.localPosition = vecEntry;
			vecEntry.y -= this.mSizGuildBar;
			this.mLstEntry[1].Add(t); 
		}
		this.mScrEntry[1].setSize(-vecEntry.y + this.mSizGuildBar / 3);
		UILabel lbl_num_request = ProjectUtil.GetComponentFromObj<UILabel>(this.mGuiEntry, "num_request");
		// The number of bars built for slot 1 is shown as "n/10件".
		int request_num = this.mLstEntry[1].Count;
		lbl_num_request.text = request_num.ToString() + "/10件";
		#endregion フレンドギルドの申請から来た人が申請してきたギルドの表示
		#region フレンドギルドの申請から来た人が申請したフレンドギルドの表示
		vecEntry = Vector3.zero;
		guilds = this.mData.getCustomGuildList(GuildBasicManager.CustomListType.GUILD_RequestJoinFromGuildToUser);
		foreach (GuildBaseData itm in guilds) {
			if (!this.mGuild.ContainsKey(itm.publicId))
			{
				this.mGuild.Add(itm.publicId, itm);
			}
			Transform t = this.makeGuildBar(itm);
			ProjectUtil.findObj(t, "Btn_ok").gameObject.SetActive(true);
			t.localPosition = vecEntry;
			vecEntry.y -= this.mSizGuildBar;
			this.mLstEntry[2].Add(t); 
		}
		this.mScrEntry[2].setSize(-vecEntry.y + this.mSizGuildBar / 3);
		UILabel lbl_num_friendAll = ProjectUtil.GetComponentFromObj<UILabel>(this.mGuiEntry, "num_friendall");
		// The slot 2 count is shown as "n件", without an upper limit.
		int friend_num_all = this.mLstEntry[2].Count;
		lbl_num_friendAll.text = friend_num_all.ToString() + "件";
		#endregion フレンドギルドの申請から来た人が申請したフレンドギルドの表示
		#region ギルド申請者のみ抽出
		vecEntry = Vector3.zero;
		guilds = this.mData.getCustomGuildList(GuildBasicManager.CustomListType.GUILD_AnotherFriend);

		foreach (GuildBaseData itm in guilds) {
			if (!this.mGuild.ContainsKey(itm.publicId))
			{
				this.mGuild.Add(itm.publicId, itm);
			}
			Transform t = this.makeGuildBar(itm);
			ProjectUtil.findObj(t, "Btn_ok").gameObject.SetActive(true);
			t.localPosition = vecEntry;
			vecEntry.y -= this.mSizGuildBar;
			this.mLstEntry[3].Add(t);
		}
		this.mScrEntry[3].setSize(-vecEntry.y + this.mSizGuildBar / 3);
		#endregion 
		// The four entry scroll views are reset and scrolled to the top. The "empty" label of a
		// slot is shown only when that slot built no bars. The loop expects mLstEntry and
		// mLblEntry to have at least as many entries as mScrEntry.
		for (int cnt = 0; cnt < this.mScrEntry.Length; cnt++) {
			this.mScrEntry[cnt].Reset();
			this.mScrEntry[cnt].resetScroll(0);
			this.mLblEntry[cnt].SetActive( this.mLstEntry[cnt].Count <= 0 );
		}

		// 検索結果.
		guilds = this.mData.getCustomGuildList(GuildBasicManager.CustomListType.GUILD_Search);
		vecEntry = Vector3.zero;
		foreach (GuildBaseData itm in guilds) {
			if (!this.mGuild.ContainsKey(itm.publicId))
			{
				this.mGuild.Add(itm.publicId, itm);
			}
			Transform t = this.makeGuildBar(itm);
			ProjectUtil.findObj(t, "Btn_ok").gameObject.SetActive(true);
			t.localPosition = vecEntry;
			vecEntry.y -= this.mSizGuildBar;
			this.mLstSearch.Add(t);
		}
		this.mScrSearch.Reset();
		this.mScrSearch.setSize(-vecEntry.y + this.mSizGuildBar / 3);
		this.mScrSearch.resetScroll(0);
		this.mLblSearch.text = this.mLstSearch.Count > 0 ? string.Empty : "該当するギルドがありません";
		// ギルド検索条件.
		ProjectUtil.GetComponentFromObj<UILabel>(this.mGuiSearch, "txt_guildname").text = this.mInpGuildSearchName.value;
		// Maps the search policy to a toggle index: TYPE_1, TYPE_2 and TYPE_3 give 0, 1 and 2, and
		// any other policy gives 3. The summary text is copied from that toggle's "txt" child, so
		// it matches the toggle on screen.
		int idx = 3;
		if (this.mGldSearchPolicy == GuildActivityPolicy.TYPE_1) {
			idx = 0;
		} else if (this.mGldSearchPolicy == GuildActivityPolicy.TYPE_2) {
			idx = 1;
		} else if (this.mGldSearchPolicy == GuildActivityPolicy.TYPE_3) {
			idx = 2;
		}
		ProjectUtil.GetComponentFromObj<UILabel>(this.mGuiSearch, "txt_policy").text = ProjectUtil.GetComponentFromObj<UILabel>(this.mTglGuildSearchPolicy[idx].transform, "txt").text;
		// AUTO gives 0, NEED_ACCEPT gives 1, and any other rule gives 2.
		if (this.mGldSearchRule == GuildApprovalRule.AUTO) {
			idx = 0;
		} else if (this.mGldSearchRule == GuildApprovalRule.NEED_ACCEPT) {
			idx = 1;
		} else {
			idx = 2;
		}
		ProjectUtil.GetComponentFromObj<UILabel>(this.mGuiSearch, "txt_approval").text = ProjectUtil.GetComponentFromObj<UILabel>(this.mTglGuildSearchRule[idx].transform, "txt").text;
		// A member filter n above 0 selects toggle n - 1 (for example, 2 selects index 1). Zero or
		// a negative value selects index 3.
		idx = (this.mGldSearchMember > 0) ? this.mGldSearchMember - 1 : 3;
		ProjectUtil.GetComponentFromObj<UILabel>(this.mGuiSearch, "num_member").text = ProjectUtil.GetComponentFromObj<UILabel>(this.mTglGuildSearchMember[idx].transform, "txt").text;

		// 申請中表示.
		List<FriendUserData> friends;
		// Only a master or sub-master receives the join-request list. Anyone else gets an empty
		// list, so the approval panel shows its "none" text and no badges.
		friends = (this.mRole == GuildUserRole.MASTER || this.mRole == GuildUserRole.SUB_MASTER) ? this.mData.getCustomFriendList(GuildBasicManager.CustomListType.USER_RequestJoinFromUserToGuild) : new List<FriendUserData>();
		vecEntry = Vector3.zero;
		foreach (FriendUserData itm in friends) {
			if (!this.mUser.ContainsKey(itm.friendId))
			{
				this.mUser.Add(itm.friendId, itm);
			}
			// Each applicant gets two bars: one for the approval panel and one moved to the
			// approval window's layer. Both sit at the same vecEntry, and y advances only after
			// the second, so the rows of the two lists line up.
			Transform t = this.makeUserBar(itm);
			ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(t, "Btn01"), "txt").text = "承認";
			ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(t, "Btn02"), "txt_ok").text = "拒否";
			ProjectUtil.findObj(ProjectUtil.findObj(t, "Btn02"), "master").gameObject.SetActive(false);
			t.localPosition = vecEntry;
			this.mLstApproval.Add(t);
			// ウィンドウ表示用にもUI生成.
			t = this.makeUserBar(itm);
			ProjectUtil.SetLayer(t.gameObject, this.mScrWinApproval.gameObject.layer);
			ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(t, "Btn01"), "txt").text = "承認";
			ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(t, "Btn02"), "txt_ok").text = "拒否";
			ProjectUtil.findObj(ProjectUtil.findObj(t, "Btn02"), "master").gameObject.SetActive(false);
			t.localPosition = vecEntry;
			vecEntry.y -= this.mSizFriendBar;
			this.mLstWinApproval.Add(t);
		}
		// Both approval scroll views get the same size, from the shared row count, before being
		// reset and scrolled to the top.
		this.mScrApproval.setSize(-vecEntry.y + this.mSizFriendBar / 3);
		this.mScrApproval.Reset();
		this.mScrApproval.resetScroll(0);
		this.mScrWinApproval.setSize(-vecEntry.y + this.mSizFriendBar / 3);
		this.mScrWinApproval.Reset();
		this.mScrWinApproval.resetScroll(0);
		ProjectUtil.GetComponentFromObj<UILabel>(this.mGuiApproval, "num_member").text = (guildbase == null ? "0" : guildbase.memberNum.ToString()) + "/30";
		// AllCancel and all four request badges depend on the same count. With no bars, only
		// txt_none is shown.
		ProjectUtil.findObj(this.mGuiApproval.transform, "AllCancel").gameObject.SetActive( this.mLstApproval.Count > 0 );
		ProjectUtil.findObj(this.mGuiApproval.transform, "txt_none").gameObject.SetActive( !(this.mLstApproval.Count > 0) );
		this.mBadgeMenuApply.SetActive( this.mLstApproval.Count > 0 );
		ProjectUtil.findObj(ProjectUtil.findObj(this.mGuiMenu.transform, "Btn_guildsetting"), "mark_badge").gameObject.SetActive( this.mLstApproval.Count > 0 );
		ProjectUtil.findObj(ProjectUtil.findObj(this.mGuiSettingMaster.transform, "Btn_02"), "mark_badge").gameObject.SetActive( this.mLstApproval.Count > 0 );
		ProjectUtil.findObj(ProjectUtil.findObj(this.mGuiSettingSub.transform, "Btn_02"), "mark_badge").gameObject.SetActive( this.mLstApproval.Count > 0 );
		
		#region 各シーンのフレンドを表示
		// mMemberIdx is reused as a running position counter in the guild member loop below.
		this.mMemberIdx = 0;
		// ギルド未所属の時は、表示処理をスキップ.
		if(this.mData.isJoinGuild() && guildbase != null) {
			// ギルド推薦ユーザー.
			friends = ( this.mRole == GuildUserRole.MASTER || this.mRole == GuildUserRole.SUB_MASTER ) ? this.mData.getCustomFriendList(GuildBasicManager.CustomListType.USER_Recommend) : new List<FriendUserData>();
			foreach (FriendUserData itm in friends) {
				if (!this.mUser.ContainsKey(itm.friendId))
				{
					this.mUser.Add(itm.friendId, itm);
				}
				Transform t = this.makeUserBar(itm);
				ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(t, "Btn01"), "txt").text = "勧誘";
				ProjectUtil.findObj(t, "Btn02").gameObject.SetActive(false);
				this.mLstMember[0].Add(t);
			}
			this.mScrMember[0].setSize(this.mSizFriendBar * this.mLstMember[0].Count + this.mSizFriendBar / 3);
			this.sortUser(this.mLstMember[0], SORT.TOWER, false);
			
			// 検索ユーザー.
			friends = ( this.mRole == GuildUserRole.MASTER || this.mRole == GuildUserRole.SUB_MASTER ) ? this.mData.getCustomFriendList(GuildBasicManager.CustomListType.USER_Search) : new List<FriendUserData>();
			foreach (FriendUserData itm in friends) {
				if (!this.mUser.ContainsKey(itm.friendId))
				{
					this.mUser.Add(itm.friendId, itm);
				}
				Transform t = this.makeUserBar(itm);
				ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(t, "Btn01"), "txt").text = "勧誘";
				ProjectUtil.findObj(t, "Btn02").gameObject.SetActive(false);
				this.mLstMember[1].Add(t);
			}
			this.mScrMember[1].setSize(this.mSizFriendBar * this.mLstMember[1].Count + this.mSizFriendBar / 3);
			// The searched-user slot is ordered by sortSearch, while slots 0, 2 and 3 use sortUser
			// by TOWER.
			this.sortSearch();

			// 申請中ユーザー.
			friends = ( this.mRole == GuildUserRole.MASTER || this.mRole == GuildUserRole.SUB_MASTER ) ? this.mData.getCustomFriendList(GuildBasicManager.CustomListType.USER_RequestJoinFromGuildToUser) : new List<FriendUserData>();
			foreach (FriendUserData itm in friends) {
				if (!this.mUser.ContainsKey(itm.friendId))
				{
					this.mUser.Add(itm.friendId, itm);
				}
				Transform t = this.makeUserBar(itm);
				// Users the guild has already invited get a "キャンセル" button instead of "勧誘".
				ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(t, "Btn01"), "txt").text = "キャンセル";
				
				ProjectUtil.findObj(t, "Btn02").gameObject.SetActive(false);
				this.mLstMember[2].Add(t);
			}
			this.mScrMember[2].setSize(this.mSizFriendBar * this.mLstMember[2].Count + this.mSizFriendBar / 3);
			this.sortUser(this.mLstMember[2], SORT.TOWER, false);
			
			// フレンドユーザー.
			friends = (this.mRole == GuildUserRole.MASTER || this.mRole == GuildUserRole.SUB_MASTER) ? this.mData.getCustomFriendList(GuildBasicManager.CustomListType.USER_Friend) : new List<FriendUserData>();
			foreach (FriendUserData itm in friends) {
				if (!this.mUser.ContainsKey(itm.friendId))
				{
					this.mUser.Add(itm.friendId, itm);
				}
				Transform t = this.makeUserBar(itm);
				ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(t, "Btn01"), "txt").text = "勧誘";
				ProjectUtil.findObj(t, "Btn02").gameObject.SetActive(false);
				this.mLstMember[3].Add(t);
			}
			this.mScrMember[3].setSize(this.mSizFriendBar * this.mLstMember[3].Count + this.mSizFriendBar / 3);
			this.sortUser(this.mLstMember[3], SORT.TOWER, false);
			
			// ギルドメンバー.
			friends = this.mData.getJoinGuildMemberList();
			foreach (FriendUserData itm in friends) {
				if (!this.mUser.ContainsKey(itm.friendId))
				{
					this.mUser.Add(itm.friendId, itm);
				}
				
				// Marks the player's own entry by comparing its friendId with the current user's
				// friendId.
				bool isMe = itm.friendId == DataManager.GetUserData().friendId;
				
				Transform t = this.makeUserBar(itm);
				// The friend-request button shows only when the bar's mark_friend is inactive, the
				// entry is not the player, and the guild is not limited. It therefore depends on
				// makeUserBar having already set mark_friend.
				ProjectUtil.findObj(t, "Btn01").gameObject.SetActive(!ProjectUtil.findObj(t, "mark_friend").gameObject.activeSelf && !isMe && !mLimited);
				ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(t, "Btn01"), "txt").text = "フレンド申請";
				
				// The "管理" button appears only for a master, and never on the master's own entry.
				ProjectUtil.findObj(t, "Btn02").gameObject.SetActive(this.mRole == GuildUserRole.MASTER && !isMe);
				ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(t, "Btn02"), "txt_ok").text = "管理";
				this.mLstMember[4].Add(t);
				// The player's own entry fills member detail slot 0, and its position in the
				// member list is stored in mMemIdx[0].
				if (isMe) {
					this.setMember(0, itm);
					this.mMemIdx[0] = this.mMemberIdx;
				}
				++this.mMemberIdx;
			}
			// mMemberIdx ends up at the player's own position. mMemIdx[0] is not cleared in this
			// method, so if the player is not in the list it keeps its earlier value. A negative
			// value is clamped to 0.
			this.mMemberIdx = this.mMemIdx[0];
			if (this.mMemberIdx < 0) this.mMemberIdx = 0;
			this.mScrMember[4].setSize(this.mSizFriendBar * this.mLstMember[4].Count + this.mSizFriendBar / 3);
			
			// IDで検索したユーザー.
			friends = ((this.mRole == GuildUserRole.MASTER || this.mRole == GuildUserRole.SUB_MASTER) && !string.IsNullOrEmpty(this.mIdSearch) ) ? this.mData.getCustomFriendList(GuildBasicManager.CustomListType.USER_Friend_Id) : new List<FriendUserData>();
			foreach (FriendUserData itm in friends) {
				if (!this.mUser.ContainsKey(itm.friendId))
				{
					this.mUser.Add(itm.friendId, itm);
				}
				Transform t = this.makeUserBar(itm);
				ProjectUtil.GetComponentFromObj<UILabel>(ProjectUtil.findObj(t, "Btn01"), "txt").text = "勧誘";
				ProjectUtil.findObj(t, "Btn02").gameObject.SetActive(false);
				this.mLstMember[5].Add(t);
			}
			
			// ソート.
			if (this.mSortMember == SORT.ATTEND &&
				this.mRole != GuildUserRole.MASTER &&
				this.mRole != GuildUserRole.SUB_MASTER) {
				this.mSortMember = SORT.ROLE;
				int sort = (int)this.mSortMember;
				if (this.mSortMemberUp) {
					sort += 100;
				}
				PlayerPrefs.SetInt(PREFS_SORT_MEMBER, sort);
			}
			this.sortMember();
			#endregion 各シーンのフレンドを表示
			#region 番台を表示
			// The round table and facility sections run only when the guild has mineInfo.
			GuildBaseDataMine infoMine = guildbase.mineInfo;
			if (infoMine != null) {
				GuildRoundTable table = infoMine.guildRoundTable;
				List<GuildRoundTable.HeroCondition> heroes = table.getHeroConditionList();
				int num_all = heroes.Count;
				int num_complete = 0;
				// num_all is the number of hero conditions. num_complete counts table seats that
				// have at least one member. For example, 5 conditions with 3 non-empty seats gives
				// "3/5" and 2 remaining.
				foreach (List<string> itms in table.tableComplete) {
					if (itms != null && itms.Count > 0) num_complete++;
				}
				
				// 表示切り替え.
				t3 = ProjectUtil.findObj(this.mWinTableSetting.transform, "base_text");
				// Under base_text, txt_info_max shows only when every seat is complete. Every
				// other child shows only while some seat is still open.
				foreach (Transform child in t3) {
					child.gameObject.SetActive( child.name == "txt_info_max" ? num_complete >= num_all : num_complete < num_all );
				}
				
				// データ更新.
				ProjectUtil.GetComponentFromObj<UILabel>(t3, "num_table").text = num_complete.ToString() + "/" + num_all.ToString();
				ProjectUtil.GetComponentFromObj<UILabel>(t3, "num_table_ladt").text = (num_all - num_complete).ToString();
				ProjectUtil.GetComponentFromObj<UILabel>(this.mGuiLobbyTblBase, "num_open").text = num_complete.ToString() + "/" + num_all.ToString();
				string date_from = table.getStartDateTime().ToString("yyyy年M月d日～", new CultureInfo("ja-JP"));
				string date_to = table.getEndDateTime().ToString("yyyy年M月d日", new CultureInfo("ja-JP"));
				ProjectUtil.GetComponentFromObj<UILabel>(this.mWinTableSetting.transform, "txt_label_period").text = date_from + date_to;
				t3 = ProjectUtil.findObj(this.mWinTableSetting.transform, "current");
				ProjectUtil.GetComponentFromObj<UILabel>(t3, "num_currenttxt").text = "[" + num_complete.ToString() + "/" + num_all.ToString() + "]";
				ProjectUtil.findObj(t3, "txt_maxbounus").gameObject.SetActive(num_complete >= num_all);
				
				// サウンド更新.
				this.mAuthLobbyTbl.sourceClip = num_complete <= 0 ? null : num_complete < num_all ? this.mClipLobbyTblEff : this.mClipLobbyTblMax;
				this.mAuthLobbyTbl.playOutTime = this.mAuthLobbyTbl.duration;
				this.mAuthLobbyTbl.gameObject.SetActive(num_complete > 0);
				this.mGuiLobbyTblEff.SetActive(num_complete > 0);
				this.mAuthTableSetting.sourceClip = num_complete <= 0 ? this.mClipTableSettingNone : num_complete < num_all ? this.mClipTableSettingEff : this.mClipTableSettingMax;
				this.mAuthTableSetting.playOutTime = this.mAuthTableSetting.duration;
				
				// 番台数値を更新.
				GuildTowerUpParam up_once = this.mData.caclJoinGuildTowerUpParam(0);
				idx = 0;
				string data = num_complete < num_all ? "+" : "[59D6FFFF]+";
				// Each stat with a positive per-seat value fills the next txt_effect0N label, so
				// the labels are packed in order. For example, if only hp and magicAttack are
				// positive, they land on 01 and 02. The shown number is the roundTable value
				// divided by 10 as a percent: 25 shows "2.5%".
				if (up_once.roundTableOnce.hp > 0) {
					UILabel l = ProjectUtil.GetComponentFromObj<UILabel>(t3, "txt_effect0" + (++idx).ToString());
					if (l != null) {
						l.text = "HP" + data + (up_once.roundTable.hp / 10f).ToString() + "%";
						l.gameObject.SetActive(true);
					}
				}
				if (up_once.roundTableOnce.physicsAttack > 0) {
					UILabel l = ProjectUtil.GetComponentFromObj<UILabel>(t3, "txt_effect0" + (++idx).ToString());
					if (l != null) {
						l.text = "物攻/物防" + data + (up_once.roundTable.physicsAttack / 10f).ToString() + "%";
						l.gameObject.SetActive(true);
					}
				}
				if (up_once.roundTableOnce.magicAttack > 0) {
					UILabel l = ProjectUtil.GetComponentFromObj<UILabel>(t3, "txt_effect0" + (++idx).ToString());
					if (l != null) {
						l.text = "魔攻/魔防" + data + (up_once.roundTable.magicAttack / 10f).ToString() + "%";
						l.gameObject.SetActive(true);
					}
				}
				if (up_once.roundTableOnce.physicsDefence > 0) {
					UILabel l = ProjectUtil.GetComponentFromObj<UILabel>(t3, "txt_effect0" + (++idx).ToString());
					if (l != null) {
						l.text = "物攻/物防" + data + (up_once.roundTable.physicsDefence / 10f).ToString() + "%";
						l.gameObject.SetActive(true);
					}
				}
				if (up_once.roundTableOnce.magicDefence > 0) {
					UILabel l = ProjectUtil.GetComponentFromObj<UILabel>(t3, "txt_effect0" + (++idx).ToString());
					if (l != null) {
						l.text = "魔攻/魔防" + data + (up_once.roundTable.magicDefence / 10f).ToString() + "%";
						l.gameObject.SetActive(true);
					}
				}
				Transform rest;
				// Hides every label after the last one filled, until findObj finds no label with
				// the next number. Labels therefore have to be numbered without gaps.
				while ((rest = ProjectUtil.findObj(t3, "txt_effect0" + (++idx).ToString())) != null) {
					rest.gameObject.SetActive(false);
				}
				t3 = ProjectUtil.findObj(this.mWinTableSetting.transform, "max");
				// Bonus multiplier shown as 1 + completeRatio / 1000. For example, 500 shows
				// "1.5".
				ProjectUtil.GetComponentFromObj<UILabel>(t3, "num_maxtxt").text = (1.0f + (float)table.mstGuildRoundTable.completeRatio / 1000).ToString();
				idx = 0;
				// The max panel repeats the same packing, but shows the roundTableOnce values
				// without the completion color.
				if (up_once.roundTableOnce.hp > 0) {
					UILabel l = ProjectUtil.GetComponentFromObj<UILabel>(t3, "txt_effect_max0" + (++idx).ToString());
					if (l != null) {
						l.text = "HP+" + (up_once.roundTableOnce.hp / 10f).ToString() + "%";
						l.gameObject.SetActive(true);
					}
				}
				if (up_once.roundTableOnce.physicsAttack > 0) {
					UILabel l = ProjectUtil.GetComponentFromObj<UILabel>(t3, "txt_effect_max0" + (++idx).ToString());
					if (l != null) {
						l.text = "物攻/物防+" + (up_once.roundTableOnce.physicsAttack / 10f).ToString() + "%";
						l.gameObject.SetActive(true);
					}
				}
				if (up_once.roundTableOnce.magicAttack > 0) {
					UILabel l = ProjectUtil.GetComponentFromObj<UILabel>(t3, "txt_effect_max0" + (++idx).ToString());
					if (l != null) {
						l.text = "魔攻/魔防+" + (up_once.roundTableOnce.magicAttack / 10f).ToString() + "%";
						l.gameObject.SetActive(true);
					}
				}
				if (up_once.roundTableOnce.physicsDefence > 0) {
					UILabel l = ProjectUtil.GetComponentFromObj<UILabel>(t3, "txt_effect_max0" + (++idx).ToString());
					if (l != null) {
						l.text = "物攻/物防+" + (up_once.roundTableOnce.physicsDefence / 10f).ToString() + "%";
						l.gameObject.SetActive(true);
					}
				}
				if (up_once.roundTableOnce.magicDefence > 0) {
					UILabel l = ProjectUtil.GetComponentFromObj<UILabel>(t3, "txt_effect_max0" + (++idx).ToString());
					if (l != null) {
						l.text = "魔攻/魔防+" + (up_once.roundTableOnce.magicDefence / 10f).ToString() + "%";
						l.gameObject.SetActive(true);
					}
				}
				while ((rest = ProjectUtil.findObj(t3, "txt_effect_max0" + (++idx).ToString())) != null) {
					rest.gameObject.SetActive(false);
				}
				// 番台画像を更新.
				float rot = 0.0f;
				// Heroes are spread evenly around a circle at 360 / num_all degrees apart; for
				// example, 6 heroes are 60 degrees apart. The guard avoids dividing by zero when
				// there are no heroes.
				float itvl = num_all > 0 ? 360.0f / num_all : 0.0f;
				idx = 0;
				foreach (GuildRoundTable.HeroCondition hero in heroes) {
					// tableComplete is read at the same index as the hero condition, so the two
					// lists are paired by position. A null seat counts as empty.
					List<string> members = table.tableComplete[idx];
					if (members == null) members = new List<string>();
					CharBaseData baseCharData = ItemUtil.GetItemModel(hero.charaId) as CharBaseData;
					// A missing model is replaced by an empty CharBaseData. The icon data is made
					// from the condition's level and promoteNum, with limitOverNum set to 4.
					if (baseCharData == null) baseCharData = new CharBaseData();
					UserCharaData userData = new UserCharaData();
					userData.limitOverNum = 4;
					userData.level = hero.level;
					userData.promoteNum = hero.promoteNum;
					CharData card = new CharData(baseCharData, userData, new CityRateParam(), null, true);
					
					// カード作成してカードサイズを調節、空っぽの親オブジェクトを作成して角度をつけて親に置く、カード位置をその下にして空っぽの親を回転させる、数値を入れて完成.
					Transform tableSettingBaseIconPos = new GameObject(idx.ToString()).transform;
					tableSettingBaseIconPos.gameObject.layer = this.mWinTblSetHero.gameObject.layer;
					tableSettingBaseIconPos.SetParent(this.mWinTblSetHero, false);
					tableSettingBaseIconPos.localEulerAngles = new Vector3(0, 0, -rot);
					Transform tableSettingBaseIconCard = UnityEngine.Object.Instantiate(this.mCardIcon).transform;
					// These child objects are removed from the card copy before it is shown.
					ProjectUtil.destroyObj(tableSettingBaseIconCard, "Auth_Limitover");
					ProjectUtil.destroyObj(tableSettingBaseIconCard, "Auth_Limitover_color");
					ProjectUtil.destroyObj(tableSettingBaseIconCard, "AcceInfo");
					ProjectUtil.destroyObj(tableSettingBaseIconCard, "SkllLv");
					tableSettingBaseIconCard.localPosition = new Vector3(0, this.mWinTblSetIconPos, 0);
					tableSettingBaseIconCard.localEulerAngles = new Vector3(0, 0, rot);
					tableSettingBaseIconCard.localScale = new Vector3(this.mWinTblSetIconScl, this.mWinTblSetIconScl, 1);
					ProjectUtil.SetLayer(tableSettingBaseIconCard.gameObject, tableSettingBaseIconPos.gameObject.layer);
					// Seats with no members are tinted grey.
					if (members.Count <= 0) {
						ProjectUtil.SetColor(tableSettingBaseIconCard, ProjectUtil.GetColorFromInt(116, 116, 116, 255));
					}
					tableSettingBaseIconCard.SetParent(tableSettingBaseIconPos, false);
					// The card is named after the hero's charaId, and ClickObj is attached as its
					// click handler.
					tableSettingBaseIconCard.name = hero.charaId.ToString();
					ProjectUtil.GetComponentFromObj<CharCardIcon>(tableSettingBaseIconCard, "Card").info = card;
					tableSettingBaseIconCard.gameObject.AddComponent<NGUIOnClick>().add(this.ClickObj);
					var status = UnityEngine.Object.Instantiate(this.mWinTblSetBase).transform;
					status.SetParent(tableSettingBaseIconPos, false);
					// A second pivot under the lobby table base uses the same angle, so the lobby
					// mark for each seat matches the card's position. The mark shows "act" once
					// the seat has members.
					tableSettingBaseIconPos = new GameObject("mark").transform;
					tableSettingBaseIconPos.gameObject.layer = this.mGuiLobbyTblBase.gameObject.layer;
					tableSettingBaseIconPos.SetParent(this.mGuiLobbyTblBase, false);
					tableSettingBaseIconPos.localEulerAngles = new Vector3(0, 0, -rot);
					Transform tableSettingBaseMark = UnityEngine.Object.Instantiate(this.mGuiLobbyTblMark).transform;
					tableSettingBaseMark.GetComponent<UISprite>().spriteName = members.Count <= 0 ? "tableinfo_nor" : "tableinfo_act";
					tableSettingBaseMark.SetParent(tableSettingBaseIconPos, false);
					
					rot += itvl;
					++idx;
				}
				#endregion

				#region 強化施設の項目を表示
				// 納品数を表示.
				ItemData item = DataManager.GetUserItem(20012);
				this.mPwrupItemOwn = item == null ? 0 : item.num;
				ProjectUtil.GetComponentFromObj<UILabel>(this.mGuiPowerup, "num_material").text = this.mPwrupItemOwn.ToString();

				// 施設開発.
				GuildFacilityData facility_data = null;
				// HP, PHYSICS and MAGIC follow the same pattern: look up the facility, or null if
				// it is missing, ask getFacility for the master data plus open and lvmax, draw it
				// with setFacility, and show its level in the menu.
				if (!guildbase.guildFacilityMap.TryGetValue(GuildFacilityId.HP, out facility_data)) {
					facility_data = null;
				}
				int open = 0;
				int lvmax;
				MstGuildFacility facility_mst = this.getFacility(facility_data, out open, out lvmax);
				this.setFacility(ProjectUtil.findObj(this.mGuiPowerup.transform, "Hp"), facility_data, facility_mst, open);
				int lv = facility_data == null ? 0 : facility_data.level;
				ProjectUtil.GetComponentFromObj<UILabel>(this.mGuiMenu, "num_facility_hplv").text = lv.ToString();

				// The upgrade button is enabled only with at least one item, an open facility, and
				// a level below lvmax. txt_lvmax shows when the facility is not open or is at max.
				// For example, level 10 of 10 disables the button and shows the label. With no
				// items, the button is disabled but the label stays hidden.
				this.mBtnPwrupHp.isEnabled = this.mPwrupItemOwn > 0 && open > 0 && lv < lvmax;
				ProjectUtil.findObj(this.mBtnPwrupHp.transform, "txt_lvmax").gameObject.SetActive( open <= 0 || !(lv < lvmax) );
				if (!guildbase.guildFacilityMap.TryGetValue(GuildFacilityId.PHYSICS, out facility_data)) {
					facility_data = null;
				}
				facility_mst = this.getFacility(facility_data, out open, out lvmax);
				this.setFacility(ProjectUtil.findObj(this.mGuiPowerup.transform, "Atack"), facility_data, facility_mst, open);
				lv = facility_data == null ? 0 : facility_data.level;
				ProjectUtil.GetComponentFromObj<UILabel>(this.mGuiMenu, "num_facility_atklv").text = lv.ToString();
				this.mBtnPwrupPysic.isEnabled = this.mPwrupItemOwn > 0 && open > 0 && lv < lvmax;
				ProjectUtil.findObj(this.mBtnPwrupPysic.transform, "txt_lvmax").gameObject.SetActive( open <= 0 || !(lv < lvmax) );
				if (!guildbase.guildFacilityMap.TryGetValue(GuildFacilityId.MAGIC, out facility_data)) {
					facility_data = null;
				}
				facility_mst = this.getFacility(facility_data, out open, out lvmax);
				this.setFacility(ProjectUtil.findObj(this.mGuiPowerup.transform, "Magic"), facility_data, facility_mst, open);
				lv = facility_data == null ? 0 : facility_data.level;
				ProjectUtil.GetComponentFromObj<UILabel>(this.mGuiMenu, "num_facility_magiclv").text = lv.ToString();
				this.mBtnPwrupMagic.isEnabled = this.mPwrupItemOwn > 0 && open > 0 && lv < lvmax;
				ProjectUtil.findObj(this.mBtnPwrupMagic.transform, "txt_lvmax").gameObject.SetActive( open <= 0 || !(lv < lvmax) );
				#endregion
			}
		}

		// メンバー詳細を初期化.
		for (int i = 1; i < this.mMemIdx.Length; i++) {
			this.mMemChar[i].id = 0;
			this.mMemAuth[i].sourceClip = this.mClipCharIn;
			this.mMemAuth[i].playOutTime = this.mMemAuth[i].playTime = 0.0f;
			this.mMemIdx[i] = -1;
		}
		this.mMemberSlot = 1;
		this.mMemberItvl = 0;
		for (int i = 0; i < this.mScrMember.Length; i++) {
			this.mScrMember[i].Reset();
			this.mScrMember[i].resetScroll(0);
		}

		// メンバー招待の検索条件.
		ProjectUtil.GetComponentFromObj<UILabel>(this.mGuiMemberInviteSort, "txt_towerlv").text = ProjectUtil.GetComponentFromObj<UILabel>(this.mTglMemberSearchTlv[this.mMemSearchTlv].transform, "txt").text;
		ProjectUtil.GetComponentFromObj<UILabel>(this.mGuiMemberInviteSort, "txt_rank").text = ProjectUtil.GetComponentFromObj<UILabel>(this.mTglMemberSearchRank[this.mMemSearchRank].transform, "txt").text;
		ProjectUtil.GetComponentFromObj<UILabel>(this.mGuiMemberInviteSort, "num_heropower").text = ProjectUtil.GetComponentFromObj<UILabel>(this.mTglMemberSearchPower[this.mMemSearchPower].transform, "txt").text;

		// 推薦フレンドの表示.
		friends = mData.getCustomFriendList(GuildBasicManager.CustomListType.USER_Choice_Guild);
		foreach (FriendUserData itm in friends) {
			if (!this.mUser.ContainsKey(itm.friendId))
			{
				this.mUser.Add(itm.friendId, itm);
			}
			Transform t_ = this.makeUserBar(itm);
			ProjectUtil.SetLayer(t_.gameObject, this.mScrGuildCheck.gameObject.layer);
			ProjectUtil.findObj(t_, "Btn01").gameObject.SetActive(false);
			ProjectUtil.findObj(t_, "Btn02").gameObject.SetActive(false);
			this.mLstGuildCheck.Add(t_);
			// 詳細表示用にもUI生成.
			t_ = this.makeUserBar(itm);
			ProjectUtil.SetLayer(t_.gameObject, this.mScrGuildInfo.gameObject.layer);
			ProjectUtil.findObj(t_, "Btn01").gameObject.SetActive(false);
			ProjectUtil.findObj(t_, "Btn02").gameObject.SetActive(false);
			this.mLstGuildInfo.Add(t_);
		}
		this.mScrGuildCheck.setSize(this.mSizFriendBar * this.mLstGuildCheck.Count + this.mSizFriendBar / 3);
		this.sortUser(this.mLstGuildCheck, SORT.ROLE, false);
		this.mScrGuildCheck.Reset();
		this.mScrGuildCheck.resetScroll(0);

		// 詳細表示のUI.
		this.mScrGuildInfo.setSize(this.mSizFriendBar * this.mLstGuildInfo.Count + this.mSizFriendBar / 3);
		this.sortUser(this.mLstGuildInfo, SORT.ROLE, false);
		this.mScrGuildInfo.Reset();
		this.mScrGuildInfo.resetScroll(0);

		// さんかしき.
		if (this.mAttend == 0 && guilduser.mineInfo != null && !guilduser.mineInfo.isAttendToday(time_now)) {
			this.mAttend = -1;
		}
		ProjectUtil.GetComponentFromObj<UILabel>(this.mWinAttend.transform, "num_attend").text = this.mData.getTotalAttendNum(time_now).ToString() + "人";
		friends = this.mData.getJoinGuildMemberList();
		// Counts guild members whose guild data says they attended yesterday, treating a null
		// member list as zero.
		int tmpIdx = 0;
		if (friends != null) {
			foreach (FriendUserData itm in friends) {
				if (itm.guildData != null && itm.guildData.isAttendByYesterday(time_now)) {
					tmpIdx ++;
				}
			}
		}
		ProjectUtil.GetComponentFromObj<UILabel>(this.mWinAttend.transform, "num_attend_yesterday").text = tmpIdx.ToString() + "人";
		List<MstGuildAttendReward> rewards = this.mData.getMstGuildAttendReward();
		// さんかしきしょうひん.
		if (rewards != null) {
			// A reward row is skipped when its item list is null, or when every item has a
			// non-positive count or no model. Each item adds "、name × n", and Substring(1) drops
			// the first separator. For example, two items give "A × 1、B × 2".
			foreach (MstGuildAttendReward itm in rewards) {
				if (itm.itemList == null) {
					continue;
				}
				string item = string.Empty;
				foreach (ItemData itm2 in itm.itemList) {
					if (itm2.num <= 0) {
						continue;
					}
					ItemModel mst = ItemUtil.GetItemModel(itm2.itemId);
					if (mst == null) {
						continue;
					}
					item += "、" + mst.GetItemName() + " × " + itm2.num.ToString();
				}
				if (string.IsNullOrEmpty(item)) {
					continue;
				}
				Transform t = UnityEngine.Object.Instantiate(this.mBarAttendReward).transform;
				t.SetParent(this.mGrdAttendReward.transform, false);
				ProjectUtil.GetComponentFromObj<UILabel>(t, "num_attend").text = itm.rankLow.ToString() + "～" + itm.rankHigh.ToString() + "人";
				ProjectUtil.GetComponentFromObj<UILabel>(t, "txt_item").text = item.Substring(1);
			}
		}
		// Rows are instantiated under the grid, and the grid is then reset.
		this.mGrdAttendReward.Reset();

		// 挑戦結果表示
		friends = (this.mData.isJoinGuild() && guildbase != null) ? this.mData.getJoinGuildMemberList() : null;
		this.mTowerResultFloor = guildbase == null ? 0 : guildbase.towerTotalClearFloor;
		// mTowerResult becomes -1 when the player's tower data asks for the result, the member
		// list exists and the guild has cleared a positive number of floors. Otherwise it is 0.
		this.mTowerResult = guilduser.mineInfo != null && guilduser.mineInfo.tower != null && guilduser.mineInfo.tower.isDispResult && friends != null && this.mTowerResultFloor > 0 ? -1 : 0;
		GuildUserTower tower = guilduser.mineInfo == null ? null : guilduser.mineInfo.tower;
		string dat = string.Empty;
		GuildTowerConfig config = mData.getGuildTowerConfig();
		// The period text stays empty when there is no tower config.
		if (config != null) {
			dat += config.startTime.ToString("yyyy年M月d日(ddd)～", new CultureInfo("ja-JP"));
			dat += config.endtTime.ToString("yyyy年M月d日(ddd)", new CultureInfo("ja-JP"));
		}
		ProjectUtil.GetComponentFromObj<UILabel>(this.mAuthTowerResult.transform, "txt_open").text = dat;
		idx = 0;
		// Only members with a positive towerClearFloor are ranked, sorted by sortTowerResult. The
		// nth member fills RankNN and CharImageNN with a two-digit number: the first goes to
		// Rank01 and CharImage01. Rows that do not exist are skipped.
		List<FriendUserData> member = new List<FriendUserData>();
		if (friends != null) {
			foreach (FriendUserData itm in friends) {
				if (itm.guildData == null) {
					continue;
				}
				if (itm.guildData.towerClearFloor <= 0) {
					continue;
				}
				member.Add(itm);
			}
		}
		if (member.Count > 0) {
			member.Sort(this.sortTowerResult);
			foreach (FriendUserData itm in member) {
				Transform t = this.mAuthTowerResult.transform;
				Transform c = ProjectUtil.findObj(t, "Rank" + (++idx).ToString("D2"));
				if (c != null) {
					ProjectUtil.GetComponentFromObj<UILabel>(c, "txt_username").text = itm.userName;
					ProjectUtil.GetComponentFromObj<UILabel>(c, "num_floor").text = itm.guildData.towerClearFloor.ToString();
				}
				c = ProjectUtil.findObj(this.mAuthTowerResult.transform, "CharImage" + idx.ToString("D2"));
				if (c != null) {
					CharCardScenario hero = c.GetComponent<CharCardScenario>();
					if (hero == null) {
						// A CharCardScenario is added to the image object if it has none, then
						// given the member's lobby hero.
						hero = c.gameObject.AddComponent<CharCardScenario>();
					}
					hero.id = itm.guildData.heroIdByLobby;
				}
			}
		}
		// Continues from the next rank number and fills every remaining RankNN row with "-",
		// stopping at the first number that has no object.
		while (true) {
			Transform t = this.mAuthTowerResult.transform;
			Transform c = ProjectUtil.findObj(t, "Rank" + (++idx).ToString("D2"));
			if (c == null) {
				break;
			}
			ProjectUtil.GetComponentFromObj<UILabel>(c, "txt_username").text = "-";
			ProjectUtil.GetComponentFromObj<UILabel>(c, "num_floor").text = "-";
		}
		// Resets the in, out and play times of both result animations.
		this.mAuthTowerResult.playOutTime = this.mAuthTowerResult.playInTime = this.mAuthTowerResult.playTime = 0.0f;
		this.mAuthTowerResultBack.playOutTime = this.mAuthTowerResultBack.playInTime = this.mAuthTowerResultBack.playTime = 0.0f;
		ProjectUtil.GetComponentFromObj<UILabel>(this.mBadgeTowerCost, "num_cost").text = tower == null ? "0" : tower.guildStamina.ToString();
		
		//ランキング用メンバー.
		friends = this.mData.getJoinGuildMemberList();
		// A new list is made from the member list, so this ranking list is separate from the one
		// the manager holds.
		this.mLstRankingMember = friends == null ? new List<FriendUserData>() : new List<FriendUserData>(friends);
		ProjectUtil.findObj(this.mWinRankingMember.transform, "txt_none").gameObject.SetActive( this.mLstRankingMember.Count <= 0);
		this.setRankingMember();
		#region ランキング用ギルド
		guilds = this.mData.getCustomGuildList(GuildBasicManager.CustomListType.GUILD_TowerRanking);
		this.mLstRankingGuild = guilds == null ? new List<GuildBaseData>() : new List<GuildBaseData>(guilds);
		guilds = this.mData.getCustomGuildList(GuildBasicManager.CustomListType.GUILD_LevelRanking);
		this.mLstRankingGuildLevel = guilds == null ? new List<GuildBaseData>() : new List<GuildBaseData>(guilds);
		guilds = this.mData.getCustomGuildList(GuildBasicManager.CustomListType.GUILD_HeroPowerRanking);
		this.mLstRankingGuildPower = guilds == null ? new List<GuildBaseData>() : new List<GuildBaseData>(guilds);
		guilds = this.mData.getCustomGuildList(GuildBasicManager.CustomListType.GUILD_QREventRanking);
		this.mLstRankingGuildEvent = guilds == null ? new List<GuildBaseData>() : new List<GuildBaseData>(guilds);
		// The event ranking toggle shows only when that ranking has entries.
		this.mTglRankingGuild[3].gameObject.SetActive(this.mLstRankingGuildEvent.Count > 0);
		this.setRankingGuild();
		#endregion 
		#region setUI();
		//ギルド情報画面
		if(!string.IsNullOrEmpty(this.mUserInfo)){
			FriendUserData user = null;
			if(!this.mUser.TryGetValue(this.mUserInfo, out user)){
				user = FriendUserData.CreateDummyData();
			}
			var friendGuildUserData = user.guildData;
			this.mLblUserComment.text = friendGuildUserData == null ? string.Empty : friendGuildUserData.guildComment;
		}
		//TOPインフォメーションメニュー
		this.mLblMessage.text = this.mData.isJoinGuild() && guildbase !=null && guildbase.mineInfo !=null ? guildbase.mineInfo.guildInformation : null;
		//TOPインフォメーション履歴編集
		this.mLblMessageEdit.text = mData.getLastUpdateInformationResult();

		//鍛錬場TOPトップ画面にＮＥＷをつける
		ProjectUtil.findObj(mBtnMission, "mark_open").gameObject.SetActive(this.mData.isJoinGuild() && guildbase != null && guildbase.mineInfo != null && guildbase.mineInfo.guildMissionBadgeByOpen);
		ProjectUtil.findObj(mBtnMission, "badge").gameObject.SetActive(this.mData.isJoinGuild() && guildbase != null && guildbase.mineInfo != null && guildbase.mineInfo.guildMissionBadgeByNewClear);
		#endregion
	}
}
