/*
 * Gives per-rarity PvP values, matched by the rarity number.
 */
using UnityEngine;


// レアリティパラメータマスター
public class MstPvpMediumRarity
{
	public int			rarity;				// レアリティ（１～５）
	public int			selPrice;			// Ｐｔ販売価格
	public int			equipNum;			// 装備可能数（最大６）
	public int			goldBySaRf;			// バトル終了時の累積数（協力または対戦終了時に入手）
	public int			expByAbRf;			// スコア１当たりの取得経験値（スコア１以上の場合に加算）
	public int			goldByAbRf;			// スコア１当たりのゼニー取得量（スコア１以上の場合に加算）
	public int			goldByAbMv;			// スコア10000当たりのゼニー取得量（スコア１以上の場合に加算）

	/// <summary>
	/// Casts the stored number straight to the character rarity enum, so the numbers in the data
	/// must match that enum's values.
	/// </summary>
	public CharController.RARELITY Rarity { get { return (CharController.RARELITY)rarity; } }
}
