/*
 * Static helpers that pass asset-bundle load, priority, status and unload requests to the
 * AssetManager singleton, and that instantiate loaded bundle assets under the scene parent. The
 * overloads that take a System.Type turn the type's ToString() text into an AssetManager.OWNER
 * member with Enum.Parse, so that text must equal an OWNER name. If parsing or the forwarded call
 * throws, the exception is swallowed and the call does nothing; IsLoadingAssetBundle returns false
 * in that case. InstantiateAssetBundle and DestroyAssetBundle form a pair. Both classify the asset
 * by name through AssetKindData: CHARA instances are registered with ModelManager on creation and
 * removed from it on destruction.
 */
using UnityEngine;
using System.IO;
using AEAuth3;

/// <summary>
/// アセット制御関連のユーティリティ
/// </summary>
public class AssetUtil {
	/// <summary>
	/// 空のGameObjectを生成
	/// </summary>
	public static GameObject InstantiateEmptyGameObject(Transform parent = null) {
		GameObject obj = new GameObject();

		// With no parent given, the object goes under SceneManager's SceneParent, which is read
		// without a null check, so it must exist whenever parent is omitted.
		if(parent == null) {
			GameObject scene_parent = SceneManager.GetInstance().SceneParent;
			obj.transform.parent = scene_parent.transform;
		}else{
			obj.transform.parent = parent;
		}

		return obj;
	}
	/// <summary>
	/// 【非同期】AssetBundleを読み込む
	/// </summary>
	public static void LoadAssetBundle(string file, AssetManager.OWNER owner, int priority = 0) {
		AssetManager.GetInstance().LoadAssetBundle(file, owner, priority);
	}
	/// <summary>
	/// 【非同期】AssetBundleを読み込む（まとめて読み込み）
	/// </summary>
	public static void LoadAssetBundles(string[] file, AssetManager.OWNER owner, int priority = 0) {
		// Each file is requested on its own with the same owner and priority; an empty array
		// requests nothing.
		foreach(string load_file in file) {
			AssetManager.GetInstance().LoadAssetBundle(load_file, owner, priority);
		}
	}
	/// <summary>
	/// 【非同期】AssetBundleを読み込む
	/// </summary>
	public static void LoadAssetBundle(string file, System.Type type, int priority = 0) {
		try {
			// Enum.Parse throws when no OWNER member has this name; the empty catch makes that a
			// silent no-op, so an owner type with no matching member loads nothing.
			AssetManager.OWNER owner = (AssetManager.OWNER)System.Enum.Parse(typeof(AssetManager.OWNER), type.ToString());
			AssetManager.GetInstance().LoadAssetBundle(file, owner, priority);
		}catch{
		}
	}
	/// <summary>
	/// 【非同期】AssetBundleを読み込む（まとめて読み込み）
	/// </summary>
	public static void LoadAssetBundles(string[] file, System.Type type, int priority = 0) {
		try {
			// A parse failure skips the whole batch, while a throw partway through the loop leaves
			// the earlier files already requested.
			AssetManager.OWNER owner = (AssetManager.OWNER)System.Enum.Parse(typeof(AssetManager.OWNER), type.ToString());
			foreach(string load_file in file) {
				AssetManager.GetInstance().LoadAssetBundle(load_file, owner, priority);
			}
		}catch{
		}
	}
	/// <summary>
	/// AssetBundleを読み込む（パス以下の全てのアセット）
	/// </summary>
	public static void LoadAssetBundleAll(string path, AssetManager.OWNER owner, int priority = 0) {
		AssetManager.GetInstance().LoadAssetBundleAll(path, owner, priority);
	}
	/// <summary>
	/// AssetBundleを読み込む（パス以下の全てのアセット）
	/// </summary>
	public static void LoadAssetBundleAll(string path, System.Type type, int priority = 0) {
		try {
			// Same owner lookup as the single-file overload; a failed parse loads nothing.
			AssetManager.OWNER owner = (AssetManager.OWNER)System.Enum.Parse(typeof(AssetManager.OWNER), type.ToString());
			AssetManager.GetInstance().LoadAssetBundleAll(path, owner, priority);
		}catch{
		}
	}
	/// <summary>
	/// 【非同期】AssetBundleのMovieを読み込む
	/// </summary>
	public static void LoadMovie(string path, System.Type type, int pri = 0){
		// A request for exactly MOVIE_OPENING returns without loading anything.
		if (path == AssetManager.MOVIE_OPENING) {
			return;
		}
		// The bundle name is MOVIE_PATH, then path, then MOVIE_EXT; for example path "x" becomes
		// MOVIE_PATH + "x" + MOVIE_EXT.
		LoadAssetBundle(AssetManager.MOVIE_PATH+path+AssetManager.MOVIE_EXT, type, pri);
	}
	/// <summary>
    /// 【非同期】AssetBundleのSoundを読み込む
	/// </summary>
	public static void LoadSound(string path, System.Type type, int pri = 0){
		// The acb bundle is always requested. For example, "se_hit" loads only the acb, while
		// "bgm_01" does not start with "se_" and so also loads the awb.
		LoadAssetBundle(AssetManager.SOUND_PATH+path+AssetManager.SOUND_ACB, type, pri);
		//se以外はawbも読み込む
		if (path.IndexOf("se_") != 0) {
			LoadAssetBundle(AssetManager.SOUND_PATH+path+AssetManager.SOUND_AWB, type, pri);
		}
    }
	/// <summary>
	/// 【非同期】AssetBundleを読み込む (Priorityのみ変更)
	/// </summary>
	public static void ChangeLoadAssetBundlePriority(string file,int priority) {
		AssetManager.GetInstance().ChangeLoadAssetBundlePriority(file, priority);
	}
	/// <summary>
	/// 【非同期】AssetBundleを読み込む (Priorityのみ変更)
	/// </summary>
	public static void ChangeLoadAssetBundlesPriority(string[] file,int priority) {
		foreach(string load_file in file) {
			AssetManager.GetInstance().ChangeLoadAssetBundlePriority(load_file, priority);
		}
	}
	/// <summary>
	/// 【非同期】AssetBundleを読み込む (Priorityのみ変更)
	/// </summary>
	public static void ChangeLoadAssetBundlePriority(AssetManager.OWNER owner,int priority) {
		// Changes priority by owner rather than by file name.
		AssetManager.GetInstance().ChangeLoadAssetBundlePriority(owner, priority);
	}
	/// <summary>
	/// 【非同期】AssetBundleを読み込む  (Priorityのみ変更)
	/// </summary>
	public static void ChangeLoadAssetBundlePriority(System.Type type,int priority) {
		try {
			// A type name with no OWNER member leaves every priority unchanged.
			AssetManager.OWNER owner = (AssetManager.OWNER)System.Enum.Parse(typeof(AssetManager.OWNER), type.ToString());
			AssetManager.GetInstance().ChangeLoadAssetBundlePriority(owner, priority);
		}catch{
		}
	}
	/// <summary>
	/// ファイルが読み込み中か調べる
	/// </summary>
	public static bool IsLoadingAssetBundle(string file) {
		return AssetManager.GetInstance().IsLoadingAssetBundle(file);
	}
	/// <summary>
	/// ファイルが読み込み中か調べる
	/// </summary>
	public static bool IsLoadingAssetBundle(AssetManager.OWNER owner) {
		return AssetManager.GetInstance().IsLoadingAssetBundle(owner);
	}
	/// <summary>
	/// ファイルが読み込み中か調べる
	/// </summary>
	public static bool IsLoadingAssetBundle(System.Type type) {
		try {
			// If the parse fails, the method falls through to false, so an unknown owner type
			// reads as not loading.
			AssetManager.OWNER owner = (AssetManager.OWNER)System.Enum.Parse(typeof(AssetManager.OWNER), type.ToString());
			return AssetManager.GetInstance().IsLoadingAssetBundle(owner);
		}catch{
		}
		return false;
	}
	/// <summary>
	/// AssetBundleのGameObjectを生成
	/// </summary>
	/// <param name="assetName"> AssetBundleのアセット名 </param>
	public static GameObject InstantiateAssetBundle(string assetName, Transform parent = null) {
		GameObject asset = null;

		// If the manager returns null, or the object is not a GameObject, the method returns null
		// and does no parenting or registration.
		Object obj = AssetManager.GetInstance().GetAssetBundle(assetName);
		if(obj != null) {
			asset = Object.Instantiate(obj) as GameObject;
			if(asset != null) {
				// Shaders are handled for the whole instantiated hierarchy before it is
				// reparented.
				ProjectUtil.ResetShader(asset.transform);
				
				// Unlike InstantiateEmptyGameObject, a null SceneParent is tolerated here and the
				// instance stays at the scene root.
				if(parent == null) {
					GameObject scene_parent = SceneManager.GetInstance().SceneParent;
					if(scene_parent != null) {
						asset.transform.parent = scene_parent.transform;
					}
				}else{
					asset.transform.parent = parent;
				}

				// Only the file-name part is classified, so "dir/sub/name" is looked up as "name".
				assetName = Path.GetFileName(assetName);
				AssetKind kind = AssetKindData.SelectKind(assetName);
				// CHARA instances go to ModelManager and skip UI setup; any other kind gets UI
				// setup only when its root carries a UIRoot.
				if(kind == AssetKind.CHARA) {
					ModelManager.Regist(asset, kind);
				}else{
					UIRoot root = asset.GetComponent<UIRoot>();
					if(root != null) {
						// The UIRoot is set to scale by height only, and the first Camera found
						// among its children gets CameraAdjustAspect with occlusion culling turned
						// off.
						root.fitWidth = false;
						root.fitHeight = true;
						
						Camera camera = asset.GetComponentInChildren<Camera>();
						if(camera != null) {
							camera.gameObject.AddComponent<CameraAdjustAspect>();
							camera.useOcclusionCulling = false;
						}
					}
				}
			}
		}

		return asset;
	}
	/// <summary>
	/// AssetBundleのGameObjectを削除
	/// </summary>
	/// <param name="obj"> AssetBundleから生成したアセット </param>
	public static void DestroyAssetBundle(GameObject obj) {
		// obj must not be null, because obj.name is read before any check; the kind comes from the
		// live object's current name.
		AssetKind kind = AssetKindData.SelectKind(obj.name);
		if(kind == AssetKind.CHARA) {
			ModelManager.Dest(obj);
		}
		// destroyObj deactivates and detaches the object before destroying it.
		ProjectUtil.destroyObj(obj);
	}
	/// <summary>
	///「AssetBundle Path」を使用して読み込んだか調べる
	/// </summary>
	public static bool CheckAssetBundleLoaded(string path) {
		return AssetManager.GetInstance().IsLoadedAssetBundle(path);
	}
	/// <summary>
	/// AssetBundle開放
	/// </summary>
	public static void UnloadAssetBundle(string file,AssetManager.OWNER owner, bool dep = true) {
		// The dep flag is passed to the manager unchanged.
		AssetManager.GetInstance().UnloadAssetBundle(file, owner, dep);
	}
	/// <summary>
	/// AssetBundle開放 （あるOWNERに属するアセットを一括削除）
	/// </summary>
	public static void UnloadAssetBundles(string[] file,AssetManager.OWNER owner, bool dep = true) {
		// Each file is unloaded with the same owner and dep flag.
		foreach(string load_file in file) {
			AssetManager.GetInstance().UnloadAssetBundle(load_file, owner, dep);
		}
	}
	/// <summary>
	/// AssetBundle開放
	/// </summary>
	public static void UnloadAssetBundle(string file, System.Type type, bool dep = true) {
		try {
			// A parse failure leaves the bundle loaded.
			AssetManager.OWNER owner = (AssetManager.OWNER)System.Enum.Parse(typeof(AssetManager.OWNER), type.ToString());
			AssetManager.GetInstance().UnloadAssetBundle(file, owner, dep);
		}catch{
		}
	}
	/// <summary>
	/// アセットの取得
	/// </summary>
	public static Object GetAssetBundle(string assetName) {
		// This is the same lookup InstantiateAssetBundle uses, returning the raw object without
		// instantiating it.
		return AssetManager.GetInstance().GetAssetBundle(assetName);
	}
}
