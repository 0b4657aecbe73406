// Stand-in of the rendering types (Camera, Renderer, Material, Shader, Texture2D, RenderTexture, Mesh, Light): inert, they keep their settings.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }
	public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }
	public enum LightShadows { None = 0, Hard = 1, Soft = 2 }

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Host.AllGameObjects())
				{
					// Unity matches only the MainCamera tag; this stub also accepts an active
					// object named MainCamera or Main Camera, and returns the first enabled camera
					// found.
					if (!go.activeInHierarchy || (go.tag != "MainCamera" && go.name != "MainCamera" && go.name != "Main Camera")) continue;
					foreach (Camera c in go.GetComponents<Camera>())
						if (c.enabled) return c;
				}
				return null;
			}
		}

		/// <summary>
		/// Always null here; Unity gives the camera being rendered while rendering.
		/// </summary>
		public static Camera current { get { return null; } }

		public float fieldOfView { get; set; } = 60f;
		internal float nearClipPlane { get; set; } = 0.3f;
		internal float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture { get; set; }
		public bool useOcclusionCulling { get; set; } = true;

		float pixelWidth { get { return targetTexture != null ? targetTexture.width * rect.width : Screen.width * rect.width; } }
		float pixelHeight { get { return targetTexture != null ? targetTexture.height * rect.height : Screen.height * rect.height; } }
		Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight); } }
		public float aspect { get { return pixelHeight > 0f ? pixelWidth / pixelHeight : 1f; } }

		// Screen point = pixels from the bottom left, z = distance in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 l = Quaternion.Inverse(t.rotation) * (position - t.position);
			Vector2 half = HalfExtent(l.z);
			Rect pr = pixelRect;
			return new Vector3(pr.x + pr.width * 0.5f * (1f + (half.x != 0f ? l.x / half.x : 0f)),
				pr.y + pr.height * 0.5f * (1f + (half.y != 0f ? l.y / half.y : 0f)), l.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Transform t = transform;
			Rect pr = pixelRect;
			Vector2 half = HalfExtent(position.z);
			Vector3 l = new Vector3(((position.x - pr.x) / (pr.width * 0.5f) - 1f) * half.x, ((position.y - pr.y) / (pr.height * 0.5f) - 1f) * half.y, position.z);
			return t.position + t.rotation * l;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 s = WorldToScreenPoint(position);
			Rect pr = pixelRect;
			return new Vector3((s.x - pr.x) / pr.width, (s.y - pr.y) / pr.height, s.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
			return new Ray(near, far - near);
		}

		Vector2 HalfExtent(float z)
		{
			if (orthographic) return new Vector2(orthographicSize * aspect, orthographicSize);
			float h = z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
			return new Vector2(h * aspect, h);
		}

		public void CopyFrom(Camera other)
		{
			fieldOfView = other.fieldOfView;
			nearClipPlane = other.nearClipPlane;
			farClipPlane = other.farClipPlane;
			orthographic = other.orthographic;
			orthographicSize = other.orthographicSize;
			depth = other.depth;
			cullingMask = other.cullingMask;
			clearFlags = other.clearFlags;
			backgroundColor = other.backgroundColor;
			rect = other.rect;
			targetTexture = other.targetTexture;
			useOcclusionCulling = other.useOcclusionCulling;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Unity returns null for a shader name it cannot find; here every name gives a new shader
		/// with that name.
		/// </summary>
		public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			renderQueue = source.renderQueue;
			m_Props = new Dictionary<string, object>(source.m_Props);
		}

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public Color color { get { return Get("_Color", Color.white); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return Get<Texture>("_MainTex", null); } set { SetTexture("_MainTex", value); } }

		T Get<T>(string name, T def) { object v; return m_Props.TryGetValue(name, out v) && v is T ? (T)v : def; }

		public void SetFloat(string name, float value) { m_Props[name] = value; }
		public void SetInt(string name, int value) { m_Props[name] = (float)value; }
		public void SetColor(string name, Color value) { m_Props[name] = value; }
		public void SetVector(string name, Vector4 value) { m_Props[name] = value; }
		public void SetTexture(string name, Texture value) { m_Props[name] = value; }
	}

	// Nothing sets a block here: every value reads as zero.
	public sealed class MaterialPropertyBlock
	{
		public Vector4 GetVector(string name) { return Vector4.zero; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] m_Pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			base.width = width;
			base.height = height;
			this.format = format;
			m_Pixels = new Color[Math.Max(0, width * height)];
		}

		public TextureFormat format { get; private set; }

		static Texture2D s_White;
		public static Texture2D whiteTexture
		{
			get
			{
				if (s_White == null)
				{
					s_White = new Texture2D(4, 4);
					for (int i = 0; i < s_White.m_Pixels.Length; i++) s_White.m_Pixels[i] = Color.white;
				}
				return s_White;
			}
		}

		public Color[] GetPixels() { return (Color[])m_Pixels.Clone(); }
		/// <summary>
		/// Unity reports an error for an array of the wrong length; here such an array is ignored
		/// and the pixels stay unchanged.
		/// </summary>
		public void SetPixels(Color[] colors) { if (colors.Length == m_Pixels.Length) colors.CopyTo(m_Pixels, 0); }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		/// <summary>
		/// makeNoLongerReadable is ignored: GetPixels keeps working afterwards, while Unity drops
		/// the readable copy.
		/// </summary>
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		public bool Resize(int width, int height)
		{
			base.width = width;
			base.height = height;
			m_Pixels = new Color[width * height];
			return true;
		}

		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap)
		{
			this.format = format;
			return Resize(width, height);
		}

		// Nothing is rendered: the pixels read are blank.
		public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }

		// Raw RGBA bytes with a small header; not a real PNG/JPG (nothing here decodes them).
		public byte[] EncodeToPNG() { return Encode("PNG"); }
		public byte[] EncodeToJPG() { return Encode("JPG"); }
		public byte[] EncodeToJPG(int quality) { return Encode("JPG"); }

		byte[] Encode(string kind)
		{
			byte[] r = new byte[8 + m_Pixels.Length * 4];
			System.Text.Encoding.ASCII.GetBytes(kind).CopyTo(r, 0);
			BitConverter.GetBytes((ushort)width).CopyTo(r, 4);
			BitConverter.GetBytes((ushort)height).CopyTo(r, 6);
			for (int i = 0; i < m_Pixels.Length; i++)
			{
				Color32 c = m_Pixels[i];
				r[8 + i * 4] = c.r; r[9 + i * 4] = c.g; r[10 + i * 4] = c.b; r[11 + i * 4] = c.a;
			}
			return r;
		}

	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			base.width = width;
			base.height = height;
			this.depth = depth;
			this.format = format;
		}

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public static RenderTexture active { get; set; }

		bool m_Created;
		public bool Create() { m_Created = true; return true; }
		public void Release() { m_Created = false; }
	}

	public class Cubemap : Texture { }

	public class Mesh : Object
	{
		int[] m_Indices = new int[0];

		/// <summary>
		/// Unity's mesh arrays return copies; here the stored array itself comes back, so editing
		/// its elements edits the mesh.
		/// </summary>
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color32[] colors32 { get; set; } = new Color32[0];
		public int[] triangles { get { return m_Indices; } set { m_Indices = value ?? new int[0]; } }
		public Bounds bounds { get; set; }

		/// <summary>
		/// topology and submesh are ignored: the indices simply replace triangles, where Unity
		/// keeps indices per submesh with their topology.
		/// </summary>
		public void SetIndices(int[] indices, MeshTopology topology, int submesh) { m_Indices = indices ?? new int[0]; }

		public void RecalculateBounds()
		{
			Vector3[] v = vertices;
			if (v.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
			Bounds b = new Bounds(v[0], Vector3.zero);
			foreach (Vector3 p in v) b.Encapsulate(p);
			bounds = b;
		}


		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			colors32 = new Color32[0];
			m_Indices = new int[0];
		}
	}

	public class MeshFilter : Component
	{
		Mesh m_Mesh;
		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
		public Mesh mesh
		{
			// Unity's getter first clones the shared mesh for this filter; here the shared mesh
			// itself comes back, created empty only when none is set.
			get { if (m_Mesh == null) m_Mesh = new Mesh(); return m_Mesh; }
			set { m_Mesh = value; }
		}
	}

	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public bool receiveShadows { get; set; } = true;
		public bool useLightProbes { get; set; } = true;
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
		public Rendering.ReflectionProbeUsage reflectionProbeUsage { get; set; } = Rendering.ReflectionProbeUsage.BlendProbes;
		/// <summary>
		/// A zero-size box at the transform's position; Unity gives the world-space bounds of what
		/// is rendered.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
		}


		// The first use gives the renderer its own copies, as Unity.
		public Material material
		{
			get
			{
				if (m_Materials.Length == 0 || m_Materials[0] == null) return null;
				Own();
				return m_Materials[0];
			}
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get { Own(); return (Material[])m_Materials.Clone(); }
			set { m_Materials = value ?? new Material[0]; m_Owned = true; }
		}

		bool m_Owned;
		void Own()
		{
			if (m_Owned) return;
			m_Owned = true;
			for (int i = 0; i < m_Materials.Length; i++)
				if (m_Materials[i] != null) m_Materials[i] = new Material(m_Materials[i]);
		}

		/// <summary>
		/// dest is left untouched; Unity copies the renderer's per-renderer values into it.
		/// </summary>
		public void GetPropertyBlock(MaterialPropertyBlock dest) { }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh { get; set; }
	}

	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 5f;
		public void Clear() { }
	}

	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public LightShadows shadows { get; set; }
		public int cullingMask { get; set; } = -1;
		public Texture cookie { get; set; }
	}

	public class ParticleSystem : Component
	{
		bool m_Playing;

		public bool isPlaying { get { return m_Playing; } }
		public float playbackSpeed { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public float time { get; set; }

		public void Play() { Play(true); }
		public void Play(bool withChildren) { m_Playing = true; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { m_Playing = false; }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { m_Playing = false; }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Simulate(float t) { }
		public void Simulate(float t, bool withChildren, bool restart) { }

		EmissionModule m_Emission = new EmissionModule();
		/// <summary>
		/// A plain struct copy here, so setting enabled or rate on it is lost; Unity's module
		/// writes through to the particle system.
		/// </summary>
		public EmissionModule emission { get { return m_Emission; } }

		public struct MinMaxCurve
		{
			public MinMaxCurve(float constant) { this.constant = constant; }
			public float constant { get; set; }
		}

		public struct EmissionModule
		{
			public bool enabled { get; set; }
			public MinMaxCurve rate { get; set; }
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum BlendMode { Zero = 0, One = 1, DstColor = 2, SrcColor = 3, OneMinusDstColor = 4, SrcAlpha = 5, OneMinusSrcColor = 6, DstAlpha = 7, OneMinusDstAlpha = 8, SrcAlphaSaturate = 9, OneMinusSrcAlpha = 10 }
	public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
	public enum ReflectionProbeUsage { Off = 0, BlendProbes = 1, BlendProbesAndSkybox = 2, Simple = 3 }
}
