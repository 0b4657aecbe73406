/*
 * Gives a name and one image index per rarity for each ID.
 */
using UnityEngine;
using System.Collections.Generic;


//	PVP虚像テーブルマスタ
public class ProtocolMstPvpCryptData
{
	public int					cryptId;		// 虚像idカテゴリid
	public string				name;			// 名前
	public List<int>			tfIndexByRare;	// レアリティに応じた画像index
}
