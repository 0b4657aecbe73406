using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Plays the cut-scenes ("auth"): the prefab named by AuthData (from "CharBattle/Auth/"), its
/// characters, lights and effects, seen by the auth camera. Play starts the timeline, which runs
/// for the length of the prefab's animation and advances in ProjectLateUpdate, the call every host
/// makes each frame; a cut-scene with no animation has length 0 and finishes on its first frame.
/// </summary>
public class AuthManager {
	public static readonly int AUTH_LAYER			= LayerMask.NameToLayer("Auth");
	public static readonly int AUTH_SHARE_LAYER	= LayerMask.NameToLayer("AuthShare");
	public const int DEFAULT_LAYER					= 0;

	private const float DEFAULT_FRAME_RATE = 30.0f;

	private static AuthManager inst = null;

	private Transform			mParent;		// 生成先
	private AuthCamera			mAuthCamera;
	private AuthConfigParam		mDefaultConfig;
	private HashSet<string>		mIgnoreList;

	private AuthData			mData;
	private GameObject			mAuthObj;
	private Animation			mAnim;
	private AuthLightParam		mLightParam;
	private RenderSettingParam	mRenderSetting;
	private AuthConfigParam		mConfig;
	private List<GameObject>	mEffectList = new List<GameObject>();

	private float	mTime;
	private float	mLength;
	private float	mFrameRate = DEFAULT_FRAME_RATE;
	private bool	mPlaying;
	private bool	mPause;

	public static AuthManager GetInstance() {
		if (inst == null) {
			inst = new AuthManager();
		}
		return inst;
	}

	/// <summary>
	/// Makes the auth camera (off until Play) from the loaded "AuthCamera" prefab or, when that
	/// isn't there, a blank one with the image effects the game looks up on it. Cut-scenes are
	/// made under parent (null: the scene's parent).
	/// </summary>
	public void Initialize(Transform parent) {
		mParent = parent;
		mIgnoreList = null;

		if (mAuthCamera == null) {
			GameObject obj = AssetUtil.InstantiateAssetBundle("AuthCamera", parent);
			if (obj != null) {
				mAuthCamera = obj.GetComponentInChildren<AuthCamera>(true);
			}
			if (mAuthCamera == null) {
				if (obj == null) {
					obj = new GameObject("AuthCamera");
					obj.transform.SetParent(parent, false);
				}
				mAuthCamera = obj.AddComponent<AuthCamera>();
				mAuthCamera.cam = obj.AddComponent<Camera>();
				obj.AddComponent<MultipleGaussianBloom>();
				obj.AddComponent<UnityStandardAssets.ImageEffects.Blur>();
			}
		}
		mAuthCamera.SetActive(false);
	}

	public void Dest() {
		AuthDestroy(true);
		if (mAuthCamera != null) {
			Object.Destroy(mAuthCamera.gameObject);
		}
		mAuthCamera = null;
		mIgnoreList = null;
		mParent = null;
	}

	//-- 読み込み・生成・破棄

	/// <summary>
	/// Starts loading what the cut-scene uses besides its own prefab (which the caller loads): its
	/// effects and the lights its AuthLightParam names, owned by the given scene (null: the
	/// current one).
	/// </summary>
	public static void AuthLoadReq(string authName, int priority, AbstractScene scene = null) {
		if (scene == null) {
			scene = SceneManager.GetInstance().Scene;
		}
		System.Type owner = scene.GetType();

		AssetUtil.LoadAssetBundleAll("CharBattle/Effect/auth/" + authName, owner, priority);

		GameObject prefab = AssetUtil.GetAssetBundle(authName) as GameObject;
		AuthLightParam light = (prefab != null) ? prefab.GetComponent<AuthLightParam>() : null;
		if (light != null && light.authLight != null) {
			foreach (string name in light.authLight) {
				if (!string.IsNullOrEmpty(name)) {
					AssetUtil.LoadAssetBundle("CharBattle/Light/" + name, owner, priority);
				}
			}
		}
	}

