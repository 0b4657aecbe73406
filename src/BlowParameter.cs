/*
 * Describes a knockback: direction, speed, a strength category and how long the knockback lasts.
 * Both main constructors derive BlowTime from the category through type2Time, and adjustType
 * lowers a category by a weight value.
 */
using UnityEngine;

public class BlowParameter {
	// ***********************************************
	// 列挙型
	// ***********************************************
	public enum BLOW_TYPE {
		NONE = 0,
		MIN,
		SMALL,
		MEDIUM,
		LARGE,
	}

	// ***********************************************
	// メンバ
	// ***********************************************
    private Vector3                       direction;
	private float	                      speed;
	private BLOW_TYPE			          blowType;
	private float						  blowTime;

	// ***********************************************
	// メンバ関数
	// ***********************************************
	public Vector3 Direction 
	{ 
		get { return direction; } 
	}
	public float Speed 				{ 
		get { return speed; } 
	}

	public BLOW_TYPE BlowType 			{ 
		get { return blowType; } 
	}

	public float BlowTime { 
		get { return blowTime; } 
		set { blowTime = value; } 
	}

	public BlowParameter (BlowParameter inBP) {
		direction = inBP.direction;
		speed = inBP.speed;
		blowType = inBP.blowType;
		blowTime = inBP.blowTime;
	}

	// 物体を吹き飛ばす　(Direction設定:吹き飛ばし処理を行うとき)
	public BlowParameter (Vector3 inDirec, float inSpeed, BLOW_TYPE inType) {
        direction = inDirec;
		speed = inSpeed;
		blowType = inType;
		blowTime = type2Time (blowType);
	}

	// 物体を吹き飛ばす　(方向計算:吹き飛ばし処理を行わないとき)
	public BlowParameter (Vector3 inDirec, BLOW_TYPE inType) {
		direction = inDirec;
		// Speed is fixed at 0 in this form.
		speed = 0.0f;
		blowType = inType;
		blowTime = type2Time (blowType);
	}

	// BLOW_TYPEから吹き飛びの持続時間に変換する
	// 引数にBLOW_TYPEのbaseとなる値を取る
	public static float type2Time (BLOW_TYPE inType) {
		float retTime = 0;
		switch (inType) {
		case BLOW_TYPE.MIN:
			retTime = 0.16666667f;break;
		case BLOW_TYPE.SMALL:
			retTime = 0.5f;break;
		case BLOW_TYPE.MEDIUM:
			retTime = 0.53333336f;break;
		case BLOW_TYPE.LARGE:
			retTime = 0.56666666f;break;
		// NONE, and any value outside the listed categories, gives a time of 0.
		default:
			break;
		}
		return retTime;
	}

	public static BLOW_TYPE adjustType (BLOW_TYPE inType, int inWeight) {
		// Subtracts the weight from the category's ordinal. For example, LARGE (4) with weight 1
		// gives MEDIUM (3), weight 4 gives 0 and so NONE, and weight -1 gives 5, which is out of
		// range and also NONE.
		int res = (int)inType - inWeight;
		if (res >= (int)BLOW_TYPE.MIN && res <= (int)BLOW_TYPE.LARGE) {
			return (BLOW_TYPE)res;
		}
		return BLOW_TYPE.NONE;
	}
}
