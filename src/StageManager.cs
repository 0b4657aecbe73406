/*
 * Builds and runs a layered, scrolling battle backdrop. LoadAsset resolves the stage data and
 * loads every bundle it references. Initilize then instantiates the near and middle strips, far
 * and staging objects, effects, lights, render settings and grass, and unloads the bundles that
 * LoadAsset recorded. ProjectUpdate runs each frame after that. It repositions the near and middle
 * strips along z around the camera, spins the far objects under a parent that follows the camera,
 * and sways grass meshes, billboards and leaf chains with sine waves. Staging mode, lights and
 * tint go through DispAuthOnly, EnableStageLight with its push/pop stack, and changeColor, which
 * all work on the same object lists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ステージマネージャー.
/// </summary>
public class StageManager
{
	/// <summary>
	/// ステージオブジェクトデータ管理.
	/// </summary>
	class ObjectBase
	{
		// ゲームオブジェクト.
		public GameObject dispObject;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ObjectBase()
		{
		}

		/// <summary>
		/// 表示状態設定
		/// </summary>
		public void SetActive(bool inSw)
		{
			bool sw = dispObject.activeSelf;
			// Unity's SetActive is only called when the requested state differs from activeSelf,
			// so ProjectUpdate's repeated per-frame calls with the same value leave the object
			// untouched.
			if( (sw && inSw == false) || (sw == false && inSw) )
			{
				dispObject.SetActive(inSw);
			}
		}
	}

	/// <summary>
	/// ステージオブジェクトデータ管理.
	/// </summary>
	class ObjectData : ObjectBase
	{
		// サイズ.
		public float size;
		/// <summary>
		/// Parent of the last placed object that grassMake matched inside this stage piece.
		/// DispStage shows or hides it by distance, and it stays null when nothing matched.
		/// </summary>
		public GameObject	putRoot;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ObjectData()
		{
		}
	}

	/// <summary>
	/// ファーステージオブジェクトデータ管理.
	/// </summary>
	class FarObjectData : ObjectBase
	{
		// 回転速度.
		public float speed;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public FarObjectData()
		{
		}
	}

	/// <summary>
	/// エフェクトタイプ.
	/// </summary>
	enum EffectType
	{
		/// <summary>
		/// CAMERA effects are parented to the current camera, FAROBJ ones sit under the far-object
		/// parent, AUTHOBJ ones belong to staging mode, and PUTOBJ ones were placed by grassMake.
		/// ProjectUpdate switches each kind differently in staging and normal play.
		/// </summary>
		CAMERA,
		FAROBJ,
		AUTHOBJ,
		PUTOBJ,
	}

	/// <summary>
	/// エフェクトデータ管理.
	/// </summary>
	class EffectData : ObjectBase
	{
		// エフェクトタイプ.
		public EffectType type;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public EffectData()
		{
		}
	}

	/// <summary>
	/// Wind-animated grass mesh. grassVtxOrg keeps the rest pose, and grassVtx is rewritten each
	/// frame and assigned to grassMesh. grassType 1 is a four-vertex quad whose grassIdx holds one
	/// list of top vertices, type 2 is a blade mesh with one list per blade tip, and 0 gets no
	/// animation.
	/// </summary>
	class GlassData
	{
		public GameObject   grassObject;

		public Material     grassMat;
		public Mesh         grassMesh;
		public Vector3[]    grassVtxOrg, grassVtx;
		public List<List<int>> grassIdx;
		/// <summary>
		/// grassVec1 holds the previous frame's sway and grassVec2 the one before it, so lower
		/// vertices of type 2 blades follow the tip with a lag.
		/// </summary>
		public Vector2      grassVec1, grassVec2;
		public int          grassType;

		public GlassData()
		{
			grassObject	= null;
			grassMesh	= null;
			grassVtx    = grassVtxOrg = null;
			grassIdx    = null;
			grassVec1   = grassVec2 = Vector2.zero;
			grassType   = 0;
		}
	}

	// 近景リスト.
	List<ObjectData> nearObjectList;
	// 近景の距離.
	float nearDispDistance;
	// 近景の距離(MAX値保存用).
	float nearDispDistanceMax;
	// 近景のオフセットX.
	float nearOffsetX;
	// 近景の１周の大きさ.
	float nearObjectTotalSize;


	// 中景リスト.
	List<ObjectData> middleObjectList;
	// 中景の距離.
	float middleDispDistance;
	// 中景の距離(MAX値保存用).
	float middleDispDistanceMax;
	// 中景のオフセットX.
	float middleOffsetX;
	// 中景の１周の大きさ.
	float middleObjectTotalSize;

	// 遠景リスト.
	List<FarObjectData> farObjectList;
	// エフェクトリスト.
	List<EffectData> effectList;

	// ステージライト.
	Light stageLight;

	// 演出用オブジェクトリスト.
	List<FarObjectData> authObjectList;
	// 演出用ライト.
	Light authLight;
	// 演出中のステージ色.
	Color authStageColor;

	// 草原ビルボードリスト.
	List<GlassData> grassList;
	/// <summary>
	/// Frequency multiplier and amplitude of the sine sway that ProjectUpdate computes from real
	/// time.
	/// </summary>
	float grassSpeed;
	float grassPower;

	/// <summary>
	/// grassBill groups billboard transforms by their BILLBOARD flag combination cast to int.
	/// grassLeaf is the ordered chain that passes the sway offset one link per frame.
	/// </summary>
	Dictionary<int, List<Transform>>	grassBill;
	List<Transform>					grassLeaf;

	// 配置ルートリスト.
	HashSet<GameObject> putRootList;

	// 配置オブジェクト表示距離.
	float		putDispDistance;
	/// <summary>
	/// Not reduced by quality; DispStage uses it instead of putDispDistance during START/INTERVAL
	/// cameras and in PVP.
	/// </summary>
	float		putDispDistanceMax;
	// 配置マテリアルリスト.
	List<Material>	putMaterial;

	// 局所演出リスト.
	List<CbDatasStage.ProveChange>	proveChange;

	/// <summary>
	/// Bundle paths loaded by LoadAsset; Initilize unloads each of them after instantiating and
	/// then clears the list.
	/// </summary>
	List<string>	loadedAssetPathList = new List<string>();

	GameManager		gameManager;
	TeamManager		teamManager;

	CameraManager	cameraManager;

	RenderSettingParam	stageRenderSettingParam;
	RenderSettingParam	authRenderSettingParam;

	/// <summary>
	/// Parented to the main camera except in LASTBOSS so it follows the camera's position.
	/// farObjRot is the world rotation captured right after that parenting and is reapplied each
	/// frame so camera turns do not rotate the far scenery.
	/// </summary>
	GameObject				farObjParent;
	Quaternion				farObjRot;	// ステージ配置引っ張られる回避用.

	// 表示オフセット.
	float			dispStartOffset;
	/// <summary>
	/// One-way flag: the setter only accepts a change from false to true. It must be set before
	/// LoadAsset and Initilize to skip the near and middle strips.
	/// </summary>
	bool			dispAuthOnly;

	// ステージライト.
	bool			enableStageLight;
	/// <summary>
	/// Holds the previous enableStageLight values saved by PushStageLight so that PopStageLight can
	/// restore them in reverse order.
	/// </summary>
	Stack<bool>		lightEnableStack	= new Stack<bool>();

	// ステージエフェクト.
	bool			enableStageEffect;
	/// <summary>
	/// Read by DispStage before re-showing put roots, so hiding them through
	/// SetStagePutObject(false) keeps them hidden while the strips scroll.
	/// </summary>
	bool			enableStagePutObj;

	// 揺れオフセット.
	Vector3			swayOffset;
	// ステージ情報.
	Vector4			stageInfo;

	//=========================================================================
	public Color AuthStageColor
	{
		get
		{
			return authStageColor;
		}
	}

	/// <summary>
	/// Read every frame by ProjectUpdate to show or hide CAMERA, FAROBJ and PUTOBJ effects.
	/// </summary>
	public bool EnableStageEffect
	{
		get
		{
			return enableStageEffect;
		}
		set
		{
			enableStageEffect	= value;
		}
	}

	/// <summary>
	/// Only changed by SetStagePutObject and reset to true by Initilize.
	/// </summary>
	public bool EnableStagePutObj
	{
		get
		{
			return enableStagePutObj;
		}
	}

	/// <summary>
	/// 近景の距離
	/// </summary>
	public float NearDispDistance
	{
		get
		{
			return nearDispDistance;
		}
		set
		{
			nearDispDistance	= value;
		}
	}

	/// <summary>
	/// 近景の最大距離
	/// </summary>
	public float NearDispDistanceMax
	{
		get
		{
			return nearDispDistanceMax;
		}
	}

	/// <summary>
	/// 中景の距離
	/// </summary>
	public float MiddleDispDistance
	{
		get
		{
			return middleDispDistance;
		}
		set
		{
			middleDispDistance	= value;
		}
	}

	/// <summary>
	/// 中景の最大距離
	/// </summary>
	public float MiddleDispDistanceMax
	{
		get
		{
			return middleDispDistanceMax;
		}
	}

	/// <summary>
	/// 配置オブジェクト距離
	/// </summary>
	public float PutDispDistance
	{
		get
		{
			return putDispDistance;
		}
		set
		{
			putDispDistance	= value;
		}
	}

	/// <summary>
	/// 配置オブジェクト最大距離
	/// </summary>
	public float PutDispDistanceMax
	{
		get
		{
			return putDispDistanceMax;
		}
	}

	/// <summary>
	/// ProjectUpdate overwrites this every frame with the offset that falls out of the end of the
	/// leaf chain.
	/// </summary>
	public Vector3 SwayOffset
	{
		get
		{
			return swayOffset;
		}
		set
		{
			swayOffset = value;
		}
	}

	/// <summary>
	/// Camera position in xyz and the strip scroll offset in w, refreshed at the end of each
	/// ProjectUpdate.
	/// </summary>
	public Vector4 StageInfo
	{
		get
		{
			return stageInfo;
		}
	}

	/// <summary>
	/// ステージ表示有無
	/// </summary>
	public bool DispAuthOnly
	{
		get
		{
			return dispAuthOnly;
		}
		set
		{
			// Once true, it can never be cleared through this setter.
			if(dispAuthOnly == false && value == true)
			{
				dispAuthOnly = value;
			}
		}
	}

	/// <summary>
	/// ステージアセット読み込み
	/// </summary>
	void LoadAssetInternal(string inPath)
	{
		// Loads against the current scene's type and records the path, so the bundle can be
		// unloaded later with the same scene type.
		AssetUtil.LoadAssetBundle(inPath, SceneManager.GetInstance().Scene.GetType());
		loadedAssetPathList.Add(inPath);
	}

	void LoadStageAssetInternal(string inName)
	{
		// Effect names are loaded through EffectManager and are not added to loadedAssetPathList.
		if(inName.StartsWith(AssetKindData.PREFIX_EFFECT))
		{
			EffectManager.ReqLoadEffect(inName);
		}
		else
		{
			string path = "CharBattle/Stage/";
			if(inName.StartsWith("put_"))
			{
				path += "Put/";
			}
			else if(inName.StartsWith("sky_"))
			{
				path += "sky/";
			}
			else if(inName.StartsWith("st_"))
			{
				// The folder comes from the first six characters. For example, "st_012_tree" loads
				// "CharBattle/Stage/st_012_a/st_012_tree".
				path += inName.Substring(0, 6);
				path += "_a/";
			}
			else
			{
				// Any other prefix is logged and nothing is loaded.
				Debug.LogError("Prefab名が不正です(StageManager.cs):" + inName);
				return;
			}
			LoadAssetInternal(path + inName);
		}
	}

	/// <summary>
	/// ステージアセット読み込み.
	/// </summary>
	public void LoadAsset(string inStageDataName, out CbDatasStage outStageData)
	{
		// A null or empty name is logged and replaced with the default stage data name.
		if(string.IsNullOrEmpty(inStageDataName))
		{
			Debug.LogError("侵攻戦ステージデータが設定されていません(StageManager.cs)");
			inStageDataName	= "StageData000";
		}

		// ステージデータ.
		outStageData = CharBattleUtil.GetDatasStage(inStageDataName);
		// When the data is missing, the method returns with outStageData null, loads nothing and
		// leaves loadedAssetPathList unchanged.
		if(outStageData == null)
		{
			Debug.LogError("侵攻戦ステージデータが見つかりません(StageManager.cs)");
			return;
		}

		// Resets the record that Initilize later walks to unload the bundles loaded here.
		loadedAssetPathList.Clear();

		// In staging-only mode the near and middle strips are never built, so their assets are not
		// loaded.
		if(dispAuthOnly == false)
		{
			foreach(CbDatasStage.ObjectData objData in outStageData.nearObjectList)
			{
				LoadStageAssetInternal(objData.dispObject);
			}

			foreach(CbDatasStage.ObjectData objData in outStageData.middleObjectList)
			{
				LoadStageAssetInternal(objData.dispObject);
			}
		}

		foreach(CbDatasStage.ObjectData objData in outStageData.farObjectList)
		{
			LoadStageAssetInternal(objData.dispObject);
		}
		foreach(CbDatasStage.ObjectData objData in outStageData.authObjectList)
		{
			LoadStageAssetInternal(objData.dispObject);
		}
		foreach(string objData in outStageData.grassObjectList)
		{
			LoadStageAssetInternal(objData);
		}
		foreach(string objData in outStageData.effectList)
		{
			LoadStageAssetInternal(objData);
		}

		// An empty name means the stage has no such light or render setting; Initilize applies the
		// same checks.
		if(outStageData.stageLight != string.Empty)
		{
			LoadAssetInternal("CharBattle/Light/" + outStageData.stageLight);
		}

		if(outStageData.authLight != string.Empty)
		{
			LoadAssetInternal("CharBattle/Light/" + outStageData.authLight);
		}

		if(outStageData.stageRenderSetting != string.Empty)
		{
			LoadAssetInternal("RenderSettingParameters/" + outStageData.stageRenderSetting);
		}

		if(outStageData.authRenderSetting != string.Empty)
		{
			LoadAssetInternal("RenderSettingParameters/" + outStageData.authRenderSetting);
		}
	}

	/// <summary>
	/// 影、ライトプローブ、リフレクションプローブを無効化する.
	/// </summary>
	void ChangeMaterial(GameObject inObj, bool inReceiveShadow)
	{
		// Inactive children are included. Shadow casting, light probes and reflection probes are
		// always turned off, and only shadow receiving follows the argument.
		MeshRenderer[] rendererList = inObj.GetComponentsInChildren<MeshRenderer>(true);
		foreach(MeshRenderer rend in rendererList)
		{
			rend.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			rend.receiveShadows = inReceiveShadow;
			rend.useLightProbes = false;
			rend.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
		}
	}

	/// <summary>
	/// ステージを作る.
	/// </summary>
	float CreateStage(List<ObjectData> outObjList, List<CbDatasStage.ObjectData> inObjList, float inDistance, bool inReceiveShadow)
	{
		// Appends the whole source list per pass until the summed sizes reach inDistance, so the
		// total can overshoot. With sizes 40 and 60 and distance 150, two passes create four
		// objects and return 200. A distance of 0 creates nothing.
		float fileTotalSize = 0.0f;
		while(fileTotalSize < inDistance)
		{
			foreach(CbDatasStage.ObjectData obj in inObjList)
			{
				ObjectData objData = new ObjectData();
				objData.dispObject = AssetUtil.InstantiateAssetBundle(obj.dispObject);
				ChangeMaterial(objData.dispObject, inReceiveShadow);
				ProjectUtil.SetLayer(objData.dispObject, AuthManager.DEFAULT_LAYER);
				objData.SetActive(false);
				objData.size = obj.size;
				outObjList.Add(objData);
				fileTotalSize += obj.size;
			}
		}

		return fileTotalSize;
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Initilize(CbDatasStage inStageData, GameManager inGameManager, TeamManager inTeamManager, CameraManager inCameraManager, SceneCharBattle.QUALITY inQuality)
	{
		// Must follow LoadAsset with the same stage data, because the bundles loaded there are
		// instantiated here and unloaded at the end.
		gameManager = inGameManager;
		teamManager = inTeamManager;
		cameraManager = inCameraManager;
		dispStartOffset = 0.0f;

		// 近景オブジェクトリスト.
		nearDispDistanceMax = nearDispDistance = inStageData.nearDispDistance;
		// Display distances are capped at 300. A stage value of 450 becomes 300 for both the
		// current and the maximum distance, and staging-only mode forces both to 0.
		nearDispDistance = Mathf.Min(300f, inStageData.nearDispDistance);
		nearDispDistanceMax = nearDispDistance;
		if(dispAuthOnly)
		{
			nearDispDistanceMax = nearDispDistance = 0;
		}
		nearOffsetX = inStageData.nearOffsetX;
		nearObjectList = new List<ObjectData>();
		nearObjectTotalSize = CreateStage(nearObjectList, inStageData.nearObjectList, nearDispDistanceMax, false);

		// 中景オブジェクトリスト.
		middleDispDistanceMax = middleDispDistance = inStageData.middleDispDistance;
		middleDispDistance = Mathf.Min(300f, inStageData.middleDispDistance);
		middleDispDistanceMax = middleDispDistance;
		if(dispAuthOnly)
		{
			middleDispDistanceMax = middleDispDistance = 0;
		}
		middleOffsetX = inStageData.middleOffsetX;
		middleObjectList = new List<ObjectData>();
		middleObjectTotalSize = CreateStage(middleObjectList, inStageData.middleObjectList, middleDispDistanceMax, false);

		farObjParent = AssetUtil.InstantiateEmptyGameObject();
		farObjParent.name = "FarStageObj";

		// 遠景オブジェクトリスト.
		farObjectList = new List<FarObjectData>();
		effectList = new List<EffectData>();
		foreach(CbDatasStage.ObjectData objData in inStageData.farObjectList)
		{
			// Far entries with the effect prefix become FAROBJ effects under the far parent. In
			// staging-only mode the non-effect entries are skipped.
			if(objData.dispObject.StartsWith(AssetKindData.PREFIX_EFFECT))
			{
				EffectData newObjData = new EffectData();
				newObjData.type = EffectType.FAROBJ;
				newObjData.dispObject = EffectManager.InstantiateEffect(objData.dispObject);
				if(newObjData.dispObject != null)
				{
					newObjData.dispObject.transform.SetParent(farObjParent.transform, false);
					effectList.Add(newObjData);
				}
			}
			else if(dispAuthOnly == false)
			{
				FarObjectData newObjData = new FarObjectData();
				newObjData.dispObject = AssetUtil.InstantiateAssetBundle(objData.dispObject);
				newObjData.dispObject.transform.SetParent(farObjParent.transform, false);
				ChangeMaterial(newObjData.dispObject, false);
				// For far and staging objects, the data's size field is reused as the rotation
				// rate that RotateStage applies about y.
				newObjData.speed = objData.size;
				farObjectList.Add(newObjData);
			}
		}

		// エフェクトリスト.
		foreach(string objName in inStageData.effectList)
		{
			EffectData newObjData = new EffectData();

			newObjData.type = EffectType.CAMERA;
			newObjData.dispObject = EffectManager.InstantiateEffect(objName);
			if(newObjData.dispObject != null)
			{
				// Camera effects start under the main camera; ProjectUpdate reparents them to
				// whichever camera is rendering.
				newObjData.dispObject.transform.SetParent(cameraManager.MainCamera.transform, false);
				ProjectUtil.SetLayer(newObjData.dispObject, AuthManager.AUTH_SHARE_LAYER);
				effectList.Add(newObjData);
			}
		}

		// ここからは演出用
        int authLayer = AuthManager.AUTH_SHARE_LAYER;

		// 演出用オブジェクトリスト.
        authObjectList = new List<FarObjectData>();
		// Staging objects and effects start hidden on the shared staging layer; ProjectUpdate
		// shows them only while staging is displayed.
		foreach(CbDatasStage.ObjectData objData in inStageData.authObjectList)
		{
			if(objData.dispObject.StartsWith(AssetKindData.PREFIX_EFFECT))
			{
				EffectData newObjData = new EffectData();
				newObjData.type = EffectType.AUTHOBJ;
				newObjData.dispObject = EffectManager.InstantiateEffect(objData.dispObject);
				if(newObjData.dispObject != null)
				{
					ProjectUtil.SetLayer(newObjData.dispObject, authLayer);
					newObjData.SetActive(false);
					effectList.Add(newObjData);
				}
			}
			else
			{
				FarObjectData newObjData = new FarObjectData();
				newObjData.dispObject = AssetUtil.InstantiateAssetBundle(objData.dispObject);
				ProjectUtil.SetLayer(newObjData.dispObject, authLayer);
				ChangeMaterial(newObjData.dispObject, false);
				newObjData.SetActive(false);
				newObjData.speed = objData.size;
				authObjectList.Add(newObjData);
			}
		}

		// ボスだけカメラの子にしない
		if( gameManager.GameType != GameManager.GAME_TYPE.LASTBOSS)
		{
			// World position is kept while parenting, so the far scenery keeps its placement and
			// then moves with the camera.
			farObjParent.transform.SetParent(cameraManager.MainCamera.transform, true);
		}

		farObjRot		= farObjParent.transform.rotation;

#region Light
		// ライト.
		stageLight = null;
		if( inStageData.stageLight != string.Empty )
		{
			GameObject lightObj = AssetUtil.InstantiateAssetBundle(inStageData.stageLight);
			if( lightObj == null )
			{
				Debug.LogError("StageManager.cs:" + inStageData.stageLight);
			}
			else
			{
				stageLight = lightObj.GetComponent<Light>();
				// Shadows start off; SetStageLightShadow can turn them on later.
				stageLight.shadows = LightShadows.None;
			}
		}

		authLight = null;
		if( inStageData.authLight != string.Empty )
		{
			GameObject lightObj = AssetUtil.InstantiateAssetBundle(inStageData.authLight);
			if( lightObj == null )
			{
				Debug.LogError("StageManager.cs:" + inStageData.authLight);
			}
			else
			{
				authLight = lightObj.GetComponent<Light>();
				authLight.shadows = LightShadows.None;
			}
		}

		stageRenderSettingParam		= authRenderSettingParam	= null;

		// 画面設定.
		if( inStageData.stageRenderSetting != string.Empty )
		{
			// When the light exists, the parameters are copied onto the light's object and the
			// instantiated bundle object is destroyed. Otherwise the instantiated object itself is
			// kept as the parameter holder.
			GameObject obj = AssetUtil.InstantiateAssetBundle(inStageData.stageRenderSetting);
			RenderSettingParam param = obj.GetComponent<RenderSettingParam>();
			if( param != null )
			{
				if( stageLight == null )
				{
					stageRenderSettingParam	= param;
				}
				else
				{
					stageRenderSettingParam = ProjectUtil.CopyComponent(stageLight.gameObject,param) as RenderSettingParam;
					AssetUtil.DestroyAssetBundle(obj);
				}
			}
		}

		if( inStageData.authRenderSetting != string.Empty )
		{
			GameObject obj = AssetUtil.InstantiateAssetBundle(inStageData.authRenderSetting);
			RenderSettingParam param = obj.GetComponent<RenderSettingParam>();
			if( param != null )
			{
				if( authLight == null )
				{
					authRenderSettingParam = param;
				}
				else
				{
					authRenderSettingParam = ProjectUtil.CopyComponent(authLight.gameObject,param) as RenderSettingParam;
					AssetUtil.DestroyAssetBundle(obj);
				}
			}
		}
#endregion

		authStageColor	= inStageData.authStageColor;

#region Grass
		grassList = new List<GlassData>();
		grassSpeed = inStageData.grassSpeed;
		grassPower = inStageData.grassPower;
		grassBill  = new Dictionary<int, List<Transform>>();
		grassLeaf  = new List<Transform>();

		// 配置オブジェクト
		putRootList			= new HashSet<GameObject>();

		// The put-object distance follows the near distance capped at 300, and on LOWEST or LOW
		// quality the current value is capped at 100.
		putDispDistanceMax	= putDispDistance = Mathf.Min(300f, inStageData.nearDispDistance);
		if(inQuality == SceneCharBattle.QUALITY.LOWEST || inQuality == SceneCharBattle.QUALITY.LOW)
		{
			putDispDistance = Mathf.Min(100f, inStageData.nearDispDistance);
		}
		putMaterial			= new List<Material>();
		GameObject	parentGrass = AssetUtil.InstantiateEmptyGameObject();
		parentGrass.name	= "grass";
		// The inactive "grass" parent collects the source objects, so the templates themselves
		// never render; only the copies placed into the stage pieces do.
		parentGrass.SetActive(false);

		foreach(string objData in inStageData.grassObjectList)
		{
			GlassData	gData	= new GlassData();

			gData.grassObject	= AssetUtil.InstantiateAssetBundle(objData);
			if(gData.grassObject == null)
			{
				continue;
			}

			ChangeMaterial(gData.grassObject, false);

			MeshFilter	mesh = gData.grassObject.GetComponent<MeshFilter>();
			// Without a MeshFilter, the object is a placement template. grassMake scatters it into
			// matching stage nodes, and the first renderer material found among its direct
			// children is kept for tinting.
			if(mesh == null)
			{
				gData.grassObject.name	= objData;

				grassMake(gData.grassObject);

				gData.grassObject.transform.parent = parentGrass.transform;

				foreach(Transform child in gData.grassObject.transform)
				{
					MeshRenderer	rend = child.GetComponent<MeshRenderer>();
					if(rend == null)
					{
						SkinnedMeshRenderer	rend2 = child.GetComponent<SkinnedMeshRenderer>();
						if(rend2 != null)
						{
							putMaterial.Add(rend2.material);
							break;
						}
					}
					else
					{
						putMaterial.Add(rend.material);
						break;
					}
				}
			}
			else
			{
				// Objects with a mesh are cloned, and the clone's mesh is the one whose vertices
				// ProjectUpdate rewrites. The original is kept under the grass parent.
				GameObject	wind = GameObject.Instantiate(gData.grassObject);
				wind.name	= objData;
				wind.GetComponent<MeshFilter>().mesh.vertices	= mesh.sharedMesh.vertices;
				wind.transform.SetParent(gData.grassObject.transform.parent, false);
				gData.grassMat	= wind.GetComponent<MeshRenderer>().material;
				putMaterial.Add(gData.grassMat);
				gData.grassMesh	= wind.GetComponent<MeshFilter>().sharedMesh;
				gData.grassVtxOrg = gData.grassMesh.vertices;
				gData.grassVtx	= gData.grassMesh.vertices;
				gData.grassIdx	= new List<List<int>>();

				// Four vertices make a quad (type 1), more than four make a blade mesh (type 2),
				// and fewer get no sway.
				int		len		= gData.grassVtx.Length;
				if(len == 4)
				{
					gData.grassType	= 1;

					List<int>	indexList = new List<int>();
					// A quad vertex is a top vertex when fewer than two other vertices are higher.
					// With heights 0, 0, 1 and 1, the two vertices at height 1 have no higher
					// vertex and are picked, while those at 0 each have two higher and are not.
					for(int j = 0; j < len; j++)
					{
						int cnt = 0;
						for(int k = 0; k < len; k++)
						{
							if(j == k)
							{
								continue;
							}

							if(gData.grassVtx[j].y < gData.grassVtx[k].y)
							{
								cnt++;
							}
						}
						if(cnt < len / 2)
						{
							indexList.Add(j);
						}
					}

					gData.grassIdx.Add(indexList);
				}
				else if(len > 4)
				{
					gData.grassType	= 2;

					// A blade tip is a vertex that appears in exactly one triangle slot. preEnd
					// holds that slot, and the other two corners of its triangle are the tip's
					// neighbours.
					int[]	triangles = gData.grassMesh.triangles;
					for(int i = 0; i < len; i++)
					{
						int		cntIdx	= 0;

						int		idx, idx2, plen;

						int		posIdx	= 0;
						int		preStart= 0;
						int		preEnd	= 0;

						for(int j = 0; j < triangles.Length; j++)
						{
							if(triangles[j] == i)
							{
								cntIdx++;

								preStart= preEnd;
								preEnd	= j;
							}
						}

						if(cntIdx != 1)
						{
							// これは上の頂点じゃない
							continue;
						}

						// Slot j lies in triangle j/3 at corner j%3. idx2 and plen pick the other
						// two corners: 0 gives 1 and 2, 1 gives 0 and 2, and 2 gives 0 and 1.
						posIdx		= preEnd / 3;
						idx			= preEnd % 3;
						idx2 = idx == 0 ? 1 : 0;
						plen = idx == 2 ? 1 : 2;

						posIdx		*= 3;
						idx			= triangles[posIdx + idx];
						idx2		= triangles[posIdx + idx2];
						plen		= triangles[posIdx + plen];

						// The two edges from the tip must match within 0.05, as on a symmetric
						// blade point.
						if(Mathf.Abs(Vector3.Distance(gData.grassVtx[idx2], gData.grassVtx[idx]) - Vector3.Distance(gData.grassVtx[plen], gData.grassVtx[idx])) > 0.05f)
						{
							// これは上の頂点じゃない。三点が長さ違いすぎる
							continue;
						}

						// The list starts with the tip and its two neighbours. The loop then
						// appends every vertex that shares a triangle with either neighbour, which
						// ProjectUpdate moves with the weakest, two-frame-old offset.
						List<int>	indexList = new List<int>();

						indexList.Add(idx);
						indexList.Add(idx2);
						indexList.Add(plen);

						// Only positions 1 and 2 are expanded, even though the list grows inside
						// the loop.
						for(int k = 1; k < 3; k++)
						{
							// リストで回しているからインデックス読み取りだけね
							for(int j = 0; j < triangles.Length; j++)
							{
								if(triangles[j] != indexList[k])
								{
									continue;
								}

								preEnd		= j;
								posIdx		= preEnd / 3;
								idx			= preEnd % 3;
								idx2 = idx == 0 ? 1 : 0;
								plen = idx == 2 ? 1 : 2;

								posIdx		*= 3;
								idx2 = triangles[posIdx + idx2];
								plen = triangles[posIdx + plen];

								if(!indexList.Contains(idx2))
								{
									indexList.Add(idx2);
								}

								if(!indexList.Contains(plen))
								{
									indexList.Add(plen);
								}
							}
						}

						gData.grassIdx.Add(indexList);
					}
				}
				else
				{
					gData.grassType	= 0;
				}

				bool	use2 = grassMake(wind);

				gData.grassObject.transform.parent = parentGrass.transform;
				wind.transform.parent = parentGrass.transform;

				// The mesh is swayed per vertex only when the wind placement returned no sway flag
				// and at least one vertex group was found.
				if(!use2 && gData.grassIdx.Count > 0)
				{
					grassList.Add(gData);
				}
			}
		}
#endregion

		proveChange = null;
		// Only PROVE games use phase effects, and phase 0 is applied immediately so the initial
		// look matches the first entry.
		if(gameManager.GameType == GameManager.GAME_TYPE.PROVE)
		{
			if(inStageData.proveChange != null && inStageData.proveChange.Count > 0)
			{
				proveChange	= inStageData.proveChange;
			}

			SetPhaseEffect(0);
		}

		// Everything has been instantiated at this point, so the bundles recorded by LoadAsset are
		// unloaded.
		foreach(string path in loadedAssetPathList)
		{
			AssetUtil.UnloadAssetBundle(path, SceneManager.GetInstance().Scene.GetType(), true);
		}
		loadedAssetPathList.Clear();

		// Starts in normal stage lighting with an empty light stack, and both effects and put
		// objects enabled.
		EnableStageLight(true);
		enableStageLight	= true;
		lightEnableStack.Clear();
		enableStageEffect	= true;
		enableStagePutObj	= true;
	}

	/// <summary>
	/// ステージの表示位置.
	/// </summary>
	void DispStage(List<ObjectData> inObjList, float inDispDistance, float inOffsetX, float inTotalSize)
	{
		// カメラ位置から表示開始位置を決める
		Vector3 cameraPos = cameraManager.MainCamera.transform.position;
		// Put roots beyond this distance from the first shown piece are hidden.
		float	deleteDist = putDispDistance;
		// In PVP and during START/INTERVAL cameras, the start point is pulled back by 35% of the
		// display distance. During the change into PLAYING_IN, the pull shrinks with ChangeRate.
		if(gameManager.GameType == GameManager.GAME_TYPE.PVP || cameraManager.NowCameraType == CameraManager.CAMERA_TYPE.START || cameraManager.NowCameraType == CameraManager.CAMERA_TYPE.INTERVAL)
		{
			cameraPos.z -= (inDispDistance * 0.35f);
			deleteDist	= putDispDistanceMax;
		}
		else if(cameraManager.NowCameraType == CameraManager.CAMERA_TYPE.PLAYING_IN && cameraManager.IsChangeNow)
		{
			cameraPos.z -= (inDispDistance * 0.35f * cameraManager.ChangeRate );
		}

		// The walk starts one full loop behind the scroll offset so that it can reach the piece
		// containing the camera.
		float startPosZ = dispStartOffset - inTotalSize;
		float tmpDispDistance = 0.0f;
		bool dispStartSw = false;
		float objStartOffset = startPosZ;
		int objIndex = 0;

		// -10001 marks pieces that are not shown. Any recorded position is above -10000, which the
		// display loop tests.
		Dictionary<int, float>	posMap = new Dictionary<int, float>();
		for(int i = 0; i < inObjList.Count; i++)
		{
			posMap[i] = -10001.0f;
		}

		while(tmpDispDistance < inDispDistance)
		{
			ObjectData objData = inObjList[objIndex];

			// 表示スタートのオブジェクトチェック
			if(dispStartSw == false && cameraPos.z >= startPosZ && cameraPos.z < (startPosZ + objData.size))
			{
				// With two pieces of size 50 (total 100), offset 0 and camera z 30, the walk
				// passes -100 and -50. It starts at the piece spanning 0 to 50, places it at 0 and
				// the next at 50, and stops once 100 is covered.
				dispStartSw = true;
				objStartOffset = startPosZ;
			}

			if (dispStartSw)
			{
				/* 表示対象の位置を記録 */
				posMap[objIndex] = startPosZ;

				tmpDispDistance += objData.size;
			}

			// The walk cycles through the list, so a piece visited twice keeps its later position.
			startPosZ += objData.size;
			if(++objIndex >= inObjList.Count)
			{
				objIndex = 0;
			}
		}

		// 表示対象のみ表示状態と座標を変更する
		foreach(KeyValuePair<int, float> obj in posMap)
		{
			ObjectData objData = inObjList[obj.Key];

			if(obj.Value > -10000)
			{
				objData.SetActive(true);

				Vector3 pos = objData.dispObject.transform.position;
				pos.x = inOffsetX;
				pos.z = obj.Value;
				objData.dispObject.transform.position = pos;

				if(objData.putRoot != null)
				{
					// objStartOffset is the z of the first shown piece, so the distance is
					// measured along the visible strip.
					if(pos.z - objStartOffset < deleteDist)
					{
						if(enableStagePutObj && objData.putRoot.activeSelf == false)
						{
							objData.putRoot.SetActive(true);
						}
					}
					else
					{
						objData.putRoot.SetActive(false);
					}
				}
			}
			else
			{
				/* 表示対象外は非表示にする */
				objData.SetActive(false);
			}
		}
	}

	/// <summary>
	/// ステージの表示設定.
	/// </summary>
	void SetActiveStage<T>(List<T> inObjList, bool sw) where T : ObjectBase
	{
		foreach(T objData in inObjList)
		{
			objData.SetActive(sw);
		}
	}

	/// <summary>
	/// 遠景ステージの回転.
	/// </summary>
	void RotateStage(List<FarObjectData> inObjList, float deltaTime)
	{
		foreach(FarObjectData objData in inObjList)
		{
			// Rotates speed times deltaTime degrees per call about the local y axis; zero skips
			// the call.
			if(objData.speed != 0.0f)
			{
				objData.dispObject.transform.Rotate(0.0f, objData.speed * deltaTime, 0.0f);
			}
		}
	}

	/// <summary>
	/// 更新.
	/// </summary>
	public void ProjectUpdate(float deltaTime)
	{
		Transform	cameraTransform = cameraManager.MainCamera.transform;
		// Staging, the battle result or staging-only mode hides all regular scenery. The staging
		// objects are shown unless the staging config disables stage display.
		if(AuthManager.IsPlaying() || gameManager.IsPlayResultAuth || dispAuthOnly)
		{
			// カメラ演出中 or 戦闘結果、演出表示ステージだけの場合、演出ステージを表示する.
			SetActiveStage(nearObjectList, false);
			SetActiveStage(middleObjectList, false);
			SetActiveStage(farObjectList, false);

			bool authStageDisp = true;
			if(AuthManager.IsPlaying() || gameManager.IsPlayResultAuth)
			{
				authStageDisp = (AuthManager.GetConfigParam().disableStageDisp) ? false : true;
			}
			SetActiveStage(authObjectList, authStageDisp);

			AuthCamera cam = AuthManager.GetAuthCamera();
			// The staging camera replaces the main camera for effect parenting, billboards and
			// stageInfo in this frame.
			cameraTransform = cam.cam.transform;

			foreach(EffectData effData in effectList)
			{
				switch(effData.type)
				{
				case EffectType.AUTHOBJ:
					effData.SetActive(true);
					break;
				case EffectType.CAMERA:
					effData.dispObject.transform.SetParent(cameraTransform, false);
					effData.SetActive(enableStageEffect);
					break;
				case EffectType.FAROBJ:
					// 演出表示時は表示する.
					effData.SetActive(dispAuthOnly);
					// FAROBJ effects stay visible only in staging-only mode.
					break;
				case EffectType.PUTOBJ:
					effData.SetActive(enableStageEffect);
					break;
				}
			}
		}
		else
		{
			if(gameManager.GameType != GameManager.GAME_TYPE.PVP)
			{
				if(cameraManager.NowCameraType == CameraManager.CAMERA_TYPE.START ||
					cameraManager.NowCameraType == CameraManager.CAMERA_TYPE.INTERVAL)
				{
					// During START and INTERVAL cameras outside PVP, the strips scroll back by the
					// friendly formation's move speed, which shifts where DispStage places each
					// piece.
					dispStartOffset -= deltaTime * teamManager.GetTeamByType(TeamController.TEAM_TYPE.FRIEND).CurrentFormation.MoveSpeedForMove;
				}
			}

			// ステージ表示位置の変更.
			DispStage(nearObjectList, nearDispDistance, nearOffsetX, nearObjectTotalSize);
			// Strip layout is recomputed every frame from the camera and the offset.
			DispStage(middleObjectList, middleDispDistance, middleOffsetX, middleObjectTotalSize);

			SetActiveStage(farObjectList, true);
			SetActiveStage(authObjectList, false);

			foreach(EffectData effData in effectList)
			{
				switch(effData.type)
				{
				case EffectType.AUTHOBJ:
					effData.SetActive(false);
					break;
				case EffectType.CAMERA:
					effData.dispObject.transform.SetParent(cameraTransform, false);
					effData.SetActive(enableStageEffect);
					break;
				case EffectType.FAROBJ:
				case EffectType.PUTOBJ:
					effData.SetActive(enableStageEffect);
					break;
				}
			}
		}

		// Restores the captured world rotation before spinning, so the far parent keeps following
		// only the camera's position.
		farObjParent.transform.rotation = farObjRot;
		RotateStage(farObjectList, deltaTime);
		RotateStage(authObjectList, deltaTime);

		// Two sines at 1.2 and 0.8 times grassSpeed. With speed 1 and power 0.1, the x sway peaks
		// at 0.08 and the z sway at 0.12.
		float	rx0	= Mathf.Sin(Time.realtimeSinceStartup * grassSpeed * 1.2f) * grassPower * 0.8f;
		float	ry0	= Mathf.Sin(Time.realtimeSinceStartup * grassSpeed * 0.8f) * grassPower * 1.2f;

		foreach(GlassData newObj in grassList)
		{
			if(newObj.grassType == 2)
			{
				// The neighbour vertices use half of last frame's sway, and the outer ring a
				// quarter of the sway from two frames ago.
				float	rx1 = newObj.grassVec1.x * 0.5f;
				float	ry1 = newObj.grassVec1.y * 0.5f;

				float	rx2 = newObj.grassVec2.x * 0.25f;
				float	ry2 = newObj.grassVec2.y * 0.25f;

				for(int i = 0; i < newObj.grassIdx.Count; ++i)
				{
					List<int>	idx = newObj.grassIdx[i];

					// i%5 cycles the rate through 0.6, 0.8, 1.0, 1.2 and 1.4, so neighbouring
					// blades move by different amounts. Blade 0 uses 0.6 and blade 4 uses 1.4.
					float	ruleRate	= (i % 5 - 2) * 0.2f + 1.0f;

					float	rx			= rx0 * ruleRate;
					float	ry			= ry0 * ruleRate;

					// The tip gets this frame's full sway, applied to x and z only.
					int		n			= idx[0];
					newObj.grassVtx[n].x	= newObj.grassVtxOrg[n].x + rx;
					newObj.grassVtx[n].z	= newObj.grassVtxOrg[n].z + ry;
					rx			= rx1 * ruleRate;
					ry			= ry1 * ruleRate;

					for(int j = 1; j < 3; ++j)
					{
						n			= idx[j];
						newObj.grassVtx[n].x	= newObj.grassVtxOrg[n].x + rx;
						newObj.grassVtx[n].z	= newObj.grassVtxOrg[n].z + ry;
					}

					rx			= rx2 * ruleRate;
					ry			= ry2 * ruleRate;

					for(int j = 3; j < idx.Count; ++j)
					{
						n			= idx[j];
						newObj.grassVtx[n].x	= newObj.grassVtxOrg[n].x + rx;
						newObj.grassVtx[n].z	= newObj.grassVtxOrg[n].z + ry;
					}
				}
			}
			else if(newObj.grassType == 1)
			{
				List<int>	idx = newObj.grassIdx[0];

				for(int i = 0; i < idx.Count; ++i)
				{
					int		n				= idx[i];
					newObj.grassVtx[n].x	= newObj.grassVtxOrg[n].x + rx0;
					newObj.grassVtx[n].z	= newObj.grassVtxOrg[n].z + ry0;
				}
			}
			// The whole vertex array is reassigned so the mesh picks up the edited positions.
			newObj.grassMesh.vertices	= newObj.grassVtx;

			// Shifts the history, so next frame grassVec1 holds this frame's sway and grassVec2
			// the previous one.
			newObj.grassVec2	= newObj.grassVec1;
			newObj.grassVec1	= new Vector2(rx0, ry0);
		}

		Vector3	camPos			= cameraTransform.position;

		foreach(KeyValuePair<int, List<Transform>> pair in grassBill)
		{
			CbStagePut.BILLBOARD	bWk	= (CbStagePut.BILLBOARD)pair.Key;
			foreach(Transform sv in pair.Value)
			{
				if(!sv.gameObject.activeInHierarchy)
				{
					continue;
				}

				// The original angles are saved, LookAt turns the transform toward the camera, and
				// then each axis not in the flag set is restored.
				Vector3 ea			= sv.eulerAngles;
				sv.LookAt(camPos);

				Vector3	neweuleAngles	= sv.eulerAngles;

				if((bWk & CbStagePut.BILLBOARD.X) == 0)
				{
					neweuleAngles.x		= ea.x;
				}
				if((bWk & CbStagePut.BILLBOARD.Y) == 0)
				{
					neweuleAngles.y		= ea.y;
				}
				if((bWk & CbStagePut.BILLBOARD.Z) == 0)
				{
					neweuleAngles.z		= ea.z;
				}

				sv.eulerAngles	= neweuleAngles;
			}
		}

		Vector3	tempPos			= new Vector3(rx0, ry0, 0.0f);
		foreach(Transform leaf in grassLeaf)
		{
			if(!leaf.gameObject.activeInHierarchy)
			{
				continue;
			}

			// Each active leaf takes the previous leaf's old local position, and the first takes
			// this frame's sway. A value moves one leaf down the chain per frame, and the last
			// leaf's old position ends in swayOffset. With no active leaves, swayOffset is the
			// current sway.
			Vector3 pos		= leaf.localPosition;
			leaf.localPosition	= tempPos;
			tempPos			= pos;
		}
		swayOffset		= tempPos;

		// The w component carries the strip scroll offset.
		stageInfo		= new Vector4(camPos.x, camPos.y, camPos.z, dispStartOffset);
	}

	public void EnableStageLight(bool sw)
	{
		// ステージライトは表示カメラの親なので、カメラに合わせて切り替えが必要.
		AuthLightParam authLightParam	= AuthManager.GetAuthLightParam();
		RenderSettingParam	param		= AuthManager.GetRenderSettingParam();

		// The stage light simply follows sw.
		if(stageLight != null)
		{
			stageLight.gameObject.SetActive(sw);
		}

		// 演出ライトは表示カメラ側に切り替える.
		if(authLight != null)
		{
			// The stage's own staging light is shown only when lighting is switched off and
			// AuthManager supplies no AuthLightParam.
			if(sw == false)
			{
				authLight.gameObject.SetActive( (authLightParam == null) ? true : false );
			}
			else
			{
				authLight.gameObject.SetActive( false );
			}
		}

		if(sw)
		{
			if(stageRenderSettingParam != null)
			{
				stageRenderSettingParam.Param2Scene();
			}
		}
		else
		{
			// The stage's staging render settings apply only when AuthManager has none of its own.
			if(param == null && authRenderSettingParam != null)
			{
				authRenderSettingParam.Param2Scene();
			}
		}

		// Normal lighting tints to white. Otherwise the staging light parameters' color is used,
		// or the stage data's staging color when none is given.
		changeColor(sw ? Color.white : ((authLightParam != null) ? authLightParam.authStageColor : authStageColor));
	}

	public void PushStageLight(bool sw)
	{
		// Saves the current state before switching, so each Push must be matched by a
		// PopStageLight.
		lightEnableStack.Push(enableStageLight);
		EnableStageLight(sw);

		enableStageLight	= sw;
	}

	public void PopStageLight()
	{
		// Popping an empty stack changes nothing.
		if(0 < lightEnableStack.Count)
		{
			bool	sw	= lightEnableStack.Pop();
			EnableStageLight(sw);

			enableStageLight	= sw;
		}
	}

	/// <summary>
	/// ステージライトの影表示設定.
	/// </summary>
	public void SetStageLightShadow(bool sw)
	{
		// Hard shadows are applied to both lights when enabled; disabling sets both to none.
		LightShadows shadows = (sw == true) ? LightShadows.Hard : LightShadows.None;
		if(stageLight != null)
		{
			stageLight.shadows = shadows;
		}
		if(authLight != null)
		{
			authLight.shadows = shadows;
		}
	}

	/// <summary>
	/// Depth-first: children are handled before the node itself. Returns true when any matched node
	/// anywhere below carries a sway flag (animeFlag 0 or 3 and above), which tells Initilize not
	/// to add that mesh's grass to grassList.
	/// </summary>
	bool grassMake(Transform inObj, GameObject inGrs, ref GameObject putRoot)
	{
		bool ret = false;

		for(int i = 0; i < inObj.childCount; i++)
		{
			if(grassMake(inObj.GetChild(i), inGrs, ref putRoot))
			{
				ret = true;
			}
		}

		{
			string findName = inGrs.name + "_";
			int findNameLen = findName.Length;
			// A node matches when its name starts with the template name plus "_" and has more
			// characters after that.
			if(inObj.name.Length > findNameLen && inObj.name.Substring(0, findNameLen) == findName)
			{
				Transform tObj = null;

				int		animeFlag = -1;
				int		befFlag = 0;

				findName = inObj.name.Substring(findNameLen);
				// The suffix after the template name is parsed as "m", a digit, "b", then axis
				// letters. For "put_flower_m0bxy", animeFlag is 0 and the billboard flags are X
				// and Y. A suffix of three characters or fewer is not parsed.
				if(findName.Length > 3 && findName[0] == 'm' && findName[2] == 'b')
				{
					animeFlag = findName[1] - '0';
					befFlag = 0;

					findName = findName.Substring(3);

					if(findName.IndexOf('x') >= 0)
					{
						befFlag |= (int)CbStagePut.BILLBOARD.X;
					}
					if(findName.IndexOf('y') >= 0)
					{
						befFlag |= (int)CbStagePut.BILLBOARD.Y;
					}
					if(findName.IndexOf('z') >= 0)
					{
						befFlag |= (int)CbStagePut.BILLBOARD.Z;
					}
				}

				// A template without children or animation has its non-Transform components copied
				// straight onto the matched node. Any other template is instantiated as a child on
				// the node's layer.
				if(inGrs.transform.childCount == 0 && 
					inGrs.GetComponent<Animation>() == null && inGrs.GetComponent<Animator>() == null)
				{
					// コンポーネントを直接コピーする
					Component[] components = inGrs.GetComponents<Component>();
					foreach(Component com in components)
					{
						if((com as Transform) != null)
						{
							continue;
						}

						ProjectUtil.CopyComponent(inObj.gameObject, com);
					}

					// When a CbStagePut is added, it takes over the billboard flags, and befFlag
					// is cleared so the node is not also put in grassBill. A sway flag becomes
					// CbStagePut.Sway, and animeFlag becomes 3, so the node is not added to
					// grassLeaf but still returns true.
					if(befFlag > 0 || animeFlag == 0)
					{
						CbStagePut	cbs	= inObj.gameObject.AddComponent<CbStagePut>();
						cbs.Initialize(this);

						if(befFlag > 0)
						{
							cbs.Billboard	= (CbStagePut.BILLBOARD)befFlag;
							befFlag			= 0;
						}
						if(animeFlag == 0)
						{
							cbs.Sway	= true;
							animeFlag	= 3;
						}
					}

					tObj = inObj;
				}
				else
				{
					// 子オブジェクトとして配置
					tObj = GameObject.Instantiate(inGrs).transform;
					tObj.SetParent(inObj, false);
					ProjectUtil.SetLayer(tObj.gameObject, inObj.gameObject.layer);
				}

				// Billboard nodes are registered under their flag set, sway leaves join grassLeaf,
				// and animeFlag 5 gives each animation a random speed between 0.9 and 1.1.
				if(animeFlag >= 0)
				{
					if(befFlag > 0)
					{
						if(!grassBill.ContainsKey(befFlag))
						{
							grassBill.Add(befFlag, new List<Transform>());
						}

						grassBill[befFlag].Add(inObj);
					}

					if(animeFlag == 0)
					{
						ret			= true;
						grassLeaf.Add(tObj);
					}
					else if(animeFlag >= 3)
					{
						ret			= true;
					}

					Animation	anim	= tObj.GetComponent<Animation>();
					if(anim != null)
					{
						foreach(AnimationState animState in anim)
						{
							animState.speed = (animeFlag == 5) ? Random.Range(0.9f, 1.1f) : 1.0f;
						}
					}

					Animator	anim2	= tObj.GetComponent<Animator>();
					if(anim2 != null)
					{
						anim2.speed = (animeFlag == 5) ? Random.Range(0.9f, 1.1f) : 1.0f;
					}
				}

				// あたったオブジェクト親が配置位置.
				putRoot	= inObj.parent.gameObject;

				// Placed effects are added as PUTOBJ, so ProjectUpdate shows or hides them with
				// enableStageEffect.
				if(inGrs.name.StartsWith("put_ef_") == true)
				{
					EffectData newObjData = new EffectData();
					newObjData.type = EffectType.PUTOBJ;
					newObjData.dispObject = tObj.gameObject;
					effectList.Add(newObjData);
				}
			}
		}

		return ret;
	}

	/// <summary>
	/// Scatters one template into every near and middle piece, every staging object, and the far
	/// objects in LASTBOSS. Only near and middle pieces store the put root for distance culling;
	/// every root found is also added to putRootList for SetStagePutObject.
	/// </summary>
	bool grassMake(GameObject inGrs)
	{
		bool ret = false;

		foreach(ObjectData newObj in nearObjectList)
		{
			GameObject	putRoot	= null;
			if(grassMake(newObj.dispObject.transform, inGrs, ref putRoot))
			{
				ret = true;
			}

			if(putRoot != null)
			{
				putRootList.Add(putRoot);

				newObj.putRoot	= putRoot;
			}
		}

		foreach(ObjectData newObj in middleObjectList)
		{
			GameObject	putRoot	= null;
			if(grassMake(newObj.dispObject.transform, inGrs, ref putRoot))
			{
				ret = true;
			}

			if(putRoot != null)
			{
				putRootList.Add(putRoot);

				newObj.putRoot	= putRoot;
			}
		}

		// Staging objects are never culled by distance, so their roots only join putRootList.
		foreach(FarObjectData newObj in authObjectList)
		{
			GameObject	putRoot	= null;
			if(grassMake(newObj.dispObject.transform, inGrs, ref putRoot))
			{
				ret = true;
			}

			if(putRoot != null)
			{
				putRootList.Add(putRoot);
			}
		}

		// ボスだけ配置遠景オブジェクトも使う
		if(gameManager.GameType == GameManager.GAME_TYPE.LASTBOSS)
		{
			foreach(FarObjectData newObj in farObjectList)
			{
				GameObject	putRoot	= null;
				if(grassMake(newObj.dispObject.transform, inGrs, ref putRoot))
				{
					ret = true;
				}

				if(putRoot != null)
				{
					putRootList.Add(putRoot);
				}
			}
		}

		return ret;
	}

	/// <summary>
	/// Sets "_Color" on the kept put materials and on the renderers of every near, middle, far and
	/// staging object.
	/// </summary>
	public void changeColor(Color col)
	{
		foreach(Material mat in putMaterial)
		{
			mat.SetColor("_Color", col);
		}
		chgColorObj(nearObjectList, col);
		chgColorObj(middleObjectList, col);
		foreach(FarObjectData newObj in farObjectList)
		{
			chgColor(newObj.dispObject, col);
		}
		foreach(FarObjectData newObj in authObjectList)
		{
			chgColor(newObj.dispObject, col);
		}
	}

	void chgColorObj(List<ObjectData> inObjList, Color col)
	{
		foreach(ObjectData newObj in inObjList)
		{
			chgColor(newObj.dispObject, col);
		}
	}

	/// <summary>
	/// Only the object itself and its direct children are tinted; deeper descendants keep their
	/// color.
	/// </summary>
	void chgColor(GameObject inObj, Color col)
	{
		chgCol(inObj, col);
		foreach(Transform child in inObj.transform)
		{
			chgCol(child.gameObject, col);
		}
	}

	void chgCol(GameObject inObj, Color col)
	{
		MeshRenderer rend = inObj.GetComponent<MeshRenderer>();
		if(rend != null)
		{
			// Every material slot on the renderer is tinted.
			foreach(Material mat in rend.materials)
			{
				mat.SetColor("_Color", col);
			}
		}
	}

	/// <summary>
	/// 配置オブジェクトの表示/非表示.
	/// </summary>
	public void SetStagePutObject(bool inSw)
	{
		// Roots hidden here stay hidden because DispStage checks enableStagePutObj before
		// re-showing them, while its hide branch still runs.
		enableStagePutObj	= inSw;

		foreach(GameObject putRoot in putRootList)
		{
			putRoot.SetActive(inSw);
		}
	}

	/// <summary>
	/// プルーブ拾い集めの演出を設定する.
	/// </summary>
	/// <param name="inPhase">フェーズ.</param>
	public void SetPhaseEffect(int inPhase)
	{
		// Does nothing unless Initilize stored a non-empty proveChange list, which happens only in
		// PROVE games.
		if(proveChange == null)
		{
			return;
		}

		if(proveChange.Count <= 0)
		{
			return;
		}

		CbDatasStage.ProveChange	effData	= null;

		// Takes the first entry whose limit is at least the phase, so the list order decides the
		// result. With limits 5 and 10, phase 3 picks the first entry and phase 7 the second.
		foreach(CbDatasStage.ProveChange change in proveChange)
		{
			if(inPhase <= change.proveLimit)
			{
				effData	= change;
				break;
			}
		}

		// A phase above every limit, such as 12 in that example, uses the last entry.
		if(effData == null)
		{
			// 条件を超えたものは最後のフェーズの設定にする.
			effData	= proveChange[proveChange.Count - 1];
		}

		foreach(FarObjectData newObj in farObjectList)
		{
			chgPhaseEffectMaterial(newObj.dispObject, effData.tintColor, effData.scrollingSpeed);
		}

		// Only CAMERA effects get the entry's emission rate and start color; the far objects got
		// its material settings above.
		foreach(EffectData newObj in effectList)
		{
			if(newObj.type == EffectType.CAMERA)
			{
				EffectManager.SetParticleEmissionRate(newObj.dispObject, effData.emissionRate);
				EffectManager.SetParticleStartColor(newObj.dispObject, effData.startColor);
			}
		}
	}

	/// <summary>
	/// プルーブ拾い集めの演出のマテリアルを設定する.
	/// </summary>
	void chgPhaseEffectMaterial(GameObject inObj, Color col, float scale)
	{
		MeshRenderer[] rendList = inObj.GetComponentsInChildren<MeshRenderer>(true);

		foreach(MeshRenderer rend in rendList)
		{
			// Every material on every renderer, including inactive children, gets the tint and a
			// scrolling speed of (scale, scale, 0, 0).
			foreach(Material mat in rend.materials)
			{
				mat.SetColor("_TintColor", col);

				Vector4 scrollingSpeed = new Vector4(scale, scale, 0.0f, 0.0f);
				mat.SetVector("_ScrollingSpeed", scrollingSpeed);
			}
		}
	}
}
