/*
 * Builds and refreshes a character's present screen: a list of level rewards, a grid of present
 * items with favorites first, a list of story quests, and the character's speech line.
 * makeRewardInfo creates one row per level entry and parks the rows under mUnUse. updateRewardInfo
 * is called repeatedly: it opens or closes the reward window and moves each row into the scroll
 * view only while the row is inside it. Both builders read mMikoId and mMikoLv, and clearSelMiko
 * resets those and the other selection fields. makeRewardInfo has to run before updateRewardInfo
 * so that mPreRewardList and mPosPreRewardInfo belong to the current character.
 */
using UnityEngine;
using System.Collections.Generic;
using AEAuth3;

public partial class SceneMikoPresent : AbstractScene
{
	private void makeRewardInfo()
	{
		foreach( Transform trans in mPreRewardList ) {
			ProjectUtil.destroyObj( trans.gameObject );
		}
		mPreRewardList.Clear();
		mPreRewardList = new List<Transform>();
		
		List<MediumLevel> prizeList = DataManager.GetMediumLevelList( mMikoId );
		if( prizeList == null ) prizeList = new List<MediumLevel>();
		
		// Rows start half a bar below zero and step down one bar per kept row, so with mPreBarSize
		// 100 they sit at -50, -150, -250. mPosPreRewardInfo keeps the negated y at the last level
		// the character has reached, and the window scrolls to that offset when it opens.
		float yy = -mPreBarSize * 0.5f;
		mPosPreRewardInfo = 0.0f;
		foreach( MediumLevel prize in prizeList ) {
			Transform trans = Object.Instantiate( mLstPresent ).transform;
			trans.name = prize.level.ToString();
			trans.SetParent( mUnUse.transform, false );
			// txt_disable is shown on rows whose level the character has already reached.
			ProjectUtil.findObj( trans, "txt_disable" ).gameObject.SetActive( prize.level <= mMikoLv );
			if( prize.level <= mMikoLv ) {
				mPosPreRewardInfo = -yy;
			}
			
			ProjectUtil.GetComponentFromObj<UILabel>( trans, "num_level" ).text = prize.level.ToString();
			
			Transform item = ProjectUtil.findObj( trans, "item" );
			UILabel txtPresent = ProjectUtil.GetComponentFromObj<UILabel>( trans, "txt_present" );
			GameObject icon = ProjectUtil.findObj( trans, "Icon" ).gameObject;
			
			QuestData quest = null;
			if( !DataManager.GetAllQuestData().questList.TryGetValue( prize.questId, out quest ) ) {
				quest = null;
			}
			// A row shows one of three things: a support skill level, with the quest name on a
			// second line if one is found; a quest name only; or item icons.
			if( prize.skillLevel > 0 ) {
				item.gameObject.SetActive( false );
				txtPresent.gameObject.SetActive( true );
				icon.SetActive( false );
				txtPresent.text = ( "サポートスキルレベル" + prize.skillLevel );
				if( quest != null ) {
					icon.SetActive( true );
					txtPresent.text += ( "\n" + quest.questName );
				}
			} else if( quest != null ) {
				item.gameObject.SetActive( false );
				txtPresent.gameObject.SetActive( true );
				icon.SetActive( true );
				txtPresent.text = quest.questName;
			} else {
				item.gameObject.SetActive( true );
				txtPresent.gameObject.SetActive( false );
				icon.SetActive( false );
				txtPresent.text = string.Empty;
				int count = 0;
				if( prize.itemList != null ) {
					foreach( ItemData data in prize.itemList ) {
						if( data.num <= 0 ) continue;
						
						ItemModel model = ItemUtil.GetItemModel( data.itemId );
						if( model == null ) continue;
						
						// Slots are looked up as Item01, Item02 and so on and filled in order, and
						// the loop stops at the first missing slot. Items with a count of zero or
						// less, or with no model, are skipped and use no slot.
						Transform icn = ProjectUtil.findObj( item, "Item0" + ( count + 1 ) );
						if( icn == null ) break;
						
						count++;
						icn.gameObject.SetActive( true );
						ItemIcon.setItemIcon( icn, model, null );
						
						UILabel numItem = ProjectUtil.GetComponentFromObj<UILabel>( icn, "num_number" );
						numItem.text = data.num.ToString();
						// The count badge's parent is shown only when more than one of the item is
						// given.
						numItem.transform.parent.gameObject.SetActive( data.num > 1 );
					}
				}
				
				// The slots after the last filled one are hidden and their sprites cleared, until
				// a name is not found. For example, when count is 2 the loop starts at Item03.
				if( count > 0 ) {
					while( true ) {
						count++;
						Transform icn = ProjectUtil.findObj( item, "Item0" + count );
						if( icn == null ) break;
						
						icn.gameObject.SetActive( false );
						UISprite spr = icn.GetComponent<UISprite>();
						spr.atlas = null;
						spr.spriteName = null;
					}
				} else {
					// A row with no skill level, no quest and no item that can be shown is
					// destroyed, and it takes no position or list entry.
					ProjectUtil.destroyObj( trans.gameObject );
					trans = null;
				}
			}
			
			if( trans != null ) {
				trans.localPosition = new Vector3( 0.0f, yy, 0.0f );
				yy -= mPreBarSize;
				mPreRewardList.Add( trans );
			}
		}
		
		mScrPreRewardInfo.Reset();
		// The scroll length is one bar per kept row, and the get button is enabled only when at
		// least one row exists.
		mScrPreRewardInfo.setSize( mPreBarSize * mPreRewardList.Count );
		mScrPreRewardInfo.resetScroll( 0.0f );
		mBtnPreGetItem.isEnabled = mPreRewardList.Count > 0;
	}
	
