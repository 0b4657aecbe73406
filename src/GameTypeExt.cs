/*
 * Adds a GAME_TYPE extension that groups two game types together.
 */
using UnityEngine;

/// <summary>拡張メソッド</summary>
static class GameTypeExt
{
	public static bool IsRaidType(this GameManager.GAME_TYPE t)
	{
		// True only for CONQURE or RAID_GUILD; every other value gives false.
		return t == GameManager.GAME_TYPE.CONQURE || t == GameManager.GAME_TYPE.RAID_GUILD;
    }
}
