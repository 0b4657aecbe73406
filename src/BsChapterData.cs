/*
 * Holds one chapter's name, character master ID and ordered quest list, and derives progress facts
 * from each quest's open flag and its CLEAR or COMPLETE state.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BsChapterData  {
    public string chapterName;                              //章の名前
    public List<BsQuestData> questList;                     //クエストリスト
    public int charId;                                      //キャラクターのマスタID

    public BsChapterData() {
        chapterName = string.Empty;
        questList = new List<BsQuestData>();
        charId = 0;
    }

    /// <summary>
    /// The copy gets a new list, but the BsQuestData entries in it are the same objects as in the
    /// source.
    /// </summary>
    public BsChapterData( BsChapterData data )
    {
        chapterName = data.chapterName;
        questList = new List<BsQuestData>( data.questList );
        charId = data.charId;
    }

    /// <summary>
    /// Returns null when the list is null or empty, otherwise the final entry.
    /// </summary>
    public BsQuestData GetLastQuest()
    {
        BsQuestData ret = null;
        if( questList == null || questList.Count <= 0 )
        {
            return ret;
        }

        return questList[ questList.Count - 1 ];
    }

    /// <summary>
    /// True as soon as any quest is open; an empty list gives false.
    /// </summary>
    public bool IsOpen()
    {
        bool ret = false;
        for( int loop = 0; loop < questList.Count; loop++ )
        {
            if( questList[ loop ].isOpen == true )
            {
                ret = true;
                break;
            }
        }

        return ret;
    }

    /// <summary>
    /// Counts quests that are open and neither CLEAR nor COMPLETE; for example open-CLEAR,
    /// open-other and closed-other quests give 1.
    /// </summary>
    public int GetRestQuestNum()
    {
        int ret = 0;
        for( int loop = 0; loop < questList.Count; loop++ )
        {
            if( questList[ loop ].isOpen == false ) { continue; }
            if( questList[loop].questState == BsConstans.QUEST_STATE.CLEAR ) { continue; }
            if( questList[loop].questState == BsConstans.QUEST_STATE.COMPLETE ) { continue; }

            ret++;
        }

        return ret;
    }

    /// <summary>
    /// Returns false at the first quest that is neither CLEAR nor COMPLETE, so an empty list
    /// returns true.
    /// </summary>
    public bool GetIsAllClear()
    {
        bool ret = true;
        for( int loop = 0; loop < questList.Count; loop++ )
        {
            if( questList[ loop ].questState != BsConstans.QUEST_STATE.CLEAR &&
                questList[ loop ].questState != BsConstans.QUEST_STATE.COMPLETE )
            {
                ret = false;
                break;
            }
        }

        return ret;
    }
}
