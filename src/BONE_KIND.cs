using UnityEngine;


/// <summary>
/// 部位ごとに必要なボーン名
/// </summary>
public enum BONE_KIND {
	/// <summary> ルート </summary>
	ROOT = 0,
	/// <summary> 腰 </summary>
	PELVIS,
	/// <summary> 下半身 </summary>
	J_LOWERBODY,
	/// <summary> 左太腿 </summary>
	J_THIGH_L,
	/// <summary> 左すね </summary>
	J_LEG_L,
	/// <summary> 左足首 </summary>
	J_FOOT_L,
	/// <summary> 右太腿 </summary>
	J_THIGH_R,
	/// <summary> 右すね </summary>
	J_LEG_R,
	/// <summary> 右足首</summary>
	J_FOOT_R,
	/// <summary> 上半身 </summary>
	J_UPPERBODY,
	/// <summary> 胸 </summary>
	J_CHEST,
	/// <summary> 首 </summary>
	J_NECK,
	/// <summary> 頭 </summary>
	J_HEAD,
	/// <summary> 左肩 </summary>
	J_SHOULDER_L,
	/// <summary> 左上腕 </summary>
	J_ARM_L,
	/// <summary> 左前腕 </summary>
	J_FOREARM_L,
	/// <summary> 左手首 </summary>
	J_WRIST_L,
	/// <summary> 右肩 </summary>
	J_SHOULDER_R,
	/// <summary> 右上腕 </summary>
	J_ARM_R,
	/// <summary> 右前腕 </summary>
	J_FOREARM_R,
	/// <summary> 右手首 </summary>
	J_WRIST_R,
	/// <summary> 武器ギミックA </summary>
	J_WEAPON_A,
	/// <summary> 武器ギミックB </summary>
	J_WEAPON_B,
	/// <summary> 腰ボタンボーン </summary>
	KG_HARA_Y,
	/// <summary> 左手の平 </summary>
	J_TE_L,
	/// <summary> 右手の平 </summary>
	J_TE_R,
	/// <summary> 左足の爪先 </summary>
	J_TOE_L,
	/// <summary> 右足の爪先 </summary>
	J_TOE_R,
	/// <summary> 尻尾 </summary>
	J_TAIL,
	/// <summary> 武器ギミックC </summary>
	J_WEAPON_C,
	/// <summary> 武器ギミックD </summary>
	J_WEAPON_D,
}
