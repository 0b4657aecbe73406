/*
 * Holds the data sets for the recollection menu: an array of chapter lists plus three lookups
 * keyed by int for chapters, quests and character entries. RequestData sends nothing and returns
 * 0, and completion is checked through NetworkManager with the inherited request id.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 回想データ一覧
/// </summary>
public class AllRecollectData : BaseData
{
	public List<RecollectChapterData>[] allRecollectData;				//全データ
	public Dictionary<int, RecollectChapterData> recollectChapterList;	//サブクエ以外の回想メニュー
	public Dictionary<int, RecollectQuestData> recollectQuestList;		//回想メニューで操作するクエストデータ
	public Dictionary<int, RecollectCharQuestData> recollectCharQuestList;	//キャラ別回想メニュー

    public AllRecollectData()
	{
		allRecollectData = null;
		recollectChapterList = null;
		recollectQuestList = null;
		recollectCharQuestList = null;
	}

    /// <summary>
    /// Copies references only, so both instances share the same array and dictionaries.
    /// </summary>
    public AllRecollectData(AllRecollectData inData)
	{
		allRecollectData = inData.allRecollectData;
		recollectChapterList = inData.recollectChapterList;
		recollectQuestList = inData.recollectQuestList;
		recollectCharQuestList = inData.recollectCharQuestList;
	}

    protected override int RequestData()
	{
		return 0;
    }


	protected override bool IsRequestDone() 
	{
		return NetworkManager.IsDone(this.mReqId);
	}
}
