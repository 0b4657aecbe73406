/// <summary>
/// キャラの性能テーブル
/// </summary>
public class MstCharaParam
{
	/// <summary>
	/// 性能パラメータの種類
	/// </summary>
	public enum IndexType
	{
		/// <summary> 0: HP </summary>
		HP = 0,
		/// <summary> 1:物理攻撃力 </summary>
		PHYSICS_ATTACK,
		/// <summary> 2:魔法攻撃力 </summary>
		MAGIC_ATTACK,
		/// <summary> 3:物理防御力 </summary>
		PHYSICS_DEFENCE,
		/// <summary> 4:魔法防御力 </summary>
		MAGIC_DEFENCE,
		/// <summary> 5:物理軽減力 </summary>
		PHYSICS_REDUCERATE,
		/// <summary> 6:魔法軽減力 </summary>
		MAGIC_REDUCERATE,
		/// <summary> 7:回避率 </summary>
		AVOID_RATE,
	}
}
