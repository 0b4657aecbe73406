/*
 * Holds one entry of a draw result; GachaResultPack.gachaResultList carries a list of these.
 */
using UnityEngine;

public class GachaResult {
	public int limitOverNum;				// アイテムの限界突破チェック用の数値(resativeGachaIdを含む)
	public ProtocolItemData itemData;		// 抽選された1アイテム(resativeGachaIdを含む)
	public System.Collections.Generic.List<ProtocolItemData>	limitOverBonusItemList;			// 限界突破全て完了時に降ってくるアイテム
	public long pvpCardDbid;				// PVPカードガチャの場合はレスポンスで受け取れる
}
