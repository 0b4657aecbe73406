using UnityEngine;

/// <summary>
/// キャラモデルデータ. The character model entry of ModelManager. Bones and point dummies are
/// found in the model's hierarchy by name; the shader, surface, spring, face and shadow requests
/// are rendering and do nothing here.
/// </summary>
public class CharaModelData : AssetKindData
{
	public CharaModelData(GameObject obj) : base(obj)
	{
	}

	// シェーダーのリセット
	public static void ResetShader(CharaModelData dst, CharaModelData src)
	{
	}

	// ゆれものの強制リセット
	public static void ResetSpringForce(CharaModelData dst, CharaModelData src)
	{
	}

	public void setSpeed(float speed)
	{
	}

	public void ReqDamageEffect()
	{
	}

	public void ReqVanish(float t)
	{
	}

	public void ReqAppear(float t)
	{
	}

	public void ReqSurf(SURF_TYPE type)
	{
	}

	public void ReqBaseColor(Color color)
	{
	}

	public void SetPartsBreak(int inNum, bool isBreak)
	{
	}

	public void SetEyeAnimation(float inValue)
	{
	}

	public void SetMouthAnimation(float inValue)
	{
	}

	public void SetShadow(bool sw)
	{
	}

	public void ResetSpring()
	{
	}

	public void ResetBust()
	{
	}

	public void SetFixedBoneWait()
	{
	}

	// ボディパラメータ設定 (no body parameters are applied here)
	public bool SetBodyParam(BODY_PARAM inParam)
	{
		return false;
	}

	// ボイスの口パク待ち時間
	public void SetVoiceAnimationWait(float inTime)
	{
		CharDispParam param = Obj.GetComponent<CharDispParam>();
		if (param != null)
		{
			param.VoiceWait = inTime;
		}
	}

	public void SetModelLayer(int inLayer)
	{
		ProjectUtil.SetLayer(Obj, inLayer);
	}

	// ボーン取得 (the bone is named like the BONE_KIND member)
	public Transform getBone(BONE_KIND kind)
	{
		return ProjectUtil.findObj(Obj.transform, kind.ToString());
	}

	// ポイントダミー取得 (named opt0, opt1, ...)
	public Transform getOpt(int idx)
	{
		return ProjectUtil.findObj(Obj.transform, "opt" + idx);
	}

	// 腰ボーン取得
	public Transform getPelvis()
	{
		CharDispParam param = Obj.GetComponent<CharDispParam>();
		return getBone(param != null ? param.BoneAsPelvis : BONE_KIND.PELVIS);
	}

	// 腰の移動量補正
	public Vector3 GetPelvisOffset()
	{
		CharDispParam param = Obj.GetComponent<CharDispParam>();
		return param != null ? param.pelvisOffset : Vector3.zero;
	}
}