	private void updateRewardInfo()
	{
		if( mPreReward ) {
			bool resetScroll = false;
			// playAutomatically marks whether the window is open. The open animation and sound run
			// only on the call that opens it.
			if( !mWinPreRewardInfo.gameObject.activeSelf || !mWinPreRewardInfo.playAutomatically ) {
				mWinPreRewardInfo.gameObject.SetActive( true );
				mWinPreRewardInfo.Play( "cmn_window_open_black" );
				mWinPreRewardInfo.playAutomatically = true;
				SoundManager.Play( "srb_se_dialog_disp" );
				
				resetScroll = true;
			}
			
			foreach( Transform trans in mPreRewardList ) {
				// Only rows inside the scroll's visible range are parented to it. The rest are
				// moved back under mUnUse.
				if( mScrPreRewardInfo.chkIn( trans.localPosition.y ) ) {
					if( trans.parent != mScrPreRewardInfo.transform ) {
						trans.SetParent( mScrPreRewardInfo.transform, false );
					}
				} else {
					if( trans.parent == mScrPreRewardInfo.transform ) {
						trans.SetParent( mUnUse.transform, false );
					}
				}
			}
			
			// The scroll jumps to the reached-level position only on the call that opens the
			// window, so later scrolling by the user is kept.
			if( resetScroll ) {
				mScrPreRewardInfo.resetScroll( mPosPreRewardInfo );
			}
		} else {
			if( mWinPreRewardInfo.gameObject.activeSelf ) {
				// Closing takes two steps: the first call plays the close animation and clears the
				// flag, and a later call deactivates the window once the animation has stopped.
				if( mWinPreRewardInfo.playAutomatically ) {
					mWinPreRewardInfo.Play( "cmn_window_close_black" );
					mWinPreRewardInfo.playAutomatically = false;
					SoundManager.Play( "srb_se_dialog_close" );
				} else {
					if( !mWinPreRewardInfo.isPlaying ) {
						mWinPreRewardInfo.gameObject.SetActive( false );
					}
				}
			} else {
				mScrPreRewardInfo.Reset();
			}
		}
	}
	
	private void updateItemPresent()
	{
		mScrPresent.Clear();
		
		// Two passes over the same items: the first adds items whose category bit is set in
		// mFavorite, and the second adds the rest. For example, category 2 gives ft 4, so with
		// mFavorite 4 the item comes first. An item without an ItemMikoPresent model keeps ft 0
		// and always lands in the second pass.
		foreach( ItemData data in DataManager.GetUserItemMikoPresent().Values ) {
			if( data.num <= 0 ) continue;
			
			int ft = 0;
			ItemMikoPresent pres = ItemUtil.GetItemModel( data.itemId ) as ItemMikoPresent;
			if( pres != null ) {
				ft = 1 << pres.category;
			}
			
			if( ( mFavorite & ft ) == 0 ) continue;
			
			Transform trans = Object.Instantiate( mIcnPresent ).transform;
			mScrPresent.Add( trans.gameObject );
			trans.name = data.itemId.ToString();
			ItemIcon.setItemIcon( trans, data.model );
			trans.GetComponent<NGUIOnClick>().addPress( ClickPreItem );
		}
		
		foreach( ItemData data in DataManager.GetUserItemMikoPresent().Values ) {
			if( data.num <= 0 ) continue;
			
			int ft = 0;
			ItemMikoPresent pres = ItemUtil.GetItemModel( data.itemId ) as ItemMikoPresent;
			if( pres != null ) {
				ft = 1 << pres.category;
			}
			
			if( ( mFavorite & ft ) != 0 ) continue;
			
			Transform trans = Object.Instantiate( mIcnPresent ).transform;
			mScrPresent.Add( trans.gameObject );
			trans.name = data.itemId.ToString();
			ItemIcon.setItemIcon( trans, data.model );
			trans.GetComponent<NGUIOnClick>().addPress( ClickPreItem );
		}
		
		mScrPresent.CalcActiveObjNum();
		mScrPresent.SetPositionIndex( 0 );
	}
	
