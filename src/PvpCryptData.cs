/*
 * Wraps crypt master rows and keeps a static lookup by crypt id, filled by SetAllData once the
 * cloned master data has loaded. Each entry also maps a rarity to a tactical formation index.
 */
using System.Collections.Generic;

using Protocol_CRYPT_MST_DATA = ProtocolMstPvpCryptData;

/// <summary>
/// Protocol_CRYPT_MST_DATAのラッパークラス。
/// </summary>
public class PvpCryptData
{
	public int cryptId;
	public string cryptName;

	public PvpCryptData(Protocol_CRYPT_MST_DATA mst)
	{
		cryptId = mst.cryptId;
		cryptName = mst.name;
		// Copies one entry per rarity slot, five in all, from the master row.
		for (int i = 0; i < tacticalFormIndexByRarelityTable.Length; i++)
		{
			tacticalFormIndexByRarelityTable[i] = mst.tfIndexByRare[i];
		}
	}

	public int GetTacticalFormIndexByRarelity(CharController.RARELITY rare)
	{
		return tacticalFormIndexByRarelityTable[(int)rare];
	}

	private int[] tacticalFormIndexByRarelityTable = new int[5];

	/// <summary>
	/// SetAllData empties it before checking readiness, so a call made before loading finishes
	/// leaves every lookup returning null; when a crypt id repeats, the last row is kept.
	/// </summary>
	private static Dictionary<int, PvpCryptData> mAllDataList = null;

	public static void SetAllData()
	{
		mAllDataList = new Dictionary<int, PvpCryptData>();
		if (!CloneMstManager.GetInstance().IsFinish() || !CloneMstManager.GetInstance().cloneMstData.mPvpCryptData.IsLoadFinish())
		{
			return;
		}

		foreach (Protocol_CRYPT_MST_DATA mst in CloneMstManager.GetInstance().cloneMstData.mPvpCryptData.getList())
		{
			mAllDataList[mst.cryptId] = new PvpCryptData(mst);
		}
	}

	public static PvpCryptData GetPvpCryptData(int cryptId)
	{
		if (mAllDataList != null && mAllDataList.ContainsKey(cryptId))
		{
			return mAllDataList[cryptId];
		}
		return null;
	}
}
