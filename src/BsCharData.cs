/*
 * Pairs a character's data with its chapter list and rolls chapter progress up to the character
 * level.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BsCharData  {
    public CharData charData;                    //キャラクターデータ
    public List<BsChapterData> chapterList;      //章リスト

    public BsCharData()
    {
        charData = null;
        chapterList = new List<BsChapterData>();
    }

    /// <summary>
    /// New chapter list, but the same BsChapterData and CharData objects as the source.
    /// </summary>
    public BsCharData( BsCharData data )
    {
        charData = data.charData;
        chapterList = new List<BsChapterData>( data.chapterList );
    }

    /// <summary>
    /// Sum of each chapter's open, uncleared quest count.
    /// </summary>
    public int GetRestQuestNum()
    {
        int ret = 0;
        for( int loop = 0; loop < chapterList.Count; loop++ )
        {
            ret += chapterList[ loop ].GetRestQuestNum();
        }

        return ret;
    }

    /// <summary>
    /// Percentage over every quest in every chapter, open or not, counting CLEAR or COMPLETE;
    /// integer division floors, so 2 of 3 gives 66, and no quests at all gives 0.
    /// </summary>
    public int GetProgressPer()
    {
        int questNum = 0;
        int clearNum = 0;
        for( int loop = 0; loop < chapterList.Count; loop++ )
        {
            for( int loop2 = 0; loop2 < chapterList[ loop ].questList.Count; loop2++ )
            {
                questNum++;
                if( chapterList[ loop ].questList[ loop2 ].questState == BsConstans.QUEST_STATE.CLEAR ||
                    chapterList[ loop ].questList[ loop2 ].questState == BsConstans.QUEST_STATE.COMPLETE )
                {
                    clearNum++;
                }
            }
        }

        int ret = 0;
        if( questNum > 0 )
        {
            ret = ( clearNum * 100 ) / questNum;
        }

        return ret;
    }
}
