/*
 * Stores quest chapters as an array of serializable wrappers, each holding one chapter list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ChapterDataTable
{
	public List<BsChapterData> chapterDataTable;
}

public class BsQuestDataTable : MonoBehaviour
{
	public ChapterDataTable[] questDataTable;
}
