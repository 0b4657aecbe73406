using UnityEngine;


//	ギルド施設レベルマスタ
public class MstGuildFacility
{
	/// <summary>
	/// One row for each facility id and level pair.
	/// </summary>
	public int		id;				// 設備id
	public int		level;			// 設備のレベル
	public int		needItemNum;	// ギルドコインの必要枚数
	public int		hpRatio;		// HP%上昇値
	public int		pAtkRatio;		// 物理攻撃%上昇値
	public int		mAtkRatio;		// 魔法攻撃%上昇値
	public int		pDefRatio;		// 物理防御%上昇値
	public int		mDefRatio;		// 魔法防御%上昇値
}
