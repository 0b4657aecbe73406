// Stand-in of UnityEngine.Resources, AssetBundle(+Manifest, requests), TextAsset and ScriptableObject: no packed assets are here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] m_Bytes = new byte[0];
		public string text { get { return System.Text.Encoding.UTF8.GetString(m_Bytes); } }
		public byte[] bytes { get { return m_Bytes; } }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	// A text file in the Resources folder beside the program (<path>.txt) is a TextAsset. Otherwise the art is
	// missing: a prefab (untyped or GameObject) is a blank placeholder, an empty GameObject named as the path's
	// last part, kept out of the scene; a texture is a blank Texture2D; anything else is not found (null).
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path)) return null;
			string key = systemTypeInstance.FullName + ":" + path;
			Object o;
			if (s_Loaded.TryGetValue(key, out o) && o) return o;
			string last = path.TrimEnd('/');
			last = last.Substring(last.LastIndexOf('/') + 1);
			string file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if ((systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset)) && System.IO.File.Exists(file))
				o = new TextAsset { name = last, m_Bytes = System.IO.File.ReadAllBytes(file) };
			else if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject))
				o = GameObject.CreateAsset(last);
			else if (systemTypeInstance == typeof(Texture) || systemTypeInstance == typeof(Texture2D))
				o = new Texture2D(4, 4) { name = last };
			else
				return null;
			s_Loaded[key] = o;
			return o;
		}

		public static Object[] LoadAll(string path) { return new Object[0]; }
		public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }

		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			ResourceRequest r = new ResourceRequest();
			r.asset = Load(path, type);
			r.m_IsDone = true;
			return r;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.m_IsDone = true;
			return op;
		}


		internal static void Reset() { s_Loaded.Clear(); }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
		public Object[] allAssets { get; internal set; }
	}

	// Unity's bundle files can't be read here: every bundle is "not found".
	public class AssetBundle : Object
	{

		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			AssetBundleCreateRequest r = new AssetBundleCreateRequest();
			r.m_IsDone = true;
			return r;
		}

		public string[] GetAllAssetNames() { return new string[0]; }
		public T LoadAsset<T>(string name) where T : Object { return null; }

		public AssetBundleRequest LoadAssetAsync(string name)
		{
			AssetBundleRequest r = new AssetBundleRequest();
			r.allAssets = new Object[0];
			r.m_IsDone = true;
			return r;
		}

		public AssetBundleRequest LoadAllAssetsAsync()
		{
			AssetBundleRequest r = new AssetBundleRequest();
			r.allAssets = new Object[0];
			r.m_IsDone = true;
			return r;
		}

		public void Unload(bool unloadAllLoadedObjects) { Host.DestroyNow(this); }
	}

	public class AssetBundleManifest : Object
	{
		public string[] GetAllDependencies(string assetBundleName) { return new string[0]; }
	}
}
