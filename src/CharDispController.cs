/*
 * Owns the visible model of one character: it loads the model asset under the parent
 * CharController, creates a CharEffectController for status effects, and forwards display requests
 * such as damage, death, surface and color to ModelManager. Initialize must run first to store the
 * managers, asset name and option effect list, then InstantiateModel builds the model; most other
 * methods do nothing or return a default while the model is null. Motion and speed changes are
 * queued by SetMotion and SetMotionSpeed and applied in ProjectLateUpdate, while DoCount counts
 * down a delayed appearance scheduled by SetVisible. TransferModel and DestroyModel both end this
 * controller's ownership of the model.
 */
using System.Collections.Generic;

using UnityEngine;

public class CharDispController
{
	//=================================================================================
	// クラスプロパティ
	//=================================================================================

	// 親のキャラクター制御
	public CharController ParentCharController { get { return parentCharController; } }

	// メインモデルのアセット名
	public string MainModelName { get { return mainModelName; } }

	// キャラクターの腰の移動情報
	public Transform PelvisTransform { get { return pelvisTransform; } }
	/// <summary>
	/// Offset added to the pelvis (or model root) position when status effects are placed in
	/// ProjectUpdate; read from the model in InstantiateModel and zero before that.
	/// </summary>
	public Vector3 PelvisOffset { get { return pelvisOffset; } }


	//=================================================================================
	// メンバ変数
	//=================================================================================

	// メインキャラクターモデルマネージャー変数
	private GameObject mainModel = null;							// メインキャラクターモデルオブジェクト

	// モデルに関するパラメータ
	private string mainModelName = null;							// メインキャラクターモデルアセット名
	private List<string> optEffectList = null;						// オプションエフェクトリスト

	// 主要なオブジェクト
	private CharController parentCharController = null;				// キャラクター制御
	private Transform pelvisTransform = null;						// 腰のトランスフォーム
	private Vector3 pelvisOffset = Vector3.zero;					// 腰の移動情報
	private CameraManager cameraManager = null;						// カメラ制御
	private TimeStopManager timeStopManager = null;					// タイムストップ制御

	// 内部フラグ
	private CharEffectController effectController = null;			// 付与エフェクト制御
	private bool dispChargeSurf = false;							// チャージ情報を表示するかいなか
	/// <summary>
	/// Seconds left before a delayed appearance; above zero only while SetVisible has scheduled one
	/// and DoCount has not yet shown the model.
	/// </summary>
	private float appearWait = 0;									// 他から設定される出現タイミング

	// モーション情報
	private MotionManager.MOTION_TYPE reqMotionType = MotionManager.MOTION_TYPE.NONE;
	/// <summary>
	/// Queued motion consumed by ProjectLateUpdate; NONE means nothing is queued, and the redo flag
	/// below is passed to MotionManager.Play together with it.
	/// </summary>
	private bool reqMotionReording = false;
	/// <summary>
	/// Pending animation speed; any negative value means no change is pending, so a request of 0 is
	/// still applied.
	/// </summary>
	private float reqMotionSpeed = -1.0f;

	//=================================================================================
	// 関数群(Public)
	//=================================================================================

	// 初期化
	public void Initialize(CharController inCharController, CameraManager inCameraManager, TimeStopManager inTimeStopManager, string inModelName, List<string> inOptEffectList)
	{
		// Stores the collaborators and resets every per-model field, so the instance starts with
		// no model and no queued motion; InstantiateModel must be called afterwards to build the
		// model.
		parentCharController = inCharController;
		cameraManager = inCameraManager;
		timeStopManager = inTimeStopManager;

		mainModelName = inModelName;
		optEffectList = new List<string>(inOptEffectList); // コピー。外部で消されるかもしれないため。

		mainModel = null;
		pelvisTransform = null;
		pelvisOffset = Vector3.zero;
		effectController = null;
		dispChargeSurf = false;
		appearWait = 0;

		reqMotionType = MotionManager.MOTION_TYPE.NONE;
		reqMotionReording = false;
		reqMotionSpeed = -1;
	}

