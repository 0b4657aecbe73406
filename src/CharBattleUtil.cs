/*
 * Static battle helpers: angle and direction maths on the XZ plane, parabola paths, and caches of
 * wave, stage and character data and skill components. Cached items are copies placed on hidden,
 * inactive holder GameObjects that are created on demand and keyed by the source object's name.
 * The Get methods first try AssetManager and refresh the cache from it, then fall back to the
 * cache. ClearDatas and ClearSkill create the dictionaries, so they must run before the first Set
 * or Get; they also destroy the holders.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Ionic.Zlib;

public class CharBattleUtil
{	
	static private Dictionary<string, CbDatasWave> mDatasWave;
	static private Dictionary<string, CbDatasStage> mDatasStage;
	static private Dictionary<string, CbDatasChar> mDatasChar;
	static private GameObject mSkillScene;
	static private Dictionary<string, List<MonoBehaviour>> mSkill; 
	
	private static GameObject mDatasScene = null;
	/// <summary>
	/// The holder is kept inactive, so the copied behaviours on it receive no Update calls.
	/// </summary>
	private static GameObject DatasScene
	{
		get
		{
			if(mDatasScene == null)
			{
				mDatasScene = new GameObject("CharBattleDatas");
				mDatasScene.SetActive(false);
			}
		
			return mDatasScene;
		}
	}

	/// <summary>
	/// Vector3 is a struct, so zeroing y and normalizing here leaves the caller's vectors
	/// untouched.
	/// </summary>
	public static float Direction2Angle(Vector3 inBaseDirec, Vector3 inNewDirec)
	{		
		inBaseDirec.y = 0.0f;
		inNewDirec.y = 0.0f;
		inBaseDirec.Normalize();
		inNewDirec.Normalize();
		
		//左右判定
		float lr = inNewDirec.x <= 0.0f ? 1.0f : -1.0f;
		
		// The sign depends only on the new direction's x: with base (0,0,1), the new direction
		// (1,0,0) gives a dot of 0, so 90° becomes -90°, while (-1,0,0) gives +90°.
		float d = Vector3.Dot(inBaseDirec, inNewDirec);
		float theta = Mathf.Acos(d) * 180.0f / Mathf.PI;
		theta *= lr;
		
		return theta;
	}
	
	//BaseDirecからの角度 inAngle(y軸基準)の向きを求める
	public static Vector3 Angle2Direction(Vector3 inBaseDirec, float inAngle)
	{
		// Uses the same sign convention as Direction2Angle: with base forward and inAngle 90,
		// baseTheta is 90 and the result is (sin(-90°), 0, cos(90°)) = (-1,0,0).
		float baseTheta = Direction2Angle(Vector3.forward, inBaseDirec);
		baseTheta += inAngle;
		Vector3 vec = new Vector3(Mathf.Sin(-baseTheta * Mathf.PI / 180.0f), 0.0f, Mathf.Cos(baseTheta * Mathf.PI / 180.0f));
		return vec;
	}
	
	//右方向ベクトル取得
	public static Vector3 CalcRightVec(Vector3 forwardVec)
	{
		// Builds (z, 0, -x), so forward (0,0,1) gives right (1,0,0); any y component is dropped.
		Vector3 rightVec = Vector3.zero;
		rightVec.x = forwardVec.z;
		rightVec.z = -forwardVec.x;

		return rightVec;
	}

	//yを反転したQuaternionを取得する
	public static Quaternion Euler(float x, float y, float z)
	{
		// Only y is negated, then the angles are handed to Quaternion.Euler unchanged.
		return Quaternion.Euler(x,-y,z);
	}

	//startPosからendPosまでの放物線の軌道をframe個の点で求める
	public static List<Vector3> MakeParabolaPath(Vector3 startPos, Vector3 endPos, float height, int frame)
	{
		List<Vector3> path = new List<Vector3>();
		// Fewer than 3 frames returns an empty list.
		if(frame >= 3)
		{
			if(frame % 2 == 1)
			{
				int divNum = frame - 1;
				int halfNum = (divNum + 1) / 2;
				// Chooses accel so the height gain over the rising half equals height. For frame
				// 5: divNum 4, halfNum 2, accel = h / (4 - 1) = h/3 and firstSpeed = 2h/3, giving
				// heights 0, 2h/3, h, 2h/3, 0.
				float accel = height / (halfNum * halfNum - Summation(halfNum - 1));
				float firstSpeed = halfNum * accel;
				float addY = 0.0f;
				for(int i = 0; i < divNum + 1; i++)
				{
					// The endpoints, y included, are blended linearly and the arc height is added
					// on top.
					Vector3 pos = startPos * ((float)(divNum - i) / (float)divNum) + endPos * ((float)i / (float)divNum);
					pos.y += addY;
					path.Add(pos);
					// From the peak onward the factor is i+1 instead of i, which makes the descent
					// mirror the ascent and return to zero.
					addY += firstSpeed - accel * (i < halfNum ? i : i + 1);
				}
			}
			else
			{
				//偶数の場合は倍の分割数で計算して1つ飛ばしで取る
				int divNum = (frame - 1) * 2;
				// For frame 4: divNum 6 and halfNum 3 give heights 0, h/2, 5h/6, h, 5h/6, h/2, 0;
				// keeping even i yields 0, 5h/6, 5h/6, 0, so the peak itself is skipped.
				int halfNum = (divNum + 1) / 2;
				float accel = height / (halfNum * halfNum - Summation(halfNum - 1));
				float firstSpeed = halfNum * accel;
				float addY = 0.0f;
				for(int i = 0; i < divNum + 1; i++)
				{
					Vector3 pos = startPos * ((float)(divNum - i) / (float)divNum) + endPos * ((float)i / (float)divNum);
					pos.y += addY;
					if(i % 2 == 0)
					{
						path.Add(pos);
					}
					addY += firstSpeed - accel * (i < halfNum ? i : i + 1);
				}
			}
		}
		// Returns a new list holding the points.
		return new List<Vector3>(path);
	}

	public static int Summation(int n)
	{
		// Recursive triangular sum: Summation(3) = 6, and any n ≤ 0 gives 0; the recursion depth
		// equals n.
		if(n <= 0)
		{
			return 0;
		}
		return Summation(n - 1) + n;
	}

	public static int DataName2Uid(string inName)
	{
		int uid = -1;
		// Removes every "CharData" and parses what remains, so "CharData12" gives 12; a
		// non-numeric remainder makes int.Parse throw FormatException.
		string numStr = inName.Replace("CharData", string.Empty);
		uid = int.Parse(numStr);
		return uid;
	}
	
	public static void ClearDatas()
	{
		mDatasWave = new Dictionary<string, CbDatasWave>();
		mDatasStage = new Dictionary<string, CbDatasStage>();
		mDatasChar = new Dictionary<string, CbDatasChar>();
		
		// Unity's Destroy takes effect at the end of the frame, and clearing the field makes the
		// next access build a fresh holder.
		if(mDatasScene != null)
		{
			GameObject.Destroy(mDatasScene);
			mDatasScene = null;
		}
	}
	
	public static void SetDatasWave(CbDatasWave wav)
	{
		// HideAndDontSave hides the copy from the hierarchy and keeps it from being saved or
		// unloaded with scenes.
		Component obj = ProjectUtil.CopyComponent(DatasScene, wav);
		obj.hideFlags = HideFlags.HideAndDontSave;
		ProjectUtil.UpdateDictionary<string, CbDatasWave>(mDatasWave, wav.name, (CbDatasWave)obj);
	}
	
	public static void SetDatasStage(CbDatasStage stg)
	{
		Component obj = ProjectUtil.CopyComponent(DatasScene, stg);
		obj.hideFlags = HideFlags.HideAndDontSave;
		ProjectUtil.UpdateDictionary<string, CbDatasStage>(mDatasStage, stg.name, (CbDatasStage)obj);
	}
	
	public static void SetDatasChar(CbDatasChar chr)
	{
		Component obj = ProjectUtil.CopyComponent(DatasScene, chr);
		obj.hideFlags = HideFlags.HideAndDontSave;
		ProjectUtil.UpdateDictionary<string, CbDatasChar>(mDatasChar, chr.name, (CbDatasChar)obj);
	}
	
	public static CbDatasWave GetDatasWave(string nam)
	{
		// Each call that finds the asset copies its component into the cache again. The return by
		// nam relies on the asset object's name matching nam.
		UnityEngine.Object obj = AssetManager.GetInstance().GetCharBattleDataObject( nam );
		if ( obj != null ) {
			CbDatasWave wave = ((GameObject)obj).GetComponent<CbDatasWave>();
			if (wave != null) {
				SetDatasWave (wave);
				return mDatasWave [nam];
			}
		}
		
		// Used when the asset or its component is missing; returns null if nam was never cached.
		if(mDatasWave.ContainsKey(nam))
		{
			return mDatasWave[nam];
		}
		return null;
	}
	
	public static CbDatasStage GetDatasStage(string nam)
	{
		UnityEngine.Object obj = AssetManager.GetInstance().GetCharBattleDataObject( nam );
		if ( obj != null ) {
			CbDatasStage stage = ((GameObject)obj).GetComponent<CbDatasStage>();
			if (stage != null) {
				SetDatasStage (stage);
				return mDatasStage [nam];
			}
		}

		if(mDatasStage.ContainsKey(nam))
		{
			return mDatasStage[nam];
		}
		return null;
	}
	
	public static CbDatasChar GetDatasChar(string nam)
	{
		UnityEngine.Object obj = AssetManager.GetInstance().GetCharBattleDataObject( nam );
		if ( obj != null ) {
			CbDatasChar chara = ((GameObject)obj).GetComponent<CbDatasChar>();
			if (chara != null) {
				SetDatasChar (chara);
				return mDatasChar [nam];
			}
		}
		
		if(mDatasChar.ContainsKey(nam))
		{
			return mDatasChar[nam];
		}
		return null;
	}
	
	private static GameObject SkillScene
	{
		get
		{
			if(mSkillScene == null)
			{
				mSkillScene = new GameObject("CharBattleSkill");
				mSkillScene.SetActive(false);
			}
			
			return mSkillScene;
		}
	}
	
	public static void ClearSkill()
	{
		mSkill = new Dictionary<string, List<MonoBehaviour>>();
		
		if(mSkillScene != null)
		{
			GameObject.Destroy(mSkillScene);
			mSkillScene = null;
		}
	}
	
	public static void SetSkill(UnityEngine.Object obj)
	{
		// Casting an object that is not a GameObject throws InvalidCastException.
		GameObject gobj = (GameObject)obj;
		
		if(gobj != null)
		{
			MonoBehaviour[] behaviours = gobj.GetComponents<MonoBehaviour>();
			List<MonoBehaviour> behList = new List<MonoBehaviour>();
			
			foreach(MonoBehaviour beh in behaviours )
			{
				Component newBeh = ProjectUtil.CopyComponent(SkillScene, beh);
				newBeh.hideFlags = HideFlags.HideAndDontSave;
				behList.Add((MonoBehaviour)newBeh);
			}
			// After this log, Dictionary.Add throws ArgumentException for the duplicate name.
			if(mSkill.ContainsKey(gobj.name))
			{
				Debug.LogError("Already add skill" + gobj.name);
			}
			
			mSkill.Add(gobj.name, behList);
		}
	}
	
	public static GameObject GetSkill(string nam)
	{
		// A new GameObject is made on every call, even when no skill is found, in which case it
		// comes back empty but named.
		GameObject obj = AssetUtil.InstantiateEmptyGameObject( null );
		obj.name = nam;

		if(mSkill.ContainsKey(nam))
		{
			foreach(MonoBehaviour beh in mSkill[nam])
			{
				ProjectUtil.CopyComponent(obj, beh);
			}
		}
		else
		{
			// On a cache miss the skill asset is loaded and cached, and the second check is needed
			// because SetSkill keys by the asset's own name, which may differ from nam.
			UnityEngine.Object skillO = AssetManager.GetInstance().GetCharBattleSkillObject( nam );
			if ( skillO != null ) {
				SetSkill(skillO);
				//再チェック
				if(mSkill.ContainsKey(nam))
				{
					foreach(MonoBehaviour beh in mSkill[nam])
					{
						ProjectUtil.CopyComponent(obj, beh);
					}
				}
			}
		}
		
		return obj;
	}
}
