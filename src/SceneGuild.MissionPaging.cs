/*
 * Fills two guild mission result windows one page at a time. setMissionClear shows a mission-clear
 * entry with its level, mission number, title, progress, reward and ranking rows, and
 * setMissionLvComp shows a level-completion entry with its reward. Both read the shared
 * mMissionPage, wrap it within the matching dictionary's count, and show the entry at that
 * position in key order, so a caller moves mMissionPage and then calls the matching method.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class SceneGuild : AbstractScene
{

	//**********************************************************************
	//ミッションデータ表示　ページ制御
	//**********************************************************************

	/// <summary>
	/// 達成条件ロード結果をウィンドウに表示する
	/// </summary>
	void setMissionClear()
	{
		// Page numbers wrap around: with 3 entries, page 0 becomes 3 and page 4 becomes 1.
		if (mMissionPage < 1)
		{
			mMissionPage = mMissionClear.Count;
		}
		else if (mMissionPage > mMissionClear.Count)
		{
			mMissionPage = 1;
		}
		
		// ページ番号
		{
			ProjectUtil.GetComponentFromObj<UILabel>(mWinMissionClear.transform, "num_page").text = mMissionPage.ToString() + "/" + mMissionClear.Count.ToString();
		}
		
		// The page number is a 1-based position in the dictionary's key enumeration order.
		List<string> keys = new List<string>(mMissionClear.Keys);
		string key = keys[mMissionPage - 1];
		
		// 条件情報
		{
			// After the first two characters, the key holds the level and mission number split by
			// the first '-': a remainder of "3-12" shows "Lv.3" and "12.".
			string keyValue = key.Substring(2);
			int separator = keyValue.IndexOf('-');
			ProjectUtil.GetComponentFromObj<UILabel>(mWinMissionClear.transform, "num_lv").text =        "Lv." + keyValue.Substring(0, separator);
			ProjectUtil.GetComponentFromObj<UILabel>(mWinMissionClear.transform, "num_mission").text =   keyValue.Substring(separator + 1) + ".";
			ProjectUtil.findObj(mWinMissionClear.transform, "mark_oldresult").gameObject.SetActive(key[0] == 'P');     // 15日以前のリザルトの場合、古いマーク
		}
		
		GuildMissionOneData stData = mMissionClear[key];
		ProjectUtil.GetComponentFromObj<UILabel>(mWinMissionClear.transform, "txt_mission").text = stData.mstData.title;
		
		// プログレス
		ProjectUtil.GetComponentFromObj<UILabel>(mWinMissionClear.transform, "num_progress").text = stData.clearNum.ToString() + "/" + stData.mstData.needNum.ToString();
		
		// 報酬情報
		ItemModel model = ItemUtil.GetItemModel(stData.mstData.rewardItemId);
		ItemIcon.setItemIcon(ProjectUtil.findObj(mWinMissionClear.transform, "ItemIcon"), model, null);
		ProjectUtil.GetComponentFromObj<UILabel>(mWinMissionClear.transform, "txt_itemname").text = (model == null ? "無し" : model.GetItemName() + "×" + stData.mstData.rewardItemNum.ToString());
		
		// ランキング情報
		List<GuildMissionOneData.RankingData> rankingList = stData.rankingList;
		if (rankingList == null)
		{
			rankingList = new List<GuildMissionOneData.RankingData>();
		}
		{
			// i is the next ranking row to fill, starting at Ranking01, and it advances only when
			// a row is actually filled, so skipped entries leave no gaps.
			int i = 1;
			foreach (GuildMissionOneData.RankingData rankingData in rankingList)
			{
				FriendUserData friendUserData = null;
				// Ranking entries whose friendId is not in mUser get no row.
				if (!mUser.TryGetValue(rankingData.friendId, out friendUserData))
				{
					// フレンドデータがない ( ギルド脱退した人かも )
					continue;
				}
				
				Transform zikoObj = ProjectUtil.findObj(mWinMissionClear.transform, "Ranking0" + (i++));
				if (zikoObj == null)
				{
					// When the next row object is missing, any further ranking entries are not
					// shown.
					break;
				}
				zikoObj.gameObject.SetActive(true);
				
				ProjectUtil.GetComponentFromObj<UILabel>(zikoObj, "txt_username").text = friendUserData.userName;
				ProjectUtil.GetComponentFromObj<UILabel>(zikoObj, "num_progress").text = rankingData.score.ToString();
			}
			
			// Hides every row from i up to the first missing one, so rows filled for an earlier
			// page with more rankers do not stay visible.
			for (; ; ++i)
			{
				Transform zikoObj = ProjectUtil.findObj(mWinMissionClear.transform, "Ranking0" + i);
				if (zikoObj == null)
				{
					break;
				}
				zikoObj.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// レベル条件ロード結果をウィンドウに表示する
	/// </summary>
	void setMissionLvComp() 
	{
		// Same wrap-around as the mission-clear page, against the level-completion count.
		if (mMissionPage < 1)
		{
			mMissionPage = mMissionLvComp.Count;
		}
		else if (mMissionPage > mMissionLvComp.Count)
		{
			mMissionPage = 1;
		}

		// ページ番号
		ProjectUtil.GetComponentFromObj<UILabel>(mWinMissionLvComp, "num_page").text = mMissionPage.ToString() + "/" + mMissionLvComp.Count.ToString();

		List<string> keys = new List<string>(mMissionLvComp.Keys);
		string key = keys[mMissionPage - 1];

		// 情報
		ProjectUtil.GetComponentFromObj<UILabel>(mWinMissionLvComp, "txt_dungeonname").text = "Lv." + key.Substring(2) + " ミッション達成！";
		ProjectUtil.findObj(mWinMissionLvComp.transform, "mark_oldresult").gameObject.SetActive(key[0] == 'P');     // 15日以前のリザルトの場合、古いマーク

		GuildMissionLevelData stData = mMissionLvComp[key];

		// 報酬情報
		ItemModel model = ItemUtil.GetItemModel(stData.mstData.rewardItemId);
		ItemIcon.setItemIcon(ProjectUtil.findObj(mWinMissionLvComp.transform, "ItemIcon"), model, null);
		ProjectUtil.GetComponentFromObj<UILabel>(mWinMissionLvComp, "txt_itemname").text = (model == null ? "無し" : model.GetItemName() + "×" + stData.mstData.rewardItemNum.ToString());
	}

}