	// モデルの実体化関数
	public bool InstantiateModel()
	{
		// モデルが既に生成されていたら戻る
		if (mainModel != null)
		{
			// Returning false on a second call keeps an existing model from being replaced.
			return false;
		}

		mainModel = AssetUtil.InstantiateAssetBundle(mainModelName);
		if (mainModel == null)
		{
			Debug.LogError("侵攻戦・キャラクターモデルオブジェクトが見つかりません(CharDispController.cs)");
		}

		// モデルの初期設定
		ModelManager.SetBodyParam(mainModel, BODY_PARAM.NORMAL);	// ボディパラメータをいじるために最後に作る
		// The model is given the parent's world pose and then parented with world position kept,
		// so it ends with zero local offset and rotation under the character object.
		mainModel.transform.position = parentCharController.transform.position;
		mainModel.transform.rotation = parentCharController.transform.rotation;
		mainModel.transform.SetParent(parentCharController.transform, true);
		// Only the exact MONSTER type gets the fixed bone wait; R_MONSTER, which IsMonsterType
		// also accepts, does not.
		if (parentCharController.CharType == CharController.CHAR_TYPE.MONSTER)
		{
			ModelManager.SetFixedBoneWait(mainModel);
		}

		// 腰情報
		pelvisTransform = ModelManager.GetCharaPelvis(mainModel);
		// Pelvis transform and offset are cached here because ProjectUpdate reads them every frame
		// to place the status effects.
		pelvisOffset = ModelManager.GetPelvisOffset(mainModel);

		// エフェクト制御
		effectController = new CharEffectController();
		// The effect controller exists only after the model is built, so SetEffect calls made
		// before InstantiateModel are ignored.
		effectController.Initialize(parentCharController, cameraManager);

		// まれに出てくるX座標軸のねじれをなんとかする、暫定
		var pelvisBone = GetBoneTransform(BONE_KIND.PELVIS);
		// When the model has no PELVIS bone, KG_HARA_Y is used instead; if neither exists the
		// correction is skipped.
		if (pelvisBone == null)
		{
			pelvisBone = GetBoneTransform(BONE_KIND.KG_HARA_Y);
		}
		if (pelvisBone != null)
		{
			// Only the local X rotation is zeroed; Y and Z are kept as they are.
			pelvisBone.localEulerAngles = new Vector3(0, pelvisBone.localEulerAngles.y, pelvisBone.localEulerAngles.z);
		}

		return true;
	}

	// モデルの破棄関数
	public void DestroyModel()
	{
		// モデル
		if (mainModel != null)
		{
			// Clearing the references after releasing them makes a repeated DestroyModel call
			// harmless and lets InstantiateModel build a new model later.
			AssetUtil.DestroyAssetBundle(mainModel);
			mainModel = null;
		}

		// エフェクト
		if (effectController != null)
		{
			effectController.Dest();
			effectController = null;
		}
	}

	// 毎フレームの描画直後、ゲームオブジェクトに対する毎フレームの処理
	public void ProjectUpdate()
	{
		if (mainModel == null) return;

		// エフェクト
		if (effectController != null)
		{
			// Effects follow the pelvis when one was found, otherwise the model root, shifted by
			// pelvisOffset; a pelvis at (1, 0.9, 2) with offset (0, 0.2, 0) gives (1, 1.1, 2).
			var pos = pelvisTransform != null ? pelvisTransform : mainModel.transform;
			effectController.ProjectUpdate(pos.position + pelvisOffset);
		}

		// チャージ情報の表示
		if (dispChargeSurf)
		{
			// The action surface is re-requested every frame while SetChargeEffect keeps the flag
			// on, so turning the flag off simply stops the requests.
			ReqCharaSurf(SURF_TYPE.ACTION); //共通 character surface 設定したり
		}
	}

