/*
 * Fills the guild scene's panels: the guild bar, the facility before and after an upgrade, and the
 * mission window. The mission window works in a fixed order. setMissionInfo marks each level tab
 * and picks a level, setMissionLevel shows it, and setMissionPanel fills one page of mission
 * panels. setMissionPanel reads the lock marks that setMissionInfo set. The chosen destination for
 * a mission is stored as text in a hidden label on its button. chkMissionSequence later parses
 * that label to change the mode or the next menu.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class SceneGuild : AbstractScene
{
	//**********************************************************************
	//ギルド情報表示
	//**********************************************************************

	/// <summary>
	/// ギルドバーにギルド情報を表示する (null は空欄)
	/// </summary>
	void setGuildInfo ( Transform go , GuildBaseData gbd )
	{
		ProjectUtil.GetComponentFromObj<UILabel> ( go , "txt_guildname" ).text = ( gbd == null )?string.Empty:gbd.guildName;
		// With no guild, every field is blank, and the counts show 0 and 0/30.
		ProjectUtil.GetComponentFromObj<UILabel> ( go , "num_glv" ).text = ( gbd == null )?"0":gbd.guildTotalLevel.ToString ();
		ProjectUtil.GetComponentFromObj<UILabel> ( go , "txt_master" ).text = ( gbd == null )?string.Empty:gbd.masterName;
		ProjectUtil.GetComponentFromObj<UILabel> ( go , "txt_comment" ).text = ( gbd == null )?string.Empty:gbd.guildComment;
		ProjectUtil.GetComponentFromObj<UILabel> ( go , "txt_policy" ).text = ( gbd == null )?string.Empty:GuildBaseData.getActivityPolicyStr ( gbd.activityPolicy );
		ProjectUtil.GetComponentFromObj<UILabel> ( go , "txt_approval" ).text = ( gbd == null )?string.Empty:GuildBaseData.getGuildApprovalRuleStr ( gbd.approvalRule );
		ProjectUtil.GetComponentFromObj<UILabel> ( go , "num_member" ).text = ( ( gbd == null )?0:gbd.memberNum ) + "/30";
		ProjectUtil.findObj ( go , "mark_topguild" ).gameObject.SetActive ( gbd != null && gbd.isTowerRankingEmblem );

		CharBaseData cbd = ( gbd == null )?null:ItemUtil.GetItemModel ( gbd.masterHeroId ) as CharBaseData;
		// A card is built from the master hero's base data only when that model is a CharBaseData;
		// otherwise the icon gets no info.
		ProjectUtil.GetComponentFromObj<CharCardIcon> ( ProjectUtil.findObj ( go , "CardIcon" ) , "Card" ).info = ( cbd == null )?null:new CharData ( cbd , new UserCharaData ( ) , default ( CityRateParam ) , null , true );
	}

	//**********************************************************************
	//施設強化
	//**********************************************************************

	/// <summary>
	/// 強化前の施設を表示する
	/// </summary>
	void setFacilityBefore ( Transform window , GuildFacilityData gfd )
	{
		int nxt , max;
		// The maximum level from getFacility is not used here.
		MstGuildFacility gf = getFacility ( gfd , out nxt , out max );
		setFacility ( ProjectUtil.findObj ( window , "Before" ) , gfd , gf , nxt );
	}

	/// <summary>
	/// Shows the facility after item coins more (one coin is one exp) from level lvl and the exp
	/// before the upgrade. lvl becomes the level reached. Returns the exp of the next level, or 0
	/// at the top level; item then holds the coins the facility can no longer take.
	/// </summary>
	int setFacilityAfter ( Transform window , GuildFacilityId id , ref int lvl , ref int item )
	{
		GuildFacilityData gfd = null;
		GuildBaseData gb = mData.getJoinGuildBaseData ();
		if ( gb == null || !gb.guildFacilityMap.TryGetValue ( id , out gfd ) )
			gfd = null;

		// Coins are added to the exp already shown for the upgrade. getFacility then advances lvl
		// and exp through the facility's levels.
		int exp = mPwrupExp + item;
		int nxt , max;
		MstGuildFacility gf = getFacility ( ( gfd == null )?null:gfd.staticList , ref lvl , ref exp , out nxt , out max );
		// At the top level, item is capped by the leftover exp. For example, 50 coins with 30 exp
		// left gives 30, and 50 coins with 80 left gives 50. Below the top level, item is 0.
		item = ( nxt <= 0 )?Mathf.Min ( exp , item ):0;

		GuildFacilityData aft = new GuildFacilityData ();
		aft.id = id;
		aft.level = lvl;
		// A maxed facility shows no exp.
		aft.exp = ( nxt <= 0 )?0:exp;
		aft.staticList = ( gfd == null )?null:gfd.staticList;
		setFacility ( ProjectUtil.findObj ( window , "After" ) , aft , gf , nxt );

		return nxt;
	}

	//**********************************************************************
	//ミッション表示
	//**********************************************************************

	/// <summary>
	/// ミッションウィンドウを開いた時の初期化
	/// </summary>
	void setMissionBase ()
	{
		mMissionDetail = -1;
		mMissionLevel = 0;
		setMissionInfo ();
	}

	/// <summary>
	/// Marks each level tab: locked when the season has no such level or the level below is not
	/// cleared, complete when cleared. With no level chosen, the first open one not cleared is.
	/// </summary>
	void setMissionInfo ()
	{
		GuildMissionSeasonData gsd = mMissionOld ? mData.getGuildMissionManager ().getPrevSeason () : mData.getGuildMissionManager ().getCurrentSeason ();
		int first = 0;
		// A level is unlocked only when the level before it is cleared; level 1 has no level
		// before it.
		bool prevClear = true;
		for ( int i = 0 ; i < mTglMissionLevel.Length ; i++ )
		{
			GuildMissionLevelData glv = ( gsd == null )?null:gsd.missionLevelList.Find ( item => item.mstData.level == i + 1 );
			bool clear = glv != null && glv.clearStatus != GuildMissionClearStatus.NONE;
			bool lck = glv == null || !prevClear;
			ProjectUtil.findObj ( mTglMissionLevel[i].transform , "mark_lock" ).gameObject.SetActive ( lck );
			ProjectUtil.findObj ( mTglMissionLevel[i].transform , "mark_complete" ).gameObject.SetActive ( clear );
			// For example, if level 1 is cleared, level 2 is open but not cleared, and level 3
			// exists, then first is 2 and level 3 is locked. If no such level exists, level 1 is
			// chosen.
			if ( first <= 0 && !lck && !clear )
				first = i + 1;
			prevClear = clear;
		}
		if ( mMissionLevel <= 0 )
			mMissionLevel = ( first > 0 )?first:1;
		// Every call resets to page 1, so changing the level always starts on the first page.
		mMissionPage = 1;
		setMissionLevel ();
	}

	/// <summary>
	/// 選択レベルを表示する
	/// </summary>
	void setMissionLevel ()
	{
		ProjectUtil.GetComponentFromObj<UILabel> ( mWinMission , "num_lv" ).text = "Lv." + mMissionLevel;
		setMissionPanel ();
	}

	/// <summary>
	/// Fills the panels for the page of the chosen level. Out-of-range pages wrap around, as in
	/// setMissionClear.
	/// </summary>
	void setMissionPanel ()
	{
		GuildMissionSeasonData gsd = mMissionOld ? mData.getGuildMissionManager ().getPrevSeason () : mData.getGuildMissionManager ().getCurrentSeason ();
		GuildMissionLevelData glv = ( gsd == null )?null:gsd.missionLevelList.Find ( item => item.mstData.level == mMissionLevel );
		int cnt = ( glv == null )?0:glv.missionList.Count;
		// The page count is rounded up and is at least 1. With 7 missions and 3 panels there are 3
		// pages; page 0 wraps to 3 and page 4 wraps to 1.
		int pages = ( cnt + mBtnMissionPanel.Length - 1 ) / mBtnMissionPanel.Length;
		if ( pages < 1 )
			pages = 1;
		if ( mMissionPage < 1 )
			mMissionPage = pages;
		else if ( mMissionPage > pages )
			mMissionPage = 1;

		ProjectUtil.GetComponentFromObj<UILabel> ( mWinMission , "num_page" ).text = mMissionPage + "/" + pages;
		mBtnMissionL.SetActive ( pages > 1 );
		mBtnMissionR.SetActive ( pages > 1 );

		// Reads the lock mark that setMissionInfo set on the level's tab, so that method must have
		// run for this level.
		bool lck = mMissionLevel > 0 && mMissionLevel <= mTglMissionLevel.Length && ProjectUtil.findObj ( mTglMissionLevel[mMissionLevel - 1].transform , "mark_lock" ).gameObject.activeSelf;
		for ( int i = 0 ; i < mBtnMissionPanel.Length ; i++ )
		{
			// For example, with page 2 and 3 panels, panel 0 shows mission index 3; panels past
			// the end are hidden.
			int idx = ( mMissionPage - 1 ) * mBtnMissionPanel.Length + i;
			GuildMissionOneData data = ( idx < cnt )?glv.missionList[idx]:null;
			Transform pnl = mBtnMissionPanel[i].transform;
			pnl.gameObject.SetActive ( data != null );
			if ( data == null )
				continue;

			bool clearOn = data.clearStatus != GuildMissionClearStatus.NONE;
			ProjectUtil.GetComponentFromObj<UILabel> ( pnl , "txt_mission" ).text = data.mstData.title;
			ProjectUtil.GetComponentFromObj<UILabel> ( pnl , "num_progress" ).text = data.clearNum + "/" + data.mstData.needNum;
			ProjectUtil.GetComponentFromObj<UISprite> ( pnl , "progressgage_gage" ).fillAmount = ( data.mstData.needNum > 0 )?( float )data.clearNum / ( float )data.mstData.needNum:0f;
			ProjectUtil.findObj ( pnl , "mark_clear" ).gameObject.SetActive ( clearOn );
			ItemModel model = ItemUtil.GetItemModel ( data.mstData.rewardItemId );
			ItemIcon.setItemIcon ( ProjectUtil.findObj ( pnl , "ItemIcon" ) , model , null );
			ProjectUtil.GetComponentFromObj<UILabel> ( pnl , "txt_itemname" ).text = ( model == null )?"無し":model.GetItemName () + "×" + data.mstData.rewardItemNum;
			// No jump is offered for the previous season, for cleared missions, or for locked
			// levels.
			setMissionSequence ( ProjectUtil.findObj ( pnl , "Btn_sequence" ) , ( mMissionOld || clearOn || lck )?GuildMissionOneMstData.TransferType.NONE:data.mstData.transferType );
		}
		chgMissionPanel ();
	}

	/// <summary>
	/// 切り替え: the panels show the reward (mMissionItem) or the progress.
	/// </summary>
	void chgMissionPanel ()
	{
		for ( int i = 0 ; i < mBtnMissionPanel.Length ; i++ )
		{
			Transform pnl = mBtnMissionPanel[i].transform;
			ProjectUtil.findObj ( pnl , "ItemIcon" ).gameObject.SetActive ( mMissionItem );
			ProjectUtil.findObj ( pnl , "txt_itemname" ).gameObject.SetActive ( mMissionItem );
			ProjectUtil.findObj ( pnl , "num_progress" ).gameObject.SetActive ( !mMissionItem );
			ProjectUtil.findObj ( pnl , "progressgage_gage" ).gameObject.SetActive ( !mMissionItem );
		}
	}

	/// <summary>
	/// 遷移先をボタンの隠しラベルに記録し、遷移先がある時だけボタンを出す
	/// </summary>
	void setMissionSequence ( Transform seq , GuildMissionOneMstData.TransferType type )
	{
		// The hidden label keeps the destination as its enum number so chkMissionSequence can
		// parse it back.
		ProjectUtil.GetComponentFromObj<UILabel> ( seq , "TransferType" ).text = ( ( int )type ).ToString ();
		seq.gameObject.SetActive ( type != GuildMissionOneMstData.TransferType.NONE );
	}

	/// <summary>
	/// 記録された遷移先へ移動する
	/// </summary>
	void chkMissionSequence ( Transform seq )
	{
		string str = ProjectUtil.GetComponentFromObj<UILabel> ( seq , "TransferType" ).text;
		// Empty text becomes NONE. NONE has no case below, so the method returns without any
		// change or sound.
		GuildMissionOneMstData.TransferType type = string.IsNullOrEmpty ( str )?GuildMissionOneMstData.TransferType.NONE:( GuildMissionOneMstData.TransferType )int.Parse ( str );
		BsConstans.JUMP_STATE state = BsConstans.JUMP_STATE.NORMAL;
		switch ( type )
		{
		case GuildMissionOneMstData.TransferType.GUILD_FACILITY:
			mMode = MODE.POWERUP;
			mCheckChangeDay = false;
			break;
		case GuildMissionOneMstData.TransferType.GACHA:	mNext = CmnMenu.MENU.GACHA; break;
		case GuildMissionOneMstData.TransferType.CITY:	mNext = CmnMenu.MENU.CITY; break;
		case GuildMissionOneMstData.TransferType.MIKO:	mNext = CmnMenu.MENU.MIKOPRESENT; break;
		case GuildMissionOneMstData.TransferType.GUILD_TOWER:			state = BsConstans.JUMP_STATE.FOR_GUILD_TOWER; break;
		case GuildMissionOneMstData.TransferType.QUEST_SUB:				state = BsConstans.JUMP_STATE.FOR_SUB; break;
		case GuildMissionOneMstData.TransferType.QUEST_DUNGEON:			state = BsConstans.JUMP_STATE.FOR_DUNGEON; break;
		case GuildMissionOneMstData.TransferType.QUEST_PROVE:			state = BsConstans.JUMP_STATE.FOR_PROVE; break;
		case GuildMissionOneMstData.TransferType.QUEST_MULTI:			state = BsConstans.JUMP_STATE.FOR_MULTI; break;
		case GuildMissionOneMstData.TransferType.QUEST_GUILD_MULTI:		state = BsConstans.JUMP_STATE.FOR_GUILD_MULTI; break;
		case GuildMissionOneMstData.TransferType.QUEST_TOP:				break;
		default:
			return;
		}
		// Quest destinations go through the battle selector with their jump state.
		if ( type == GuildMissionOneMstData.TransferType.GUILD_TOWER || type >= GuildMissionOneMstData.TransferType.QUEST_TOP && type <= GuildMissionOneMstData.TransferType.QUEST_GUILD_MULTI )
		{
			SceneBattleSelectorParam param = new SceneBattleSelectorParam ();
			param.state = state;
			mNextSceneParam = param;
			mNext = CmnMenu.MENU.QUEST;
		}
		// The mission window and any open detail are closed for every destination that reaches
		// this point.
		mMission = MISSION.NONE;
		mMissionDetail = -1;

		SoundManager.Play ( "srb_se_click" );
	}
}
