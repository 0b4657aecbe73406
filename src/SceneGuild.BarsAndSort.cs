/*
 * Builds and refreshes the guild scene's list rows and ranking views. makeGuildBar and makeUserBar
 * instantiate row prefabs, fill their labels and card icons, and park them under mUnUse. Each row
 * is named by its public id or friend id, and the user comparers use that name to look up mUser.
 * sortUser orders a list of row transforms with one of the comparer pairs and restacks them top to
 * bottom. updateEntry then reparents rows into the visible scroll content or back to mUnUse.
 * Facility helpers work out a level from accumulated experience, and the ranking methods sort the
 * cached lists before handing them to their scroll views.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using Ionic.Zlib;
using AEAuth3;

public partial class SceneGuild : AbstractScene
{
	/// <summary>
	/// The row is named after the guild's publicId. It is parented under mUnUse with
	/// worldPositionStays false, the same holder updateEntry uses for off-screen rows, so it stays
	/// out of view until it is moved into a scroll list.
	/// </summary>
	Transform makeGuildBar ( GuildBaseData gbd )
	{
		Transform go = ( UnityEngine.Object.Instantiate ( mBarGuild ) as GameObject ).transform;
		go.name = gbd.publicId.ToString ();

		ProjectUtil.GetComponentFromObj<UILabel> ( go , "txt_guildname" ).text = gbd.guildName;
		ProjectUtil.GetComponentFromObj<UILabel> ( go , "num_glv" ).text = gbd.guildTotalLevel.ToString ();
		ProjectUtil.GetComponentFromObj<UILabel> ( go , "txt_master" ).text = gbd.masterName;
		ProjectUtil.GetComponentFromObj<UILabel> ( go , "txt_comment" ).text = gbd.guildComment;
		ProjectUtil.GetComponentFromObj<UILabel> ( go , "txt_policy" ).text = GuildBaseData.getActivityPolicyStr ( gbd.activityPolicy );
		ProjectUtil.GetComponentFromObj<UILabel> ( go , "txt_approval" ).text = GuildBaseData.getGuildApprovalRuleStr ( gbd.approvalRule );
		// The capacity shown is a fixed 30. For example, memberNum 12 displays "12/30".
		ProjectUtil.GetComponentFromObj<UILabel> ( go , "num_member" ).text = gbd.memberNum + "/30";
		ProjectUtil.findObj ( go , "mark_topguild" ).gameObject.SetActive ( gbd.isTowerRankingEmblem );

		Transform masCart = ProjectUtil.findObj ( go , "CardIcon" )as Transform;
		// The card node is renamed to the master hero id padded to four digits, so id 7 becomes
		// "0007". When ItemUtil returns no CharBaseData, the icon gets null info instead of a
		// built CharData.
		masCart.name = gbd.masterHeroId.ToString ("D4");
		CharBaseData cbd = ItemUtil.GetItemModel ( gbd.masterHeroId ) as CharBaseData;
		ProjectUtil.GetComponentFromObj<CharCardIcon> ( masCart , "Card" ).info = ( cbd == null )?null:new CharData ( cbd , new UserCharaData ( ) , default ( CityRateParam ) , null , true );

		EventDelegate.Add ( ProjectUtil.GetComponentFromObj<UIButton> ( go , "Btn_ok" ).onClick , ClickBar );
		go.SetParent ( mUnUse.transform , false );

		return go;
	}

	Transform makeUserBar ( FriendUserData usr )
	{
		Transform go = ( UnityEngine.Object.Instantiate ( mBarFriend ) as GameObject ).transform;
		// The friendId name is the key every sortUser* comparer and sortMember pass to
		// mUser.TryGetValue. A row with another name sorts as a user with no data.
		go.name = usr.friendId;

		ProjectUtil.GetComponentFromObj<UILabel> ( go , "txt_friendname" ).text = usr.userName;
		UISprite usp = ProjectUtil.GetComponentFromObj<UISprite> ( go , "mark_position" );
		// A role mark appears only for a guild master or sub-master. No guild data, or any other
		// role, clears the sprite.
		if ( usr.guildData == null )
			usp.spriteName = string.Empty; else
		if ( usr.guildData.role == GuildUserRole.MASTER )
			usp.spriteName = "mark_userinfo_master"; else
		if ( usr.guildData.role == GuildUserRole.SUB_MASTER )
			usp.spriteName = "mark_userinfo_submaster"; else
			usp.spriteName = string.Empty;

		// The friend mark is shown only when the user is also in the local friend list.
		ProjectUtil.findObj ( go , "mark_friend" ).gameObject.SetActive ( DataManager.GetFriendAllData ( ).GetFriendUserData ( usr.friendId ) != null );

		// Guild members show the guild comment and users outside a guild show their own comment.
		// sortMember later rewrites both login labels.
		ProjectUtil.GetComponentFromObj<UILabel> ( go , "txt_comment" ).text = ( usr.guildData == null )?usr.comment:usr.guildData.guildComment;
		ProjectUtil.GetComponentFromObj<UILabel> ( go , "txt_login" ).text = "最終プレイ";
		ProjectUtil.GetComponentFromObj<UILabel> ( go , "num_login" ).text = time2str ( usr.lastUpdateTime , "プレイ" );
		// The "#,0" format groups thousands, so 1234567 becomes "1,234,567".
		ProjectUtil.GetComponentFromObj<UILabel> ( go , "num_total" ).text = usr.totalHeroPower.ToString ("#,0");
		ProjectUtil.GetComponentFromObj<UILabel> ( go , "num_level" ).text = usr.userLevel.ToString ();
		// The guild level caption is hidden and its number left empty when the user has no guild
		// data.
		ProjectUtil.findObj ( go , "txt_tlv" ).gameObject.SetActive ( usr.guildData != null );
		ProjectUtil.GetComponentFromObj<UILabel> ( go , "num_tlevel" ).text = (usr.guildData == null)?string.Empty:usr.guildData.guildLevel.ToString ();

		ControlUserTitle cut = ProjectUtil.findComponent<ControlUserTitle> ( ProjectUtil.findObj ( go , "UserTitle" ) );
		cut.SetNickNameID ( usr.frontNicknameId , usr.backNicknameId , usr.setNicknameId );

		Transform chrCart = ProjectUtil.findObj ( go , "CardIcon" )as Transform;
		// Despite its name, chrLvl holds a character id. It comes from the guild display character
		// when guild data exists, otherwise from charaData, and the same source is passed to
		// CharData below.
		int chrLvl = ( usr.guildData == null)?usr.charaData.charaId:usr.guildData.dispCharaData.charaId;
		chrCart.name = chrLvl.ToString ("D4");
		CharBaseData cbd = ItemUtil.GetItemModel ( chrLvl ) as CharBaseData;
		ProjectUtil.GetComponentFromObj<CharCardIcon> ( chrCart , "Card" ).info = ( cbd == null )?null:new CharData ( cbd , ( usr.guildData == null )?usr.charaData:usr.guildData.dispCharaData , DataManager.mCityParam , null , true );

		// Both buttons route to the same ClickBar handler.
		EventDelegate.Add ( ProjectUtil.GetComponentFromObj<UIButton> ( go , "Btn01" ).onClick , ClickBar );
		EventDelegate.Add ( ProjectUtil.GetComponentFromObj<UIButton> ( go , "Btn02" ).onClick , ClickBar );
		go.SetParent ( mUnUse.transform , false );

		return go;
	}

	/// <summary>
	/// tim is an absolute tick count. It is turned into elapsed whole seconds before now and then
	/// split into days, leftover hours and leftover minutes.
	/// </summary>
	string time2str ( long tim , string nam )
	{
		tim = TimeManager.Now.Ticks - tim;
		tim /= TimeSpan.TicksPerSecond; 
		long day = tim / 86400;
		long hor = tim % 86400 / 3600; 
		long min = tim % 3600 / 60;

		// Only the largest nonzero unit is printed. For example, 7,500 s gives day 0, hor 2, min
		// 5, which prints hours only. 90,061 s gives day 1, which prints days only. A gap of 1000
		// days or more replaces the whole text with "未" plus nam.
		string rst = "前";
		if ( day >= 1000 )
			rst = "未" + nam; else
		if ( day > 0 )
			rst = day + "日" + rst; else
		if ( hor > 0 )
			rst = hor + "時間" + rst; else
			rst = min + "分" + rst;

		return rst;
	}

	/// <summary>
	/// Fills member slot slt. A null usr clears the slot: texts become empty, numeric labels become
	/// "0", and the character id becomes 0.
	/// </summary>
	void setMember ( int slt , FriendUserData usr )
	{
		// The friend id goes into a UILabel on the slot's parent, not on the slot itself.
		mMemInfo[slt].parent.GetComponent<UILabel> ().text = ( usr == null )?string.Empty:usr.friendId;
		ProjectUtil.GetComponentFromObj<UILabel> ( mMemInfo[slt] , "txt_username" ).text = ( usr == null )?string.Empty:usr.userName;

		UISprite usp = ProjectUtil.GetComponentFromObj<UISprite> ( mMemInfo[slt] , "mark_position" );
		if ( ( usr == null ) || ( usr.guildData == null ) )
			usp.spriteName = string.Empty; else
		if ( usr.guildData.role == GuildUserRole.MASTER )
			usp.spriteName = "mark_userinfo_master"; else
		if ( usr.guildData.role == GuildUserRole.SUB_MASTER )
			usp.spriteName = "mark_userinfo_submaster"; else
			usp.spriteName = string.Empty;

		ProjectUtil.GetComponentFromObj<UILabel> ( mMemInfo[slt] , "txt_comment" ).text = ( usr == null )?string.Empty:( usr.guildData == null )?usr.comment:usr.guildData.guildComment;
		ProjectUtil.GetComponentFromObj<UILabel> ( mMemInfo[slt] , "num_rank" ).text = ( usr == null )?"0":usr.userLevel.ToString ();
		ProjectUtil.GetComponentFromObj<UILabel> ( mMemInfo[slt] , "num_tlv" ).text = ( ( usr == null ) || ( usr.guildData == null ) )?"0":usr.guildData.guildLevel.ToString ();

		mMemChar[slt].id = ( usr == null )?0:( usr.guildData == null )?usr.charaData.charaId:usr.guildData.dispCharaData.charaId;
		// Resetting the clip and both play times restarts the character entry animation for the
		// slot each time it is filled.
		mMemAuth[slt].sourceClip = mClipCharIn;
		mMemAuth[slt].playTime = mMemAuth[slt].playOutTime = 0f;
	}

	/// <summary>
	/// Turns missing facility data into level 0, exp 0 and a null table. The core overload then
	/// returns a null row with nxt and max at 0. The level and exp adjusted by that overload are
	/// dropped here.
	/// </summary>
	MstGuildFacility getFacility ( GuildFacilityData gfd , out int nxt , out int max )
	{
		int lvl = ( gfd == null )?0:gfd.level;
		max = 0;
		nxt = 0;
		int exp = ( gfd == null )?0:gfd.exp;
		List<MstGuildFacility> tbl = ( gfd == null )?null:gfd.staticList;

		return getFacility ( tbl , ref lvl , ref exp , out nxt , out max );
	}

	/// <summary>
	/// Makes one pass over tbl. Whenever a row's level equals lvl+1, its needItemNum becomes nxt,
	/// and if exp covers that amount it is consumed and lvl rises. Several levels can therefore be
	/// gained in one pass only when rows come in ascending level order. Example: lvl 1, exp 250,
	/// rows for levels 2 and 3 needing 100 and 200. Level 2 consumes 100, leaving exp 150 and lvl
	/// 2. Level 3 needs 200, which is more than 150, so nxt becomes 200 and the level 2 row is
	/// returned.
	/// </summary>
	MstGuildFacility getFacility ( List<MstGuildFacility> tbl , ref int lvl , ref int exp , out int nxt , out int max )
	{
		MstGuildFacility mgt = null;
		max = 0;
		nxt = 0;
		if ( tbl != null )
		{
			foreach ( MstGuildFacility mgf in tbl )
			{
				if ( mgf.level == ( lvl + 1 ) )
				{
					nxt = mgf.needItemNum;
					if ( exp >= nxt )
					{
						exp -= nxt;
						lvl += 1;
					}
				}

				if ( mgf.level > max )
					max = mgf.level;
			}

			// At or above the highest level in the table there is nothing to reach, so nxt is
			// zeroed. A caller sees this as "max level".
			if ( lvl >= max )
				nxt = 0;

			// Returns the row for the final level, or null when the table has no row at that level
			// (for example level 0).
			foreach ( MstGuildFacility mgf in tbl )
			{
				if ( mgf.level == lvl )
				{
					mgt = mgf;
					break;
				}
			}
		}

		return mgt;
	}

	void setFacility ( Transform tmp , GuildFacilityData gfd , MstGuildFacility gf , int nxt )
	{
		// The gauge uses the raw gfd.exp and gfd.level, not the values getFacility adjusted
		// internally.
		int exp = ( gfd == null )?0:gfd.exp;

		ProjectUtil.GetComponentFromObj<UILabel> ( tmp , "num_lv" ).text = ( gfd == null )?"0":gfd.level.ToString ();

		// The remaining amount is clamped at 0. For example, nxt 200 and exp 150 give "50" and a
		// fill of 0.75. nxt 0 hides the text and shows a full gauge.
		int rmn = nxt - exp;
		if ( rmn < 0 )
			rmn = 0;

		ProjectUtil.GetComponentFromObj<UILabel> ( tmp , "txt_exp_next" ).text = ( nxt <= 0 )?string.Empty:"次のレベルまで" + rmn;
		ProjectUtil.GetComponentFromObj<UISprite> ( tmp , "gage_gage" ).fillAmount = ( nxt <= 0 )?1f:exp / ( float )nxt;

		// eft counts the effect labels used so far. At most two, txt_effect01 and txt_effect02,
		// are filled in the fixed order HP, physical attack, magic attack, physical defense, magic
		// defense. Ratios are in tenths of a percent, so 25 shows as 2.5.
		int eft = 0; 
		if ( gf != null )
		{
			if ( gf.hpRatio > 0 )
				ProjectUtil.GetComponentFromObj<UILabel> ( tmp , "txt_effect0" + ( ++eft ) ).text = "ＨＰ＋" + ( gf.hpRatio / 10f ) + "%"; 
			if ( ( eft < 2 ) && ( gf.pAtkRatio > 0 ) ) 
				ProjectUtil.GetComponentFromObj<UILabel> ( tmp , "txt_effect0" + ( ++eft ) ).text = "物理攻撃＋" + ( gf.pAtkRatio / 10f ) + "%"; 
			if ( ( eft < 2 ) && ( gf.mAtkRatio > 0 ) ) 
				ProjectUtil.GetComponentFromObj<UILabel> ( tmp , "txt_effect0" + ( ++eft ) ).text = "魔法攻撃＋" + ( gf.mAtkRatio / 10f ) + "%"; 
			if ( ( eft < 2 ) && ( gf.pDefRatio > 0 ) ) 
				ProjectUtil.GetComponentFromObj<UILabel> ( tmp , "txt_effect0" + ( ++eft ) ).text = "物理防御＋" + ( gf.pDefRatio / 10f ) + "%"; 
			if ( ( eft < 2 ) && ( gf.mDefRatio > 0 ) ) 
				ProjectUtil.GetComponentFromObj<UILabel> ( tmp , "txt_effect0" + ( ++eft ) ).text = "魔法防御＋" + ( gf.mDefRatio / 10f ) + "%"; 
		}

		// Any label beyond the effects actually written is hidden, so a null gf hides both labels.
		for ( int i = 0 ; i < 2 ; i ++ ) 
			ProjectUtil.findObj ( tmp , "txt_effect0" + ( i + 1 ) ).gameObject.SetActive ( i < eft );
	}

	/// <summary>
	/// Orders by higher towerClearFloor first, then lower towerSortIndex, then friendId. Both users
	/// must have guildData.
	/// </summary>
	private int sortTowerResult ( FriendUserData a , FriendUserData b  )
	{
		int rst = b.guildData.towerClearFloor.CompareTo ( a.guildData.towerClearFloor );
		if ( rst == 0 )
			if ( ( rst = a.guildData.towerSortIndex.CompareTo ( b.guildData.towerSortIndex ) ) == 0 )
				rst = a.friendId.CompareTo ( b.friendId );

		return rst;
	}

	/// <summary>
	/// Sorts the member list (mLstMember[4]), updates the sort caption and the arrow, and rewrites
	/// the login labels of every row.
	/// </summary>
	void sortMember ()
	{
		sortUser ( mLstMember[4] , mSortMember , mSortMemberUp );

		mLblSortMember.text = ( mSortMember == SORT.TIME )?"最終プレイ順":( mSortMember == SORT.RANK )?"ランク順":( mSortMember == SORT.TOWER )?"タワー順":( mSortMember == SORT.ROLE )?"役職順":( mSortMember == SORT.ATTEND )?"最終出席順":"総英霊力順";

		bool upd = mSortMemberUp;
		// For ROLE, TIME and ATTEND the arrow shown is the opposite of mSortMemberUp. The other
		// sort types show it as is.
		if ( ( mSortMember == SORT.ROLE ) || ( mSortMember == SORT.TIME ) || ( mSortMember == SORT.ATTEND ) )
			upd = !upd;

		mGuiSortMemberUp.SetActive ( upd );
		mGuiSortMemberDw.SetActive ( !upd );

		FriendUserData usr;
		foreach ( Transform tmp in mLstMember[4] )
		{
			if ( !mUser.TryGetValue ( tmp.name , out usr ) )
				usr = null;

			// The attendance time is used only under ATTEND sorting for a user with guild data.
			// Otherwise the last play time and the play caption are used.
			bool att = ( ( mSortMember == SORT.ATTEND ) && ( usr != null ) && ( usr.guildData != null ) );
			string lab = att?"出席":"プレイ";

			ProjectUtil.GetComponentFromObj<UILabel> ( tmp , "txt_login" ).text = "最終" + lab;
			ProjectUtil.GetComponentFromObj<UILabel> ( tmp , "num_login" ).text = ( usr == null )?string.Empty:time2str ( att?usr.guildData.lastAttendTime.Ticks:usr.lastUpdateTime , lab );
		}
	}	

	void sortSearch ()
	{
		sortUser ( mLstMember[1] , mSortSearch , mSortSearchUp );

		// Like sortMember but for the search list (mLstMember[1]). Here only ROLE and TIME invert
		// the arrow, and any type without its own caption falls through to the last caption.
		mLblSortSearch.text = ( mSortSearch == SORT.TIME )?"最終プレイ順":( mSortSearch == SORT.RANK )?"ランク順":( mSortSearch == SORT.TOWER )?"タワー順":( mSortSearch == SORT.ROLE )?"役職順":"総英霊力順";
		mGuiSortSearchUp.SetActive ( ( mSortSearch == SORT.ROLE ) || ( mSortSearch == SORT.TIME )?!mSortSearchUp:mSortSearchUp );
		mGuiSortSearchDw.SetActive ( ( mSortSearch == SORT.ROLE ) || ( mSortSearch == SORT.TIME )?mSortSearchUp:!mSortSearchUp );
	}

	/// <summary>
	/// up selects the *Up comparer, which is the base comparer with its arguments swapped. That
	/// reverses the whole order, including where rows without guild data land. An unmatched typ
	/// leaves the order as it is but still restacks.
	/// </summary>
	void sortUser ( List<Transform> usr , SORT typ , bool up )
	{
		if ( typ == SORT.TOWER )
		{
			if ( up )
				usr.Sort ( sortUserTowerUp ); else
				usr.Sort ( sortUserTower );
		} else
		if ( typ == SORT.RANK )
		{
			if ( up )
				usr.Sort ( sortUserRankUp ); else
				usr.Sort ( sortUserRank );
		} else
		if ( typ == SORT.POWER )
		{
			if ( up )
				usr.Sort ( sortUserPowerUp ); else
				usr.Sort ( sortUserPower );
		} else
		if ( typ == SORT.TIME )
		{
			if ( up )
				usr.Sort ( sortUserTimeUp ); else
				usr.Sort ( sortUserTime );
		} else
		if ( typ == SORT.ROLE )
		{
			if ( up )
				usr.Sort ( sortUserRoleUp ); else
				usr.Sort ( sortUserRole );
		} else
		if ( typ == SORT.ATTEND )
		{
			if ( up )
				usr.Sort ( sortUserAttendUp ); else
				usr.Sort ( sortUserAttend );
		}

		// Rows are stacked downward from y 0 with a step of mSizFriendBar. With a step of 100 they
		// sit at 0, -100, -200 and so on. updateEntry's visibility check depends on these
		// positions.
		Vector3 vpo = Vector3.zero;
		foreach ( Transform mem in usr )
		{
			mem.localPosition = vpo;
			vpo.y -= mSizFriendBar;
		}
	}

	/// <summary>
	/// Rows whose user is missing from mUser or has no guild data sort after rows with guild data,
	/// and compare equal among themselves. Among the rest, higher values come first: guild level,
	/// then user level, then total hero power, then last update time.
	/// </summary>
	int sortUserTower ( Transform a , Transform b )
	{
		int rst = 0;
		FriendUserData fa , fb;
		if ( !mUser.TryGetValue ( a.name , out fa ) )
			fa = null;
		if ( !mUser.TryGetValue ( b.name , out fb ) )
			fb = null;
		if ( ( fa == null ) || ( fa.guildData == null ) )
		{
			if ( ( fb != null ) && ( fb.guildData != null ) )
				rst = 1;
		} else
		{
			if ( ( fb == null ) || ( fb.guildData == null ) )
				rst = -1; else
			{
				if ( ( rst = fb.guildData.guildLevel.CompareTo ( fa.guildData.guildLevel ) ) == 0 )
					if ( ( rst = fb.userLevel.CompareTo ( fa.userLevel ) ) == 0 )
						if ( ( rst = fb.totalHeroPower.CompareTo ( fa.totalHeroPower ) ) == 0 )
							rst = fb.lastUpdateTime.CompareTo ( fa.lastUpdateTime );
			}
		}
		
		return rst;
	}

	/// <summary>
	/// The reversed order: every key ascending, and rows without guild data first.
	/// </summary>
	int sortUserTowerUp ( Transform a , Transform b )
	{
		return sortUserTower ( b , a );
	}

	/// <summary>
	/// Same null handling as sortUserTower. The key order is user level, guild level, hero power,
	/// then update time, all descending.
	/// </summary>
	int sortUserRank ( Transform a , Transform b )
	{
		int rst = 0;
		FriendUserData fa , fb;
		if ( !mUser.TryGetValue ( a.name , out fa ) )
			fa = null;
		if ( !mUser.TryGetValue ( b.name , out fb ) )
			fb = null;
		if ( ( fa == null ) || ( fa.guildData == null ) )
		{
			if ( ( fb != null ) && ( fb.guildData != null ) )
				rst = 1;
		} else
		{
			if ( ( fb == null ) || ( fb.guildData == null ) )
				rst = -1; else
			{
				if ( ( rst = fb.userLevel.CompareTo ( fa.userLevel ) ) == 0 )
					if ( ( rst = fb.guildData.guildLevel.CompareTo ( fa.guildData.guildLevel ) ) == 0 )
						if ( ( rst = fb.totalHeroPower.CompareTo ( fa.totalHeroPower ) ) == 0 )
							rst = fb.lastUpdateTime.CompareTo ( fa.lastUpdateTime );
			}
		}
		
		return rst;
	}

	int sortUserRankUp ( Transform a , Transform b )
	{
		return sortUserRank ( b , a );
	}

	/// <summary>
	/// Same null handling. The key order is hero power, guild level, user level, then update time,
	/// all descending.
	/// </summary>
	int sortUserPower ( Transform a , Transform b )
	{
		int rst = 0;
		FriendUserData fa , fb;
		if ( !mUser.TryGetValue ( a.name , out fa ) )
			fa = null;
		if ( !mUser.TryGetValue ( b.name , out fb ) )
			fb = null;
		if ( ( fa == null ) || ( fa.guildData == null ) )
		{
			if ( ( fb != null ) && ( fb.guildData != null ) )
				rst = 1;
		} else
		{
			if ( ( fb == null ) || ( fb.guildData == null ) )
				rst = -1; else
			{
				if ( ( rst = fb.totalHeroPower.CompareTo ( fa.totalHeroPower ) ) == 0 )
					if ( ( rst = fb.guildData.guildLevel.CompareTo ( fa.guildData.guildLevel ) ) == 0 )
						if ( ( rst = fb.userLevel.CompareTo ( fa.userLevel ) ) == 0 )
							rst = fb.lastUpdateTime.CompareTo ( fa.lastUpdateTime );
			}
		}
		
		return rst;
	}

	int sortUserPowerUp ( Transform a , Transform b )
	{
		return sortUserPower ( b , a );
	}
	
	/// <summary>
	/// Same null handling. The most recent lastUpdateTime comes first, with guild level, user level
	/// and hero power as tie-breakers.
	/// </summary>
	int sortUserTime ( Transform a , Transform b )
	{
		int rst = 0;
		FriendUserData fa , fb;
		if ( !mUser.TryGetValue ( a.name , out fa ) )
			fa = null;
		if ( !mUser.TryGetValue ( b.name , out fb ) )
			fb = null;
		if ( ( fa == null ) || ( fa.guildData == null ) )
		{
			if ( ( fb != null ) && ( fb.guildData != null ) )
				rst = 1;
		} else
		{
			if ( ( fb == null ) || ( fb.guildData == null ) )
				rst = -1; else
			{
				if ( ( rst = fb.lastUpdateTime.CompareTo ( fa.lastUpdateTime ) ) == 0 )
					if ( ( rst = fb.guildData.guildLevel.CompareTo ( fa.guildData.guildLevel ) ) == 0 )
						if ( ( rst = fb.userLevel.CompareTo ( fa.userLevel ) ) == 0 )
							rst = fb.totalHeroPower.CompareTo ( fa.totalHeroPower );
			}
		}
		
		return rst;
	}

	int sortUserTimeUp ( Transform a , Transform b )
	{
		return sortUserTime ( b , a );
	}
	
	/// <summary>
	/// Role is the only key compared ascending (a before b), so lower role values lead. Ties fall
	/// back to newest update time, then guild level, user level and hero power, all descending.
	/// </summary>
	int sortUserRole ( Transform a , Transform b )
	{
		int rst = 0;
		FriendUserData fa , fb;
		if ( !mUser.TryGetValue ( a.name , out fa ) )
			fa = null;
		if ( !mUser.TryGetValue ( b.name , out fb ) )
			fb = null;
		if ( ( fa == null ) || ( fa.guildData == null ) )
		{
			if ( ( fb != null ) && ( fb.guildData != null ) )
				rst = 1;
		} else
		{
			if ( ( fb == null ) || ( fb.guildData == null ) )
				rst = -1; else
			{
				if ( ( rst = fa.guildData.role.CompareTo ( fb.guildData.role ) ) == 0 )
					if ( ( rst = fb.lastUpdateTime.CompareTo ( fa.lastUpdateTime ) ) == 0 )
						if ( ( rst = fb.guildData.guildLevel.CompareTo ( fa.guildData.guildLevel ) ) == 0 )
							if ( ( rst = fb.userLevel.CompareTo ( fa.userLevel ) ) == 0 )
								rst = fb.totalHeroPower.CompareTo ( fa.totalHeroPower );
			}
		}
		
		return rst;
	}
	
	int sortUserRoleUp ( Transform a , Transform b )
	{
		return sortUserRole ( b , a );
	}
	
	/// <summary>
	/// Compares lastAttendTime by its ticks, newest first. The tie-breakers match sortUserTime.
	/// </summary>
	int sortUserAttend ( Transform a , Transform b )
	{
		int rst = 0;
		FriendUserData fa , fb;
		if ( !mUser.TryGetValue ( a.name , out fa ) )
			fa = null;
		if ( !mUser.TryGetValue ( b.name , out fb ) )
			fb = null;
		if ( ( fa == null ) || ( fa.guildData == null ) )
		{
			if ( ( fb != null ) && ( fb.guildData != null ) )
				rst = 1;
		} else
		{
			if ( ( fb == null ) || ( fb.guildData == null ) )
				rst = -1; else
			{
				if ( ( rst = fb.guildData.lastAttendTime.Ticks.CompareTo ( fa.guildData.lastAttendTime.Ticks ) ) == 0 )
					if ( ( rst = fb.guildData.guildLevel.CompareTo ( fa.guildData.guildLevel ) ) == 0 )
						if ( ( rst = fb.userLevel.CompareTo ( fa.userLevel ) ) == 0 )
							rst = fb.totalHeroPower.CompareTo ( fa.totalHeroPower );
			}
		}
		
		return rst;
	}
	
	int sortUserAttendUp ( Transform a , Transform b )
	{
		return sortUserAttend ( b , a );
	}

	/// <summary>
	/// mMemRankingTyp 0, 1 and 2 pick the sort and caption. Any other value clears the caption and
	/// leaves the list in its current order. The scroll view is cleared before it is refilled, and
	/// then scrolled back to its start.
	/// </summary>
	void setRankingMember ()
	{
		if ( mMemRankingTyp == 0 )
		{
			mLstRankingMember.Sort ( sortRankingFlr );
			mLblRankingMember.text = "タワー到達階数ランキング";
		} else 
		if ( mMemRankingTyp == 1 )
		{
			mLstRankingMember.Sort ( sortRankingMat );
			mLblRankingMember.text = "素材投与数ランキング";
		} else 
		if ( mMemRankingTyp == 2 )
		{
			mLstRankingMember.Sort ( sortRankingLvl );
			mLblRankingMember.text = "タワーレベルランキング";
		} else
			mLblRankingMember.text = string.Empty;

		ProjectUtil.GetComponentFromObj<UILabel> ( mBarRankUser , "txt_score" ).text = mMemRankingTyp.ToString ();

		mScrRankingMember.Clear ();
		mScrRankingMember.SetData ( mLstRankingMember , mBarRankUser );
		mScrRankingMember.SetPosition ( 0 );
	}

	/// <summary>
	/// When sortRankingData returns 0 and a has guild data, b has it too, so sortTowerResult can
	/// read both.
	/// </summary>
	int sortRankingFlr ( FriendUserData a , FriendUserData b )
	{
		int rst = sortRankingData ( a , b );
		if ( ( rst == 0 ) && ( a.guildData != null ) )
			rst = sortTowerResult ( a , b );

		return rst;
	}

	/// <summary>
	/// Users with guild data are ordered by more facility items contributed, then lower
	/// facilitySortIndex, then friendId.
	/// </summary>
	int sortRankingMat ( FriendUserData a , FriendUserData b )
	{
		int rst = sortRankingData ( a , b );
		if ( ( rst == 0 ) && ( a.guildData != null ) )
			if ( ( rst = b.guildData.inFacilityItemNum.CompareTo ( a.guildData.inFacilityItemNum ) ) == 0 )
				if ( ( rst = a.guildData.facilitySortIndex.CompareTo ( b.guildData.facilitySortIndex ) ) == 0 )
					rst = a.friendId.CompareTo ( b.friendId );

		return rst;
	}

	/// <summary>
	/// Orders by higher guild level, then falls back to the tower ordering of sortTowerResult.
	/// </summary>
	int sortRankingLvl ( FriendUserData a , FriendUserData b )
	{
		int rst = sortRankingData ( a , b );
		if ( ( rst == 0 ) && ( a.guildData != null ) )
			if ( ( rst = b.guildData.guildLevel.CompareTo ( a.guildData.guildLevel ) ) == 0 )
				rst = sortTowerResult ( a , b );

		return rst;
	}

	/// <summary>
	/// Users without guild data are placed last, ordered by friend id. 0 is returned when both have
	/// guild data, or for users without it that share a friend id, so the specific ranking
	/// comparers check guildData before dereferencing it.
	/// </summary>
	int sortRankingData ( FriendUserData a , FriendUserData b )
	{
		int rst = 0;
		if ( a.guildData == null )
			rst = ( b.guildData == null )?a.friendId.CompareTo ( b.friendId ):1; else
		if ( b.guildData == null )
			rst = -1;

		return rst;
	}

	/// <summary>
	/// Types 0 and 1 sort their cached list here. Types 2 and 3 are shown in the order already held
	/// in their lists. The "none" notice is shown when the chosen list is empty, and the type is
	/// cast to RANK_TYPE for the scroll view.
	/// </summary>
	void setRankingGuild ()
	{
		List<GuildBaseData> lstRankingGuild = null;

		if ( mGldRankingTyp == 0 )
		{
			lstRankingGuild = mLstRankingGuild;
			lstRankingGuild.Sort ( sortRankingTwr );
			mLblRankingGuild.text = "タワー合計到達階数ランキング";
			mLblRankingGuildInfo.text = "※ギルド間ランキングは30分おきに更新されます";
		}
		else if ( mGldRankingTyp == 1 )
		{
			lstRankingGuild = mLstRankingGuildLevel;
			lstRankingGuild.Sort ( sortRankingGld );
			mLblRankingGuild.text = "ギルドレベルランキング";
			mLblRankingGuildInfo.text = "※ギルド間ランキングは30分おきに更新されます";
		}
		else if ( mGldRankingTyp == 2 ) 
		{
			lstRankingGuild = mLstRankingGuildPower;
			mLblRankingGuild.text = "合計総英霊力ランキング";
			mLblRankingGuildInfo.text = "※合計総英霊力ランキングは毎日０時に更新されます";
		}
		else if ( mGldRankingTyp == 3 ) 
		{
			lstRankingGuild = mLstRankingGuildEvent;
			mLblRankingGuild.text = "共闘祭貢献ランキング";
			mLblRankingGuildInfo.text = "※非開催時は前回の共闘祭ptが表示されています";
		}
		else
		{
			mLblRankingGuild.text = "ランキング";
		}

		ProjectUtil.findObj ( mWinRankingGuild.transform , "txt_none" ).gameObject.SetActive ( lstRankingGuild.Count <= 0 );

		mScrRankingGuild.Clear ();
		mScrRankingGuild.SetData ( lstRankingGuild , mBarRankGuild , ( GuildRankingGuild.RANK_TYPE )mGldRankingTyp );
		mScrRankingGuild.SetPosition ( 0 );
	}

	/// <summary>
	/// Orders by higher total cleared floors, then higher total level. Remaining ties go to the
	/// higher publicId.
	/// </summary>
	int sortRankingTwr ( GuildBaseData a , GuildBaseData b )
	{
		int rst = b.towerTotalClearFloor.CompareTo ( a.towerTotalClearFloor );
		if ( rst == 0 )
			if ( ( rst = b.guildTotalLevel.CompareTo ( a.guildTotalLevel ) ) == 0 )
				rst = b.publicId.CompareTo ( a.publicId );

		return rst;
	}

	/// <summary>
	/// Swaps the first two keys of sortRankingTwr. Remaining ties still go to the higher publicId.
	/// </summary>
	int sortRankingGld ( GuildBaseData a , GuildBaseData b )
	{
		int rst = b.guildTotalLevel.CompareTo ( a.guildTotalLevel );
		if ( rst == 0 )
			if ( ( rst = b.towerTotalClearFloor.CompareTo ( a.towerTotalClearFloor ) ) == 0 )
				rst = b.publicId.CompareTo ( a.publicId );

		return rst;
	}

	void updateEntry ()
	{
		// The panel is toggled only when its state differs from what the mode needs.
		if ( mMode == MODE.ENTRY )
		{
			if ( !mGuiEntry.activeSelf )
				mGuiEntry.SetActive ( true );
		} else
		{
			if ( mGuiEntry.activeSelf )
				mGuiEntry.SetActive ( false );
		}

		// A negative mEntryTab means no tab is chosen yet. The first of tabs 1 and 2 whose scroll
		// content already has children is chosen, otherwise tab 0. The check reads children from
		// earlier calls, before this call reparents any rows.
		if ( mEntryTab < 0 )
		{
			mEntryTab = 0;
			if ( mScrEntry[1].transform.childCount > 0 )
				mEntryTab = 1; else
			if ( mScrEntry[2].transform.childCount > 0 )
				mEntryTab = 2;
		}

		for ( int i = 0 ; i < mScrEntry.Length ; i ++ )
		{
			// Only the selected tab's scroll parent is active, and each toggle is set to match.
			mScrEntry[i].transform.parent.gameObject.SetActive ( mEntryTab == i );
			mTglEntry[i].set ( mEntryTab == i );

			foreach ( Transform tmp in mLstEntry[i] )
			{
				// Rows inside the visible range of the scroll view are reparented into its content
				// and all others are moved back to mUnUse. Rows are reparented only when their
				// parent actually has to change.
				if ( mScrEntry[i].chkIn ( tmp.localPosition.y , 0 ) )
				{
					if ( tmp.parent != mScrEntry[i].transform )
						tmp.SetParent ( mScrEntry[i].transform , false );
				}
				else
				{
					if ( tmp.parent == mScrEntry[i].transform )
						tmp.SetParent ( mUnUse.transform , false );
				}
			}
		}


		// The cancel control is shown only on tab 2, and only when that tab has entries.
		mGuiEntryCancel.SetActive ( ( mEntryTab == 2 ) && ( mLstEntry[2].Count > 0 ) );
	}
}