	// 毎フレームの処理
	public void DoCount(float deltaTime)
	{
		if (mainModel == null) return;

		// 他から設定される出現タイミング
		if (appearWait > 0)
		{
			// Clamped at zero so an overshooting frame still triggers the appearance once: 0.1 s
			// left and a 0.25 s frame gives 0, not -0.15.
			appearWait = Mathf.Max(0, appearWait - deltaTime);
			if (appearWait <= 0)
			{
				// Reaching zero activates the model; heroes only fade in over 0.25, while other
				// types also queue the ENTRY motion, which ProjectLateUpdate plays, and fade in
				// over 0.5.
				mainModel.SetActive(true);

				MotionManager.SetAnimationCullingType(mainModel);

				if (parentCharController.CharType.IsHeroType())
				{
					ModelManager.ReqCharaAppear(mainModel, 0.25f);
				}
				else
				{
					SetMotion(MotionManager.MOTION_TYPE.ENTRY);
					ModelManager.ReqCharaAppear(mainModel, 0.5f);
				}
			}
		}
	}

	// 毎フレームの描画直前、ゲームオブジェクトに対する毎フレームの処理
	public void ProjectLateUpdate()
	{
		if (mainModel == null) return;

		// タイムストップ中は静止
		if (timeStopManager.IsAnyStop())
		{
			// Returning during a time stop leaves queued motion and speed requests pending, so
			// they are applied in the first late update after the stop ends.
			return;
		}

		// モーションの終了後、モーションを切り替える
		if (parentCharController.IsAvailable())
		{
			// When the current motion has ended, nothing is queued and no delayed appearance is
			// pending, the parent picks the next motion; this runs only while the parent reports
			// itself available.
			if (appearWait <= 0 && IsMotionFinished() && reqMotionType == MotionManager.MOTION_TYPE.NONE)
			{
				parentCharController.ResetMotion();
			}
		}

		// モーションの要求
		if (reqMotionType != MotionManager.MOTION_TYPE.NONE)
		{
			// The queued motion is played once and then cleared, so each request plays at most
			// once and several non-forced requests in one frame collapse to the last one.
			MotionManager.Play(mainModel, reqMotionType, reqMotionReording);
			reqMotionType = MotionManager.MOTION_TYPE.NONE;
		}

		// スピードの要求
		if (reqMotionSpeed >= 0)
		{
			MotionManager.SetAnimationSpeed(mainModel, reqMotionSpeed);
			reqMotionSpeed = -1.0f;
		}
	}


	// キャラクターモデルの表示設定関数
	public void SetVisible(bool inVisible, float inAppearWait=0.0f)
	{
		if (mainModel == null) return;

		// A positive wait only schedules the appearance for DoCount and leaves the model's active
		// state unchanged; a zero or negative wait shows it at once.
		if (inVisible)
		{	// キャラクターモデルの現在の表示設定を有効にする
			if (inAppearWait > 0)
			{
				appearWait = inAppearWait;
			}
			else
			{
				mainModel.SetActive(true);
				appearWait = 0.0f;

				// モデルの背面がもし再生中に描画されてなかったら、モーション再生してもキーフレームの状態が反映されない
				MotionManager.SetAnimationCullingType(mainModel);
			}
		}
		else
		{	// キャラクターモデルを非表示にする
			// Hiding also cancels any pending delayed appearance, so DoCount will not reactivate
			// the model afterwards.
			mainModel.SetActive(false);
			appearWait = 0.0f;
		}
	}

	// キャラクターモデルの表示設定判定関数
	public bool IsActive()
	{
		if (mainModel == null) return false;
		return mainModel.activeInHierarchy;
	}
	public bool IsVisible()
	{
		return IsActive() || appearWait > 0; // 出現待機中はTrue
	}


	// キャラクターモデルのモーション再生関数
	public void SetMotion(MotionManager.MOTION_TYPE inType, bool isRedoing = false, bool isForce = false)
	{
		if (mainModel == null) return;

		// A forced motion plays immediately and discards any queued request, so that request
		// cannot replace it in the next ProjectLateUpdate; a non-forced call overwrites whatever
		// was queued.
		if (isForce)
		{	// モーションを強制的に再生、レイに再生要求を届けない
			MotionManager.Play(mainModel, inType, isRedoing);
			reqMotionType = MotionManager.MOTION_TYPE.NONE;
		}
		else
		{	// 指定したモーションをレイに登録する
			reqMotionType = inType;
			reqMotionReording = isRedoing;
		}
	}

