/*
 * Plays one AuthData sequence at a time as a state machine driven by the scene's Update. The
 * static play method stores a request and activates the scene. Update then loads the requested
 * bundles, sets up the sequence and any character option effects, fades in and plays. When
 * playback ends it releases everything and returns to WAIT for the next request. The static fields
 * let callers start, query or stop playback without a reference to the scene instance.
 */
using UnityEngine;

public class SceneAuth : AbstractScene {
	private enum STEP : int {
		INIT,
		WAIT,
		LOAD,
		SETUP,
		FADE,
		PLAY,
		END
	}

	/// <summary>
	/// Initialize and Dest both reset mStop and mDestroy to true, and play sets mStop to false;
	/// PLAY ends as soon as mStop becomes true.
	/// </summary>
	private static bool mStop = true;
	private static bool mDestroy = true;
	private SceneAuth.STEP	mStep;

	private GameObject	mScene;

	private string[]	mOptName;
	private GameObject[] mOpt;

	private static AuthData mReq;
	private static AuthData mData;

	private static int	mDepth;

	public override void Initialize() {
		mStep = STEP.INIT;
		mScene = GameObject.Find(GetType().ToString());
		AssetUtil.LoadAssetBundle("CharBattle/Auth/AuthCamera", GetType(), 0);
		AssetUtil.LoadAssetBundle("CharBattle/Other/DummyChar", GetType(), 0);

		mData = null;
		mReq = null;
		mStop = true;
		mDestroy = true;
	}

	public override void Update() {
		// INIT is step 0, and the managers are initialized there, so their per-frame updates are
		// skipped until INIT has finished.
		if (mStep > 0) {
			ModelManager.ProjectUpdate();
			MotionManager.ProjectUpdate();
			EffectManager.ProjectUpdate();
		}
		switch (mStep) {
		case STEP.INIT:
			if (!AssetUtil.IsLoadingAssetBundle(GetType())) {
				ModelManager.GetInstance().Initialize(mScene.transform);
				MotionManager.GetInstance().Initialize();
				EffectManager.GetInstance().Initialize();
				AuthManager.GetInstance().Initialize(mScene.transform);

				mStep = STEP.WAIT;
				AssetUtil.UnloadAssetBundle(null, GetType(), true);
			}
			break;
		case STEP.WAIT:
			if (mReq != null) {
				// A request with an empty name is dropped: mReq is still cleared below and the
				// step stays at WAIT.
				if (!string.IsNullOrEmpty(mReq.Name)) {
					mData = mReq;
					mOpt = new GameObject[3];
					mOptName = new string[]{string.Empty, string.Empty, string.Empty};
					AssetUtil.LoadAssetBundle("CharBattle/Auth/" + mData.Name, GetType(), 0);
					foreach (AuthCharaData auth_chara in mData.CharaList) {
						AssetUtil.LoadAssetBundle(auth_chara.Name, GetType(), 0);
					}
					// Option effects are loaded only for single-character data whose bundle name
					// starts with "CharBattle/Char/ch_".
					if (mData.CharaList.Length == 1) {
						AuthCharaData auth_chara = mData.CharaList[0];
						string find_str = "CharBattle/Char/ch_";
						if (auth_chara.Name.IndexOf(find_str) == 0) {
							// The four characters after the prefix are read as the item id, so a
							// name starting "CharBattle/Char/ch_0012" gives 12; int.Parse throws
							// if they are not digits.
							int char_id = int.Parse(auth_chara.Name.Substring(find_str.Length, 4));
							CharBaseData model = ItemUtil.GetItemModel(char_id) as CharBaseData;
							if (model != null) {
								for (int j = 0; j < 3; ++j) {
									// Option slots 0–2 read optName entries 2–4, and SETUP uses
									// the same +2 offset when it looks up the option bone.
									mOptName[j] = model.optName[j + 2];
									if (!string.IsNullOrEmpty(mOptName[j])) {
										AssetUtil.LoadAssetBundle("CharBattle/Effect/option/" + mOptName[j], GetType(), 0);
									}
								}
							}
						}
					}
					AuthManager.GetAuthCamera().cam.depth = mDepth;
					AuthManager.GetAuthCamera().cam.targetTexture = mData.TargetTexture;
					(AuthManager.GetAuthCamera().cam.GetComponent<MultipleGaussianBloom>() as MonoBehaviour).enabled = (QualitySettings.GetQualityLevel() == 0 || DataManager.GetOptionData().dispQuality == 0 ? false : true);

					mStop = false;
					mStep = STEP.LOAD;
					SceneManager.GetInstance().Fade = true;
				}
				mReq = null;
			}
			break;
		case STEP.LOAD:
			// LOAD waits only for the main sequence bundle before queuing the AuthManager load;
			// SETUP then waits for the remaining bundles.
			if (AssetUtil.CheckAssetBundleLoaded(mData.Name)) {
				AuthManager.AuthLoadReq(mData.Name, 0, this);

				mStep = STEP.SETUP;
			}
			break;
		case STEP.SETUP:
			// SETUP also waits for the fade that WAIT started to report done.
			if (!AssetUtil.IsLoadingAssetBundle(GetType()) && !SceneManager.GetInstance().Fade) {
				AuthManager.AuthInitialize(mData, Vector3.zero, mScene.transform);
				AuthCharaData chara_auth = (mData.CharaList.Length == 1) ? mData.CharaList[0] : null;
				for (int j = 0; j < 3; ++j) {
					// A slot gets an object only when there is exactly one character, that
					// character has an object and the slot has an option name.
					mOpt[j] = ((chara_auth == null || chara_auth.Obj == null || string.IsNullOrEmpty(mOptName[j])) ? null : AssetUtil.InstantiateAssetBundle(mOptName[j], mScene.transform));
					if (mOpt[j] != null) {
						Transform bone = ModelManager.GetCharaOpt(chara_auth.Obj, j + 2);
						if (bone != null) {
							mOpt[j].transform.SetParent(bone, false);
							// The effect takes the bone's layer so that it renders alongside the
							// character.
							ProjectUtil.SetLayer(mOpt[j], bone.gameObject.layer);
						}
					}
				}
				Resources.UnloadUnusedAssets();
				AuthManager.Play();
				mStep = STEP.FADE;
			}
			break;
		case STEP.FADE:
			SceneManager.GetInstance().Fade = false;
			mStep = STEP.PLAY;
			break;
		case STEP.PLAY:
			// Playback ends either when the sequence finishes on its own or when stop() is called;
			// setting mStop here makes isPlay report false.
			if (AuthManager.IsFinished() || mStop) {
				mStop = true;
				mStep = STEP.END;
			}
			break;
		case STEP.END:
			// If play was called with sucide false, END keeps everything loaded until destory()
			// sets mDestroy.
			if (mDestroy) {
				for (int j = 0; j < 3; ++j) {
					if (mOpt[j] != null) {
						AssetUtil.DestroyAssetBundle(mOpt[j]);
					}
					mOpt[j] = null;
					mOptName[j] = null;
				}
				AuthManager.AuthDestroy(true);
				AssetUtil.UnloadAssetBundle(null, GetType(), true);
				AuthManager.GetAuthCamera().cam.targetTexture = null;
				mData = null;
				// Going back to WAIT reuses the managers that are already initialized for the next
				// request.
				mStep = STEP.WAIT;
			}
			break;
		}
	}

