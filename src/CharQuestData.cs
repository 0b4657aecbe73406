/*
 * Groups the chapters of one character quest and adds up their per-chapter counts. Remaining and
 * new counts come from each chapter's own methods. Progress is computed directly over every quest.
 * The group is open when any chapter is open.
 */
using System.Collections.Generic;

//=============================================================================
/**
 *  キャラクエストデータ
 */
public class CharQuestData
{
	public List<ChapterData> chapterList;
	public int id;

	/**
	 *  コンストラクタ
	 */
	public CharQuestData()
	{
		chapterList = new List<ChapterData>();
		id = 0;
	}

	/**
	 *  コンストラクタ(コピー用)
	 */
	public CharQuestData(CharQuestData data)
	{
		// Only the list is new; the ChapterData objects inside are shared with the source.
		chapterList = new List<ChapterData>(data.chapterList);
		id = data.id;
	}

	/**
	 * 残りクエスト数を取得(クリア数ではない)
	 */
	public int GetRestQuestNum()
	{
		int num = 0;
		for (int i = 0; i < chapterList.Count; i++)
		{
			// Only NORMAL-mode quests are counted, and a closed chapter adds 0.
			num += chapterList[i].GetRestQuestNum(QUEST_MODE.NORMAL);
		}
		return num;
	}

	/**
	* 新規クエスト数を取得
	*/
	public int GetNewNum(QUEST_MODE inMode = QUEST_MODE.NORMAL)
	{
		int num = 0;
		foreach (ChapterData data in chapterList)
		{
			num += data.GetNewNum(inMode);
		}
		return num;
	}

	/**
	 *  クエスト進行率を取得
	 */
	public int GetProgressPer()
	{
		//クエスト数:小クエスト数含む
		int questNum = 0;
		//クリアクエスト数
		int clearNum = 0;

		// Every quest counts, scenarios too; CLEAR and COMPLETE count as cleared.
		for (int i = 0; i < chapterList.Count; i++)
		{
			for (int j = 0; j < chapterList[i].questList.Count; j++)
			{
				questNum++;
				if (chapterList[i].questList[j].questState == BsConstans.QUEST_STATE.CLEAR || chapterList[i].questList[j].questState == BsConstans.QUEST_STATE.COMPLETE)
				{
					clearNum++;
				}
			}
		}

		int per = 0;
		if (questNum > 0)
		{
			// Integer division truncates, so 2 cleared out of 3 gives 66, and with no quests the
			// result stays 0.
			per = clearNum * 100 / questNum;
		}
		return per;
	}

	/// <summary>
	/// 開いているか
	/// </summary>
	/// <returns>The open.</returns>
	public bool IsOpen()
	{
		bool isOpen = false;
		for (int i = 0; i < chapterList.Count; i++)
		{
			if (chapterList[i].IsOpen())
			{
				isOpen = true;
				break;
			}
		}
		return isOpen;
	}

	/// <summary>
	/// 必要なキャラレベル最小のデータを返す
	/// </summary>
	/// <returns>The need open level.</returns>
	public int GetNeedOpenLevel()
	{
		int minNum = 999;
		for (int i = 0; i < chapterList.Count; i++)
		{
			if (chapterList[i].openCharaLevel < minNum)
			{
				minNum = chapterList[i].openCharaLevel;
				break;
			}
		}
		return minNum;
	}

	/// <summary>
	/// 必要なキャラ覚醒数最小のデータを返す
	/// </summary>
	/// <returns>The need open promote.</returns>
	public int GetNeedOpenPromoteNum()
	{
		int minNum = 999;
		for (int i = 0; i < chapterList.Count; i++)
		{
			if (chapterList[i].openCharaPromoteNum < minNum)
			{
				minNum = chapterList[i].openCharaPromoteNum;
				break;
			}
		}
		return minNum;
	}

}
