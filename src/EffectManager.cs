/*
 * Acts as a singleton registry of live effect objects keyed by their GameObject, plus static
 * helpers that load and unload effect asset bundles by name. InstantiateEffect takes an object
 * from the pool, wraps it in EffectData and registers it. ProjectUpdate must run once per frame:
 * it finds finished effects and queues them in destList, brings pause state in line with the
 * flags, and only after that loop destroys the queued effects. Initialize must run on the instance
 * from GetInstance before the static methods are used, because they use inst and its dictionaries
 * without null checks.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Experimental.Director;

public class EffectManager
{
	private static EffectManager inst = null;

	/// <summary>
	/// Live effects; InstantiateEffect adds an entry, and only Dest or DestAll remove one.
	/// </summary>
	private Dictionary<UnityEngine.GameObject, EffectData> effectList = null;
	/// <summary>
	/// Effects queued for destruction during this frame's scan; because it is keyed by object, a
	/// second request for the same object does nothing.
	/// </summary>
	private Dictionary<UnityEngine.GameObject, EffectData> destList = null;

	//UI用のCamera
	private UnityEngine.Camera		TargetCamera = null;

	//システム的なポーズ
	private bool systemPause = false;

	public EffectManager()
	{
	}

	/// <summary>
	/// Replaces both dictionaries, dropping any registered effects without stopping them or
	/// returning them to the pool; the camera defaults to Camera.main.
	/// </summary>
	public void Initialize()
	{
		this.systemPause = false;
		this.effectList = new Dictionary<GameObject, EffectData>();
		this.destList = new Dictionary<GameObject, EffectData>();
		this.TargetCamera = UnityEngine.Camera.main;
	}

	/// <summary>
	/// For each effect, the branch for its driver decides whether it is done, and then its pause
	/// state is recomputed; queued destroys run after the loop.
	/// </summary>
	public static void ProjectUpdate()
	{
		foreach( EffectData data in inst.effectList.Values ) {

			//Mecha,Current,CtrlEfで分岐	
			if( data.Mecha && data.Mecha.runtimeAnimatorController != null ) {
				AnimatorStateInfo stateInfo = data.Mecha.GetCurrentAnimatorStateInfo( 0 );

				float range = stateInfo.length;

				// A non-looping state whose normalized time has passed 1 has played through.
				if( stateInfo.loop == false && 1f < stateInfo.normalizedTime ) {
					DestRequestInternal( data.Obj, data );
				}

				// Converts the end time in seconds to a fraction: ReqEndTime 1.5 on a 3-second
				// state gives 0.5, so the effect is queued once normalizedTime passes 0.5. If both
				// checks trigger in one frame, DestRequestInternal ignores the second.
				if( 0f < data.ReqEndTime && 0 < range ) {
					float checkVal = data.ReqEndTime / range;
					if( checkVal < stateInfo.normalizedTime ) {
						DestRequestInternal( data.Obj, data );
					}
				}

			} else if( data.Current != null && data.Current.wrapMode == WrapMode.Once ) {
				// Only Once-wrap Animation states are checked here, and ReqEndTime is compared
				// directly with the state time in seconds.
				if( data.Anim.isPlaying == false ) {
					DestRequestInternal( data.Obj, data );
				}

				if( 0f < data.ReqEndTime && data.ReqEndTime < data.Current.time ) {
					DestRequestInternal( data.Obj, data );
				}

			} else if( data.CtrlEf != null && data.CtrlEf.IsFinished ) {

				// Dest is also called on this control component when the queued destroy runs.
				data.CtrlEf.Dest();
				DestRequestInternal( data.Obj, data );
			}

			//ポーズチェック
			bool  preoPause = data.Pause;

			// System pause overrides each effect's GamePause; DoPause runs only when the value
			// changes, so speeds are saved once, at the moment of pausing.
			if( inst.systemPause || data.GamePause == true ) {
				data.Pause = true;
			} else {
				data.Pause = false;
			}

			if( preoPause != data.Pause ) {
				DoPause( data);
			}
		}

		// Dest removes entries from effectList, and running it after the first loop leaves that
		// enumeration unchanged.
		foreach( EffectData data in inst.destList.Values ) {
			Dest( data.Obj );
		}

		inst.destList.Clear();
	}

	/// <summary>
	/// Pauses or resumes every particle system; Play on resume continues a paused system.
	/// </summary>
	private static void ParticlePause( ParticleSystem[]  particlies , bool pause){

		if( particlies == null ) {
			return;
		}

		foreach( ParticleSystem particle in particlies ) {

			if( pause == true ) {
				particle.Pause();
			} else {
				particle.Play();
			}
		}
	}

	/// <summary>
	/// On pause, saves the current speed in LastPauseSpeed and sets the speed to 0; on resume,
	/// restores the saved speed. For example, an Animator at 1.5 is set to 0 with 1.5 saved, and
	/// resume sets it back to 1.5.
	/// </summary>
	private static void DoPause( EffectData data ) {

		if( data == null ) {
			return;
		}

		float  speed = 0f;

		if( data.Pause == true ) {

			if( data.Current) {
				data.LastPauseSpeed = data.Current.speed;
			}
			if(data.Mecha) {
				data.LastPauseSpeed = data.Mecha.speed;
			}

		} else {
			speed = data.LastPauseSpeed;
		}

		if( data.Current) {
			data.Current.speed = speed;
		}
		if( data.Mecha) {
			data.Mecha.speed = speed;
		}

		ParticlePause( data.Particles, data.Pause);

		if( data.CtrlEf ) {
			data.CtrlEf.Pause( data.Pause);
		}

	}

	private static UnityEngine.GameObject GetPrefab( string name )
	{
		return AssetUtil.GetAssetBundle( name ) as GameObject;
	}

	/// <summary>
	/// Creates the instance lazily but does not call Initialize.
	/// </summary>
	public static EffectManager GetInstance()
	{
		if (inst == null) {
			inst = new EffectManager();
		}
		return inst;
	}

	/// <summary>
	/// A name with an unknown prefix gets a null path from GetEffectPrefabPath, so nothing loads.
	/// </summary>
	public static void ReqLoadEffect(string assetName , AssetManager.OWNER owner , int priority = 0)
    {
		string outPath = GetEffectPrefabPath( assetName );

		if( outPath == null ) {
			return;
		}

		AssetUtil.LoadAssetBundle( outPath, owner,priority );
		
		//★setエフェクトも個別に読み込む。
		int setPos = assetName.LastIndexOf( "_set" );
		// "_set" at index 0 is skipped. For a name such as A_set2, the bundle for A, the part
		// before the last "_set", is also loaded.
		if( 0 < setPos ) {
			string checkRsrcName = assetName.Substring( 0, setPos );

			outPath = GetEffectPrefabPath( checkRsrcName );

			if( outPath != null ) {
				AssetUtil.LoadAssetBundle( outPath, owner,priority );
			}
		}
	}

	/// <summary>
	/// Finds the owner by parsing the current scene's type name as an AssetManager.OWNER member; if
	/// any step throws, including the load itself, the exception is swallowed and nothing loads.
	/// </summary>
	public static void ReqLoadEffect(string assetName , int priority = 0) {

		try {
			string sceneName = SceneManager.GetInstance().Scene.GetType().ToString();
			AssetManager.OWNER enumSceneName = (AssetManager.OWNER)Enum.Parse( typeof( AssetManager.OWNER ), sceneName );
			
			ReqLoadEffect( assetName, enumSceneName ,priority );
		} catch {
			//NOP
		}
	}

	/// <summary>
	/// Mirrors ReqLoadEffect for unloading, then passes the name to
	/// ObjectPoolManager.CheckDestPrefab; a name with an unknown prefix returns before that call.
	/// </summary>
	public static void UnloadEffect(string assetName , AssetManager.OWNER owner )
    {
		string outPath = GetEffectPrefabPath( assetName );

		if( outPath == null ) {
			return;
		}

		AssetUtil.UnloadAssetBundle( outPath, owner, true );

		//★setエフェクトも個別に破棄する。
		int setPos = assetName.LastIndexOf( "_set" );
		if( 0 < setPos ) {
			string checkRsrcName = assetName.Substring( 0, setPos );

			outPath = GetEffectPrefabPath( checkRsrcName );

			if( outPath != null ) {
				AssetUtil.UnloadAssetBundle( outPath, owner,true );
			}
		}

		ObjectPoolManager.CheckDestPrefab( assetName );
	}

	/// <summary>
	/// Finds the owner from the scene type the same way as the two-argument ReqLoadEffect, and
	/// swallows any exception.
	/// </summary>
	public static void UnloadEffect(string assetName )
    {
		try {
			string sceneName = SceneManager.GetInstance().Scene.GetType().ToString();
			AssetManager.OWNER enumSceneName = (AssetManager.OWNER)Enum.Parse( typeof( AssetManager.OWNER ), sceneName );
			
			UnloadEffect( assetName, enumSceneName );
		} catch {
			//NOP
		}
	}

	/// <summary>
	/// Maps the name prefix to a subfolder under CharBattle/Effect/, so PREFIX_EFFECT plus "auth_x"
	/// becomes CharBattle/Effect/auth/ followed by the full name. The checks run in order and the
	/// first match wins; "sk" maps to skill/. A name that matches nothing logs an error and returns
	/// null.
	/// </summary>
	private static string GetEffectPrefabPath( string assetName )
	{
		string rootPath = "CharBattle/Effect/";

		if( assetName.StartsWith( AssetKindData.PREFIX_EFFECT + "act" ) ) {
			rootPath += "act/";
		} else if( assetName.StartsWith( AssetKindData.PREFIX_EFFECT + "auth" ) ) {
			rootPath += "auth/";
		} else if( assetName.StartsWith( AssetKindData.PREFIX_EFFECT + "battle" ) ) {
			rootPath += "battle/";
		} else if( assetName.StartsWith( AssetKindData.PREFIX_EFFECT + "bud" ) ) {
			rootPath += "bud/";
		} else if( assetName.StartsWith( AssetKindData.PREFIX_EFFECT + "info" ) ) {
			rootPath += "info/";
		} else if( assetName.StartsWith( AssetKindData.PREFIX_EFFECT + "option" ) ) {
			rootPath += "option/";
		} else if( assetName.StartsWith( AssetKindData.PREFIX_EFFECT + "other" ) ) {
			rootPath += "other/";
		} else if( assetName.StartsWith( AssetKindData.PREFIX_EFFECT + "sk" ) ) {
			//20151222 データネームにスキルIDが入ってて、他と仕様が違う
			rootPath += "skill/";
		} else {
			Debug.LogError( "Prefab名が不正です(EffectManager.cs):" + assetName );
			return null;
		}

		return rootPath + assetName;
	}

    /// <summary>
    /// Passes the scene's Type as the owner here, not an OWNER value.
    /// </summary>
    public static void ReqLoadEffectAll(string path , AbstractScene inScene , int priority ) {

		AssetUtil.LoadAssetBundleAll( path, inScene.GetType(),priority );
	}

	public static Dictionary<string,GameObject> GetEffectAssetList() {

		Dictionary<string , GameObject>  retVal = new Dictionary<string, GameObject>();

		return retVal;
	}

	/// <summary>
	/// Takes the bundle name as given, without resolving it through GetEffectPrefabPath.
	/// </summary>
	public static bool IsLoadEffect( string name ) {
		return ( AssetUtil.GetAssetBundle( name ) != null );
	}

	/// <summary>
	/// Inactive children are included, so renderers enabled later also have shadows and probes
	/// turned off.
	/// </summary>
	private static void ChangeMaterial( GameObject inObj ) {

		var meshRenderer = inObj.GetComponentsInChildren<MeshRenderer>( true );

		for( int i = 0; i < meshRenderer.Length; i++ ) {
			meshRenderer[i].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
			meshRenderer[i].receiveShadows = false;
			meshRenderer[i].useLightProbes = false;
			meshRenderer[i].reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
		}
	}


	/// <summary>
	/// The result is registered, so it must be released through Dest or DestRequest; registering
	/// the same GameObject twice throws from Dictionary.Add.
	/// </summary>
	public static GameObject InstantiateEffect( string assetName, Transform parent = null)
	{

		GameObject go = ObjectPoolManager.InstantiatePrefab( assetName );

		//Effectは、影は、無しで。
		ChangeMaterial( go );

		EffectData data = new EffectData( go );

		//親子関係設定
		if( parent == null ) {
			GameObject sceneParent = SceneManager.GetInstance().SceneParent;

			if( sceneParent == null ) {
				throw new UnityException( "scene is null!!!" );
			}

			// Passing false keeps the prefab's local position, rotation and scale relative to the
			// new parent.
			go.transform.SetParent( sceneParent.transform , false);
		} else {
			go.transform.SetParent( parent , false);
		}

		//リストに追加
		inst.effectList.Add( data.Obj, data );

		return go;
	}

	/// <summary>
	/// Does nothing for unregistered objects, and values of zero or less leave the current setting
	/// unchanged. The start time seeks the Animation in seconds, or the Animator by fraction of its
	/// length: startTime 0.5 on a 2-second state seeks to 0.25.
	/// </summary>
	public static void SetTime( GameObject obj , float startTime , float endTime )
	{
		if( !inst.effectList.ContainsKey( obj ) ) {
			return;
		}

		EffectData data = inst.effectList[ obj ];

		if( 0 < startTime ) {
			data.ReqStartTime = startTime;
			if( data.Current != null ) {
				data.Current.time = startTime;
			}

			if( data.Mecha ) {

				//指定時間が全体のアニメーションのどこなのかを0～1で表現して代入する。
				float range = EffectManager.GetDurationInternal( data );

				if( 0 < range ) {
					float normalizedTime = startTime / range;
					data.SetNormalizedTime( normalizedTime );
				}
			}
		}

		if( 0 < endTime ) {
			data.ReqEndTime = endTime;
		}
	}

	/// <summary>
	/// Ignored for unregistered objects.
	/// </summary>
	public static void SetSpeed( GameObject obj, float speed ) {

		if( !inst.effectList.ContainsKey( obj ) ) {
			return;
		}

		EffectData data = inst.effectList[ obj ];
		data.SetAnimSpeed( speed );
	}

	public static float GetDuration( GameObject obj )
	{
		if( !inst.effectList.ContainsKey( obj ) ) {
			return 0;
		}

		return GetDurationInternal( inst.effectList[ obj ] );
	}

	/// <summary>
	/// Returns the length in seconds of the layer-0 Animator state, otherwise of the Animation
	/// state, or 0 when neither exists, as with control-component effects.
	/// </summary>
	public static float GetDurationInternal( EffectData data ) {

		float  retVal = 0f;

		if( data.Mecha != null ) {

			//Updateが１回呼ばれないとAnimationの最初のフレームが飛ばされる。
			data.Mecha.Update( 0 );

			retVal = data.Mecha.GetCurrentAnimatorStateInfo(0).length;
		} else if( data.Current != null ) {
			retVal = data.Current.length;
		}

		return retVal;
	}

	//以下、SceneManagerから呼ばれるポーズ関数。
	public static bool IsSystemPause() {
		return inst.systemPause;
	}

	/// <summary>
	/// Only sets the flag; effects pick it up on the next ProjectUpdate.
	/// </summary>
	public static void SystemPause( bool pause ) {
		inst.systemPause = pause;
	}

	/// <summary>
	/// Also takes effect on the next ProjectUpdate; effects on AuthManager.AUTH_LAYER keep their
	/// current GamePause value.
	/// </summary>
	public static void GamePause( bool pause ) {

		foreach( EffectData effect in inst.effectList.Values ) {

			//演出レイヤーのエフェクトは除外しておく。
			if( effect.Obj.layer == AuthManager.AUTH_LAYER ) {
				continue;
			}

			effect.GamePause = pause;
		}
	}

	//主に破棄デリゲートで使う用。
	public static void DestRequest( GameObject obj ) {
		// Unregistered objects are ignored; registered ones are destroyed on the next
		// ProjectUpdate.
		if( !inst.effectList.ContainsKey( obj ) ) {
			return;
		}

		EffectData data = inst.effectList[ obj ];

		DestRequestInternal( obj, data );
	}

	private static void DestRequestInternal( GameObject obj , EffectData data ) {

		if( true == inst.destList.ContainsKey( obj ) )
		{
			return;
		}

		//ループ中に破棄すると危険なので、最後にまとめて破棄する。
		inst.destList.Add( data.Obj, data );
	}

	//実破棄
	public static void Dest( GameObject obj )
	{
		// Particles, the control effect and the animations are stopped only for registered
		// objects, but any non-null object is passed to ObjectPoolManager.Dest.
		if( obj == null ) {
			return;
		}

		if( inst.effectList.ContainsKey( obj ) ) {

			EffectData info = inst.effectList[ obj ];
			
			//パーティクルイベントを破棄する。
			if(info.Particles != null){
				foreach( ParticleSystem particle in info.Particles ) {
					particle.Stop();
					particle.Clear();
				}
			}

			if( info.CtrlEf ){
				info.CtrlEf.Dest();
			}

			if( info.Anim != null ) {
				//emissionでないアニメーションがサウンドに依存している場合があるので停止しておく
				info.Anim.Stop();
			}

			if( info.Mecha != null ) {
				info.Mecha.Stop();
			}

			inst.effectList.Remove( obj );

		}

		ObjectPoolManager.Dest( obj );
	}
	/// <summary>
	/// Clears both dictionaries without stopping any object or returning it to the pool.
	/// </summary>
	public static void DestAll()
	{

		inst.destList.Clear();
		inst.effectList.Clear();
	}

	/// <summary>
	/// Creates a pool object and releases it at once, without registering it in effectList.
	/// </summary>
	public static void CacheEffect( string assetName ) {
		GameObject go = ObjectPoolManager.InstantiatePrefab( assetName );

		if( go != null ) {
			ObjectPoolManager.Dest( go );
		}
	}

	/// <summary>
	/// Goes through GetInstance, so it works before Initialize, but a later Initialize resets the
	/// camera to Camera.main.
	/// </summary>
	public static void SetCamera( Camera cam )
	{
		GetInstance().TargetCamera = cam;
	}

	public static Camera GetCamera()
	{
		return GetInstance().TargetCamera;
	}

	public static void SetActive( GameObject obj, bool active )
	{
		if( obj == null ) {
			return;
		}

		obj.SetActive( active );
	}

	/// <summary>
	/// True only while the object is registered, that is, between InstantiateEffect and Dest or
	/// DestAll.
	/// </summary>
	public static bool Exist( GameObject obj ) {

		if( obj == null ) {
			return false;
		}

		return inst.effectList.ContainsKey( obj );
	}

	/// <summary>
	/// Unlike SetTime, the dictionary indexer throws for unregistered objects instead of returning.
	/// Effects without a "transform object" or "root" first child are left unchanged; offsetRot is
	/// in Euler degrees.
	/// </summary>
	public static void SetOffset( GameObject obj, Vector3 offsetPos, Vector3 offsetRot, Vector3 offsetScale ) {

		EffectData data = inst.effectList[ obj ];

		if( data == null ) {
			return;
		}

		if( data.transformObject == null ) {
			return;
		}

		data.transformObject.localPosition = offsetPos;
		data.transformObject.localRotation = Quaternion.Euler( offsetRot );
		data.transformObject.localScale = offsetScale;
	}

	/// <summary>
	/// Throws for unregistered objects, and returns 0 for effects without an Animator.
	/// </summary>
	public static float GetNormailzedTime(GameObject obj )
	{
		EffectData data = inst.effectList[ obj ];

		return data.GetNormailzedTime();
	}

	/// <summary>
	/// Throws for unregistered objects, and does nothing for effects without an Animator.
	/// </summary>
	public static void SetNormaizeTime( GameObject obj, float normalizedTime )
	{
		EffectData data = inst.effectList[ obj ];

		data.SetNormalizedTime( normalizedTime );

	}

	/// <summary>
	/// Replaces each system's emission rate with a constant curve; throws for unregistered objects.
	/// </summary>
	public static void SetParticleEmissionRate( GameObject obj,  float emissionRate )
	{
		EffectData data = inst.effectList[ obj ];

		if( data.Particles != null ) {
			foreach( ParticleSystem particle in data.Particles ) {
				ParticleSystem.EmissionModule emission = particle.emission;
				emission.rate = new ParticleSystem.MinMaxCurve(emissionRate);
			}
		}
	}

	/// <summary>
	/// Throws for unregistered objects.
	/// </summary>
	public static void SetParticleStartColor( GameObject obj,  Color startColor )
	{
		EffectData data = inst.effectList[ obj ];

		if( data.Particles != null ) {
			foreach( ParticleSystem particle in data.Particles ) {
				particle.startColor = startColor;
			}
		}
	}
}