	/// <summary>
	/// Builds the cut-scene (replacing one still there): its prefab at pos under parent, its
	/// lights, and the character models not handed over, all on the auth layer. Art that isn't
	/// loaded is left out.
	/// </summary>
	public static void AuthInitialize(AuthData data, Vector3 pos, Transform parent = null) {
		AuthManager self = GetInstance();

		AuthDestroy(true);
		if (parent == null) {
			parent = self.mParent;
		}
		self.mData = data;

		self.mAuthObj = AssetUtil.InstantiateAssetBundle(data.Name, parent);
		if (self.mAuthObj != null) {
			self.mAuthObj.transform.position = pos;
			self.mAnim			= self.mAuthObj.GetComponentInChildren<Animation>();
			self.mLightParam	= self.mAuthObj.GetComponent<AuthLightParam>();
			self.mRenderSetting	= self.mAuthObj.GetComponent<RenderSettingParam>();
			self.mConfig		= self.mAuthObj.GetComponent<AuthConfigParam>();

			if (self.mLightParam != null && self.mLightParam.authLight != null) {
				foreach (string name in self.mLightParam.authLight) {
					if (!string.IsNullOrEmpty(name)) {
						AssetUtil.InstantiateAssetBundle(name, self.mAuthObj.transform);
					}
				}
			}
			ProjectUtil.SetLayer(self.mAuthObj, AUTH_LAYER);
		}

		if (self.mAnim != null && self.mAnim.clip != null) {
			self.mLength	= self.mAnim.clip.length;
			self.mFrameRate	= (self.mAnim.clip.frameRate > 0) ? self.mAnim.clip.frameRate : DEFAULT_FRAME_RATE;
		}

		if (data.CharaList != null) {
			foreach (AuthCharaData chara in data.CharaList) {
				if (chara.Obj == null) {
					chara.SetCharaObj(AssetUtil.InstantiateAssetBundle(Path.GetFileName(chara.Name), parent));
				}
				if (chara.Obj != null) {
					ProjectUtil.SetLayer(chara.Obj, AUTH_LAYER);
				}
			}
		}
	}

	/// <summary>
	/// Removes the cut-scene, its effects and, when destChara, its character models, and turns the
	/// auth camera off.
	/// </summary>
	public static void AuthDestroy(bool destChara) {
		AuthManager self = GetInstance();

		foreach (GameObject obj in self.mEffectList) {
			EffectManager.Dest(obj);
		}
		self.mEffectList.Clear();

		if (destChara && self.mData != null && self.mData.CharaList != null) {
			foreach (AuthCharaData chara in self.mData.CharaList) {
				if (chara.Obj != null) {
					AssetUtil.DestroyAssetBundle(chara.Obj);
				}
			}
		}
		if (self.mAuthObj != null) {
			AssetUtil.DestroyAssetBundle(self.mAuthObj);
		}
		if (self.mAuthCamera != null) {
			self.mAuthCamera.SetActive(false);
		}

		self.mData			= null;
		self.mAuthObj		= null;
		self.mAnim			= null;
		self.mLightParam	= null;
		self.mRenderSetting	= null;
		self.mConfig		= null;
		self.mTime			= 0;
		self.mLength		= 0;
		self.mFrameRate		= DEFAULT_FRAME_RATE;
		self.mPlaying		= false;
		self.mPause			= false;
	}

	//-- 再生

	public static void Play() {
		AuthManager self = GetInstance();

		self.mTime		= 0;
		self.mPlaying	= true;
		self.mPause		= false;

		if (self.mAuthCamera != null) {
			self.mAuthCamera.SetActive(true);
		}
		if (self.mAnim != null) {
			self.mAnim.Stop();
			self.mAnim.Play();
		}
	}

	public static void Pause(bool pause) {
		AuthManager self = GetInstance();

		self.mPause = pause;

		if (self.mAnim != null && self.mAnim.clip != null) {
			self.mAnim[self.mAnim.clip.name].speed = pause ? 0 : 1;
		}
	}

	/// <summary>
	/// Started and neither paused nor at its end.
	/// </summary>
	public static bool IsPlaying() {
		return GetInstance().mPlaying && !GetInstance().mPause;
	}