	// モーション速度設定関数
	public void SetMotionSpeed(float inSpeed)
	{
		// The value is only stored, so no model check is needed; ProjectLateUpdate applies it once
		// a model exists.
		reqMotionSpeed = inSpeed;
	}

	// モーションの通常時間取得関数
	public float GetMotionLength(MotionManager.MOTION_TYPE inType)
	{
		// These timing queries return 0 while there is no model, and IsMotionFinished below
		// returns true in that case.
		if (mainModel == null) return 0;
		return MotionManager.GetAnimationLength(mainModel, inType);
	}


	// モーションの経過時間取得関数
	public float GetMotionTimePast()
	{
		if (mainModel == null) return 0;
		return MotionManager.GetAnimationTimePast(mainModel);
	}

	// モーションの残り時間取得関数
	public float GetMotionTimeLeft()
	{
		if (mainModel == null) return 0;
		return MotionManager.GetAnimationTimeLeft(mainModel);
	}

	// 付与エフェクトの表示
	public void SetEffect(CharEffectController.EFFECT_TYPE inType, bool inVisible)
	{
		// エフェクト
		if (effectController != null)
		{
			effectController.SetEffect(inType, inVisible);
		}
	}
	public void SetEffect(bool inVisible)
	{
		// エフェクト
		if (effectController != null)
		{
			effectController.SetEffect(inVisible);
		}
	}

	// ダメージ演出、現在直で再生
	public void ReqCharaDamage()
	{
		if (mainModel == null) return;
		ModelManager.ReqCharaDamage(mainModel);
	}

	// 戦闘不能演出
	public void ReqCharaDie(float t = 1.0f)
	{
		if (mainModel == null) return;
		ModelManager.ReqCharaDie(mainModel, t);
	}

	// 出現演出
	public void ReqCharaAppear(float t = 1.0f)
	{
		if (mainModel == null) return;
		ModelManager.ReqCharaAppear(mainModel, t);
	}

	// サーフェス演出
	public void ReqCharaSurf(SURF_TYPE inType)
	{
		if (mainModel == null) return;
		ModelManager.ReqSurf(mainModel, inType);
	}

	// ベースカラー変更
	public void ReqCharaBaseColor(Color inColor)
	{
		if (mainModel == null) return;
		ModelManager.ReqBaseColor(mainModel, inColor);
	}

	// パーツ破壊演出
	public void SetPartsBreak(int inNum, bool isBreak)
	{
		if (mainModel == null) return;
		ModelManager.SetPartsBreak(mainModel, inNum, isBreak);
	}

	// チャージ情報の表示
	public void SetChargeEffect(bool inVisible)
	{
		dispChargeSurf = inVisible;
	}

	// モーション再生状態関数
	public MotionManager.MOTION_TYPE GetMotionType()
	{
		if (mainModel == null) return MotionManager.MOTION_TYPE.NONE;
		return MotionManager.GetPlayingMotionType(mainModel);
	}
	public bool IsMotionFinished()
	{
		if (mainModel == null) return true;
		return MotionManager.IsFinished(mainModel);
	}

	// 指定したボーンのトランスフォーム取得
	public Transform GetBoneTransform(BONE_KIND inKind)
	{
		if (mainModel == null) return null;
		return ModelManager.GetCharaBone(mainModel, inKind);
	}
	public void SetVoiceWait(float inTime)
	{
		if (mainModel == null) return;
		ModelManager.SetVoiceAnimationWait(mainModel, inTime);
	}

	public void SetModelLayer(int inLayer)
	{
		if (mainModel == null) return;
		ModelManager.SetModelLayer(mainModel, inLayer);
	}

