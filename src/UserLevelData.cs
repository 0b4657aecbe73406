using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// userLevelDataデータ
/// </summary>
[System.Serializable]
public class UserLevelData : ProjectBehaviour {

	/// <summary>
	/// ユーザーレベル、アイテム
	/// </summary>
	[System.Serializable]
	public class UserLevel
	{
		public int level;				// レベル
		/// <summary>
		/// The exp needed to reach this level. UserUtil reads it from the entry at level+1.
		/// </summary>
		public int exp;					// 次のレベルに到達するために必要な経験値
		/// <summary>
		/// The normal stamina cap at this level, used by UserUtil.GetStaminaMax.
		/// </summary>
		public int staminaMax;			// スタミナ

		// ギルド
		public int guildExp;
		// PVP
		public int pvpMediumAbilityExp;
		public int actionExp;
		public int autoAttackExp;
		public int soulArtsExp;
		public int tacticalFormExp;
	}
	
	// 管理テーブル
	public List<UserLevel> levelTable;
	
	// コンストラクタ
	public UserLevelData()
	{
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize()
	{
	}
}
