/*
 * Holds one chapter of the recollection menu: its category, id, name, character id and an ordered
 * quest list. The copy constructor creates a new list that still holds the same quest objects.
 */
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// チャプターのデータ
/// </summary>
public class RecollectChapterData {
	public BsConstans.QUEST_CATEGORY category;	//クエストのカテゴリ
	public int chapterId;	//章ID
	public string chapterName;	//章名
	public List<RecollectQuestData> questList;	//クエストのリスト
	public int charId;		//キャラIDをいれる

	public RecollectChapterData () {
		category = BsConstans.QUEST_CATEGORY.STORY;
		chapterId = 0;
		chapterName = string.Empty;
		questList = new List<RecollectQuestData>();
		charId = 0;
	}

	public RecollectChapterData (RecollectChapterData data) {
		category = data.category;
		chapterId = data.chapterId;
		chapterName = data.chapterName;
		questList = new List<RecollectQuestData>(data.questList);
		charId = data.charId;
	}

	/// <summary>
	/// Returns the final entry, e.g. index 2 for a list of three quests, or null when the list is
	/// null or empty.
	/// </summary>
	public RecollectQuestData GetLastQuest() {
		RecollectQuestData retData = null;
		if (questList == null || questList.Count <= 0) return retData;	//リストがないならそのままnullを返却
		
		retData = questList[questList.Count-1];
		
		return retData;
	}
}
