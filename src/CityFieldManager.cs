/*
 * Runs the city-building field scene. Initialize builds the field, the cameras, the lights and the
 * effect templates once. initData then builds one record per area from master and user data. After
 * that, ProjectUpdate handles each frame: it turns buffered touches into facility selection and
 * dragging, camera pan, rotation and pinch zoom, and timed area level changes. UICamera events
 * fill mTouchData through OnPress, OnDrag and OnClick, and checkTouch, moveFacility, moveField and
 * CheckCameraLimit read it in that order. Each facility object is named with its five-digit
 * dataId, so a raycast hit can be mapped back to its user record with int.Parse. Birds, walkers
 * and fireworks are spawned and retired every frame from area status and the value last passed to
 * setRender.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//------------------------------------------------------------------------
// 街作りシーン
//------------------------------------------------------------------------
public class CityFieldManager:ProjectBehaviour
{
	/// <summary>
	/// How far mScale may overshoot its normal 0 to 1 range during a two-finger gesture. moveField
	/// copies it into mSwingbackScale, which then shrinks by swingbackInertial every frame.
	/// </summary>
	public float swingbackScale;
	/// <summary>
	/// x and z bound the look-at point mViewPoint. The y values are the camera distance at mScale 0
	/// and mScale 1. With both defaults at 400 the distance never changes, so zoom only changes the
	/// field of view. The Vector4 literals convert to Vector3 and their w is dropped.
	/// </summary>
	public Vector3 minPos = new Vector4(-1175.0f, 400.0f, 0.0f);
	public Vector3 maxPos = new Vector4(0.0f, 400.0f, 1145.0f);
	/// <summary>
	/// x clamps the pitch and y clamps the yaw of mViewAngle, in degrees. z is not an angle: it is
	/// the field of view at mScale 0 and mScale 1, which CheckCameraLimit interpolates and passes
	/// through CameraAdjustAspect.AdjustFieldOfView.
	/// </summary>
	public Vector3 minRot = new Vector4(30.0f, 120.0f, 30.0f);
	public Vector3 maxRot = new Vector4(60.0f, 145.0f, 60.0f);

	/// <summary>
	/// initPos is the starting camera position; initView projects the look-at point forward from
	/// it. initRot.z is read as a field of view and converted back into the starting mScale.
	/// </summary>
	public Vector3 initPos = new Vector3(-780.0f, 309.0f, 680.0f);
	public Vector3 initRot = new Vector3(35.0f, 140.0f, 35.0f);

	/// <summary>
	/// Extra pan margin added to minPos and maxPos while one finger drags. The view can overrun the
	/// bounds and is pulled back in as the margin decays.
	/// </summary>
	public Vector3 swingbackPos = new Vector3(60.0f, 0.0f, 60.0f);
	/// <summary>
	/// Extra pitch and yaw tolerance granted during a two-finger gesture. It decays the same way as
	/// the position margin.
	/// </summary>
	public Vector3 swingbackRot = new Vector3(7.0f, 7.0f, 0.0f);
	/// <summary>
	/// Per-frame multiplier that decays every swingback margin. Example: a 60 unit margin becomes
	/// 42 after one frame and about 1.7 after ten frames.
	/// </summary>
	public float swingbackInertial = 0.7f;
	/// <summary>
	/// The mouse-wheel axis is multiplied by this and subtracted from mScale.
	/// </summary>
	public float wheelSpeed = 0.25f;
	/// <summary>
	/// Multiplies the change in normalised finger spacing; the result is added to mScale.
	/// </summary>
	public float pinchSpeed = 3.0f;
	/// <summary>
	/// Multiplies vertical two-finger motion into a pitch change, scaled by the pitch range.
	/// </summary>
	public float angleSpeed = 3.0f;
	/// <summary>
	/// Per-frame decay of the pan speed, which lets a released one-finger pan glide on. At 0.8,
	/// about 11% of the speed is left after ten frames.
	/// </summary>
	public float scrollInertial = 0.8f;

	/// <summary>
	/// Grid step in world units, used both to snap facilities and to draw the area grid lines.
	/// Awake replaces any value below 1 with 10, because building the grid and snapping both divide
	/// by it.
	/// </summary>
	public int cellSize = 20;
	/// <summary>
	/// Walkers per humanLife seconds. An area spawns one walker every humanLife/humanNum seconds,
	/// and at half that rate while the area is at level 1.
	/// </summary>
	[Range(1, 50)]
	public int humanNum = 5;
	/// <summary>
	/// Seconds a walker follows its route before it shrinks away. It is also the numerator of the
	/// spawn interval.
	/// </summary>
	[Range(1, 50)]
	public int humanLife = 10;

	//エリア情報
	private class areaInfo
	{
		/// <summary>
		/// Lower-left corner of the area (minimum x and z) in world space. A facility's posX and
		/// posY are offsets from this corner.
		/// </summary>
		public Vector3 pos;
		/// <summary>
		/// Width (world x) and depth (world z) in whole units. They are rounded from the collider
		/// mesh bounds and are never below cellSize.
		/// </summary>
		public int sizeX;
		public int sizeY;
		/// <summary>
		/// Quad-line mesh built in initData. checkPosition shows it only while a facility is held
		/// and the area is open.
		/// </summary>
		public GameObject grid;
		/// <summary>
		/// cover is shown while the area is closed; house, road and wall are shown while it is
		/// open. All four stay null for areas that allow no make, buff or storage facilities.
		/// </summary>
		public GameObject cover;
		public GameObject house;
		public GameObject road;
		public GameObject wall;
		public CityAreaData data;
		public UserCityArea user;
		/// <summary>
		/// Seconds accumulated toward this area's next walker spawn. The spawn interval is
		/// subtracted from it each time a walker appears.
		/// </summary>
		public float human;
		/// <summary>
		/// Walker routes, one list per letter suffix on the road markers. Each Vector4 holds a
		/// point in xyz and, in w, the path length from the route's first point, so w starts at 0
		/// and only grows.
		/// </summary>
		public List<List<Vector4>> move;
	}

	//施設アセット情報
	private class assetInfo
	{
		/// <summary>
		/// Asset bundle name, including the skin suffix that loadFacility adds. obj is the template
		/// built from that bundle and stays null until the bundle has loaded.
		/// </summary>
		public string asset;
		public GameObject obj;
	}

	//画面タッチ情報
	private class touchData
	{
		/// <summary>
		/// Touch id from UICamera, used to match press, drag and click events to the same record.
		/// </summary>
		public int id;
		/// <summary>
		/// pos is the latest screen position. old is reset to pos at the end of every
		/// CheckCameraLimit, so pos minus old is this frame's movement.
		/// </summary>
		public Vector2 pos;
		public Vector2 old;
		/// <summary>
		/// Object whose collider the touch first hit. Null means not yet resolved, and checkTouch
		/// raycasts again on the next unblocked frame.
		/// </summary>
		public GameObject obj;
		/// <summary>
		/// click is set by OnClick and release by OnPress(false). checkTouch reads both and then
		/// drops released records.
		/// </summary>
		public bool click;
		public bool release;
		/// <summary>
		/// World point of the hit that resolved obj. It is used to find which area a ground tap
		/// landed in.
		/// </summary>
		public Vector3 hit;
	}

	//鳥情報
	private class birdInfo
	{
		/// <summary>
		/// A bird owned by one area. level is the area level it belongs to. tag is the yaw in
		/// degrees it is turning toward, or -1 while it flies straight. anm is the wing-frame
		/// timer, running from 0 up to 5.
		/// </summary>
		public Transform obj;
		public int area;
		public int level;
		public float tag;
		public float anm;
	}

	//鳥情報world
	private class birdWorld
	{
		/// <summary>
		/// A flock of five birds. obj[0] leads toward tag, and the other four trail at fixed
		/// offsets around the leader.
		/// </summary>
		public List<Transform> obj;
		public Vector3 tag;
		public float anm;
	}

	//人の流れ情報
	private class humanInfo
	{
		/// <summary>
		/// move packs the route index times two plus a direction bit; even values walk toward
		/// larger w. route is the current distance along the path. life counts down, and once it is
		/// spent the walker shrinks out.
		/// </summary>
		public Transform obj;
		public int area;
		public int move;
		public float route;
		public float anm;
		public float life;
	}

	//花火情報
	private class fireInfo
	{
		/// <summary>
		/// Seconds until the next firework spawns over this area.
		/// </summary>
		public int area;
		public float time;
	}

	/// <summary>
	/// True when the scene shows a friend's city data. That view disables holding, moving and
	/// tap-to-harvest, and getSkin reads the friend skin list.
	/// </summary>
	private bool mFriend;

	private GameObject mFieldData;
	/// <summary>
	/// Live light cloned from the first target template. Each frame its color and intensity ease
	/// toward mLightTarget, which is one of the three inactive templates.
	/// </summary>
	private Light mLight;
	private Light mLightTarget;
	private Light mLightDaytime;
	private Light mLightEvening;
	private Light mLightNight;
	private Texture mCloudShadow;
	private Camera mCamera;
	/// <summary>
	/// mTouchColli is the ground collider used for panning, height sampling and as a fallback.
	/// mAreaColli is tried first when placing facilities.
	/// </summary>
	private MeshCollider mTouchColli;
	private MeshCollider mAreaColli;
	/// <summary>
	/// Zoom factor, normally 0 to 1 and up to the swingback margin beyond it. It interpolates both
	/// the camera distance and the field of view.
	/// </summary>
	private float mScale;
	/// <summary>
	/// While this Blur is enabled, or while the scene is fading, every touch is blocked and any
	/// selection is cancelled.
	/// </summary>
	private UnityStandardAssets.ImageEffects.Blur mBlur;
	/// <summary>
	/// World point the camera looks at. The camera sits mCamDistance behind it along its own
	/// forward axis.
	/// </summary>
	private Vector3 mViewPoint;
	private Vector3 mViewAngle;
	/// <summary>
	/// Current, decaying overrun margins added to the position, rotation and scale limits.
	/// </summary>
	private Vector3 mSwingbackPos;
	private Vector3 mSwingbackRot;
	private float mSwingbackScale;
	private float mCamDistance;		//カメラの距離

	/// <summary>
	/// Overlay cameras, created empty and copied from mCamera, so they carry no image-effect
	/// components. The move camera draws the Ignore Raycast and TransparentFX layers on top; the
	/// sub camera draws the Movie layer, which holds the other facilities and the walls while a
	/// facility is held.
	/// </summary>
	private Camera mMovCamera;
	private Camera mSubCamera;

	private int mDefaultLayer;
	private int mCollectLayer;
	private int mMovLayer;
	private int mEffLayer;
	private int mSubLayer;

	/// <summary>
	/// Point the view glides toward. A y below -999 means there is no target, and OnPress sets y to
	/// -1000, so any new touch cancels the glide.
	/// </summary>
	private Vector3 mTargetPoint;

	/// <summary>
	/// Templates parented under the inactive UnUse node. Clones are reparented under their own
	/// roots and then activated.
	/// </summary>
	private GameObject mBird;
	private List<GameObject> mHuman;
	private GameObject mFire;

	private GameObject mLuce;
	private GameObject mRenato;
	private GameObject mMiranda;

	/// <summary>
	/// Live render settings cloned from the first target. Colors and intensity ease toward
	/// mRenderSettingTarget each frame, and the other values are copied over at once.
	/// </summary>
	private RenderSettingParam mRenderSetting;
	private RenderSettingParam mRenderSettingTarget;
	private RenderSettingParam mRenderSettingDaytime;
	private RenderSettingParam mRenderSettingEvening;
	private RenderSettingParam mRenderSettingNight;
	/// <summary>
	/// Last value applied by setRender. -1 forces the next setRender call to reapply everything.
	/// </summary>
	private int mHour;
	/// <summary>
	/// Area records keyed by master areaId. Only areas with a matching col_ mesh are added.
	/// </summary>
	private Dictionary<int, areaInfo> mAreaData;
	/// <summary>
	/// Parent of every facility root. Each root's name is its dataId formatted D5, and child 0 of a
	/// root is the model clone.
	/// </summary>
	private Transform mFacilityData;
	private GameObject mBuild;
	private GameObject mBuildComp;
	private GameObject mBuildPutup;
	/// <summary>
	/// User facility records keyed by dataId. They include status-3 records that have no object,
	/// and the temporary 99999 record made by createFacility.
	/// </summary>
	private Dictionary<int, UserCityFacility> mUserFacility;
	/// <summary>
	/// Facility root objects keyed by dataId. getFacilityObj creates missing entries on demand.
	/// </summary>
	private Dictionary<int, GameObject> mFacilityObj;
	/// <summary>
	/// Load state of each model, keyed by facilityId, shared by all facilities of that type.
	/// </summary>
	private Dictionary<int, assetInfo> mFacilityAsset;

	private GameObject mGoldEffect;
	private GameObject mStoneEffect;
	private GameObject mWoodEffect;
	private GameObject mJewelEffect;
	private GameObject mCompleteEffect;
	private GameObject mAreaEffect;
	private GameObject mInfoEffect;
	/// <summary>
	/// Effects that are still playing. ctrlEffect removes finished ones, and checkAreaOpen does
	/// nothing while the list is non-empty.
	/// </summary>
	private List<GameObject> mEffectList;
	private Transform mEffectRoot;

	/// <summary>
	/// Master data of an area tapped on bare ground. getTouchArea hands it out once and then clears
	/// it.
	/// </summary>
	private CityAreaData mTouchArea;
	/// <summary>
	/// Facility under a single finger, or under any finger in harvest-all mode. It is read through
	/// getTouchFacility.
	/// </summary>
	private UserCityFacility mTouchFacility;

	/// <summary>
	/// Root object of the selected facility. mSelNow hides the selection marker for the frame in
	/// which the selection is made.
	/// </summary>
	private GameObject mSelObj;
	private bool mSelNow;
	private UserCityFacility mSelFacility;
	/// <summary>
	/// Equals mSelObj while the selection is being held for moving. When it is null, the selection
	/// is only marked, not held.
	/// </summary>
	private GameObject mHoldObj;
	/// <summary>
	/// Screen offset from the finger to the held facility's centre, recorded when it is grabbed.
	/// </summary>
	private Vector3 mSelOffset;
	/// <summary>
	/// Written by checkPosition. It holds the area id where the held facility fits, -1 when the
	/// facility is movable but has no free spot, -50 when it is held but cannot move, and -100 when
	/// nothing is held. isValidSelMove accepts only values above -10.
	/// </summary>
	private int mSelArea;
	/// <summary>
	/// Snapped cell offset of the held facility from the matched area's corner. settingFacility
	/// copies it into posX and posY.
	/// </summary>
	private int mSelPosX;
	private int mSelPosY;
	private GameObject mSelMark;
	private GameObject mSelArrow;

	private List<touchData> mTouchData;
	/// <summary>
	/// Harvest-all mode. It freezes panning and dragging, and each finger picks the facility under
	/// it.
	/// </summary>
	private bool mCollectAll;
	/// <summary>
	/// dataIds of facilities drawn on the collect layer. mCamera renders that layer, and checkTouch
	/// raycasts it first in harvest-all mode.
	/// </summary>
	private List<int> mCollectFacility;

	/// <summary>
	/// Ground-space pan delta from the last one-finger drag. It is reused, decaying, for inertia
	/// once the finger lifts.
	/// </summary>
	private Vector3 mScrSpeed;

	private List<birdInfo> mBirdData;
	private List<birdWorld> mBirdWorld;
	private GameObject mBirdRoot;

	private List<humanInfo> mHumanData;
	private GameObject mHumanRoot;

	private List<fireInfo> mFireData;
	private GameObject mFireRoot;

	/// <summary>
	/// Its absolute value names a dataId. dispFacility also reads the sign, and buildFinishFacility
	/// compares the raw value with dataId.
	/// </summary>
	private int mTutorialId;	//チュートリアル用施設ID

	//-------------------------------------------------------------------
	// 初期化
	//-------------------------------------------------------------------
	public override void Initialize()
	{
		// Creates every persistent scene object once: field, cameras, lights, templates, effect
		// roots and layer masks. Everything that depends on user data waits for initData.
		mFriend = false;

		mCamera = null;
		mTouchColli = mAreaColli = null;
		mBlur = null;

		// Must run before CheckCameraLimit, which needs mViewAngle, mScale and mViewPoint set.
		initView();
		// A y of -1000 marks "no glide target" for CheckCameraLimit.
		mTargetPoint = new Vector3(0.0f, -1000.0f, 0.0f);

		mFacilityData = new GameObject("FacilityData").transform;
		mFacilityData.SetParent(transform, false);

		mFieldData = AssetUtil.InstantiateAssetBundle("city_field", transform);
		mTouchColli = ProjectUtil.GetComponentFromObj<MeshCollider>(mFieldData.transform, "col");
		mAreaColli = ProjectUtil.GetComponentFromObj<MeshCollider>(mFieldData.transform, "col_area");

		// Season texture 0 goes to the ground, the trees and every area mesh that lacks its own
		// texture. Season texture 1 goes to the forest mesh.
		Texture t = AssetUtil.GetAssetBundle(SceneCity.getFieldSeason()[0]) as Texture;
		ProjectUtil.GetComponentFromObj<MeshRenderer>(mFieldData.transform, "ground").material.mainTexture = t;
		ProjectUtil.GetComponentFromObj<MeshRenderer>(mFieldData.transform, "tree").material.mainTexture = t;
		setGroundTex(ProjectUtil.findObj(mFieldData.transform, "area_house"), t);
		setGroundTex(ProjectUtil.findObj(mFieldData.transform, "area_road"), t);
		setGroundTex(ProjectUtil.findObj(mFieldData.transform, "area_walls"), t);
		ProjectUtil.GetComponentFromObj<MeshRenderer>(mFieldData.transform, "mori").material.mainTexture = AssetUtil.GetAssetBundle(SceneCity.getFieldSeason()[1]) as Texture;

		mCamera	= AssetUtil.InstantiateAssetBundle("CityCamera", transform).GetComponent<Camera>();
		// The overlay cameras clear depth only, so they draw over the main image. A larger depth
		// renders later, so the move camera ends up on top.
		mMovCamera = (new GameObject("MoveCamera")).AddComponent<Camera>();
		mMovCamera.transform.SetParent(transform, false);
		mMovCamera.CopyFrom(mCamera);
		mMovCamera.clearFlags = CameraClearFlags.Depth;
		mMovCamera.depth += 2.0f;

		mSubCamera = (new GameObject("SubCamera")).AddComponent<Camera>();
		mSubCamera.transform.SetParent(transform, false);
		mSubCamera.CopyFrom(mCamera);
		mSubCamera.clearFlags = CameraClearFlags.Depth;
		mSubCamera.depth += 1.0f;

		mBlur = mCamera.GetComponent<UnityStandardAssets.ImageEffects.Blur>();
		// Input starts blocked. A caller must disable the blur before the player can interact with
		// the field.
		setBlur(true);

		// Templates created under this inactive node stay out of the rendered scene even when they
		// are themselves active.
		Transform unUse = new GameObject("UnUse").transform;
		unUse.SetParent(transform, false);
		unUse.gameObject.SetActive(false);

		mLight = null;
		mLightTarget = null;
		mLightDaytime = AssetUtil.InstantiateAssetBundle("CityLight", unUse).GetComponent<Light>();
		mLightEvening = AssetUtil.InstantiateAssetBundle("CityLight_Evening", unUse).GetComponent<Light>();
		mLightNight = AssetUtil.InstantiateAssetBundle("CityLight_Night", unUse).GetComponent<Light>();
		// The daytime light's cookie. setRender puts it on the live light whichever band is
		// chosen.
		mCloudShadow = mLightDaytime.cookie;

		mBuild = AssetUtil.InstantiateAssetBundle("facility_build", unUse);
		mBuild.SetActive(false);
		mBuildComp = ProjectUtil.findObj(mBuild.transform, "facility_build_comp").gameObject;
		mBuildPutup = ProjectUtil.findObj(mBuild.transform, "facility_build_putup").gameObject;

		mFacilityAsset = new Dictionary<int, assetInfo>();
		mTouchArea = null;
		mTouchFacility = null;
		mCollectAll = false;
		mCollectFacility = new List<int>();
		mSelObj = null;
		mSelNow = false;
		mSelFacility = null;
		mHoldObj = null;
		mSelOffset = Vector3.zero;
		mSelArea = -1;
		mSelPosX = mSelPosY = 0;
		mSelMark = AssetUtil.InstantiateAssetBundle("Ef_city_facilty_current_light", transform);
		mSelArrow = AssetUtil.InstantiateAssetBundle("Ef_city_move_arrow", transform);

		mTouchData = new List<touchData>();

		mScrSpeed = Vector3.zero;

		// Places the cameras from initView's values. mTouchData must already exist, because the
		// method ends by iterating it.
		CheckCameraLimit();

		mRenderSetting = null;
		mRenderSettingTarget = null;
		mRenderSettingDaytime = AssetUtil.InstantiateAssetBundle("RenderSetting_city_noon", unUse).GetComponent<RenderSettingParam>();
		mRenderSettingEvening = AssetUtil.InstantiateAssetBundle("RenderSetting_city_evening", unUse).GetComponent<RenderSettingParam>();
		mRenderSettingNight = AssetUtil.InstantiateAssetBundle("RenderSetting_city_night", unUse).GetComponent<RenderSettingParam>();
		// Forces the first setRender call to apply a band.
		mHour = -1;
		// Hidden until dispFacility activates it on the first update.
		mFieldData.SetActive(false);
		mSelMark.SetActive(false);
		mSelArrow.SetActive(false);

		mGoldEffect = AssetUtil.InstantiateAssetBundle("Ef_city_gold_get", unUse);
		mStoneEffect = AssetUtil.InstantiateAssetBundle("Ef_city_stone_get", unUse);
		mWoodEffect = AssetUtil.InstantiateAssetBundle("Ef_city_wood_get", unUse);
		mJewelEffect = AssetUtil.InstantiateAssetBundle("Ef_city_jewel_get", unUse);
		mCompleteEffect = AssetUtil.InstantiateAssetBundle("Ef_city_facilty_build_up", unUse);
		mAreaEffect = AssetUtil.InstantiateAssetBundle("Ef_city_area_open", unUse);
		mInfoEffect = AssetUtil.InstantiateAssetBundle("Ef_city_area_open_info", unUse);
		mEffectList = new List<GameObject>();
		mGoldEffect.SetActive(false);
		mStoneEffect.SetActive(false);
		mWoodEffect.SetActive(false);
		mJewelEffect.SetActive(false);
		mCompleteEffect.SetActive(false);
		mAreaEffect.SetActive(false);
		mInfoEffect.SetActive(false);
		mEffectRoot = new GameObject("EffectData").transform;
		mEffectRoot.SetParent(transform, false);

		mBird = AssetUtil.InstantiateAssetBundle("city_ob_bird", unUse);
		mBird.SetActive(false);

		mHuman = new List<GameObject>();
		mHuman.Add(AssetUtil.InstantiateAssetBundle("city_ob_human_001m", unUse));
		mHuman.Add(AssetUtil.InstantiateAssetBundle("city_ob_human_002m", unUse));
		mHuman.Add(AssetUtil.InstantiateAssetBundle("city_ob_human_003w", unUse));
		mHuman.Add(AssetUtil.InstantiateAssetBundle("city_ob_human_004w", unUse));
		foreach (GameObject o in mHuman) {
			o.SetActive(false);
		}

		mFire = AssetUtil.InstantiateAssetBundle("Ef_city_fireworks", unUse);

		// Layer plan: the main camera sees Default plus Auth, which holds collectible facilities.
		// The move camera sees Ignore Raycast (held facility, grids, birds) and TransparentFX
		// (markers and effects). The sub camera sees Movie.
		mDefaultLayer = LayerMask.NameToLayer("Default");
		mCollectLayer = LayerMask.NameToLayer("Auth");
		mMovLayer = LayerMask.NameToLayer("Ignore Raycast");
		mEffLayer = LayerMask.NameToLayer("TransparentFX");
		mSubLayer = LayerMask.NameToLayer("Movie");
		mCamera.gameObject.layer = mDefaultLayer;
		mCamera.cullingMask = (1 << mDefaultLayer) | (1 << mCollectLayer);
		mMovCamera.gameObject.layer = mMovLayer;
		mMovCamera.cullingMask = (1 << mMovLayer) | (1 << mEffLayer);
		mSubCamera.gameObject.layer = mSubLayer;
		mSubCamera.cullingMask = (1 << mSubLayer);

		ProjectUtil.SetLayer(mFieldData, mDefaultLayer);
		ProjectUtil.SetLayer(mSelMark, mEffLayer);
		ProjectUtil.SetLayer(mSelArrow, mEffLayer);
		ProjectUtil.SetLayer(mGoldEffect, mEffLayer);
		ProjectUtil.SetLayer(mStoneEffect, mEffLayer);
		ProjectUtil.SetLayer(mWoodEffect, mEffLayer);
		ProjectUtil.SetLayer(mJewelEffect, mEffLayer);
		ProjectUtil.SetLayer(mCompleteEffect, mEffLayer);
		ProjectUtil.SetLayer(mAreaEffect, mEffLayer);
		ProjectUtil.SetLayer(mInfoEffect, mEffLayer);
		ProjectUtil.SetLayer(mBird, mMovLayer);
		foreach (GameObject o in mHuman) {
			ProjectUtil.SetLayer(o, mDefaultLayer);
		}

		mBirdData = new List<birdInfo>();
		mBirdWorld = new List<birdWorld>();
		mBirdRoot = new GameObject("BirdData");
		mBirdRoot.transform.SetParent(transform, false);

		mHumanData = new List<humanInfo>();
		mHumanRoot = new GameObject("HumanData");
		mHumanRoot.transform.SetParent(transform, false);

		mFireData = new List<fireInfo>();
		mFireRoot = new GameObject("FireData");
		mFireRoot.transform.SetParent(transform, false);

		mTutorialId = 0;
	}

	//-------------------------------------------------------------------
	// 地面のテクスチャを設定
	//-------------------------------------------------------------------
	private void setGroundTex(Transform tmp, Texture tex)
	{
		// Recurses through the node and all its descendants. It sets the texture only on materials
		// that have none, so area meshes with their own texture keep it.
		MeshRenderer re = tmp.GetComponent<MeshRenderer>();
		if (re != null && re.material.mainTexture == null) {
			re.material.mainTexture = tex;
		}
		foreach (Transform tp in tmp) {
			setGroundTex(tp, tex);
		}
	}

	//-------------------------------------------------------------------
	// ビュー初期化
	//-------------------------------------------------------------------
	private void initView()
	{
		// initRot.z is read as a field of view and mapped back to mScale. With the defaults, (35 -
		// 30) / (60 - 30) gives about 0.167. The camera distance is then interpolated from
		// minPos.y to maxPos.y, which gives 400 with the defaults.
		mViewAngle = new Vector3(initRot.x, initRot.y, 0.0f);
		mScale = (initRot.z - minRot.z) / (maxRot.z - minRot.z);
		mCamDistance = minPos.y + (maxPos.y - minPos.y) * mScale;	//カメラの距離

		Matrix4x4 m = Matrix4x4.identity;
		Quaternion q;
		q = new Quaternion();
		q.eulerAngles = mViewAngle;
		m.SetTRS(initPos, q, Vector3.one);
		// The look-at point lies mCamDistance forward of initPos along the initial rotation.
		// CheckCameraLimit reverses this step to place the camera.
		mViewPoint = m.MultiplyPoint(new Vector3(0.0f, 0.0f, mCamDistance));

		mSwingbackPos = Vector3.zero;
		mSwingbackRot = Vector3.zero;
		mSwingbackScale = 0.0f;
	}

	//-------------------------------------------------------------------
	// 毎フレーム処理
	//-------------------------------------------------------------------
	public void ProjectUpdate()
	{
		// Does nothing until Initialize has created the camera and both colliders.
		if (mCamera == null || mTouchColli == null || mAreaColli == null) {
			return;
		}

		// Order matters here. Touches are resolved before the drag and camera code reads them.
		// CheckCameraLimit copies pos into old, so moveField must read the deltas before it.
		// checkPosition, which iterates mAreaData, needs initData to have run.
		dispFacility();
		ctrlEffect();
		checkTouch();
		loadFacility();
		//動かしていい状態だったら
		if (mBlur == null || mBlur.enabled || SceneManager.GetInstance().Fade) {	//	block input
			cancelFacility();
		} else {
			moveFacility();
			moveField();
			if (!CmnWindow.GetInstance().isActive()) {
				// Wheel zoom is ignored while a common window is open.
				float scrollAxis = Input.GetAxis("Mouse ScrollWheel") * wheelSpeed;
				mScale -= scrollAxis;
			}
			CheckCameraLimit();
		}
		// Snapping, glide-back, layering and area timers keep running even while input is blocked.
		checkPosition();
		resetPosition();
		checkFacility();
		checkAreaOpen();

		//鳥コントロール
		ctrlBird();
		//人コントロール
		ctrlHuman();
		//花火コントロール
		ctrlFire();

		// Each frame closes 15% of the remaining gap between the live light and render settings
		// and their targets, so a band change fades in over many frames. Modes and fog distances
		// switch at once.
		float a = 0.15f;
		if (mLight != null) {
			// The live light carries the cloud cookie and drifts 20 units per second toward minus
			// x and plus z, which moves the cloud shadows.
			Vector3 pos = mLight.transform.position;
			float deltaVal = TimeManager.DeltaTime * 20.0f;
			pos.x -= deltaVal;
			pos.z += deltaVal;
			mLight.transform.position = pos;
			mLight.color = Color.Lerp(mLight.color, mLightTarget.color, a);
			mLight.intensity = Mathf.Lerp(mLight.intensity, mLightTarget.intensity, a);
		}

		if (mRenderSetting != null) {
			mRenderSetting.ambientMode = mRenderSettingTarget.ambientMode;
			mRenderSetting.ambientLight = Color.Lerp(mRenderSetting.ambientLight, mRenderSettingTarget.ambientLight, a);
			mRenderSetting.ambientEquatorColor = Color.Lerp(mRenderSetting.ambientEquatorColor, mRenderSettingTarget.ambientEquatorColor, a);
			mRenderSetting.ambientGroundColor = Color.Lerp(mRenderSetting.ambientGroundColor, mRenderSettingTarget.ambientGroundColor, a);
			mRenderSetting.ambientSkyColor = Color.Lerp(mRenderSetting.ambientSkyColor, mRenderSettingTarget.ambientSkyColor, a);
			mRenderSetting.ambientIntensity = Mathf.Lerp(mRenderSetting.ambientIntensity, mRenderSettingTarget.ambientIntensity, a);
			mRenderSetting.flareFadeSpeed = mRenderSettingTarget.flareFadeSpeed;
			mRenderSetting.flareStrength = mRenderSettingTarget.flareStrength;
			mRenderSetting.fog = mRenderSettingTarget.fog;
			mRenderSetting.fogColor = Color.Lerp(mRenderSetting.fogColor, mRenderSettingTarget.fogColor, a);
			mRenderSetting.fogDensity = mRenderSettingTarget.fogDensity;
			mRenderSetting.fogEndDistance = mRenderSettingTarget.fogEndDistance;
			mRenderSetting.fogMode = mRenderSettingTarget.fogMode;
			mRenderSetting.fogStartDistance = mRenderSettingTarget.fogStartDistance;
			mRenderSetting.haloStrength = mRenderSettingTarget.haloStrength;
			mRenderSetting.Param2Scene();
		}

		// The main camera's color effect is on only while the player holds a facility, and never
		// in friend view.
		mCamera.GetComponent<CC_BrightnessContrastGamma>().enabled = (mSelObj != null && mHoldObj != null && !mFriend);
	}

	//-------------------------------------------------------------------
	// 時間帯による表示変更
	//-------------------------------------------------------------------
	public void setRender(int hour)
	{
		// Values outside 0 to 59 fall back to 0. Below 25 selects the daytime set, 25 to 35 the
		// evening set, and 36 or more the night set. houseSetting and the bird, walker and
		// firework code use their own thresholds on the same value.
		if (hour < 0 || hour > 59) {
			hour = 0;
		}
		// A repeat of the current value does nothing. initData and reinitData reset mHour to -1 so
		// that the next call applies.
		if (mHour == hour) {
			return;
		}
		mHour = hour;
		Transform far = ProjectUtil.findObj(mFieldData.transform, "far");
		if (mHour < 25) {
			mLightTarget = mLightDaytime;
			ProjectUtil.findObj(far, "far_daytime").gameObject.SetActive(true);
			ProjectUtil.findObj(far, "far_evening").gameObject.SetActive(false);
			ProjectUtil.findObj(far, "far_night").gameObject.SetActive(false);
			mRenderSettingTarget = mRenderSettingDaytime;
		} else if (mHour < 36) {
			mLightTarget = mLightEvening;
			ProjectUtil.findObj(far, "far_daytime").gameObject.SetActive(false);
			ProjectUtil.findObj(far, "far_evening").gameObject.SetActive(true);
			ProjectUtil.findObj(far, "far_night").gameObject.SetActive(false);
			mRenderSettingTarget = mRenderSettingEvening;
		} else {
			mLightTarget = mLightNight;
			ProjectUtil.findObj(far, "far_daytime").gameObject.SetActive(false);
			ProjectUtil.findObj(far, "far_evening").gameObject.SetActive(false);
			ProjectUtil.findObj(far, "far_night").gameObject.SetActive(true);
			mRenderSettingTarget = mRenderSettingNight;
		}

		// The live light and render-setting objects are cloned only once, from the first target.
		// Later band changes just swap the target that they ease toward.
		if (mLight == null) {
			mLight = (Instantiate(mLightTarget.gameObject) as GameObject).GetComponent<Light>();
			mLight.transform.SetParent(transform, false);
			mLight.gameObject.SetActive(true);
		}
		mLight.cookie = mCloudShadow;

		if (mRenderSetting == null) {
			mRenderSetting = (Instantiate(mRenderSettingTarget.gameObject) as GameObject).GetComponent<RenderSettingParam>();
			mRenderSetting.transform.SetParent(mRenderSettingTarget.transform.parent, false);
			mRenderSetting.Param2Scene();
		}

		houseSetting();
	}

	//-------------------------------------------------------------------
	// タッチチェック
	//-------------------------------------------------------------------
	private void checkTouch()
	{
		//マルチタップ解除
		if (mTouchData.Count > 1) {
			// With two or more fingers, every resolved touch is redirected to the ground collider,
			// so no facility counts as touched. Harvest-all and the touched facility are also
			// cleared.
			foreach (touchData td in mTouchData) {
				if (td.obj != null) {
					td.obj = mTouchColli.gameObject;
				}
			}
			mCollectAll = false;
			mTouchFacility = null;
		}
	
		foreach (touchData td in mTouchData) {
			// Blocked input unresolves each touch and keeps old equal to pos, so no movement
			// builds up while blocked.
			if (mBlur == null || mBlur.enabled || SceneManager.GetInstance().Fade) {	//	block input
				td.obj = null;
				td.old = td.pos;
				mCollectAll = false;
				mTouchFacility = null;
			} else if (mCollectAll) {
				Vector3 p = new Vector3(td.pos.x, td.pos.y, 0.0f);
				Ray r = mCamera.ScreenPointToRay(p);
				RaycastHit h;
				int colliMask = 1 << mCollectLayer;
				bool find = Physics.Raycast(r, out h, 20000.0f, colliMask);
				if (!find) {
					find = Physics.Raycast(r, out h, 20000.0f, ~colliMask);
				}
				if (find) {
					Transform tp = h.collider.gameObject.transform.parent;
					if (tp.parent == mFacilityData) {
						mUserFacility.TryGetValue(int.Parse(tp.name), out mTouchFacility);
					}
				}
			} else if (td.click && mTouchData.Count == 1) {
				// tp is the object above the hit collider, which is a facility root when a
				// facility was hit. ss is the current selection to compare against.
				Transform tp = td.obj == null ? null : td.obj.transform.parent;
				Transform ss = mSelObj == null ? null : mSelObj.transform;
				// Tapping to select happens only after tutorial number TD_CityEnd, and never while
				// something is held.
				if (tp != ss && mHoldObj == null && UserData.TutorialData.TD_CityEnd < DataManager.GetUserData().TutorialNo) {
					// The old selection is cancelled first, so an unplaced facility is discarded
					// before the new tap is handled.
					cancelFacility();
					if (tp != null && tp.parent == mFacilityData) {
						// The new selection is only marked, not held. mSelNow delays the selection
						// marker by one frame.
						if (mUserFacility.TryGetValue(int.Parse(tp.name), out mSelFacility)) {
							mSelObj = tp.gameObject;
							mSelNow = true;
							mHoldObj = null;
						}
					} else {
						//施設以外の地面がタッチされた
						foreach (areaInfo inf in mAreaData.Values) {
							// A ground tap matches the first area whose centre lies within the
							// smaller half-size, a circle inscribed in the area. Example: a 100 by
							// 60 area with its corner at the origin has centre (50, 30) and radius
							// 30, so a hit at (70, 0, 40) lies 22.4 away and selects it.
							Vector3 dif = inf.pos;
							float x = inf.sizeX * 0.5f;
							float y = inf.sizeY * 0.5f;
							dif.x += x;
							dif.z += y;
							float min = x;
							if (y < min) {
								min = y;
							}
							dif -= td.hit;
							if ((dif.x * dif.x + dif.z * dif.z) < (min * min)) {
								mTouchArea = inf.data;
								break;
							}
						}
					}
				}
			}
			// A released touch loses its object before removal, so it cannot drive anything in
			// later steps this frame.
			if (td.release) {
				td.obj = null;
			}
		}

		//リリースしたタッチを削除する
		mTouchData.RemoveAll((td)=>{return td.release;});

		//動かしていい状態だったらリリースしたタッチの状態を更新
		if (mBlur != null && !mBlur.enabled && !SceneManager.GetInstance().Fade) { // block input
			// Unresolved touches raycast in priority order: first the move layer (held facility
			// and grids), then the collect layer as well, then everything outside both. The mask
			// is widened in place, so the final ~colliMask excludes both layers.
			foreach (touchData td in mTouchData) {
				if (td.obj != null) {
					continue;
				}
				// Resolving sets old to pos, so the first resolved frame produces no movement.
				td.old = td.pos;
				Vector3 p = new Vector3(td.pos.x, td.pos.y, 0.0f);
				Ray r = mCamera.ScreenPointToRay(p);
				RaycastHit h;
				int colliMask = 1 << mMovLayer;
				bool find = Physics.Raycast(r, out h, 20000.0f, colliMask);
				if (!find) {
					find = Physics.Raycast(r, out h, 20000.0f, (colliMask |= (1 << mCollectLayer)));
				}
				if (!find) {
					find = Physics.Raycast(r, out h, 20000.0f, ~colliMask);
				}
				if (find) {
					td.obj = h.collider.gameObject;
					td.hit = h.point;
					Transform tp = td.obj.transform.parent;
					// Grabbing the held facility records the screen offset from the finger to the
					// facility's centre (position plus half the master width and height).
					// moveFacility adds the offset back, so the facility does not jump to the
					// finger.
					if (!mFriend && isHold() && mTouchData.Count == 1 && tp != null && tp.gameObject == mSelObj) {
						Vector3 pos = mSelObj.transform.position;
						if (mSelFacility != null) {
							ProtocolMstCityFacilityPackData fd = SceneCity.GetCityFacilityData(mSelFacility.facilityId);
							if (fd != null) {
								pos.x += (float)fd.csvCityFacilityData.width * 0.5f;
								pos.z += (float)fd.csvCityFacilityData.height * 0.5f;
							}
						}
						mSelOffset = mCamera.WorldToScreenPoint(pos) - p;
						mSelOffset.z = 0.0f;
					}
					// Outside friend view, with nothing selected, a single finger on a facility
					// records it as the touched facility.
					if (!mFriend && mSelObj == null && mTouchFacility == null && mTouchData.Count == 1 && tp != null && tp.parent == mFacilityData) {
						mUserFacility.TryGetValue(int.Parse(tp.name), out mTouchFacility);
					}
				}
			}
		}

		// With no fingers, in friend view, or while anything is selected, harvest-all and the
		// touched facility are reset.
		if (mTouchData.Count <= 0 || mFriend || mSelObj != null) {
			mCollectAll = false;
			mTouchFacility = null;
		}
	}

	//-------------------------------------------------------------------
	// 施設移動
	//-------------------------------------------------------------------
	private void moveFacility()
	{
		// Dragging requires a held facility that the last checkPosition did not mark as unmovable.
		// Harvest-all mode also blocks it.
		if (!isValidSelMove()) {
			return;
		}

		if (mCollectAll) {
			return;
		}

		// The first touch resting on the held facility drives it, and the loop stops after that
		// touch.
		foreach (touchData td in mTouchData) {
			Transform tp = td.obj == null ? null : td.obj.transform.parent;
			if (tp == null || tp.gameObject != mSelObj) {
				continue;
			}

			float x = 0.0f;
			float y = 0.0f;
			if (mSelFacility != null) {
				ProtocolMstCityFacilityPackData fd = SceneCity.GetCityFacilityData(mSelFacility.facilityId);
				if (fd != null) {
					x = (float)fd.csvCityFacilityData.width * 0.5f;
					y = (float)fd.csvCityFacilityData.height * 0.5f;
				}
			}
			// The ray passes through the finger plus the grab offset, which is the facility's
			// screen centre. The hit point minus half the footprint gives the corner position, and
			// the area collider is preferred over the ground.
			Vector3 ofs = new Vector3(-x, 0.0f, -y);
			Vector3 p = new Vector3(td.pos.x, td.pos.y, 0.0f) + mSelOffset;
			Ray r = mCamera.ScreenPointToRay(p);
			RaycastHit h;
			if (mAreaColli.Raycast(r, out h, 20000.0f)) {
				mSelObj.transform.position = h.point + ofs;
			} else if (mTouchColli.Raycast(r, out h, 20000.0f)) {
				mSelObj.transform.position = h.point + ofs;
			}

			Vector3 pos = mSelObj.transform.position;
			pos.x += x;
			pos.z += y;
			pos = mCamera.WorldToScreenPoint(pos);
			// Edge scrolling: when the facility's screen centre is within 10% of the left, right
			// or bottom edge, or 20% of the top, a test point 100 pixels further out is projected
			// to the world. Example: on a 1000 pixel wide screen a centre at x 80 becomes x -20.
			float scrW = Screen.width * 0.1f;
			float scrH = Screen.height * 0.1f;
			if (pos.x < scrW) {
				pos.x -= 100.0f;
			} else if (pos.x > Screen.width - scrW) {
				pos.x += 100.0f;
			} else {
				// -1 marks this axis as not near an edge, so the test below ignores it.
				scrW = -1.0f;
			}
			if (pos.y < scrH) {
				pos.y -= 100.0f;
			} else if (pos.y > Screen.height - scrH - scrH) {
				pos.y += 100.0f;
			} else {
				scrH = -1.0f;
			}
			if (scrW > 0.0f || scrH > 0.0f) {
				pos = mCamera.ScreenToWorldPoint(pos);
				pos.x -= x;
				pos.z -= y;
				pos -= mSelObj.transform.position;
				// Only the horizontal direction is kept, so the view point moves exactly 10 world
				// units per frame toward that edge.
				pos.y = 0.0f;
				pos.Normalize();
				pos *= 10.0f;
				mViewPoint += pos;
			}
			break;
		}
	}

	//-------------------------------------------------------------------
	// フィールド移動
	//-------------------------------------------------------------------
	private void moveField()
	{
		// Harvest-all mode freezes the camera, and inertia does not decay in the meantime.
		if (mCollectAll) {
			return;
		}

		//慣性
		mScrSpeed *= scrollInertial;
		mSwingbackPos.x *= swingbackInertial;
		mSwingbackPos.z *= swingbackInertial;
		mSwingbackRot.x *= swingbackInertial;
		mSwingbackRot.y *= swingbackInertial;
		mSwingbackScale *= swingbackInertial;
		// Three or more fingers only stop the pan inertia.
		if (mTouchData.Count > 2) {
			mScrSpeed = Vector3.zero;
		} else if (mTouchData.Count > 1) {
			// Two fingers control pitch, yaw and pinch zoom, with the rotation and scale limits
			// widened. Positions are normalised to 0 to 1 of the screen, so speeds do not depend
			// on resolution.
			mScrSpeed = Vector3.zero;
			mSwingbackRot = swingbackRot;
			mSwingbackScale = swingbackScale;
			touchData td1 = mTouchData[0];
			touchData td2 = mTouchData[1];
			Vector2 scr1old = new Vector2(td1.old.x/Screen.width, td1.old.y/Screen.height);
			Vector2 scr1new = new Vector2(td1.pos.x/Screen.width, td1.pos.y/Screen.height);
			Vector2 scr2old = new Vector2(td2.old.x/Screen.width, td2.old.y/Screen.height);
			Vector2 scr2new = new Vector2(td2.pos.x/Screen.width, td2.pos.y/Screen.height);
			Vector2 scr1 = scr1new - scr1old;
			Vector2 scr2 = scr2new - scr2old;
			Vector2 scrOld = scr2old - scr1old;
			Vector2 scrNew = scr2new - scr1new;
			float lenOld = scrOld.magnitude;
			float lenNew = scrNew.magnitude;
			bool flg = false;
			// If the fingers coincide in either frame, the spacing vector is replaced by finger 2
			// measured from the screen centre. flg then forces the yaw test and disables pinch.
			if (lenOld < 0.0001f || lenNew < 0.0001f) {
				scrOld.x = scr2old.x - 0.5f;
				scrOld.y = scr2old.y - 0.5f;
				scrNew.x = scr2new.x - 0.5f;
				scrNew.y = scr2new.y - 0.5f;
				lenOld = scrOld.magnitude;
				lenNew = scrNew.magnitude;
				flg = true;
			}

			bool rot = true;
			// When both fingers move vertically in the same direction, pitch changes by the
			// smaller of the two moves times the pitch range times angleSpeed, and yaw is skipped.
			// Example: moves of 0.02 and 0.03 give 0.02 * 30 * 3 = 1.8 degrees off the pitch.
			if (scr1.y * scr2.y > 0.0f) {
				if (Mathf.Abs(scr1.y) > Mathf.Abs(scr2.y)) {
					scr1.y = scr2.y;
				}
				mViewAngle.x -= scr1.y * (maxRot.x - minRot.x) * angleSpeed;
				rot = false;
			}
			if (rot || flg) {
				if (lenOld > 0.0f && lenNew > 0.0f) {
					// Yaw turns by the change in angle of the line between the fingers, wrapped
					// into -180 to 180 so that crossing the seam does not spin the view. Example:
					// an old angle of 170 and a new one of -170 give 340, which wraps to -20, so
					// yaw increases by 20.
					float degree = Mathf.Atan2(scrOld.y, scrOld.x) * Mathf.Rad2Deg - Mathf.Atan2(scrNew.y, scrNew.x) * Mathf.Rad2Deg;
					for (; degree < -180.0f; degree += 360.0f) {}
					for (; degree > 180.0f; degree -= 360.0f) {}
					mViewAngle.y -= degree;
				}
			}
			if (!flg && lenOld > 0.0f && lenNew > 0.0f) {
				// Spreading the fingers lowers mScale, toward minPos.y and minRot.z. Example: a
				// spacing change from 0.3 to 0.4 adds (0.3 - 0.4) * 3 = -0.3.
				mScale += (lenOld - lenNew) * pinchSpeed;
			}
		} else if (mTouchData.Count > 0) {
			mScrSpeed = Vector3.zero;
			mSwingbackPos = swingbackPos;
			touchData td = mTouchData[0];
			Transform tp = td.obj == null ? null : td.obj.transform.parent;
			// A one-finger pan needs the touch to rest on something other than the selected
			// facility. The ground points under the previous and current positions are found, and
			// their difference moves the view so the same ground stays under the finger. The
			// difference is kept for inertia.
			if (tp != null && tp.gameObject != mSelObj) {
				Vector3 old = new Vector3(td.old.x, td.old.y, 0.0f);
				Ray ray = mCamera.ScreenPointToRay(old);
				RaycastHit rh;
				if (mTouchColli.Raycast(ray, out rh, 20000.0f)) {
					Vector3 p1 = rh.point;
					old = new Vector3(td.pos.x, td.pos.y, 0.0f);
					ray = mCamera.ScreenPointToRay(old);
					if (mTouchColli.Raycast(ray, out rh, 20000.0f)) {
						mScrSpeed = p1 - rh.point;
						mViewPoint.x += mScrSpeed.x;
						mViewPoint.z += mScrSpeed.z;
					}
				}
			}
		} else {
			// With no fingers down, the view keeps gliding by the decaying speed.
			mViewPoint.x += mScrSpeed.x;
			mViewPoint.z += mScrSpeed.z;
		}
	}

	//-------------------------------------------------------------------
	// カメラのパラメータ調整
	//-------------------------------------------------------------------
	private void CheckCameraLimit()
	{
		// While a target is set, the view moves a fifth of the remaining distance each frame, but
		// at least 40 units. Within 40 units, or while input is blocked, it jumps all the way.
		// Example: at 300 away it steps 60; at 100 away it steps 40. The target stays until
		// OnPress clears it.
		if (mTargetPoint.y > -999.0f) {
			Vector3 dist = mTargetPoint - mViewPoint;
			float len = dist.x * dist.x + dist.z * dist.z;
			float lmt = 40.0f * 40.0f;
			if (len > lmt && mBlur != null && !mBlur.enabled && !SceneManager.GetInstance().Fade) { // block input
				float t = (len = Mathf.Sqrt(len)) * 0.2f;
				if (t < (lmt = Mathf.Sqrt(lmt))) {
					t = lmt;
				}
				t /= len;
				dist *= t;
			}
			mViewPoint += dist;
		}
		// The pan bounds widen by the current swingback margin, so a drag can overrun the edge and
		// is pulled back in as the margin decays.
		Vector3 min = minPos - mSwingbackPos;
		Vector3 max = maxPos + mSwingbackPos;
		if (mViewPoint.x < min.x) {
			mViewPoint.x = min.x;
		} else if (mViewPoint.x > max.x) {
			mViewPoint.x = max.x;
		}
		if (mViewPoint.z < min.z) {
			mViewPoint.z = min.z;
		} else if (mViewPoint.z > max.z) {
			mViewPoint.z = max.z;
		}
		//フィールドの範囲内に補正
		if (mTouchColli != null) {
			Ray r;
			r = new Ray();
			r.origin = new Vector3(mViewPoint.x, 10000.0f, mViewPoint.z);
			r.direction = Vector3.down;
			RaycastHit h;
			if (mTouchColli.Raycast(r, out h, 20000.0f)) {
				mViewPoint.y = h.point.y + 30.0f;
			}
		}

		Vector3 minR = minRot - mSwingbackRot;
		Vector3 maxR = maxRot + mSwingbackRot;
		if (mViewAngle.x < minR.x) {
			mViewAngle.x = minR.x;
		} else if (mViewAngle.x > maxR.x) {
			mViewAngle.x = maxR.x;
		}
		if (mViewAngle.y < minR.y) {
			mViewAngle.y = minR.y;
		} else if (mViewAngle.y > maxR.y) {
			mViewAngle.y = maxR.y;
		}
		mCamera.transform.eulerAngles = mViewAngle;

		Matrix4x4 m = Matrix4x4.identity;
		m.SetTRS(mViewPoint, mCamera.transform.rotation, Vector3.one);

		// The scale is clamped to 0 to 1, widened by the swingback margin. The distance and field
		// of view are then interpolated with it. Example: with the defaults, mScale 0.5 gives a
		// field of view of 45 before AdjustFieldOfView.
		float minScl = -mSwingbackScale;
		float maxScl = 1.0f + mSwingbackScale;
		if (mScale < minScl) {
			mScale = minScl;
		} else if (mScale > maxScl) {
			mScale = maxScl;
		}
		mCamDistance = min.y + (max.y - min.y) * mScale;
		// The camera sits mCamDistance behind the look-at point along the clamped rotation.
		mCamera.transform.position = m.MultiplyPoint(new Vector3(0.0f, 0.0f, -mCamDistance));
		mCamera.fieldOfView = CameraAdjustAspect.AdjustFieldOfView(minR.z + (maxR.z - minR.z) * mScale);

		//フィールドの範囲内に補正
		Vector3 scrPos = mCamera.WorldToScreenPoint(mViewPoint);
		Vector3[] scrBound = {
			new Vector3(0.0f, Screen.height * 0.9f, scrPos.z),
			new Vector3(Screen.width, Screen.height * 0.9f, scrPos.z),
			new Vector3(Screen.width, 0.0f, scrPos.z),
			new Vector3(0.0f, 0.0f, scrPos.z)};
		float worldXmin = 99999.0f;
		float worldXmax = -99999.0f;
		float worldZmin = 99999.0f;
		float worldZmax = -99999.0f;
		foreach (Vector3 s in scrBound) {
			Vector3 w = mCamera.ScreenToWorldPoint(s);
			if (w.x < worldXmin) {
				worldXmin = w.x;
			}
			if (w.x > worldXmax) {
				worldXmax = w.x;
			}
			if (w.z < worldZmin) {
				worldZmin = w.z;
			}
			if (w.z > worldZmax) {
				worldZmax = w.z;
			}
		}
		Vector3 adjPos = Vector3.zero;
		if (worldXmin < min.x) {
			adjPos.x += min.x - worldXmin;
		}
		if (worldXmax > max.x) {
			adjPos.x += max.x - worldXmax;
		}
		if (worldZmin < min.z) {
			adjPos.z += min.z - worldZmin;
		}
		if (worldZmax > max.z) {
			adjPos.z += max.z - worldZmax;
		}
		mViewPoint += adjPos;
		adjPos += mCamera.transform.position;
		mCamera.transform.position = adjPos;

		// The overlay cameras copy the final transform and field of view, so their layers line up
		// with the main image.
		mMovCamera.transform.position = mCamera.transform.position;
		mMovCamera.transform.rotation = mCamera.transform.rotation;
		mMovCamera.fieldOfView = mCamera.fieldOfView;

		mSubCamera.transform.position = mCamera.transform.position;
		mSubCamera.transform.rotation = mCamera.transform.rotation;
		mSubCamera.fieldOfView = mCamera.fieldOfView;

		// While holding, the facility's centre is pushed back inside a 7.5% screen margin (15% at
		// the top). It is then projected back onto the area or ground collider, so panning cannot
		// leave the held facility off screen.
		if (isValidSelMove()) {
			float x = 0.0f;
			float y = 0.0f;
			if (mSelFacility != null) {
				ProtocolMstCityFacilityPackData fd = SceneCity.GetCityFacilityData(mSelFacility.facilityId);
				if (fd != null) {
					x = (float)fd.csvCityFacilityData.width * 0.5f;
					y = (float)fd.csvCityFacilityData.height * 0.5f;
				}
			}
			Vector3 pos = mSelObj.transform.position;
			pos.x += x;
			pos.z += y;
			pos = mCamera.WorldToScreenPoint(pos);
			float scrW = Screen.width * 0.075f;
			float scrH = Screen.height * 0.075f;
			if (pos.x < scrW) {
				pos.x = scrW;
			} else if (pos.x > (scrW = Screen.width - scrW)) {
				pos.x = scrW;
			} else {
				scrW = -1.0f;
			}
			if (pos.y < scrH) {
				pos.y = scrH;
			} else if (pos.y > (scrH = Screen.height - scrH - scrH)) {
				pos.y = scrH;
			} else {
				scrH = -1.0f;
			}
			if (scrW > 0.0f || scrH > 0.0f) {
				Ray r = mCamera.ScreenPointToRay(pos);
				RaycastHit h;
				if (mAreaColli.Raycast(r, out h, 20000.0f)) {
					pos = h.point;
				} else if (mTouchColli.Raycast(r, out h, 20000.0f)) {
					pos = h.point;
				} else {
					pos = mCamera.ScreenToWorldPoint(pos);
				}
				pos.x -= x;
				pos.z -= y;
				mSelObj.transform.position = pos;
			}
		}

		// Clears this frame's touch deltas. This must run after moveField has read them, which
		// ProjectUpdate's order ensures.
		foreach (touchData td in mTouchData) {
			td.old = td.pos;
		}
	}

	//-------------------------------------------------------------------
	// カメラ・施設位置調整
	//-------------------------------------------------------------------
	private void checkPosition()
	{
		// Grids show only for areas with status 2 or more, and only while a facility is held.
		foreach (KeyValuePair<int, areaInfo> kvp in mAreaData) {
			kvp.Value.grid.SetActive(kvp.Value.user.status >= 2 && mSelObj != null && mHoldObj != null);
		}

		// The three sentinel values record how far the checks below got before returning.
		mSelArea = -100;
		if (mSelObj == null || mSelObj != mHoldObj || mSelFacility == null) {
			return;
		}
		mSelArea = -50;

		ProtocolMstCityFacilityPackData fd = SceneCity.GetCityFacilityData(mSelFacility.facilityId);
		if (fd == null || fd.csvCityFacilityData.isMove == 0 || mFriend) {
			return;
		}
		mSelArea = -1;

		Vector3 pos = mSelObj.transform.position;
		// Areas are tried in dictionary order, and the first that allows this facility type and
		// contains the snapped footprint wins. Types 1 to 4 each need their area flag set; type 0
		// needs the make, buff and storage flags all clear; any other type fits nowhere.
		foreach (KeyValuePair<int, areaInfo> kvp in mAreaData) {
			areaInfo inf = kvp.Value;
			if (inf.user.status < 2) {
				continue;
			}
			if (fd.csvCityFacilityData.facilityType == 1) {
				if (inf.data.makeFacility == 0) {
					continue;
				}
			} else if (fd.csvCityFacilityData.facilityType == 2) {
				if (inf.data.buffFacility == 0) {
					continue;
				}
			} else if (fd.csvCityFacilityData.facilityType == 3) {
				if (inf.data.storageFacility == 0) {
					continue;
				}
			} else if (fd.csvCityFacilityData.facilityType == 4) {
				if (inf.data.composeFacility == 0) {
					continue;
				}
			} else if (fd.csvCityFacilityData.facilityType == 0) {
				if (inf.data.makeFacility != 0 || inf.data.buffFacility != 0 || inf.data.storageFacility != 0) {
					continue;
				}
			} else {
				continue;
			}
			Vector3 dif = inf.pos;
			// Snapping rounds the offset from the area corner to the nearest cell, halves away
			// from zero. Example: with cellSize 20, offset 47 gives 2.35, then 2 cells, then 40;
			// offset -13 gives -0.65, then -1, then -20, which the range test rejects.
			Vector3 adj = (pos - dif) / (float)cellSize;
			mSelPosX = (int)(adj.x + (adj.x < 0.0f ? -0.5f : 0.5f)) * cellSize;
			mSelPosY = (int)(adj.z + (adj.z < 0.0f ? -0.5f : 0.5f)) * cellSize;
			int endX = mSelPosX + fd.csvCityFacilityData.width;
			int endY = mSelPosY + fd.csvCityFacilityData.height;
			// The footprint, master width and height in world units, must lie within sizeX and
			// sizeY. The object snaps to the cell even if the overlap test below then fails.
			if (mSelPosX >= 0 && mSelPosY >= 0 && endX <= inf.sizeX && endY <= inf.sizeY) {
				dif.x += mSelPosX;
				dif.z += mSelPosY;
				mSelObj.transform.position = dif;

				//重ね合わせチェック
				bool ovl = false;
				// Overlap uses half-open rectangles, so facilities may share an edge. Records in
				// other areas, status-3 records and the selection itself are skipped. fd is
				// reassigned here to the other facility's master data.
				foreach (UserCityFacility uf in mUserFacility.Values) {
					if (uf == mSelFacility || uf.areaId != kvp.Key || uf.status == 3) {
						continue;
					}
					fd = SceneCity.GetCityFacilityData(uf.facilityId);
					if (fd == null) {
						continue;
					}
					if (endX <= uf.posX) {
						continue;
					}
					if (endY <= uf.posY) {
						continue;
					}
					if (mSelPosX >= uf.posX + fd.csvCityFacilityData.width) {
						continue;
					}
					if (mSelPosY >= uf.posY + fd.csvCityFacilityData.height) {
						continue;
					}
					ovl = true;
					break;
				}
				// On overlap mSelArea stays -1. The snapped position is still shown, but
				// isValidSelPos reports false.
				if (!ovl) {
					mSelArea = kvp.Key;
				}
				break;
			}
		}
	}

	//-------------------------------------------------------------------
	// カメラ・施設位置整正
	//-------------------------------------------------------------------
	private void resetPosition()
	{
		// Every unselected facility is moved toward its stored position (area corner plus posX and
		// posY). Beyond the collider's x*z footprint it glides a fifth of the squared-limit
		// distance per frame, at least the square root of x*z, with its height taken from the area
		// collider. Example: a 20 by 20 collider 200 away steps 40. Otherwise it jumps.
		BoxCollider bc;
		foreach (Transform tp in mFacilityData) {
			if (tp.gameObject == mSelObj) {
				continue;
			}
			UserCityFacility uf = null;
			// Records missing from user data or in unknown areas are skipped, and their objects
			// stay where they are.
			if (!mUserFacility.TryGetValue(int.Parse(tp.name), out uf)) {
				continue;
			}
			areaInfo inf;
			if (!mAreaData.TryGetValue(uf.areaId, out inf)) {
				continue;
			}
			Vector3 pos = inf.pos;
			pos.x += uf.posX;
			pos.z += uf.posY;
			bc = ProjectUtil.findComponent<BoxCollider>(tp);
			if (bc != null) {
				Vector3 bb = bc.size;
				Vector3 dif = pos - tp.position;
				float len = dif.x * dif.x + dif.z * dif.z;
				float lmt = bb.x * bb.z;
				if (len > lmt && mBlur != null && !mBlur.enabled && !SceneManager.GetInstance().Fade) {
					float t = (len = Mathf.Sqrt(len)) * 0.2f;
					if (t < (lmt = Mathf.Sqrt(lmt))) {
						t = lmt;
					}
					t /= len;
					dif *= t;
					pos = dif + tp.position;
					Ray r;
					r = new Ray();
					r.origin = new Vector3(pos.x, 10000.0f, pos.z);
					r.direction = Vector3.down;
					RaycastHit h;
					if (mAreaColli.Raycast(r, out h, 20000.0f)) {
						Vector3 p = h.point;
						pos.y = p.y;
					}
				}
			}
			tp.position = pos;
		}
	}

	//-------------------------------------------------------------------
	// クリック
	//-------------------------------------------------------------------
	private void OnClick()
	{
		// The flag is consumed by checkTouch on the next update, and only for a single-finger
		// touch.
		touchData td = getTouchData(UICamera.currentTouchID);
		td.click = true;
	}

	//-------------------------------------------------------------------
	// 画面タッチ
	//-------------------------------------------------------------------
	private void OnPress(bool isDown)
	{
		// A press starts or restarts a touch record with no resolved object, and old equals pos so
		// no movement is read. Any press also clears the glide target.
		touchData td = getTouchData(UICamera.currentTouchID);
		if (isDown) {
			if (td == null) {
				td = new touchData();
				td.id = UICamera.currentTouchID;
				mTouchData.Add(td);
			}
			td.pos = UICamera.currentTouch.pos;
			td.obj = null;
			td.click = false;
			td.release = false;
			td.old = td.pos;
			td.hit = Vector3.zero;
			mTargetPoint.y = -1000.0f;
		} else if (td != null) {
			// Release is only flagged here. checkTouch processes the touch one last time and then
			// removes it.
			td.release = true;
		}
	}

	//-------------------------------------------------------------------
	// ドラッグ
	//-------------------------------------------------------------------
	private void OnDrag(Vector2 delta)
	{
		// Only pos changes here. The movement is read as pos minus old in the next update.
		touchData td = getTouchData(UICamera.currentTouchID);
		if (td != null) {
			td.pos = UICamera.currentTouch.pos;
		}
	}

	//-------------------------------------------------------------------
	// タッチ情報取得
	//-------------------------------------------------------------------
	private touchData getTouchData(int id)
	{
		// Linear search by touch id. Returns null when no record matches.
		foreach (touchData td in mTouchData) {
			if (td.id == id) {
				return td;
			}
		}
		return null;
	}

	//-------------------------------------------------------------------
	// 初期化
	//-------------------------------------------------------------------
	void Awake()
	{
		// Clears references before Initialize runs and repairs cellSize, which grid building and
		// snapping divide by.
		mFieldData = null;
		mMiranda = mRenato = mLuce = null;

		mLight = null;
		mRenderSetting = null;

		mCamera = null;
		mTouchColli = mAreaColli = null;
		mBlur = null;
		mFacilityData = null;
		mFacilityObj = null;

		mAreaData = null;
		mUserFacility = null;

		mTouchData = null;
		if (cellSize < 1) {
			cellSize = 10;
		}

	}

	//-------------------------------------------------------------------
	// 初期化
	//-------------------------------------------------------------------
	void OnEnable()
	{
		// Makes this object UICamera's fall-through receiver, through which OnPress, OnDrag and
		// OnClick arrive for touches on the field.
		UICamera.fallThrough = gameObject;
	}

	//-------------------------------------------------------------------
	// 有効解除
	//-------------------------------------------------------------------
	void OnDisable()
	{
		UICamera.fallThrough = null;
	}

	//-------------------------------------------------------------------
	// フィールドのぼかし
	//-------------------------------------------------------------------
	public void setBlur(bool sw)
	{
		// Enabling the blur also blocks all field input and hides birds, walkers and fireworks.
		if (mBlur != null) {
			mBlur.enabled = sw;
		}
	}

	//-------------------------------------------------------------------
	// フィールドシーンに必要なデータを設定する
	// Blurフィールドは非表示が前提
	//-------------------------------------------------------------------
	public void initData(IList<UserCityArea> userArea, IList<UserCityFacility> userFacility, bool friend)
	{
		// Hides birds and walkers and forces the next setRender to reapply. Any missing master
		// data, user data, field or collider stops setup before any areas are built.
		mBirdRoot.SetActive(false);
		mHumanRoot.SetActive(false);
		mHour = -1;

		IList<ProtocolMstCityAreaPackData> area = SceneCity.GetCityAreaData();
		if (area == null) {
			return;
		}
		if (userArea == null) {
			return;
		}
		if (userFacility == null) {
			return;
		}
		if (mFieldData == null) {
			return;
		}
		if (mTouchColli == null || mAreaColli == null) {
			return;
		}

		mFriend = friend;
		mAreaData = new Dictionary<int, areaInfo>();

		GameObject grpGrid = new GameObject("area_grid");
		grpGrid.transform.SetParent(mFieldData.transform, false);

		Transform grpCol = ProjectUtil.findObj(mFieldData.transform, "area_col");
		Transform grpCover = ProjectUtil.findObj(mFieldData.transform, "area_cover");
		Transform grpHouse = ProjectUtil.findObj(mFieldData.transform, "area_house");
		Transform grpRoad = ProjectUtil.findObj(mFieldData.transform, "area_road");
		Transform grpWalls = ProjectUtil.findObj(mFieldData.transform, "area_walls");
		mLuce = ProjectUtil.findObj(grpHouse, "house_heroine").gameObject;
		mRenato = ProjectUtil.findObj(grpHouse, "house_barracks").gameObject;
		mMiranda = ProjectUtil.findObj(grpHouse, "house_bar").gameObject;
		// All area visuals start hidden. areaOpen then shows the visuals of the open areas.
		foreach (Transform tp in grpCol.transform) {
			tp.gameObject.SetActive(false);
		}
		mTouchColli.gameObject.SetActive(true);
		mAreaColli.gameObject.SetActive(true);
		foreach (Transform tp in grpHouse.transform) {
			tp.gameObject.SetActive(false);
		}
		foreach (Transform tp in grpRoad.transform) {
			tp.gameObject.SetActive(false);
		}
		foreach (Transform tp in grpWalls.transform) {
			tp.gameObject.SetActive(false);
		}

		// Each master area needs a col_ mesh named after it. An area without one is skipped and
		// never enters mAreaData.
		foreach (ProtocolMstCityAreaPackData pd in area) {
			CityAreaData ad = pd.csvCityAreaData;

			Transform tc = ProjectUtil.findObj(grpCol, "col_" + ad.areaName);
			if (tc == null) {
				continue;
			}

			// An area missing from user data gets a new closed record at level 0.
			UserCityArea ua = null;
			foreach (UserCityArea ui in userArea) {
				if (ui.areaId == ad.areaId) {
					ua = ui;
					break;
				}
			}
			if (ua == null) {
				ua = new UserCityArea();
				ua.areaId = ad.areaId;
				ua.level = 0;
				ua.status = 0;
				ua.workTime = 0L;
			}

			areaInfo inf = new areaInfo();
			// The size comes from the mesh bounds grown to include the local origin, rounded to
			// whole units and raised to at least cellSize. pos is the bounds centre minus half
			// that size. Example: bounds centred on the origin, 99.6 by 60.2, with the mesh at
			// (500, 0, 300), give 100 by 60 and pos (450, 0, 270).
			Bounds b = new Bounds(Vector3.zero, Vector3.zero);
			Bounds bs = tc.GetComponent<MeshFilter>().mesh.bounds;
			b.Encapsulate(bs);
			inf.sizeX = (int)(b.size.x + 0.5f);
			inf.sizeY = (int)(b.size.z + 0.5f);
			if (inf.sizeX < cellSize) {
				inf.sizeX = cellSize;
			}
			if (inf.sizeY < cellSize) {
				inf.sizeY = cellSize;
			}
			inf.pos = tc.position + bs.center;
			inf.pos.x -= (float)inf.sizeX * 0.5f;
			inf.pos.z -= (float)inf.sizeY * 0.5f;

			inf.grid = new GameObject("grid_" + ad.areaName);
			inf.grid.transform.SetParent(grpGrid.transform, false);
			// The grid mesh has one quad, one unit wide, per line, every cellSize from 0 upward,
			// and each quad has its own four vertices. Example: sizeX 100 and sizeY 60 with
			// cellSize 20 give 6 vertical and 4 horizontal lines, so 40 vertices.
			int gridCntX = inf.sizeX / cellSize + 1;
			int gridCntY = inf.sizeY / cellSize + 1;
			int maxPoint = (gridCntX + gridCntY) * 4;
			MeshFilter areaGridMeshFilter = inf.grid.AddComponent<MeshFilter>();
			Mesh areaGridMesh = new Mesh();
			Vector3[] v = new Vector3[maxPoint];
			Vector2[] t = new Vector2[maxPoint];
			int[] i = new int[maxPoint];
			int cnt = 0;
			for (int x = 0; x < gridCntX; x++) {
				v[cnt] = new Vector3(x * cellSize - 0.5f, 0, 0);
				t[cnt] = new Vector2(0, 0);
				i[cnt] = cnt++;
				v[cnt] = new Vector3(x * cellSize - 0.5f, 0, inf.sizeY);
				t[cnt] = new Vector2(0, 1);
				i[cnt] = cnt++;
				v[cnt] = new Vector3(x * cellSize + 0.5f, 0, inf.sizeY);
				t[cnt] = new Vector2(1, 1);
				i[cnt] = cnt++;
				v[cnt] = new Vector3(x * cellSize + 0.5f, 0, 0);
				t[cnt] = new Vector2(1, 0);
				i[cnt] = cnt++;
			}
			for (int y = 0; y < gridCntY; y++) {
				v[cnt] = new Vector3(0, 0, y * cellSize + 0.5f);
				t[cnt] = new Vector2(0, 0);
				i[cnt] = cnt++;
				v[cnt] = new Vector3(inf.sizeX, 0, y * cellSize + 0.5f);
				t[cnt] = new Vector2(0, 1);
				i[cnt] = cnt++;
				v[cnt] = new Vector3(inf.sizeX, 0, y * cellSize - 0.5f);
				t[cnt] = new Vector2(1, 1);
				i[cnt] = cnt++;
				v[cnt] = new Vector3(0, 0, y * cellSize - 0.5f);
				t[cnt] = new Vector2(1, 0);
				i[cnt] = cnt++;
			}
			areaGridMesh.vertices = v;
			areaGridMesh.uv = t;
			areaGridMesh.SetIndices(i, MeshTopology.Quads, 0);
			areaGridMeshFilter.mesh = areaGridMesh;
			MeshRenderer areaGridRenderer = inf.grid.AddComponent<MeshRenderer>();
			areaGridRenderer.material = new Material(Shader.Find("Model/Constant"));
			areaGridRenderer.material.mainTexture = Texture2D.whiteTexture;
			areaGridRenderer.material.color = ProjectUtil.GetColorFromInt(100, 249, 255, 255);
			inf.grid.transform.position = inf.pos;
			inf.grid.SetActive(false);

			// Areas allowing no make, buff or storage facilities have no cover, house, road or
			// wall objects. They are forced open at level 1.
			if (ad.makeFacility == 0 && ad.buffFacility == 0 && ad.storageFacility == 0) {
				inf.cover = null;
				inf.house = null;
				inf.road = null;
				inf.wall = null;
				inf.human = 0.0f;
				inf.move = null;
				if (ua.status < 2) {
					ua.status = 2;
					ua.level = 1;
				}
			} else {
				inf.cover = ProjectUtil.findObj(grpCover, "cover_" + ad.areaName).gameObject;
				inf.house = ProjectUtil.findObj(grpHouse, "house_" + ad.areaName).gameObject;
				inf.road = ProjectUtil.findObj(grpRoad, "road_" + ad.areaName).gameObject;
				inf.wall = ProjectUtil.findObj(grpWalls, "area_" + ad.areaName + "_walls").gameObject;
				inf.human = 0.0f;
				inf.move = new List<List<Vector4>>();
				// Route points come from road markers named road_move_NNx, with NN counting from
				// 01 and x a letter from 'a'. A gap in NN ends the route, and a letter with no 01
				// marker ends the search. Markers are destroyed once read. Example: points
				// (0,0,0), (3,0,4), (3,0,10) get w values 0, 5 and 11.
				for (char m = 'a';; m++) {
					string nam = new string(m, 1);
					List<Vector4> lst = new List<Vector4>();
					Vector3 dif = new Vector3(0.0f, -9999.0f, 0.0f);
					float rot = 0.0f;
					for (int j = 1;; j++) {
						Transform tp = ProjectUtil.findObj(inf.road.transform, inf.road.name + "_move_" + j.ToString("D2") + nam);
						if (tp == null) {
							break;
						}
						Vector3 pos = tp.position;
						if (dif.y < -1000.0f) {
							dif = pos;
						}
						rot += Vector3.Distance(dif, pos);
						dif = pos;
						lst.Add(new Vector4(dif.x, dif.y, dif.z, rot));
						ProjectUtil.destroyObj(tp.gameObject);
					}
					if (lst.Count > 0) {
						inf.move.Add(lst);
					} else {
						break;
					}
				}
				// A closed area whose unlock level is at most 1 opens at once.
				if (ua.status < 2 && ad.openHeadquatersLevel <= 1) {
					ua.status = 2;
				}
			}
			tc.gameObject.SetActive(false);

			inf.data = ad;
			inf.user = ua;
			if (inf.user.status >= 2) {
				areaOpen(inf);
			}
			mAreaData.Add(ad.areaId, inf);
		}
		// Grid lines go on the move layer, so the overlay camera draws them above the field.
		ProjectUtil.SetLayer(grpGrid, mMovLayer);

		// Re-runs the camera limits now that the area objects are active.
		CheckCameraLimit();

		mUserFacility = new Dictionary<int, UserCityFacility>();
		mFacilityObj = new Dictionary<int, GameObject>();
		// Type-0 facilities get their template instantiated here, under the master asset name
		// without a skin suffix. Other facilities wait for loadFacility's bundle loading.
		// addFacirity then places every record.
		foreach (UserCityFacility uf in userFacility) {
			ProtocolMstCityFacilityPackData fd = SceneCity.GetCityFacilityData(uf.facilityId);
			if (fd != null && fd.csvCityFacilityData.facilityType == 0) {
				assetInfo asset = new assetInfo();
				asset.asset = fd.csvCityFacilityData.assetName;
				asset.obj = instantiateFacility(fd.csvCityFacilityData, asset.asset);
				mFacilityAsset[fd.csvCityFacilityData.facilityId] = asset;
			}
			addFacirity(uf);
		}

		// Any previous selection is dropped. Its object was not destroyed here.
		mSelFacility = null;
		mSelObj = null;
		mHoldObj = null;
	}

	//-------------------------------------------------------------------
	// 施設追加
	//-------------------------------------------------------------------
	void addFacirity(UserCityFacility uf)
	{
		// A facility in an unknown or unopened area is set to status 3 and gets no object, but it
		// is still stored in mUserFacility.
		areaInfo inf;
		if (!mAreaData.TryGetValue(uf.areaId, out inf) || inf.user.status < 2) {
			uf.status = 3;
		}
		mUserFacility[uf.dataId] = uf;

		if (uf.status == 3) {
			return;
		}
		// The root is reused if it already exists, which is how updateData moves facilities. It is
		// placed at the area corner plus posX and posY. A model is cloned now only if the template
		// for its facilityId already exists; otherwise loadFacility fills it later.
		GameObject fo = getFacilityObj(uf.dataId);
		Vector3 pos = inf.pos;
		pos.x += uf.posX;
		pos.z += uf.posY;
		fo.transform.position = pos;

		if (fo.transform.childCount <= 0) {
			assetInfo asset = null;
			if (mFacilityAsset.TryGetValue(uf.facilityId, out asset) && asset.obj != null) {
				GameObject o = Instantiate(asset.obj) as GameObject;
				o.name = asset.obj.name;
				o.transform.SetParent(fo.transform, false);
			}
		}
	}

	//-------------------------------------------------------------------
	// エリア解放
	//-------------------------------------------------------------------
	void areaOpen(areaInfo inf)
	{
		// Characters 8 to 10 of each house child's name are parsed as its number. Children
		// numbered up to the current level's releaseHouse are shown, and none are shown when no
		// level row matches.
		if (inf.cover != null) {
			inf.cover.SetActive(false);
		}
		if (inf.wall != null) {
			inf.wall.SetActive(true);
		}
		if (inf.road != null) {
			inf.road.SetActive(true);
		}
		if (inf.house != null) {
			inf.house.SetActive(true);
			ProtocolMstCityAreaPackData pad = SceneCity.GetCityAreaData(inf.user.areaId);
			CityAreaLevel lvl = pad == null ? null : pad.csvCityAreaLevelList.Find((dat)=>{return dat.level == inf.user.level;});
			int hse = lvl == null ? 0 : lvl.releaseHouse;
			foreach (Transform tp in inf.house.transform) {
				int num = int.Parse(tp.name.Substring(8, 3));
				tp.gameObject.SetActive(num <= hse);
			}
		}
	}

	//-------------------------------------------------------------------
	// エリア削除
	//-------------------------------------------------------------------
	void areaClose(areaInfo inf)
	{
		// Only the visuals change. The user record and the facilities are left untouched.
		if (inf.cover != null) {
			inf.cover.SetActive(true);
		}
		if (inf.wall != null) {
			inf.wall.SetActive(false);
		}
		if (inf.road != null) {
			inf.road.SetActive(false);
		}
		if (inf.house != null) {
			inf.house.SetActive(false);
		}
	}

	//-------------------------------------------------------------------
	// 家の時間帯表示設定
	//-------------------------------------------------------------------
	void houseSetting()
	{
		// Children ending in sdw show while mHour is below 30. Children ending in light show only
		// from 36 to 49. Anything else stays visible. Only active houses and active house children
		// are visited, so areaOpen's choice of visible houses is kept. Example: at 40, shadows are
		// off and lights are on.
		bool light = mHour < 30;
		bool dark = mHour >= 36 && mHour < 50;
		foreach (areaInfo inf in mAreaData.Values) {
			if (inf.house == null) {
				continue;
			}
			if (!inf.house.activeSelf) {
				continue;
			}
			foreach (Transform tr in inf.house.transform) {
				if (!tr.gameObject.activeSelf) {
					continue;
				}
				foreach (Transform tp in tr) {
					bool sw = false;
					if (tp.name.EndsWith("sdw")) {
						sw = light;
					} else if (tp.name.EndsWith("light")) {
						sw = dark;
					} else {
						sw = true;
					}
					tp.gameObject.SetActive(sw);
				}
			}
		}
		// The three special houses use only the light rule and have no shadow switching.
		if (mLuce.activeSelf) {
			foreach (Transform tp in mLuce.transform) {
				tp.gameObject.SetActive(!tp.name.EndsWith("light") || dark);
			}
		}
		if (mRenato.activeSelf) {
			foreach (Transform tp in mRenato.transform) {
				tp.gameObject.SetActive(!tp.name.EndsWith("light") || dark);
			}
		}
		if (mMiranda.activeSelf) {
			foreach (Transform tp in mMiranda.transform) {
				tp.gameObject.SetActive(!tp.name.EndsWith("light") || dark);
			}
		}
	}

	//-------------------------------------------------------------------
	// エリア解放チェック
	//-------------------------------------------------------------------
	void checkAreaOpen()
	{
		// Area changes and unlock markers wait while any effect in mEffectList is still alive.
		if (mEffectList.Count > 0) {
			return;
		}
		// head is the level of a type-0 facility. If there are several, the last one iterated
		// wins; if there are none, it stays 0.
		int head = 0;
		foreach (UserCityFacility uf in mUserFacility.Values) {
			ProtocolMstCityFacilityPackData fd = SceneCity.GetCityFacilityData(uf.facilityId);
			if (fd != null && fd.csvCityFacilityData.facilityType == 0) {
				head = uf.level;
			}
		}
		// The three special houses appear only once the tutorial number reaches TD_SubQuestOpen.
		mLuce.SetActive(UserData.TutorialData.TD_SubQuestOpen <= DataManager.GetUserData().TutorialNo);
		mRenato.SetActive(UserData.TutorialData.TD_SubQuestOpen <= DataManager.GetUserData().TutorialNo);
		mMiranda.SetActive(UserData.TutorialData.TD_SubQuestOpen <= DataManager.GetUserData().TutorialNo);

		// Closed areas that head now allows are collected for unlock markers. An open area whose
		// unlock level exceeds head is closed, its facilities get status 3 and lose their objects.
		// Every other area is checked for a timed level change.
		long now = TimeManager.Now.Ticks;
		bool mod = false;
		List<int> lst = new List<int>();
		foreach (KeyValuePair<int, areaInfo> kvp in mAreaData) {
			if (kvp.Value.user.status == (int)SceneCity.AREA_STATUS.CLOSE) {
				if (!mFriend && kvp.Value.data.openHeadquatersLevel <= head) {
					lst.Add(kvp.Key);
				}
			} else if (kvp.Value.data.openHeadquatersLevel > head) {
				kvp.Value.user.status = (int)SceneCity.AREA_STATUS.CLOSE;
				kvp.Value.user.level = 0;
				kvp.Value.user.workTime = 0L;
				areaClose(kvp.Value);
				// A selected facility in a closing area goes through cancelFacility instead of
				// direct destruction, so the selection state is cleared as well.
				foreach (UserCityFacility uf in mUserFacility.Values) {
					if (uf.areaId != kvp.Key) {
						continue;
					}
					if (uf.status == 3) {
						continue;
					}
					uf.status = 3;
					if (mSelFacility == uf) {
						cancelFacility();
					} else {
						GameObject fo = null;
						if (mFacilityObj.TryGetValue(uf.dataId, out fo)) {
							mFacilityObj.Remove(uf.dataId);
							ProjectUtil.destroyObj(fo);
						}
					}
				}
			} else {
				// num is the sum of the levels of this area's facilities, skipping status 1 and
				// status 3.
				int num = 0;
				foreach (UserCityFacility uf in mUserFacility.Values) {
					if (uf.areaId != kvp.Key) {
						continue;
					}
					if (uf.status == 1) {
						continue;
					}
					if (uf.status == 3) {
						continue;
					}
					num += uf.level;
				}
				ProtocolMstCityAreaPackData pad = SceneCity.GetCityAreaData(kvp.Value.user.areaId);
				// Level rows are looked up only for statuses at or above OPEN. Otherwise lvl is
				// null and both checks are skipped.
				CityAreaLevel lvl = pad == null || kvp.Value.user.status < (int)SceneCity.AREA_STATUS.OPEN ? null : pad.csvCityAreaLevelList.Find((dat)=>{return dat.level == kvp.Value.user.level;});
				long wrk = 0;
				// A downgrade starts when num is at most the current level's downFacility, and
				// workTime is stamped only on entry. Rising above it returns the area to OPEN.
				if (lvl != null) {
					//ダウンチェック
					if (lvl.downFacility >= num) {
						if (kvp.Value.user.status != (int)SceneCity.AREA_STATUS.DOWNGRADE) {
							kvp.Value.user.status = (int)SceneCity.AREA_STATUS.DOWNGRADE;
							kvp.Value.user.workTime = now;
						}
						wrk = lvl.downTime;
					} else {
						if (kvp.Value.user.status == (int)SceneCity.AREA_STATUS.DOWNGRADE) {
							kvp.Value.user.status = (int)SceneCity.AREA_STATUS.OPEN;
						}
					}
				}

				lvl = pad == null || kvp.Value.user.status < (int)SceneCity.AREA_STATUS.OPEN ? null : pad.csvCityAreaLevelList.Find((dat)=>{return dat.level == kvp.Value.user.level + 1;});
				// The upgrade check runs second, so when both conditions hold the upgrade
				// overwrites the downgrade's status, workTime and wait.
				if (lvl != null) {
					//アップチェック
					if (lvl.upFacility <= num) {
						if (kvp.Value.user.status != (int)SceneCity.AREA_STATUS.UPGRADE) {
							kvp.Value.user.status = (int)SceneCity.AREA_STATUS.UPGRADE;
							kvp.Value.user.workTime = now;
						}
						wrk = lvl.upTime;
					} else {
						if (kvp.Value.user.status == (int)SceneCity.AREA_STATUS.UPGRADE) {
							kvp.Value.user.status = (int)SceneCity.AREA_STATUS.OPEN;
						}
					}
				}

				if (kvp.Value.user.status == (int)SceneCity.AREA_STATUS.OPEN) {
					continue;
				}
				// The change completes once workTime plus the level's wait times
				// SceneCity.TIME_BASE has passed. Example: an upTime of 3 finishes at workTime + 3
				// * TIME_BASE ticks. Then the level moves by one and the area reopens.
				wrk = kvp.Value.user.workTime + wrk * SceneCity.TIME_BASE;
				if (wrk > now) {
					continue;
				}
				if (kvp.Value.user.status == (int)SceneCity.AREA_STATUS.UPGRADE) {
					kvp.Value.user.level++;
				} else if (kvp.Value.user.status == (int)SceneCity.AREA_STATUS.DOWNGRADE) {
					kvp.Value.user.level--;
				}
				kvp.Value.user.status = (int)SceneCity.AREA_STATUS.OPEN;
				areaOpen(kvp.Value);
				mod = true;
			}
		}
		if (mod) {
			houseSetting();
		}

		// Unlock markers are named area_ plus a three-digit area id under mEffectRoot. A marker
		// whose area is no longer listed is destroyed, and a marker is created only for a listed
		// area that lacks one.
		List<GameObject> lstDel = new List<GameObject>();
		foreach (Transform tp in mEffectRoot) {
			if (tp.name.IndexOf("area_") != 0) {
				continue;
			}
			int id = int.Parse(tp.name.Substring(5));
			bool del = false;
			foreach (int uid in lst) {
				if (id == uid) {
					del = true;
					break;
				}
			}
			if (del) {
				lst.RemoveAll((i)=>{return i == id;});
			} else {
				lstDel.Add(tp.gameObject);
			}
		}
		foreach (GameObject go in lstDel) {
			ProjectUtil.destroyObj(go);
		}
		foreach (int id in lst) {
			GameObject go = Instantiate(mInfoEffect) as GameObject;
			go.transform.SetParent(mEffectRoot, false);
			go.name = "area_" + id.ToString("D3");
			areaInfo inf = mAreaData[id];
			Vector3 pos = inf.pos;
			// Integer halves of the size, so odd sizes round down.
			pos.x += inf.sizeX / 2;
			pos.z += inf.sizeY / 2;
			go.transform.position = pos;
			go.SetActive(true);
		}
	}

	//-------------------------------------------------------------------
	// フィールドシーンのデータを再設定する
	// 差し替えの場合に使用する
	//-------------------------------------------------------------------
	public void reinitData(IList<UserCityArea> userArea, IList<UserCityFacility> userFacility, bool friend)
	{
		// Replaces the data over areas that are already built. Area visuals follow the new
		// statuses, and every facility object is destroyed and rebuilt while the cached templates
		// are kept. The view resets only when switching between own and friend data. initData must
		// have run first.
		mBirdRoot.SetActive(false);
		mHumanRoot.SetActive(false);
		mHour = -1;

		foreach (UserCityArea ua in userArea) {
			areaInfo inf = null;
			if (mAreaData.TryGetValue(ua.areaId, out inf)) {
				inf.user = ua;
				if (inf.user.status < 2) {
					areaClose(inf);
				} else {
					areaOpen(inf);
				}
			}
		}

		foreach (KeyValuePair<int, GameObject> kvp in mFacilityObj) {
			ProjectUtil.destroyObj(kvp.Value);
		}
		mUserFacility = new Dictionary<int, UserCityFacility>();
		mFacilityObj = new Dictionary<int, GameObject>();

		foreach (UserCityFacility uf in userFacility) {
			addFacirity(uf);
		}

		if (mFriend != friend) {
			initView();
			CheckCameraLimit();
			mFriend = friend;
		}

		checkAreaOpen();

		mSelFacility = null;
		mSelObj = null;
		mHoldObj = null;
	}

	//-------------------------------------------------------------------
	// フィールドシーンのユーザー情報を更新する
	//-------------------------------------------------------------------
	public void updateData(IList<UserCityArea> userArea, IList<UserCityFacility> userFacility)
	{
		// Applies updates in place. Facilities missing from the new list lose their record and
		// object. The rest are re-added onto their existing roots, which moves them to their new
		// positions.
		foreach (UserCityArea ua in userArea) {
			areaInfo inf = null;
			if (mAreaData.TryGetValue(ua.areaId, out inf)) {
				inf.user = ua;
				if (inf.user.status < 2) {
					areaClose(inf);
				} else {
					areaOpen(inf);
				}
			}
		}

		List<int> lst = new List<int>();
		foreach (int id in mUserFacility.Keys) {
			bool del = true;
			foreach (UserCityFacility uf in userFacility) {
				if (uf.dataId == id) {
					del = false;
					break;
				}
			}
			if (del) {
				lst.Add(id);
			}
		}
		foreach (int id in lst) {
			mUserFacility.Remove(id);
			GameObject fo = null;
			if (mFacilityObj.TryGetValue(id, out fo)) {
				mFacilityObj.Remove(id);
				ProjectUtil.destroyObj(fo);
			}
		}

		foreach (UserCityFacility uf in userFacility) {
			// The selection is re-pointed at the new record with the same dataId, so later
			// requests use the fresh data.
			if (mSelFacility != null && mSelFacility.dataId == uf.dataId) {
				mSelFacility = uf;
			}
			addFacirity(uf);
		}
	}

	//-------------------------------------------------------------------
	// フィールドシーンの施設表示を更新する
	//-------------------------------------------------------------------
	private void dispFacility()
	{
		// Shows exactly one child of each facility model per frame. During build or upgrade it is
		// the scaffold while time remains and the complete marker once done. Otherwise it is the
		// level's assetName with its last character replaced by the model name's last character,
		// the skin digit.
		mFieldData.SetActive(true);
		foreach (Transform tp in mFacilityData) {
			if (tp.childCount <= 0) {
				continue;
			}
			Transform tb = tp.GetChild(0);
			foreach (Transform tc in tb) {
				tc.gameObject.SetActive(false);
			}
			string build = mBuildPutup.name;
			UserCityFacility uf = null;
			if (mUserFacility.TryGetValue(int.Parse(tp.name), out uf)) {
				// Build status counts only for a placed facility (areaId 0 or more). The unplaced
				// temporary record shows its level model.
				if (uf.status == (int)SceneCity.FACILITY_STATUS.UPGRADE) {
					//建設中
					if (uf.IsActionComplete(TimeManager.Now) > 0L) {
						build = mBuildPutup.name;
					} else {
						build = mBuildComp.name;
					}
				} else if (uf.status == (int)SceneCity.FACILITY_STATUS.BUILD && uf.areaId >= 0) {
					//建設中
					if (uf.IsActionComplete(TimeManager.Now) > 0L) {
						build = mBuildPutup.name;
					} else {
						build = mBuildComp.name;
					}
				} else {
					ProtocolMstCityFacilityPackData fd = SceneCity.GetCityFacilityData(uf.facilityId);
					if (fd != null) {
						CityFacilityLevel fl = fd.csvCityFacilityLevelList.Find((dat)=>{return dat.level == uf.level;});
						if (fl != null) {
							char[] cl = fl.assetName.ToCharArray();
							char[] cp = tb.name.ToCharArray();
							cl[cl.Length - 1] = cp[cp.Length - 1];
							build = new string(cl);
						}
					}
				}
				// For the tutorial facility with nothing selected, the name becomes the complete
				// marker when mTutorialId is negative and empty otherwise. While a different
				// facility is selected the name is empty.
				int id = Mathf.Abs(mTutorialId);
				if (id == uf.dataId) {
					if (mSelFacility == null) {
						build = mTutorialId < 0 ? mBuildComp.name : string.Empty;
					} else if (mSelFacility.dataId != id) {
						build = string.Empty;
					}
				}
			}
			Transform ft = ProjectUtil.findObj(tb, build);
			if (ft != null) {
				ft.gameObject.SetActive(true);
			}
		}
	}

	//-------------------------------------------------------------------
	// 施設アセットロード
	//-------------------------------------------------------------------
	private void loadFacility()
	{
		// Fills empty facility roots over several frames. The first sight of a facilityId records
		// its skinned asset name and starts the bundle load. Once the bundle is loaded, the
		// template is built and the bundle unloaded. After that, every empty root gets a clone.
		foreach (KeyValuePair<int, GameObject> kvp in mFacilityObj) {
			if (kvp.Value.transform.childCount > 0) {
				continue;
			}
			UserCityFacility uf = null;
			if (!mUserFacility.TryGetValue(kvp.Key, out uf)) {
				continue;
			}
			ProtocolMstCityFacilityPackData fd = SceneCity.GetCityFacilityData(uf.facilityId);
			if (fd == null) {
				continue;
			}
			assetInfo asset = null;
			if (mFacilityAsset.TryGetValue(uf.facilityId, out asset)) {
				if (asset.obj == null) {
					if (AssetUtil.CheckAssetBundleLoaded(asset.asset)) {
						asset.obj = instantiateFacility(fd.csvCityFacilityData, asset.asset);
						AssetUtil.UnloadAssetBundle(asset.asset, AssetManager.OWNER.SceneCity, true);
					}
				} else {
					GameObject o = Instantiate(asset.obj) as GameObject;
					o.name = asset.obj.name;
					o.transform.SetParent(kvp.Value.transform, false);
				}
			} else {
				char[] c = fd.csvCityFacilityData.assetName.ToCharArray();
				// The skin number is added to the last character's code. Example: skin 2 on a name
				// ending in '0' ends it in '2'.
				c[c.Length - 1] += (char)getSkin(fd.csvCityFacilityData.facilityId);
				asset = new assetInfo();
				asset.asset = new string(c);
				asset.obj = null;
				mFacilityAsset.Add(uf.facilityId, asset);
				AssetUtil.LoadAssetBundle("City/City_Facility/" + asset.asset, AssetManager.OWNER.SceneCity);
			}
		}
	}

	//-------------------------------------------------------------------
	// インスタンス作成
	//-------------------------------------------------------------------
	private GameObject instantiateFacility(CityFacilityData fd, string asset)
	{
		// Builds a template named with the facilityId in D5 form and the asset name, under the
		// inactive UnUse node. It adds scaffold and complete markers scaled width/40 by height/40,
		// with y their average. Example: a 40 by 80 footprint gives (1, 1.5, 2). All children
		// start hidden for dispFacility to choose from.
		GameObject nam = AssetUtil.InstantiateAssetBundle(asset, mBuild.transform.parent);
		if (nam == null) {
			return nam;
		}
		nam.name = fd.facilityId.ToString("D5") + "_" + asset;
		Vector3 loc = new Vector3((float)fd.width/40.0f, 1.0f, (float)fd.height/40.0f);
		loc.y = (loc.x + loc.z) * 0.5f;
		GameObject go = Instantiate(mBuildComp) as GameObject;
		go.name = mBuildComp.name;
		go.transform.SetParent(nam.transform, false);
		go.transform.localScale = loc;
		go = Instantiate(mBuildPutup) as GameObject;
		go.name = mBuildPutup.name;
		go.transform.SetParent(nam.transform, false);
		go.transform.localScale = loc;
		foreach (Transform tp in nam.transform) {
			tp.gameObject.SetActive(false);
		}

		return nam;
	}

	//-------------------------------------------------------------------
	// 施設アセットロード品削除
	//-------------------------------------------------------------------
	public void unloadFacility()
	{
		// Destroys every facility model and drops the cached templates, so loadFacility starts
		// over. Entries whose asset name starts with city_001 stay cached. A template that never
		// loaded has its bundle unloaded instead.
		foreach (GameObject go in mFacilityObj.Values) {
			foreach (Transform tp in go.transform) {
				ProjectUtil.destroyObj(tp.gameObject);
			}
		}
		List<int> lst = new List<int>(mFacilityAsset.Keys);
		foreach(int id in lst) {
			assetInfo asset = mFacilityAsset[id];
			if (asset.asset.IndexOf("city_001") == 0) {
				continue;
			}
			if (asset.obj == null) {
				AssetUtil.UnloadAssetBundle(asset.asset, AssetManager.OWNER.SceneCity, true);
			} else {
				AssetUtil.DestroyAssetBundle(asset.obj);
			}
			asset.obj = null;
			mFacilityAsset.Remove(id);
		}
	}

	//-------------------------------------------------------------------
	// 施設情報確認
	//-------------------------------------------------------------------
	private void checkFacility()
	{
		foreach (Transform tp in mFacilityData) {
			// Collectible facilities go on the collect layer. While a facility is held outside
			// friend view, every facility goes on the sub layer, except a movable held one, which
			// goes on the move layer and draws on top with the grid.
			int layer = mCollectFacility.Contains(int.Parse(tp.name)) ? mCollectLayer : mDefaultLayer;
			if (mSelObj != null && mHoldObj != null && !mFriend) {
				layer = mSubLayer;
				if (mSelFacility != null && tp.gameObject == mSelObj) {
					ProtocolMstCityFacilityPackData fd = SceneCity.GetCityFacilityData(mSelFacility.facilityId);
					if (fd != null && fd.csvCityFacilityData.isMove != 0) {
						layer = mMovLayer;
					}
				}
			}
			ProjectUtil.SetLayer(tp.gameObject, layer);
		}
		foreach (areaInfo inf in mAreaData.Values) {
			// While holding, walls move to the sub layer together with the facilities.
			ProjectUtil.SetLayer(inf.wall, (mSelObj != null && mHoldObj != null && !mFriend) ? mSubLayer : mDefaultLayer);
		}

		// The marker shows for a selection that is not held, skipping the frame it was selected
		// on. The arrow shows only while holding.
		mSelMark.SetActive(mSelObj != null && mHoldObj == null && !mSelNow);
		mSelNow = false;
		mSelArrow.SetActive(mSelObj != null && mHoldObj != null);

		if (mSelObj != null) {
			Vector3 pos = mSelObj.transform.position;
			Vector3 sca = Vector3.one;
			// Both markers sit at the collider centre, scaled by the scaffold's footprint scale
			// from instantiateFacility. The arrow sits one unit higher.
			BoxCollider bc = ProjectUtil.findComponent<BoxCollider>(mSelObj.transform);
			if (bc != null) {
				pos = bc.transform.position;
				pos.x += bc.center.x;
				pos.z += bc.center.z;
				Transform bp = ProjectUtil.findObj(bc.transform, "facility_build_putup");
				if (bp != null) {
					sca.x = bp.localScale.x;
					sca.z = bp.localScale.z;
				}
			}
			mSelMark.transform.position = pos;
			mSelMark.transform.localScale = sca;
			pos.y += 1.0f;
			mSelArrow.transform.position = pos;
			mSelArrow.transform.localScale = sca;
		}
	}

	//-------------------------------------------------------------------
	// 施設スキン取得
	//-------------------------------------------------------------------
	public int getSkin(int id)
	{
		// Returns the skinType recorded for this facilityId, or 0 when none is recorded. Friend
		// view reads the friend list. Own data is read only when DataManager's registration check
		// passes.
		int skin = 0;
		List<UserCitySkin> lst = null;
		if (mFriend) {
			lst = DataManager.GetFriendCityData().friendCitySkinList;
		} else if (DataManager.IsRegistDorbetorId()) {
			lst = DataManager.GetUserCityData().userCitySkinList;
		}
		if (lst != null) {
			foreach (UserCitySkin us in lst) {
				if (us.facilityId == id) {
					skin = us.skinType;
					break;
				}
			}
		}
		return skin;
	}

	//-------------------------------------------------------------------
	// エリアユーザー情報取得
	//-------------------------------------------------------------------
	public List<UserCityArea> getUserArea()
	{
		// A new list built from the live area records each call.
		List<UserCityArea> lst = new List<UserCityArea>();
		foreach (areaInfo inf in mAreaData.Values) {
			lst.Add(inf.user);
		}
		return lst;
	}

	//-------------------------------------------------------------------
	// 施設ユーザー情報取得
	//-------------------------------------------------------------------
	public List<UserCityFacility> getUserFacility()
	{
		// A new list of the current records, including status-3 ones and any temporary 99999
		// record.
		return new List<UserCityFacility>(mUserFacility.Values);
	}

	//-------------------------------------------------------------------
	// タッチしているかどうか
	//-------------------------------------------------------------------
	public bool isTouch()
	{
		// Counts unreleased touches.
		return mTouchData.Count > 0;
	}

	//-------------------------------------------------------------------
	// エリア解放
	//-------------------------------------------------------------------
	public void openArea(int id)
	{
		areaInfo inf = null;
		// Only a CLOSE area can be released. It moves to RELEASE at level 0, plays the open
		// effect, sets the glide target to its centre and removes its unlock marker.
		if (!mAreaData.TryGetValue(id, out inf) || inf.user.status != (int)SceneCity.AREA_STATUS.CLOSE) {
			return;
		}
		inf.user.status = (int)SceneCity.AREA_STATUS.RELEASE;
		inf.user.level = 0;
		inf.user.workTime = 0L;
		setAreaEffect(inf);
		mTargetPoint = inf.pos;
		mTargetPoint.x += inf.sizeX / 2;
		mTargetPoint.z += inf.sizeY / 2;

		List<GameObject> lst = new List<GameObject>();
		foreach (Transform tp in mEffectRoot) {
			if (tp.name.IndexOf("area_") != 0) {
				continue;
			}
			if (int.Parse(tp.name.Substring(5)) == id) {
				lst.Add(tp.gameObject);
			}
		}
		foreach (GameObject go in lst) {
			ProjectUtil.destroyObj(go);
		}
	}

	//-------------------------------------------------------------------
	// エリア閉鎖
	//-------------------------------------------------------------------
	public void closeArea(int id)
	{
		areaInfo inf = null;
		if (!mAreaData.TryGetValue(id, out inf)) {
			return;
		}
		// Closes the area's user record and hides its visuals. Facility records and objects are
		// left as they are.
		inf.user.status = (int)SceneCity.AREA_STATUS.CLOSE;
		inf.user.level = 0;
		inf.user.workTime = 0L;
		areaClose(inf);
	}

	//-------------------------------------------------------------------
	// 施設情報確定
	//-------------------------------------------------------------------
	public int settingFacility()
	{
		// Commits the selection, always clears it, and returns the request id or -1. With no valid
		// spot, a new build is cancelled and a placed facility keeps its stored place. Otherwise a
		// build request, a move from KEEP, or a plain move is sent; the 99999 temporary record is
		// cancelled.
		int apiId = -1;
		if (mSelFacility != null) {
			bool build = mSelFacility.areaId < 0 && mSelFacility.status == (int)SceneCity.FACILITY_STATUS.NONE;
			if (mSelArea < 0) {
				if (build) {
					cancelFacility();
				}
			} else {
				mSelFacility.areaId = mSelArea;
				mSelFacility.posX = mSelPosX;
				mSelFacility.posY = mSelPosY;
				string se = "srb_se_facility_move";
				if (build) {
					se = "srb_se_facility_build";
					apiId = DataManager.GetUserCityData().RequestActionBuildRequest(mSelFacility.facilityId, mSelFacility.areaId, mSelFacility.posX, mSelFacility.posY);
				} else if (mSelFacility.status == (int)SceneCity.FACILITY_STATUS.KEEP) {
					mSelFacility.status = (int)SceneCity.FACILITY_STATUS.NONE;
					apiId = DataManager.GetUserCityData().RequestActionSetMove(mSelFacility.dataId, mSelFacility.facilityId, mSelFacility.areaId, mSelFacility.posX, mSelFacility.posY);
				} else if (mSelFacility.status == (int)SceneCity.FACILITY_STATUS.NONE && mSelFacility.dataId >= 99999) {
					cancelFacility();
				} else {
					apiId = DataManager.GetUserCityData().RequestActionSetMove(mSelFacility.dataId, mSelFacility.facilityId, mSelFacility.areaId, mSelFacility.posX, mSelFacility.posY);
				}
				SoundManager.Play(se, false);
			}
		}
		mSelFacility = null;
		mSelObj = null;
		mHoldObj = null;
		return apiId;
	}

	//-------------------------------------------------------------------
	// 施設収納
	//-------------------------------------------------------------------
	public int storageFacility()
	{
		// Marks the selection KEEP before sending the request. cancelFacility then only deselects
		// a placed facility, so its object stays.
		int apiId = -1;
		if (mSelFacility != null) {
			mSelFacility.status = (int)SceneCity.FACILITY_STATUS.KEEP;
			SoundManager.Play("srb_se_facility_remove", false);
			apiId = DataManager.GetUserCityData().RequestActionKeep(mSelFacility.dataId);
		}
		cancelFacility();
		return apiId;
	}

	//-------------------------------------------------------------------
	// 施設からの収穫
	//-------------------------------------------------------------------
	public int collectFacility(UserCityFacility uf)
	{
		// Sends a harvest only when GetProductNum reports something at the facility's current
		// level; otherwise returns -1.
		int apiId = -1;
		if (uf != null) {
			ProtocolMstCityFacilityPackData fd = SceneCity.GetCityFacilityData(uf.facilityId);
			if (fd != null) {
				CityFacilityLevel fl = fd.csvCityFacilityLevelList.Find((dat)=>{return dat.level == uf.level;});
				if (fl != null) {
					int num = uf.GetProductNum(TimeManager.Now, fl, 0);
					if (num > 0) {
						apiId = DataManager.GetUserCityData().RequestActionHarvest(uf.dataId);
					}
				}
			}
		}
		return apiId;
	}

	//-------------------------------------------------------------------
	// 施設からの収穫結果
	//-------------------------------------------------------------------
	public int collectResult(UserCityFacility uf)
	{
		// Reads the first item of the last action result. When its count is positive, the matching
		// resource effect plays at the facility's collider centre. An unknown item id still
		// returns the count, without an effect.
		int num = 0;
		ProtocolCityActionResultData acr = DataManager.GetUserCityData().lastResuestActionResult;
		if (acr != null) {
			List<ProtocolItemData> lst = acr.getItem;
			if (lst != null && lst.Count > 0) {
				num = lst[0].num;
				if (num > 0) {
					GameObject obj = null;
					if (mFacilityObj.TryGetValue(uf.dataId, out obj)) {
						GameObject go = null;
						switch (lst[0].itemId) {
						case ItemDef.ITEM_ID_GOOLD:
							go = Instantiate(mGoldEffect) as GameObject;
							break;
						case ItemDef.ITEM_ID_CITY_MATERIAL000:
							go = Instantiate(mWoodEffect) as GameObject;
							break;
						case ItemDef.ITEM_ID_CITY_MATERIAL001:
							go = Instantiate(mStoneEffect) as GameObject;
							break;
						case ItemDef.ITEM_ID_CITY_MATERIAL002:
							go = Instantiate(mJewelEffect) as GameObject;
							break;
						}
						if (go != null) {
							go.transform.SetParent(mEffectRoot, false);
							Vector3 pos = obj.transform.position;
							BoxCollider bc = ProjectUtil.findComponent<BoxCollider>(obj.transform);
							if (bc != null) {
								pos = bc.transform.position;
								pos.x += bc.center.x;
								pos.z += bc.center.z;
							}
							go.transform.position = pos;
							go.SetActive(true);
							mEffectList.Add(go);
						}
					}
				}
			}
		}
		return num;
	}

	//-------------------------------------------------------------------
	// 施設強化実行
	//-------------------------------------------------------------------
	public int upgradeFacility(bool stone)
	{
		// The status becomes UPGRADE locally before the request, then the selection is cleared.
		int apiId = -1;
		if (mSelObj != null && mSelFacility != null) {
			mSelFacility.status = (int)SceneCity.FACILITY_STATUS.UPGRADE;
			SoundManager.Play("srb_se_facility_build", false);
			apiId = DataManager.GetUserCityData().RequestActionUpgradeRequest(mSelFacility.dataId, stone);
		}
		cancelFacility();
		return apiId;
	}

	//-------------------------------------------------------------------
	// 施設強化完了
	//-------------------------------------------------------------------
	public int upgradeFinishFacility()
	{
		int apiId = -1;
		// Acts only once the action time has passed (IsActionComplete at or below 0). The level
		// increments locally, the view glides to the facility and the completion effect plays.
		if (mSelObj != null && mSelFacility != null && mSelFacility.IsActionComplete(TimeManager.Now) <= 0L) {
			mSelFacility.status = (int)SceneCity.FACILITY_STATUS.NONE;
			mSelFacility.level++;
			setTargetPos(mSelObj);
			setCompleteEffect();
			apiId = DataManager.GetUserCityData().RequestActionUpgradeComplete(mSelFacility.dataId);
		}
		return apiId;
	}

	//-------------------------------------------------------------------
	// 遅延建設実行
	//-------------------------------------------------------------------
	public int upgradeEndFacility(UserCityFacility uf)
	{
		// Uses the selection when uf is null. Only UPGRADE status sends the force request.
		int apiId = -1;
		if (uf == null) {
			uf = mSelFacility;
		}
		if (uf != null && uf.status == (int)SceneCity.FACILITY_STATUS.UPGRADE) {
			apiId = DataManager.GetUserCityData().RequestActionUpgradeForce(uf.dataId);
		}
		return apiId;
	}

	//-------------------------------------------------------------------
	// 工房作成実行
	//-------------------------------------------------------------------
	public int productionReqFacility()
	{
		int apiId = -1;
		// Only IN_SERVICE status sends the request, and the status becomes NONE locally first.
		if (mSelFacility != null && mSelFacility.status == (int)SceneCity.FACILITY_STATUS.IN_SERVICE) {
			mSelFacility.status = (int)SceneCity.FACILITY_STATUS.NONE;
			apiId = DataManager.GetUserCityData().RequestActionWorkRequest(mSelFacility.dataId);
		}
		return apiId;
	}

	//-------------------------------------------------------------------
	// 工房作成完了
	//-------------------------------------------------------------------
	public int productionCollectFacility(UserCityFacility uf)
	{
		int apiId = -1;
		// Only WORKING status sends the request, and the status becomes NONE locally first.
		if (uf != null && uf.status == (int)SceneCity.FACILITY_STATUS.WORKING) {
			uf.status = (int)SceneCity.FACILITY_STATUS.NONE;
			apiId = DataManager.GetUserCityData().RequestActionWorkComplete(uf.dataId);
		}
		return apiId;
	}

	//-------------------------------------------------------------------
	// 施設選択解除
	//-------------------------------------------------------------------
	public void cancelFacility()
	{
		// Deselects the facility. A record with no area is removed along with its object. A placed
		// record not at status 3 is only deselected and resetPosition returns its object home. A
		// status-3 record loses its object. Touches resting on a destroyed object are unresolved
		// first.
		if (mSelFacility != null) {
			if (mSelFacility.areaId < 0) {
				mUserFacility.Remove(mSelFacility.dataId);
			} else if (mSelFacility.status != 3) {
				mSelObj = null;
				mHoldObj = null;
			}
			mSelFacility = null;
		}
		if (mSelObj != null) {
			if (mHoldObj == mSelObj) {
				mHoldObj = null;
			}
			foreach (touchData td in mTouchData) {
				Transform tp = td.obj == null ? null : td.obj.transform.parent;
				if (tp != null && tp.gameObject == mSelObj) {
					td.obj = null;
				}
			}
			mFacilityObj.Remove(int.Parse(mSelObj.name));
			ProjectUtil.destroyObj(mSelObj);
			mSelObj = null;
			mHoldObj = null;
		}
	}

	//-------------------------------------------------------------------
	// 施設作製
	//-------------------------------------------------------------------
	public void createFacility(int id)
	{
		// Creates a temporary record with dataId 99999 and no area, then selects and holds it at
		// screen centre through relocateFacility.
		UserCityFacility uf = new UserCityFacility();
		uf.dataId = 99999;
		uf.facilityId = id;
		uf.level = 1;
		uf.status = (int)SceneCity.FACILITY_STATUS.NONE;
		uf.areaId = -1;
		uf.posX = uf.posY = 0;
		uf.actionStartTime = 0L;
		uf.actionFinishTime = 0L;
		mUserFacility[uf.dataId] = uf;
		relocateFacility(uf.dataId);
	}

	//-------------------------------------------------------------------
	// 施設再設置
	//-------------------------------------------------------------------
	public void relocateFacility(int id)
	{
		// Sets mSelFacility whenever the record exists, even if it cannot move. Only a movable
		// facility outside friend view gets an object, centred under the screen centre, and is
		// held with mSelArea -1.
		if (!mUserFacility.TryGetValue(id, out mSelFacility)) {
			return;
		}
		ProtocolMstCityFacilityPackData fd = SceneCity.GetCityFacilityData(mSelFacility.facilityId);
		if (fd != null && fd.csvCityFacilityData.isMove != 0 && !mFriend) {
			mSelObj = getFacilityObj(mSelFacility.dataId);
			mSelNow = true;
			Vector3 pos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0.0f);
			Ray r = mCamera.ScreenPointToRay(pos);
			RaycastHit h;
			if (mAreaColli.Raycast(r, out h, 20000.0f)) {
				pos = h.point;
			} else if (mTouchColli.Raycast(r, out h, 20000.0f)) {
				pos = h.point;
			} else {
				pos = mCamera.ScreenToWorldPoint(pos);
			}
			pos.x -= (float)fd.csvCityFacilityData.width * 0.5f;
			pos.z -= (float)fd.csvCityFacilityData.height * 0.5f;
			mSelObj.transform.position = pos;
			mHoldObj = mSelObj;
			mSelOffset = Vector3.zero;
			mSelArea = -1;
		}
	}

	//-------------------------------------------------------------------
	// 施設作製完了
	//-------------------------------------------------------------------
	public int buildFinishFacility()
	{
		int apiId = -1;
		// Requires the action time to have passed. The effect and glide run for any facility, but
		// the tutorial facility keeps its status and sends nothing.
		if (mSelObj != null && mSelFacility != null && mSelFacility.IsActionComplete(TimeManager.Now) <= 0L) {
			setTargetPos(mSelObj);
			setCompleteEffect();
			if (mTutorialId != mSelFacility.dataId) {
				mSelFacility.status = (int)SceneCity.FACILITY_STATUS.NONE;
				apiId = DataManager.GetUserCityData().RequestActionBuildComplete(mSelFacility.dataId);
			}
		}
		return apiId;
	}

	//-------------------------------------------------------------------
	// 施設作製強制
	//-------------------------------------------------------------------
	public int buildEndFacility(UserCityFacility uf)
	{
		// Uses the selection when uf is null. Only BUILD status sends the force request.
		int apiId = -1;
		if (uf == null) {
			uf = mSelFacility;
		}
		if (uf != null && uf.status == (int)SceneCity.FACILITY_STATUS.BUILD) {
			apiId = DataManager.GetUserCityData().RequestActionBuildForce(uf.dataId);
		}
		return apiId;
	}

	//-------------------------------------------------------------------
	// 施設移動実行可
	//-------------------------------------------------------------------
	public bool isValidSelMove()
	{
		// True while holding, unless checkPosition marked the facility unmovable (-50) or found
		// nothing held (-100).
		return mSelObj != null && mSelObj == mHoldObj && mSelArea > -10;
	}

	//-------------------------------------------------------------------
	// 施設設置実行可
	//-------------------------------------------------------------------
	public bool isValidSelPos()
	{
		// True only when the last checkPosition found a free spot in an area.
		return mSelArea >= 0;
	}

	//-------------------------------------------------------------------
	// ホールド状態
	//-------------------------------------------------------------------
	public bool isHold()
	{
		return mSelObj != null && mSelObj == mHoldObj;
	}

	//-------------------------------------------------------------------
	// ホールド停止
	//-------------------------------------------------------------------
	public void clrHold()
	{
		// Stops holding but keeps the selection, so the selection marker shows again.
		mHoldObj = null;
	}

	//-------------------------------------------------------------------
	// ホールド開始
	//-------------------------------------------------------------------
	public void setHold()
	{
		// Resets the grab offset, so the next grab in checkTouch records it again.
		mHoldObj = mSelObj;
		mSelOffset = Vector3.zero;
	}

	//-------------------------------------------------------------------
	// 選択施設情報取得
	//-------------------------------------------------------------------
	public UserCityFacility getSelFacility()
	{
		return mSelFacility;
	}

	//-------------------------------------------------------------------
	// 選択施設情報設定
	//-------------------------------------------------------------------
	public void setSelFacility(UserCityFacility uf)
	{
		GameObject obj = null;
		if (uf != null && mFacilityObj.TryGetValue(uf.dataId, out obj)) {
			mSelFacility = uf;
			mSelObj = obj;
			mSelNow = true;
			mHoldObj = null;
		}
	}

	//-------------------------------------------------------------------
	// タップ施設情報取得
	//-------------------------------------------------------------------
	public UserCityFacility getTouchFacility()
	{
		return mTouchFacility;
	}

	//-------------------------------------------------------------------
	// 収穫モード
	//-------------------------------------------------------------------
	public void setCollectAll()
	{
		mCollectAll = true;
	}

	//-------------------------------------------------------------------
	// 収穫モード中
	//-------------------------------------------------------------------
	public bool isCollectAll()
	{
		return mCollectAll;
	}

	//-------------------------------------------------------------------
	// 収穫可能設定
	//-------------------------------------------------------------------
	public void setCollectFacility(List<int> lst)
	{
		mCollectFacility = lst;
	}

	//-------------------------------------------------------------------
	// 指定施設スクリーン座標場所取得
	//-------------------------------------------------------------------
	public Vector3 getFacilityScreenPos(int id, bool btm = false)
	{
		// Returns the screen centre with z -1 when the facility or its collider is missing, and z
		// 1 on success. btm picks the collider base instead of the base raised by the collider
		// height.
		Vector3 pos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, -1.0f);
		GameObject obj = null;
		if (mFacilityObj.TryGetValue(id, out obj)) {
			BoxCollider bc = ProjectUtil.findComponent<BoxCollider>(obj.transform);
			if (bc != null) {
				pos = bc.transform.position;
				pos.x += bc.center.x;
				pos.z += bc.center.z;
				if (!btm) {
					pos.y += bc.size.y;
				}
				pos = mCamera.WorldToScreenPoint(pos);
				pos.z = 1.0f;
			}
		}
		return pos;
	}

	//-------------------------------------------------------------------
	// 施設情報による注視座標設定
	//-------------------------------------------------------------------
	public void setTargetPos(UserCityFacility uf)
	{
		GameObject obj = null;
		if (uf != null && mFacilityObj.TryGetValue(uf.dataId, out obj)) {
			setTargetPos(obj);
		}
	}

	//-------------------------------------------------------------------
	// 施設情報による注視座標設定
	//-------------------------------------------------------------------
	private void setTargetPos(GameObject obj)
	{
		// Uses the collider object's position when a collider exists, not the collider's centre
		// offset.
		mTargetPoint = obj.transform.position;
		BoxCollider bc = ProjectUtil.findComponent<BoxCollider>(obj.transform);
		if (bc != null) {
			mTargetPoint = bc.transform.position;
		}
	}

	//-------------------------------------------------------------------
	// エリア情報による注視座標設定
	//-------------------------------------------------------------------
	public void setTargetPos(int id)
	{
		areaInfo inf = null;
		if (mAreaData.TryGetValue(id, out inf)) {
			mTargetPoint = inf.pos;
			mTargetPoint.x += inf.sizeX * 0.5f;
			mTargetPoint.z += inf.sizeY * 0.5f;
		}
	}

	//-------------------------------------------------------------------
	// エリアスクリーン座標場所取得
	//-------------------------------------------------------------------
	public Vector3 getAreaScreenPos(int id)
	{
		// On success z is the depth from WorldToScreenPoint; otherwise it is -1 at the screen
		// centre.
		Vector3 pos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, -1.0f);
		areaInfo inf = null;
		if (mAreaData.TryGetValue(id, out inf)) {
			pos = inf.pos;
			pos.x += inf.sizeX * 0.5f;
			pos.z += inf.sizeY * 0.5f;
			pos = mCamera.WorldToScreenPoint(pos);
		}
		return pos;
	}

	//-------------------------------------------------------------------
	// ルチ子スクリーン座標場所取得
	//-------------------------------------------------------------------
	public Vector3 getLuceScreenPos()
	{
		// Point 10 units above the house. Returns z -1 at the screen centre in friend view or
		// while the house is hidden; the next two methods follow the same rule.
		Vector3 pos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, -1.0f);
		if (!mFriend && mLuce.activeSelf) {
			pos = mCamera.WorldToScreenPoint(mLuce.transform.position + new Vector3(0.0f, 10.0f, 0.0f));
			pos.z = 1.0f;
		}
		return pos;
	}

	//-------------------------------------------------------------------
	// ルナソーレ課スクリーン座標場所取得
	//-------------------------------------------------------------------
	public Vector3 getRenatoScreenPos()
	{
		Vector3 pos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, -1.0f);
		if (!mFriend && mRenato.activeSelf) {
			pos = mCamera.WorldToScreenPoint(mRenato.transform.position + new Vector3(0.0f, 10.0f, 0.0f));
			pos.z = 1.0f;
		}
		return pos;
	}

	//-------------------------------------------------------------------
	// ミランダスクリーン座標場所取得
	//-------------------------------------------------------------------
	public Vector3 getMirandaScreenPos()
	{
		Vector3 pos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, -1.0f);
		if (!mFriend && mMiranda.activeSelf) {
			pos = mCamera.WorldToScreenPoint(mMiranda.transform.position + new Vector3(0.0f, 10.0f, 0.0f));
			pos.z = 1.0f;
		}
		return pos;
	}

	//-------------------------------------------------------------------
	// 開発済みエリア数取得
	//-------------------------------------------------------------------
	public int getAreaDevlop()
	{
		// Counts whole cells in open areas with areaId above 1. Example: 100 by 60 with cellSize
		// 20 gives 5 * 3 = 15.
		int num = 0;
		foreach (areaInfo inf in mAreaData.Values) {
			if (inf.data.areaId > 1 && inf.user.status >= 2) {
				num += inf.sizeX / cellSize * (inf.sizeY / cellSize);
			}
		}
		return num;
	}

	//-------------------------------------------------------------------
	// エリア解放による召喚ガチャ回数補正
	//-------------------------------------------------------------------
	public int getAreaDevlopBase()
	{
		// Sums revivalRatio over the same areas getAreaDevlop counts.
		int num = 0;
		foreach (areaInfo inf in mAreaData.Values) {
			if (inf.data.areaId > 1 && inf.user.status >= 2) {
				num += inf.data.revivalRatio;
			}
		}
		return num;
	}

	//-------------------------------------------------------------------
	// タップしたエリアマスタデータ取得
	//-------------------------------------------------------------------
	public CityAreaData getTouchArea()
	{
		// One-shot read: the stored area is returned once and then cleared.
		CityAreaData ret = mTouchArea;
		mTouchArea = null;
		return ret;
	}

	//-------------------------------------------------------------------
	// エリアマスタデータ設定
	//-------------------------------------------------------------------
	public void setTouchArea(int id)
	{
		areaInfo inf = null;
		if (mAreaData.TryGetValue(id, out inf)) {
			mTouchArea = inf.data;
		}
	}

	//-------------------------------------------------------------------
	// 施設オブジェクト設定
	//-------------------------------------------------------------------
	private GameObject getFacilityObj(int id)
	{
		// Creates and registers a root named with the D5 dataId when none exists, so parsing the
		// name recovers the dataId.
		GameObject fo = null;
		if (!mFacilityObj.TryGetValue(id, out fo)) {
			fo = new GameObject(id.ToString("D5"));
			fo.transform.SetParent(mFacilityData, false);
			mFacilityObj.Add(id, fo);
		}
		return fo;
	}

	//-------------------------------------------------------------------
	// 強化完了エフェクト
	//-------------------------------------------------------------------
	private void setCompleteEffect()
	{
		// Needs mSelObj. The effect is registered so that ctrlEffect removes it and checkAreaOpen
		// waits for it.
		GameObject go = Instantiate(mCompleteEffect) as GameObject;
		go.transform.SetParent(mEffectRoot, false);
		Vector3 pos = mSelObj.transform.position;
		BoxCollider bc = ProjectUtil.findComponent<BoxCollider>(mSelObj.transform);
		if (bc != null) {
			pos = bc.transform.position;
			pos.x += bc.center.x;
			pos.z += bc.center.z;
		}
		go.transform.position = pos;
		go.SetActive(true);
		mEffectList.Add(go);
	}

	//-------------------------------------------------------------------
	// エリア解放エフェクト
	//-------------------------------------------------------------------
	private void setAreaEffect(areaInfo inf)
	{
		// Plays at the area's centre, rounded down, and is registered like the other effects.
		GameObject go = Instantiate(mAreaEffect) as GameObject;
		go.transform.SetParent(mEffectRoot, false);
		Vector3 pos = inf.pos;
		pos.x += inf.sizeX / 2;
		pos.z += inf.sizeY / 2;
		go.transform.position = pos;
		go.SetActive(true);
		mEffectList.Add(go);
	}

	//-------------------------------------------------------------------
	// エフェクト管理
	//-------------------------------------------------------------------
	private void ctrlEffect()
	{
		// An effect is kept while its Animator's normalizedTime is below its state length or its
		// ParticleSystem is playing. One with neither component is removed on the next frame.
		List<GameObject> lst = new List<GameObject>();
		foreach (GameObject go in mEffectList) {
			Animator an = ProjectUtil.findComponent<Animator>(go.transform);
			if (an != null) {
				AnimatorStateInfo i = an.GetCurrentAnimatorStateInfo(0);
				if (i.normalizedTime >= i.length) {
					an = null;
				}
			}
			ParticleSystem ps = ProjectUtil.findComponent<ParticleSystem>(go.transform);
			if (ps != null) {
				if (!ps.isPlaying) {
					ps = null;
				}
			}
			if (an == null && ps == null) {
				lst.Add(go);
			}
		}
		foreach (GameObject go in lst) {
			mEffectList.Remove(go);
			ProjectUtil.destroyObj(go);
		}
	}

	//-------------------------------------------------------------------
	// 鳥制御
	//-------------------------------------------------------------------
	private void ctrlBird()
	{
		// Birds show only while input is unblocked and mHour is below 42.
		mBirdRoot.SetActive(mBlur != null && !mBlur.enabled && !SceneManager.GetInstance().Fade && mHour < 42);
		float flyY = 50.0f;		//鳥の位置

		//ユーザーの鳥出しチェック
		List<birdInfo> lst = new List<birdInfo>();
		// Birds are removed when their area is unknown, no longer open, or below their level.
		foreach (birdInfo inf in mBirdData) {
			areaInfo ar = null;
			if (mAreaData.TryGetValue(inf.area, out ar)) {
				if (ar.user.status < 2) {
					lst.Add(inf);
				} else if (ar.user.level < inf.level) {
					lst.Add(inf);
				}
			} else {
				lst.Add(inf);
			}
		}
		foreach (birdInfo inf in lst) {
			ProjectUtil.destroyObj(inf.obj.gameObject);
			inf.obj = null;
			mBirdData.Remove(inf);
		}
		foreach (areaInfo ar in mAreaData.Values) {
			if (ar.user.status < 2) {
				continue;
			}
			// Level n of an open area owns n birds, so a level 3 area has 1 + 2 + 3 = 6 birds.
			// Missing ones spawn at the area corner, 50 units up.
			for (int i = 1; i <= ar.user.level; i++) {
				int n = 0;
				foreach (birdInfo inf in mBirdData) {
					if (inf.area == ar.data.areaId && inf.level == i) {
						n++;
					}
				}
				for (; n < i; n++) {
					birdInfo inf = new birdInfo();
					inf.obj = (Instantiate(mBird) as GameObject).transform;
					inf.obj.SetParent(mBirdRoot.transform, false);
					inf.obj.position = new Vector3(ar.pos.x, ar.pos.y + flyY, ar.pos.z);
					inf.obj.gameObject.SetActive(true);
					inf.area = ar.data.areaId;
					inf.level = i;
					inf.obj.name = "area_" + inf.area.ToString("D2") + "_" + inf.level.ToString("D2") + "_" + n.ToString("D2");
					inf.tag = -1.0f;
					mBirdData.Add(inf);
				}
			}
		}

		// Birds move forward along their local minus z at 20 units per second. Leaving the area
		// box grown by a quarter of its size gives a yaw 135 to 225 degrees from facing the
		// centre, which heads them back within 45 degrees. They turn at most 120 degrees per
		// second; tag -1 means straight flight.
		float deltaR = TimeManager.DeltaTime * 120.0f;
		Vector3 mov = new Vector3(0.0f, 0.0f, -TimeManager.DeltaTime * 20.0f);	//プレイヤーの鳥の移動速度
		foreach (birdInfo inf in mBirdData) {
			areaInfo ar = null;
			if (mAreaData.TryGetValue(inf.area, out ar)) {
				float x1 = ar.pos.x + ar.sizeX * 1.25f;
				float z1 = ar.pos.z + ar.sizeY * 1.25f;
				float x0 = ar.pos.x - ar.sizeX * 0.25f;
				float z0 = ar.pos.z - ar.sizeY * 0.25f;
				Vector3 pos = inf.obj.position;
				if (inf.tag >= 0.0f) {
					Vector3 rot = inf.obj.eulerAngles;
					float add = inf.tag - rot.y;
					for (; add > 180.0f; add -= 360.0f) {}
					for (; add < -180.0f; add += 360.0f) {}
					if (add < -deltaR) {
						add = -deltaR;
					} else if (add > deltaR) {
						add = deltaR;
					} else {
						inf.tag = -1.0f;
					}
					rot.y += add;
					inf.obj.eulerAngles = rot;
				} else if (pos.x < x0 || pos.x > x1 || pos.z < z0 || pos.z > z1) {
					Vector3 per = inf.obj.eulerAngles;
					inf.obj.LookAt(new Vector3((x0 + x1) * 0.5f, pos.y, (z0 + z1) * 0.5f));
					inf.tag = inf.obj.eulerAngles.y + UnityEngine.Random.Range(135.0f, 225.0f);
					while (inf.tag > 360.0f) {
						inf.tag -= 360.0f;
					}
					while (inf.tag < 0.0f) {
						inf.tag += 360.0f;
					}
					inf.obj.eulerAngles = per;
				}
				Matrix4x4 mat = Matrix4x4.identity;
				mat.SetTRS(pos, inf.obj.rotation, Vector3.one);
				inf.obj.position = mat.MultiplyPoint(mov);
			}
			// Wing frames cycle 1 to 5 at 10 per second. The child whose name has the frame digit
			// at index 5 is shown.
			inf.anm += TimeManager.DeltaTime * 10.0f;
			if (inf.anm >= 5.0f) {
				inf.anm -= 5.0f;
			}
			int frm = (int)inf.anm + 1;
			foreach (Transform tp in inf.obj) {
				tp.gameObject.SetActive(int.Parse(tp.name.Substring(5, 1)) == frm);
			}
		}

		float movY = TimeManager.DeltaTime * 0.5f;		//ワールドでの鳥の移動速度
		if (mAreaData.Count > 0) {
			List<int> key = new List<int>(mAreaData.Keys);

			// Five flocks of five birds are made once, each starting at a random area centre 50
			// units up.
			if (mBirdWorld.Count <= 0) {
				for (int n = 0; n < 5; n++) {
					birdWorld inf = new birdWorld();
					int idx = UnityEngine.Random.Range(0, key.Count);
					areaInfo ar = mAreaData[key[idx]];
					inf.tag = ar.pos;
					inf.tag.x += ar.sizeX * 0.5f;
					inf.tag.y += flyY;
					inf.tag.z += ar.sizeY * 0.5f;
					inf.anm = 0.0f;
					inf.obj = new List<Transform>();
					for (int i = 0; i < 5; i++) {
						Transform tp = (Instantiate(mBird) as GameObject).transform;
						tp.SetParent(mBirdRoot.transform, false);
						tp.position = inf.tag;
						tp.gameObject.SetActive(true);
						tp.name = "world_" + n.ToString("D2") + "_" + i.ToString("D2");
						inf.obj.Add(tp);
					}
					mBirdWorld.Add(inf);
				}
			}

			foreach (birdWorld inf in mBirdWorld) {
				inf.anm += TimeManager.DeltaTime * 10.0f;
				if (inf.anm >= 5.0f) {
					inf.anm -= 5.0f;
				}
				int frm = (int)inf.anm + 1;
				int cnt = 0;
				foreach (Transform tp in inf.obj) {
					Vector3 trg = Vector3.zero;
					Vector3 mv = mov;
					float deltaRW = movY;
					// The leader steers toward its target, turning fully when within 100 units and
					// picking a new random area centre within 10. Followers aim 10 units off the
					// leader and speed up 1% per unit of distance. Example: 50 units behind moves
					// 1.5 times as fast.
					if (cnt == 0) {
						Vector3 dir = inf.tag - tp.position;
						float len = dir.magnitude;
						if (len < 10.0f) {
							int idx = UnityEngine.Random.Range(0, key.Count);
							areaInfo ar = mAreaData[key[idx]];
							inf.tag = ar.pos;
							inf.tag.x += ar.sizeX * 0.5f;
							inf.tag.y += flyY;
							inf.tag.z += ar.sizeY * 0.5f;
						} else if (len < 100.0f) {
							deltaRW = 1.0f;
						}
						trg = inf.tag;
					} else {
						float dif = 10.0f;
						trg = inf.obj[0].position;
						if (cnt == 1) {
							trg.x += dif;
						} else if (cnt == 2) {
							trg.x -= dif;
						} else if (cnt == 3) {
							trg.z += dif;
						} else {
							trg.z -= dif;
						}
						Vector3 dir = trg - tp.position;
						mv *= 1.0f + dir.magnitude * 0.01f;
					}
					Quaternion rot = Quaternion.LookRotation(tp.position - trg);
					tp.rotation = Quaternion.Slerp(tp.rotation, rot, deltaRW);
					Matrix4x4 mat = Matrix4x4.identity;
					mat.SetTRS(tp.position, tp.rotation, Vector3.one);
					tp.position = mat.MultiplyPoint(mv);

					foreach (Transform tc in tp) {
						tc.gameObject.SetActive(int.Parse(tc.name.Substring(5, 1)) == frm);
					}

					// Each bird in the flock starts one wing frame later, so the flock does not
					// flap in step.
					if (++frm > 5) {
						frm = 1;
					}
					cnt++;
				}
			}
		}
	}

	//-------------------------------------------------------------------
	// 人制御
	//-------------------------------------------------------------------
	private void ctrlHuman()
	{
		// Walkers spawn in open areas of level 1 or more that have routes, and not when mHour is
		// above 45. The interval is humanLife/humanNum, doubled at level 1: 2 seconds with the
		// defaults, 4 at level 1.
		mHumanRoot.SetActive(mBlur != null && !mBlur.enabled && !SceneManager.GetInstance().Fade);
		float  delTime = humanLife;
		float  aveTime = delTime / (float)humanNum;
		foreach (KeyValuePair<int, areaInfo> kvp in mAreaData) {
			if (mHour > 45) {
				continue;
			}
			if (kvp.Value.user.status < 2) {
				continue;
			}
			if (kvp.Value.user.level <= 0) {
				continue;
			}
			if (kvp.Value.move == null || kvp.Value.move.Count <= 0) {
				continue;
			}
			float spn = aveTime;
			if (kvp.Value.user.level < 2) {
				spn += spn;
			}
			kvp.Value.human += TimeManager.DeltaTime;
			if (kvp.Value.human < spn) {
				continue;
			}
			kvp.Value.human -= spn;
			humanInfo inf = new humanInfo();
			inf.area = kvp.Key;
			int idx = UnityEngine.Random.Range(0, mHuman.Count);
			inf.obj = (Instantiate(mHuman[idx]) as GameObject).transform;
			inf.obj.SetParent(mHumanRoot.transform, false);
			inf.obj.gameObject.SetActive(true);
			inf.obj.name = "human_" + inf.area.ToString("D2");
			// Walkers start at zero scale and grow in over the next frames.
			inf.obj.localScale = Vector3.zero;
			idx = UnityEngine.Random.Range(0, kvp.Value.move.Count);
			List<Vector4> lst = kvp.Value.move[idx];
			// A random point on a random route is picked. A start in the first third walks
			// forward, a start in the last third walks backward, and anywhere else picks randomly.
			int pnt = UnityEngine.Random.Range(0, lst.Count);
			if (pnt < lst.Count / 3) {
				inf.move = 0;
			} else if (pnt > lst.Count * 2 / 3) {
				inf.move = 1;
			} else {
				inf.move = UnityEngine.Random.Range(0, 2);
			}
			inf.move += idx * 2;
			inf.route = lst[pnt].w;
			inf.anm = 0.0f;
			inf.life = delTime;
			mHumanData.Add(inf);
		}

		// Per frame: 5 units per second along the path, a turn factor of 2 per second, and 4.3
		// animation frames per second over 4 frames.
		float  dif = TimeManager.DeltaTime * 2.0f;
		float  mov = TimeManager.DeltaTime * 5.0f;
		float  anm = TimeManager.DeltaTime * 4.3f;
		List<humanInfo> lstDel = new List<humanInfo>();
		foreach (humanInfo inf in mHumanData) {
			areaInfo ar = null;
			int nmov = inf.move / 2;
			bool mrev = (inf.move & 1) == 0;
			bool plus = true;
			inf.life -= TimeManager.DeltaTime;
			if (mAreaData.TryGetValue(inf.area, out ar)) {
				if (ar.move != null && ar.move.Count > nmov) {
					if (mrev) {
						inf.route += mov;
					} else {
						inf.route -= mov;
					}
					List<Vector4> lst = ar.move[nmov];
					Vector4 tp = Vector4.zero;
					Vector4 lp = Vector4.zero;
					// Finds the segment whose end w passes the route distance. plus, meaning
					// shrink, stays true once life is spent, the route drops below zero, or the
					// walker runs past the last point, where Vector3.Lerp clamps it to the end.
					for (int k = 1; k < lst.Count; k++) {
						tp = lst[k];
						lp = lst[k - 1];
						if (tp.w > inf.route) {
							if (inf.life > 0.0f && inf.route > -0.001f) {
								plus = false;
							}
							break;
						}
					}
					inf.obj.position = Vector3.Lerp(lp, tp, (inf.route - lp.w) / (tp.w - lp.w));
					Vector3 dir = (Vector3)(mrev ? tp : lp) - inf.obj.position;
					if (dir.sqrMagnitude > 0.0001f) {
						Quaternion rotDif = Quaternion.LookRotation(dir);
						inf.obj.rotation = Quaternion.Slerp(inf.obj.rotation, rotDif, dif);
					}
					// Shifted one unit to its own right, so walkers in opposite directions use
					// different sides of the path.
					inf.obj.position = inf.obj.TransformPoint(new Vector3(1.0f, 0.0f, 0.0f));
				}
			}
			// Scale changes by 0.1 per frame, not per second. A shrinking walker is removed below
			// 0.01 and a growing one stops at 1.
			if (plus) {
				inf.obj.localScale -= new Vector3(0.1f, 0.1f, 0.1f);
				if (inf.obj.localScale.y < 0.01f) {
					lstDel.Add(inf);
					continue;
				}
			} else {
				inf.obj.localScale += new Vector3(0.1f,0.1f,0.1f);
				if (inf.obj.localScale.y > 1.0f) {
					inf.obj.localScale = Vector3.one;
				}
			}

			inf.anm += anm;
			if (inf.anm >= 4.0f) {
				inf.anm -= 4.0f;
			}
			int frm = (int)inf.anm + 1;
			// The walk frame digit is read at index 12 of each child's name.
			foreach (Transform tc in inf.obj) {
				tc.gameObject.SetActive(int.Parse(tc.name.Substring(12, 1)) == frm);
			}
		}
		foreach (humanInfo inf in lstDel) {
			ProjectUtil.destroyObj(inf.obj.gameObject);
			inf.obj = null;
			mHumanData.Remove(inf);
		}
	}

	//-------------------------------------------------------------------
	// 花火制御
	//-------------------------------------------------------------------
	private void ctrlFire()
	{
		// Fireworks run in the winter season, or on January 1 to 3 by TimeManager.Now. They need
		// mHour from 36 to 45 and an open area with areaId 2 or more and level above 0.
		mFireRoot.SetActive(mBlur != null && !mBlur.enabled && !SceneManager.GetInstance().Fade);
		List<int> lst = new List<int>();
		bool win = SceneCity.getSeason() == (int)CommonDefine.CitySkinId.WINTER;
		DateTime tm = TimeManager.Now;
		if ((tm.Month == 1) && (tm.Day >= 1 && tm.Day <= 3)) {
			win = true;
		}
		if (win && mHour <= 45 && mHour >= 36) {
			foreach (areaInfo inf in mAreaData.Values) {
				if (inf.data.areaId < 2) {
					continue;
				}
				if (inf.user.status < 2) {
					continue;
				}
				if (inf.user.level <= 0) {
					continue;
				}
				lst.Add(inf.data.areaId);
			}
		}

		//花火削除
		List<fireInfo> lstDel = new List<fireInfo>();
		// Timers are reconciled with the eligible areas. Areas no longer eligible lose their
		// timer, and new ones get a timer with a 0 to 2 second delay.
		foreach (fireInfo inf in mFireData) {
			if (lst.Contains(inf.area)) {
				lst.RemoveAll((i)=>{return i == inf.area;});
			} else {
				lstDel.Add(inf);
			}
		}
		foreach(fireInfo inf in lstDel) {
			mFireData.Remove(inf);
		}
		//花火追加
		foreach (int id in lst) {
			fireInfo inf = new fireInfo();
			inf.area = id;
			inf.time = UnityEngine.Random.Range(0.0f, 2.0f);
			mFireData.Add(inf);
		}

		//花火発生
		foreach (fireInfo inf in mFireData) {
			// Each expired timer spawns one firework at a random whole-unit point from 0 to the
			// size inclusive, then waits 1 to 3 seconds.
			inf.time -= TimeManager.DeltaTime;
			if (inf.time < 0.0f) {
				areaInfo ar = mAreaData[inf.area];
				Transform tp = (Instantiate(mFire) as GameObject).transform;
				tp.SetParent(mFireRoot.transform, false);
				tp.gameObject.SetActive(true);
				tp.name = "Fire_" + inf.area.ToString("D2");
				Vector3 pos = ar.pos;
				pos.x += UnityEngine.Random.Range(0, ar.sizeX + 1);
				pos.z += UnityEngine.Random.Range(0, ar.sizeY + 1);
				tp.localPosition = pos;
				tp.localEulerAngles = Vector3.zero;
				inf.time = UnityEngine.Random.Range(1.0f, 3.0f);
			}
		}

		//花火回転
		List<GameObject> lstObj = new List<GameObject>();
		// localEulerAngles.y serves as each firework's age in seconds, and fireworks older than 3
		// are destroyed.
		foreach (Transform tp in mFireRoot.transform) {
			Vector3 rot = tp.localEulerAngles;
			if ((rot.y += TimeManager.DeltaTime) > 3.0f) {
				lstObj.Add(tp.gameObject);
			}
			tp.localEulerAngles = rot;
		}
		foreach (GameObject go in lstObj) {
			ProjectUtil.destroyObj(go);
		}
	}

	//-------------------------------------------------------------------
	// チュートリアル用施設ID設定
	//-------------------------------------------------------------------
	public void setTutorial(int id)
	{
		// The sign matters: dispFacility uses the absolute value as a dataId and reads the sign,
		// while buildFinishFacility compares the raw value with dataId.
		mTutorialId = id;
	}
}
