using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// アーカイブ画面用ミコ顔情報
/// </summary>
public class MikoFaceData : MonoBehaviour
{
	/// <summary>
	/// ミコの表示用データ
	/// </summary>
	[Serializable]
	public class MikoFace
	{
		/// <summary>
		/// One entry per character; every expression field holds the same file name.
		/// </summary>
		public int id;							// ID
		public int sort;						// 表示順
		public string folder;			// 保存先フォルダ
		public string normal;			// 通常時テクスチャ名（ファイル名）内容はnormal～sleepも同じ
		public string fine;
		public string smile;
		public string surprise;
		public string trouble;
		public string angry;
		public string sad;
		public string sleep;
	}

	/// <summary>
	/// ミコの顔情報
	/// </summary>
	public List<MikoFace> mikoFace = new List<MikoFace>();
}