	private MikoSerifData.Serif getMikoSerif( List<MikoSerifData.Serif> serif )
	{
		MikoSerifData.Serif ret = null;
		if( serif != null && serif.Count > 0 ) {
			// Random.Range with int arguments excludes the upper bound, so every index from 0 to
			// Count-1 can be picked.
			ret = serif[ Random.Range( 0, serif.Count ) ];
		} else {
			// When no lines are given, a fixed greeting with the SAD face is returned.
			ret = new MikoSerifData.Serif();
			ret.face = CharCardScenario.FACE.SAD;
			ret.serif = "こんにちは";
		}
		
		return ret;
	}
	
	private void setMikoVoice( MikoSerifData.Serif ms, bool face )
	{
		// The line text and the voice are updated only while the label already holds non-empty
		// text.
		if( !string.IsNullOrEmpty( mLblPreSerif.text ) ) {
			if( !string.IsNullOrEmpty( ms.serif ) ) {
				mLblPreSerif.text = ms.serif;
			}
			if( !string.IsNullOrEmpty( ms.voice ) ) {
				SoundManager.PlayVoice( mMikoVoice, ms.voice );
			}
		}
		
		if( face ) {
			mImgPreChar.face = ms.face;
		}
	}
	
	private void makeStoryInfo()
	{
		// The children are copied into a list before they are destroyed, so the transform's
		// children are not changed while being enumerated.
		List<Transform> list = new List<Transform>();
		foreach( Transform child in mScrStoryInfo.transform ) {
			list.Add( child );
		}
		foreach( Transform child in list ) {
			ProjectUtil.destroyObj( child.gameObject );
		}
		
		List<MediumLevel> prizeList = DataManager.GetMediumLevelList( mMikoId );
		if( prizeList == null ) prizeList = new List<MediumLevel>();
		
		int jjj = 0;
		foreach( MediumLevel prize in prizeList ) {
			QuestData quest = null;
			// Entries without a known quest are skipped, so the number from jjj runs without gaps
			// over the rows shown.
			if( !DataManager.GetAllQuestData().questList.TryGetValue( prize.questId, out quest ) ) continue;
			
			bool isOpen = mMikoLv >= prize.level;
			Transform trans = Object.Instantiate( mBarScenario ).transform;
			trans.SetParent( mScrStoryInfo.transform, false );
			trans.name = quest.questId.ToString();

			ProjectUtil.GetComponentFromObj<UILabel>( trans, "num_quest" ).text = ( ++jjj ).ToString();
			ProjectUtil.GetComponentFromObj<UILabel>( trans, "txt_questname" ).text = quest.questName;
			
			ProjectUtil.findObj( trans, "fnt_new" ).gameObject.SetActive( isOpen && quest.questState == BsConstans.QUEST_STATE.NEW );
			ProjectUtil.findObj( trans, "fnt_clear" ).gameObject.SetActive( isOpen && quest.questState != BsConstans.QUEST_STATE.NEW );

			UILabel txtNotOpen = ProjectUtil.GetComponentFromObj<UILabel>( trans, "txt_notopen" );
			txtNotOpen.text = "LV." + prize.level + "で解放";
			txtNotOpen.gameObject.SetActive( !isOpen );

			trans.GetComponent<UIButton>().isEnabled = isOpen;
			EventDelegate.Add( trans.GetComponent<UIButton>().onClick, ClickScenarioStory );

			ProjectUtil.findObj( trans, "fnt_item_after" ).gameObject.SetActive( isOpen && quest.questState != BsConstans.QUEST_STATE.NEW );
			ProjectUtil.findObj( trans, "fnt_item_before" ).gameObject.SetActive( !isOpen || quest.questState == BsConstans.QUEST_STATE.NEW );
			
			ProjectUtil.findObj( trans, "CardIcon" ).gameObject.SetActive( false );
			ItemModel model = ItemUtil.GetItemModel( quest.firstClearItemId );
			UISprite icon = ProjectUtil.GetComponentFromObj<UISprite>( trans, "ItemIcon" );
			ItemIcon.setItemIcon( icon.transform, model );
			// The reward icon is white only when the quest is open and its questState is 0.
			// Otherwise it is dimmed to grey 90,90,90.
			icon.color = ( isOpen && quest.questState == 0 ? Color.white : ProjectUtil.GetColorFromInt( 90, 90, 90, 255 ) );
		}
		
		mScrStoryInfo.Reset();
	}
	
	private void updateStoryInfo()
	{
	}
	
	private void clearSelMiko()
	{
		mSelMiko = null;
		mImgPreChar.id = 0;
		mImgStoryChar.id = 0;
		mMikoId = 0;
		mSelItem = null;
		mItemId = 0;
		mSelClick = null;
		mPreReward = false;
		// The voice cue sheet is unloaded before its name is cleared, so it can still be found by
		// that name.
		if( !string.IsNullOrEmpty( mMikoVoice ) ) {
			SoundManager.UnloadCueSheet( mMikoVoice );
			mMikoVoice = null;
		}
		mLblPreSerif.text = string.Empty;
		mAnmPreAuth.playTime = 0.0f;
		mDrpClick = null;
		mFavorite = 0;
	}
}