	// オプションエフェクトの事前ロード(挙動で言う実態化)
	public void LoadOptionEffect()
	{
		// Every non-empty name in the copied list is requested with priority 0; null or empty
		// entries are skipped, matching the checks in the per-index methods below.
		foreach (string effectName in optEffectList)
		{
			if (!string.IsNullOrEmpty(effectName))
			{
				EffectManager.ReqLoadEffect(effectName, 0);
			}
		}
	}

	// オプションエフェクトのアンロード
	public void UnloadOptionEffect()
	{
		foreach (string effectName in optEffectList)
		{
			if (!string.IsNullOrEmpty(effectName))
			{
				EffectManager.UnloadEffect(effectName);
			}
		}
	}

	// オプションエフェクトの生成
	public void InstantiateOptionEffect(GameObject inObj, int inIndex)
	{
		// The index selects both the effect name in optEffectList and the attach point
		// ModelManager.GetCharaOpt returns for inObj, so index 2 puts the third name under option
		// point 2; out-of-range or empty entries do nothing.
		if (inObj == null) return;
		if (inIndex < 0 || inIndex >= optEffectList.Count) return;
		if (string.IsNullOrEmpty(optEffectList[inIndex])) return;

		var parent = ModelManager.GetCharaOpt(inObj, inIndex);
		if (parent != null)
		{
			// Transform.Find looks for a child with the effect's name, so an effect already
			// attached at that point is not created twice.
			if (!parent.Find((optEffectList[inIndex])))
			{
				var effect = EffectManager.InstantiateEffect(optEffectList[inIndex], parent);
				if (effect != null)
				{
					ProjectUtil.SetLayer(effect, inObj.layer);
				}
			}
		}
	}
	/// <summary>
	/// Works on this controller's own model; the overload above accepts any model object, such as
	/// one returned by DuplicateModel.
	/// </summary>
	public void InstantiateOptionEffect(int inIndex)
	{
		InstantiateOptionEffect(mainModel, inIndex);
	}

	// オプションエフェクトの削除
	public void DestroyOptionEffect(int inIndex)
	{
		if (mainModel == null) return;
		if (inIndex < 0 || inIndex >= optEffectList.Count) return;
		if (string.IsNullOrEmpty(optEffectList[inIndex])) return;

		var parent = ModelManager.GetCharaOpt(mainModel, inIndex);
		if (parent != null)
		{
			// The effect is found by the same child name InstantiateOptionEffect gives it and is
			// released through EffectManager.
			var effect = parent.Find(optEffectList[inIndex]);
			if (effect != null)
			{
				EffectManager.Dest(effect.gameObject);
			}
		}
	}

	// モデルデータの中身を譲渡し、自身のメインモデルデータをnullにする
	public GameObject TransferModel()
	{
		// Ownership passes to the caller: mainModel is cleared first, so this controller's model
		// methods become no-ops and DestroyModel will not destroy the returned object.
		GameObject ret = mainModel;
		mainModel = null;

		// The object is reset to zero local position and rotation under its current parent, its
		// shader and spring state are reset, and it is activated even if it was hidden or waiting
		// to appear.
		ret.transform.localPosition = Vector3.zero;
		ret.transform.localRotation = Quaternion.identity;
		ModelManager.ResetCharaShader(ret, null);
		ModelManager.ResetSpring(ret);
		ret.SetActive(true);

		return ret;
	}

	// モデルオブジェクトを複製する
	public GameObject DuplicateModel()
	{
		if (mainModel == null) return null;

		// The copy is placed under the scene parent with its current transform values kept as
		// local values.
		GameObject ret = GameObject.Instantiate(mainModel);
		ret.transform.SetParent(SceneManager.GetInstance().SceneParent.transform, false);

		// The copy takes its shader and spring force from the original model and is returned
		// active; the caller owns it, and this controller keeps no reference to it.
		if (AssetKindData.SelectKind(mainModelName) == AssetKind.CHARA)
		{	// アニメ用カリング切り替え
			ModelManager.Regist(ret, AssetKind.CHARA);
		}

		ModelManager.ResetCharaShader(ret, mainModel);
		ModelManager.ResetSpringForce(ret, mainModel);

		ret.SetActive(true);

		return ret;
	}
}
