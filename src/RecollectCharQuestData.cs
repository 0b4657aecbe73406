/*
 * Groups the chapters of one character id; the copy constructor makes a new list that references
 * the same chapter objects.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
///キャラ別回想メニューで使うデータ 
/// </summary>
public class RecollectCharQuestData {
	public List<RecollectChapterData> chapterList;	//チャプターのリスト
	public int id;									//キャラID

	public RecollectCharQuestData () {
		chapterList = new List<RecollectChapterData>();
		id = 0;
	}

	public RecollectCharQuestData (RecollectCharQuestData data)
	{
		chapterList = new List<RecollectChapterData>(data.chapterList);
		id = data.id;
	}
}
