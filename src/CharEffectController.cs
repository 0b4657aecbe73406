/*
 * Creates and drives the status effect objects shown on one unit. The static table pairs each
 * EFFECT_TYPE, by position, with an effect asset name and a placement kind; Initialize
 * instantiates one object per table entry under the unit, enlarges the CURRENT and guard effects
 * for boss characters and starts them all inactive. SetEffect toggles them, ProjectUpdate moves
 * the active ones each frame to the ground, head height or exact anchor position it is given, and
 * Dest releases them. The static ReqLoadEffect requests loading of every listed asset ahead of
 * time.
 */
using System.Collections.Generic;
using UnityEngine;


public class CharEffectController
{
	// 付与エフェクトタイプ
	public enum EFFECT_TYPE
	{
		SEAL = 0,
		POISON,
		BURN,
		CHARM,
		STUN,
		DARKNESS,
		WEAKNESS,
		REGENE,
		GUARD_PHYS,
		GUARD_MAGIC,
		CURRENT,
		ILLUSION,
		EFFECT_TYPE_MAX,
	}

	// 付与エフェクトの情報
	private enum EFFECT_POS
	{ 
		BASE = 0,
		HEAD,
		DEFPOS,
		BILLBOARD,
	}
	private class EffectInfo
	{
		public string name;
		public EFFECT_POS pos;
		public EffectInfo(string inName, EFFECT_POS inPos)
		{
			name = inName;
			pos = inPos;
		}
	}
	/// <summary>
	/// Entry order must match EFFECT_TYPE, because Initialize and ProjectUpdate index this array
	/// with the enum value, and it needs at least EFFECT_TYPE_MAX entries.
	/// </summary>
	private static readonly EffectInfo[] effectInfoList =
	{
		new EffectInfo("Ef_bud_seal", EFFECT_POS.BASE),
		new EffectInfo("Ef_bud_poison", EFFECT_POS.HEAD),
		new EffectInfo("Ef_bud_burn", EFFECT_POS.HEAD),
		new EffectInfo("Ef_bud_charm", EFFECT_POS.HEAD),
		new EffectInfo("Ef_bud_stun", EFFECT_POS.HEAD),
		new EffectInfo("Ef_bud_darkness", EFFECT_POS.HEAD),
		new EffectInfo("Ef_bud_weakness", EFFECT_POS.BASE),
		new EffectInfo("Ef_bud_regenerating", EFFECT_POS.HEAD),
		new EffectInfo("Ef_act_shield_long", EFFECT_POS.BASE),
		new EffectInfo("Ef_act_shield_short", EFFECT_POS.BASE),
		new EffectInfo("Ef_info_choise", EFFECT_POS.BILLBOARD),
		new EffectInfo("Ef_bud_illusion", EFFECT_POS.HEAD),
	};

	//=================================================================================
	// メンバ変数
	//=================================================================================

	// 付与エフェクト
	private List<GameObject> effects = null;

	// 主要なオブジェクト
	private UnitBase parentUnit = null;							// キャラクター制御
	private CameraManager cameraManager = null;					// カメラ制御


	//=================================================================================
	// 関数群(static)
	//=================================================================================

	// エフェクトアセットのロードを要請する
	public static void ReqLoadEffect(AssetManager.OWNER owner, int prio)
	{
		foreach (EffectInfo effect in effectInfoList)
		{
			EffectManager.ReqLoadEffect(effect.name, owner, prio);
		}
	}

	//=================================================================================
	// 関数群(Instance)
	//=================================================================================

