using UnityEngine;


//	マスタデータ: キャラ昇進個別パラメータ
public class ProtocolMstCharaPromoteParamExtra
{
	// Custom columns.
	public	int		promoteExtraId;				// 個別パラメータID
	/// <summary>
	/// Row from the CHARA_PROMOTE_PARAM_EXTRA table, keyed by promoteExtraId.
	/// </summary>
	public	int		maxHpParam;					// 最大HP値
	public	int		maxPAtkParam;				// 最大物理攻撃I
	public	int		maxMAtkParam;				// 最大魔法攻撃力
	public	int		maxPDefParam;				// 最大物理防御力
	public	int		maxMDefParam;				// 最大魔法防御力
	public	int		bonusHpParam;				// ボーナスHP値
	public	int		bonusPAtkParam;				// ボーナス物理攻撃力上昇値
	public	int		bonusMAtkParam;				// ボーナス魔法攻撃力上昇値
	public	int		bonusPDefParam;				// ボーナス物理防御力上昇値
	public	int		bonusMDefParam;				// ボーナス魔法防御力上昇値
}
