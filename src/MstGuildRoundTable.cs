using UnityEngine;
using System.Collections.Generic;


//	ギルド輪番表データ
public class MstGuildRoundTable
{
	/// <summary>
	/// Ratios for the period from startTime to endTime; both are kept in the server's raw time
	/// form.
	/// </summary>
	public int		hpRatio;					// 体力上昇率
	public int		pAtkRatio;					// 物理攻撃力上昇率
	public int		mAtkRatio;					// 魔法攻撃力上昇率
	public int		pDefRatio;					// 物理防御力上昇率
	public int		mDefRatio;					// 魔法防御力上昇率
	public int		completeRatio;				// 達成感表示上昇率

	public int		id;							// 輪番表ID
	public long		startTime;					// ギルド輪番表開始日時
	public long		endTime;					// ギルド輪番表終了日時

	/// <summary>
	/// The three hero lists are read side by side, so each index describes one hero slot.
	/// </summary>
	public List<int> setHero;
	public List<int> setHeroLv;
	public List<int> setHeroProm;
}