	// 初期化
	public void Initialize(UnitBase inParentUnit, CameraManager inCameraManager)
	{
		parentUnit = inParentUnit;
		cameraManager = inCameraManager;

		effects = new List<GameObject>();
		for (int loop = 0; loop < (int)EFFECT_TYPE.EFFECT_TYPE_MAX; loop++)
		{
			var info = effectInfoList[loop];

			GameObject newObj = EffectManager.InstantiateEffect(info.name);
			if (newObj != null)
			{
				var anim = newObj.GetComponent<Animator>();
				if (anim != null)
				{
					anim.applyRootMotion = true;
				}
			
				// 指定位置へ
				if (info.pos == EFFECT_POS.DEFPOS)
				{	// 親の座標に置く
					// DEFPOS effects are moved onto the unit before parenting; the others are
					// parented in place and get their position from ProjectUpdate while active.
					newObj.transform.position = parentUnit.transform.position;
					newObj.transform.SetParent(parentUnit.transform, true);
				}
				else
				{
					newObj.transform.SetParent(parentUnit.transform);
				}

				// 特殊なエフェクトの調整
				if (loop == (int)EFFECT_TYPE.CURRENT)
				{	// カレントエフェクトはボスのキャラのとき拡大する
					// Scaling applies only when the unit is a CharController whose type is a boss
					// type: CURRENT is multiplied by 1.5 and each guard effect by 3 on top of its
					// own scale.
					if (parentUnit is CharController)
					{
						var charController = (CharController)parentUnit;
						if (charController.CharType.IsBossType())
						{
							newObj.transform.localScale *= 1.5f;
						}
					}
				}
				else if (loop == (int)EFFECT_TYPE.GUARD_PHYS || loop == (int)EFFECT_TYPE.GUARD_MAGIC)
				{	// ガードエフェクトはボスのキャラのとき拡大する
					if (parentUnit is CharController)
					{
						var charController = (CharController)parentUnit;
						if (charController.CharType.IsBossType())
						{
							newObj.transform.localScale *= 3.0f;
						}
					}
				}

				// リストに格納
				effects.Add(newObj);

				// エフェクトを非アクティブにする
				EffectManager.SetActive(newObj, false);
			}
		}
	}

	// 毎フレームの描画直後、ゲームオブジェクトに対する毎フレームの処理
	public void ProjectUpdate(Vector3 inParentPos)
	{
		for (int loop = 0; loop < (int)EFFECT_TYPE.EFFECT_TYPE_MAX; loop++)
		{
			// The count check stops the loop when fewer objects were created than there are types.
			if (effects.Count <= loop) break;

            GameObject effect = effects[loop];
			if (!effect.activeInHierarchy) continue;

			var info = effectInfoList[loop];
			if (info.pos == EFFECT_POS.DEFPOS) continue; // UnitBaseクラスから登録したエフェクトは、Unity側で座標を制御される
			
			// 座標の計算
			Vector3 newPos = inParentPos;
			// BILLBOARD effects sit exactly at the given anchor; the others drop to y = 0 and HEAD
			// adds the unit height, so anchor (2, 1.3, 5) with height 1.8 puts HEAD at (2, 1.8, 5)
			// and BASE at (2, 0, 5).
			if (info.pos != EFFECT_POS.BILLBOARD)
			{
				newPos.y = 0;
				if (info.pos == EFFECT_POS.HEAD)
				{
					newPos.y += parentUnit.Height;
				}
			}

			effect.transform.position = newPos;

			if (info.pos == EFFECT_POS.BILLBOARD)
			{
				// The billboard's forward axis is turned to point along the main camera's up
				// vector.
				effect.transform.rotation = Quaternion.LookRotation(cameraManager.MainCamera.transform.up);
			}
		}
	}

	// 終了処理
	public void Dest()
	{
		foreach (var effect in effects)
		{
			EffectManager.Dest(effect);
		}
		// Clearing the list makes later SetEffect and ProjectUpdate calls find no objects and do
		// nothing.
		effects.Clear();
	}

	// 個別の付与エフェクトの表示
	public void SetEffect(EFFECT_TYPE inType, bool inVisible)
	{
		// EFFECT_TYPE_MAX is a count rather than an effect and is ignored, as is any type beyond
		// the objects actually created.
		if (inType == EFFECT_TYPE.EFFECT_TYPE_MAX) return;
		if (effects.Count <= (int)inType) return;
		EffectManager.SetActive(effects[(int)inType], inVisible);
	}

	// 一括の付与エフェクトの表示
	public void SetEffect(bool inVisible)
	{
		for (int loop = 0; loop < (int)EFFECT_TYPE.EFFECT_TYPE_MAX; loop++)
		{
			if (effects.Count <= loop) break;
			SetEffect((EFFECT_TYPE)loop, inVisible);
		}
	}
}
