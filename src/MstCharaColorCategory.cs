using UnityEngine;


//	配色カテゴリデータ
public class MstCharaColorCategory
{
	/// <summary>
	/// Row from the CHARA_COLOR_CATEGORY table; JSON maps the list of raised stats.
	/// </summary>
	public int[] statusUp;	// 上昇ステータス
}
