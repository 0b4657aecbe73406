using System.Collections.Generic;


/// <summary>
/// 前回ガチャの確認用に使用
/// </summary>
public class GachaResultPack
{
	// エラ−
	public int errorStatus;

	public bool isGetBonusItem
	{
		get
		{
			// A null list and an empty list both count as no bonus.
			return getBonusItemList != null && getBonusItemList.Count > 0;
		}
	}

	// ボーナスがチケットの場合true.
	// false ならカード.
	public bool gotoPresentBox;

	public List<ProtocolItemData>	getBonusItemList;				//出現アイテムの当選個数（乱数表示用）
	
	public List<GachaResult>		gachaResultList;				//ガチャ結果(resativeGachaIdを含む)
}