	/// <summary>
	/// Nothing is playing: never started, at its end, or removed.
	/// </summary>
	public static bool IsFinished() {
		return !GetInstance().mPlaying;
	}

	/// <summary>
	/// Everything is advanced in ProjectLateUpdate, which every host calls; nothing is left for
	/// this earlier call.
	/// </summary>
	public static void ProjectUpdate() {
	}

	public static void ProjectLateUpdate() {
		AuthManager self = GetInstance();

		if (!self.mPlaying || self.mPause) {
			return;
		}

		self.mTime += Time.deltaTime;
		if (self.mTime >= self.mLength) {
			self.mTime		= self.mLength;
			self.mPlaying	= false;
		}
	}

	public static float GetAuthTime() {
		return GetInstance().mTime;
	}

	public static float GetAuthLength() {
		return GetInstance().mLength;
	}

	/// <summary>
	/// "frame/last frame" of the timeline.
	/// </summary>
	public static string GetFrameInfo() {
		AuthManager self = GetInstance();
		return string.Format("{0}/{1}", (int)(self.mTime * self.mFrameRate), (int)(self.mLength * self.mFrameRate));
	}

	//-- 情報

	public static AuthData GetAuthData() {
		return GetInstance().mData;
	}

	public static AuthCamera GetAuthCamera() {
		return GetInstance().mAuthCamera;
	}

	public static AuthLightParam GetAuthLightParam() {
		return GetInstance().mLightParam;
	}

	public static RenderSettingParam GetRenderSettingParam() {
		return GetInstance().mRenderSetting;
	}

	/// <summary>
	/// The cut-scene's config, or a default one (stage shown) when it has none.
	/// </summary>
	public static AuthConfigParam GetConfigParam() {
		AuthManager self = GetInstance();

		if (self.mConfig != null) {
			return self.mConfig;
		}
		if (self.mDefaultConfig == null) {
			self.mDefaultConfig = new GameObject("AuthConfigParam").AddComponent<AuthConfigParam>();
		}
		return self.mDefaultConfig;
	}

	//-- エフェクト

	/// <summary>
	/// Effects whose control name is listed are not played.
	/// </summary>
	public static void SetIgnoreList(HashSet<string> ignoreList) {
		GetInstance().mIgnoreList = ignoreList;
	}

	/// <summary>
	/// The control names of the effects the cut-scene's animation events play, or null without an
	/// animation.
	/// </summary>
	public static HashSet<string> GetEfCtrlList() {
		AuthManager self = GetInstance();

		if (self.mAnim == null || self.mAnim.clip == null) {
			return null;
		}
		HashSet<string> list = new HashSet<string>();
		foreach (AnimationEvent ev in self.mAnim.clip.events) {
			if (ev.functionName == "AuthEffectPlay") {
				string ctrl = new AuthEffectParam(ev.stringParameter).ctrlParam;
				if (!string.IsNullOrEmpty(ctrl)) {
					list.Add(ctrl);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Plays an effect of the cut-scene on its locator (the cut-scene's root when not found), for
	/// the given start and end times, on the auth layer.
	/// </summary>
	public static void AuthEffectPlay(string effectName, string locaterName, float startTime, float endTime, string ctrlParam) {
		AuthManager self = GetInstance();

		if (self.mAuthObj == null || string.IsNullOrEmpty(effectName)) {
			return;
		}
		if (self.mIgnoreList != null && self.mIgnoreList.Contains(ctrlParam)) {
			return;
		}

		Transform locater = string.IsNullOrEmpty(locaterName) ? null : ProjectUtil.findObj(self.mAuthObj.transform, locaterName);
		GameObject obj = EffectManager.InstantiateEffect(effectName, (locater != null) ? locater : self.mAuthObj.transform);
		if (obj != null) {
			ProjectUtil.SetLayer(obj, AUTH_LAYER);
			EffectManager.SetTime(obj, startTime, endTime);
			self.mEffectList.Add(obj);
		}
	}
}