	public override void LateUpdate() {
		if (mStep > 0) {
			AuthManager.ProjectLateUpdate();
		}
	}

	public override void Dest() {
		SceneManager.GetInstance().Fade = false;
		mReq = null;
		if (mData != null) {
			for (int j = 0; j < 3; ++j) {
				if (mOpt[j] != null) {
					AssetUtil.DestroyAssetBundle(mOpt[j]);
				}
				mOpt[j] = null;
				mOptName[j] = null;
			}
			AuthManager.AuthDestroy(true);
			AssetUtil.UnloadAssetBundle(null, GetType(), true);
			mData = null;
		}
		mStop = true;
		mDestroy = true;
		ModelManager.GetInstance().Dest();
		MotionManager.GetInstance().Dest();
		EffectManager.DestAll();
		AuthManager.GetInstance().Dest();
	}

	//-- 外部から使用するメソッド
	public static void play(AuthData inData, bool sucide = true, int depth = 17) {
		SceneManager.GetInstance().ActiveScene(typeof(SceneAuth), null);
		mReq = inData;
		mStop = false;
		mDestroy = sucide;
		mDepth = depth;
	}

	public static bool isPlay() {
		// Returns true from the moment a request is queued until playback stops or finishes.
		return (mData != null || mReq != null) && !mStop;
	}

	public static void stop() {
		mStop = true;
	}

	public static bool isLoad() {
		// Returns true when playback is active but AuthManager is not playing yet, which covers
		// the loading and setup steps.
		return isPlay() && !AuthManager.IsPlaying();
	}

	public static void destory() {
		mDestroy = true;
	}
}
