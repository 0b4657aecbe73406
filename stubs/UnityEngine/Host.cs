// Stand-in only (no Unity counterpart): the host's frame loop that Unity runs for the scripts (lifecycle, coroutines, Invoke, destroys).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>
		/// Each Step advances Time by this fixed thirtieth of a second, however long the step
		/// really took, unlike Unity, whose frame time follows the real clock.
		/// </summary>
		public const float FrameTime = 1f / 30f;

		static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		class InvokeEntry
		{
			public MonoBehaviour target;
			public string method;
			public float time;
			public float repeat;
		}

		public static bool QuitRequested { get; internal set; }

		// One frame: Start of new behaviours, Update, Invoke, coroutines, LateUpdate, end of frame, destroys.
		public static void Step()
		{
			int frame = Time.frameCount;
			WWW.WaitPending((int)(FrameTime * 1000f));
			for (int i = 0; i < s_Behaviours.Count; i++)
			{
				MonoBehaviour b = s_Behaviours[i];
				if (b.m_Destroyed || b.m_Started || !b.m_Awoken || !b.isActiveAndEnabled) continue;
				b.m_Started = true;
				IEnumerator e = Call(b, "Start", null) as IEnumerator;
				if (e != null && b.IsAlive) StartCoroutine(b, e, null);
			}
			CallAll("Update");
			RunInvokes();
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (c.m_LastFrame != frame && !(c.m_Wait is WaitForEndOfFrame) && c.Ready()) c.Resume();
			CallAll("LateUpdate");
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (c.m_Wait is WaitForEndOfFrame && !c.m_Done) c.Resume();
			RunDestroys();
			Time.Advance(FrameTime);
		}

		// Steps until the frames are done or Application.Quit was called; returns the frames run.
		public static int Run(int frames)
		{
			int n = 0;
			while (n < frames && !QuitRequested)
			{
				Step();
				n++;
			}
			return n;
		}

		// Destroys every object and puts the engine's statics back, for a fresh start.
		public static void Reset()
		{
			foreach (GameObject go in s_GameObjects.ToArray())
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyNow(go);
			s_GameObjects.Clear();
			s_Behaviours.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_DestroyQueue.Clear();
			s_Logged.Clear();
			QuitRequested = false;
			Time.Reset();
			Random.Reset();
			PlayerPrefs.Reset();
			Application.Reset();
			Screen.Reset();
			QualitySettings.Reset();
			Resources.Reset();
		}

		// For look-ups that change nothing while they run.
		internal static List<GameObject> AllGameObjects() { return s_GameObjects; }

		internal static void Register(GameObject go) { s_GameObjects.Add(go); }

		// A script's exception; one that repeats (same message thrown at the same place, e.g. every frame) is logged once,
		// as the Unity console collapses them.
		internal static void Log(Exception e)
		{
			string at = e.StackTrace ?? "";
			// A repeat of the same exception is dropped here and never reaches Debug.LogException,
			// whereas Unity logs every occurrence and only its console's collapse view folds them
			// together.
			if (s_Logged.Add(e.GetType().Name + e.Message + at.Split('\n')[0])) Debug.LogException(e);
		}

		static readonly HashSet<string> s_Logged = new HashSet<string>();

		// Lifecycle.

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) return;
			s_Behaviours.Add(b);
			if (!c.m_GameObject.activeInHierarchy || c.m_GameObject.m_Asset) return;
			Awake(b);
			Enable(b);
		}

		static void Awake(MonoBehaviour b)
		{
			if (b.m_Awoken || b.m_Destroyed) return;
			b.m_Awoken = true;
			Call(b, "Awake", null);
		}

		static void Enable(MonoBehaviour b)
		{
			if (b.m_OnEnableCalled || !b.m_Awoken || b.m_Destroyed || !b.isActiveAndEnabled) return;
			b.m_OnEnableCalled = true;
			Call(b, "OnEnable", null);
		}

		static void Disable(MonoBehaviour b)
		{
			if (!b.m_OnEnableCalled || (b.isActiveAndEnabled && !b.m_Destroyed && !b.m_DestroyQueued)) return;
			b.m_OnEnableCalled = false;
			Call(b, "OnDisable", null);
		}

		internal static void EnabledChanged(Behaviour c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.m_Destroyed) return;
			if (b.enabled) Enable(b);
			else Disable(b);
		}

		static List<GameObject> Subtree(GameObject root)
		{
			List<GameObject> r = new List<GameObject>();
			Stack<Transform> st = new Stack<Transform>();
			st.Push(root.m_Transform);
			while (st.Count > 0)
			{
				Transform t = st.Pop();
				r.Add(t.m_GameObject);
				for (int i = t.m_Children.Count - 1; i >= 0; i--) st.Push(t.m_Children[i]);
			}
			return r;
		}

		internal static void ActivationChanged(GameObject root, bool active)
		{
			foreach (GameObject go in Subtree(root))
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b == null || b.m_Destroyed) continue;
					if (active)
					{
						if (!go.activeInHierarchy || go.m_Asset) continue;
						Awake(b);
						Enable(b);
					}
					else
					{
						Disable(b);
						StopCoroutines(b, null, null, null);
					}
				}
			}
		}

		static void CallAll(string method)
		{
			foreach (MonoBehaviour b in s_Behaviours.ToArray())
				if (b.m_Started && !b.m_Destroyed && b.isActiveAndEnabled) Call(b, method, null);
		}

		static MethodInfo FindMethod(Type type, string name, int args)
		{
			Dictionary<string, MethodInfo> cache;
			if (!s_Methods.TryGetValue(type, out cache)) s_Methods[type] = cache = new Dictionary<string, MethodInfo>();
			string key = name + "/" + args;
			MethodInfo m;
			if (cache.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length == args && !mi.ContainsGenericParameters) { m = mi; break; }
			cache[key] = m;
			return m;
		}

		static object Call(MonoBehaviour b, string method, object[] args)
		{
			MethodInfo m = FindMethod(b.GetType(), method, args == null ? 0 : args.Length);
			if (m == null) return null;
			try
			{
				return m.Invoke(b, args);
			}
			catch (TargetInvocationException e)
			{
				Log(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Log(e);
			}
			return null;
		}

		// A method by name with no argument or with one (SendMessage, StartCoroutine(string), Invoke).
		internal static object CallByName(MonoBehaviour b, string method, object value)
		{
			if (value != null && FindMethod(b.GetType(), method, 1) != null) return Call(b, method, new object[] { value });
			if (FindMethod(b.GetType(), method, 0) != null) return Call(b, method, null);
			if (FindMethod(b.GetType(), method, 1) != null) return Call(b, method, new object[] { value });
			return null;
		}

		internal static bool SendMessage(GameObject go, string method, object value)
		{
			bool found = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.m_Destroyed) continue;
				if (FindMethod(b.GetType(), method, 0) == null && FindMethod(b.GetType(), method, 1) == null) continue;
				found = true;
				CallByName(b, method, value);
			}
			return found;
		}

		// Invoke.

		internal static void AddInvoke(MonoBehaviour b, string method, float time, float repeat)
		{
			s_Invokes.Add(new InvokeEntry { target = b, method = method, time = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour b, string method)
		{
			s_Invokes.RemoveAll(e => e.target == (object)b && (method == null || e.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour b, string method)
		{
			return s_Invokes.Exists(e => e.target == (object)b && (method == null || e.method == method));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (e.target.m_Destroyed) { s_Invokes.Remove(e); continue; }
				if (Time.time < e.time) continue;
				if (e.repeat > 0f) e.time += e.repeat;
				else s_Invokes.Remove(e);
				Call(e.target, e.method, null);
			}
		}

		// Coroutines.

		internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!b.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(b, routine, methodName);
			s_Coroutines.Add(c);
			c.Resume();
			return c;
		}

		internal static void RemoveCoroutine(Coroutine c) { s_Coroutines.Remove(c); }

		internal static void StopCoroutines(MonoBehaviour b, IEnumerator routine, Coroutine co, string methodName)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Owner != (object)b) continue;
				if (routine != null && c.m_Root != routine) continue;
				if (co != null && c != (object)co) continue;
				if (methodName != null && c.m_MethodName != methodName) continue;
				c.Stop();
			}
		}

		// Destroy.

		internal static void QueueDestroy(Object obj, float t)
		{
			if (obj.m_DestroyQueued) return;
			obj.m_DestroyQueued = t <= 0f;
			s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> e in s_DestroyQueue.ToArray())
			{
				if (e.Value > Time.time) continue;
				s_DestroyQueue.Remove(e);
				DestroyNow(e.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				List<GameObject> tree = Subtree(go);
				foreach (GameObject g in tree) g.m_DestroyQueued = true;
				foreach (GameObject g in tree)
					foreach (Component c in g.m_Components.ToArray())
					{
						MonoBehaviour b = c as MonoBehaviour;
						if (b != null) Disable(b);
					}
				Transform p = go.m_Transform.m_Parent;
				if (p != null) p.m_Children.Remove(go.m_Transform);
				go.m_Transform.m_Parent = null;
				foreach (GameObject g in tree)
					foreach (Component c in g.m_Components.ToArray())
						DestroyComponent(c);
				foreach (GameObject g in tree)
				{
					g.m_Destroyed = true;
					s_GameObjects.Remove(g);
				}
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				if (comp is Transform)
				{
					Debug.LogError("Destroying the transform component is not permitted. Destroy the game object instead.");
					return;
				}
				comp.m_DestroyQueued = true;
				MonoBehaviour b = comp as MonoBehaviour;
				if (b != null) Disable(b);
				DestroyComponent(comp);
				if (comp.m_GameObject != null) comp.m_GameObject.m_Components.Remove(comp);
				return;
			}
			obj.m_Destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_Destroyed) return;
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				StopCoroutines(b, null, null, null);
				CancelInvoke(b, null);
				if (b.m_Awoken) Call(b, "OnDestroy", null);
				s_Behaviours.Remove(b);
			}
			c.m_Destroyed = true;
		}

		// Instantiate: a copy of the object; of a GameObject (or a component's), the whole hierarchy with its components,
		// references to objects inside the copied hierarchy pointing at their copies.
		internal static Object Clone(Object original)
		{
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null)
			{
				Object o = (Object)s_MemberwiseClone.Invoke(original, null);
				o.NewInstanceID();
				Dictionary<object, object> m = new Dictionary<object, object>(ReferenceComparer.Instance);
				m[original] = o;
				CopyFields(o, o.GetType(), typeof(Object), m);
				return o;
			}
			GameObject src = go ?? comp.m_GameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceComparer.Instance);
			GameObject copy = CopyTree(src, map);
			copy.name = src.name + "(Clone)";
			foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
			{
				Component c = kv.Value as Component;
				if (c != null && !(c is Transform)) CopyFields(c, c.GetType(), typeof(Component), map);
			}
			// Lifecycle of the copies, once all are in place.
			foreach (GameObject g in Subtree(copy))
				foreach (Component c in g.m_Components.ToArray())
					ComponentAdded(c);
			return go != null ? (Object)copy : (Object)map[comp];
		}

		static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
		{
			Transform t = (Transform)s_MemberwiseClone.Invoke(src.m_Transform, null);
			t.NewInstanceID();
			t.ResetCopy();
			GameObject g = new GameObject(src.name, t);
			g.m_Placeholder = src.m_Placeholder;
			g.layer = src.layer;
			g.tag = src.tag;
			g.hideFlags = src.hideFlags;
			if (!src.activeSelf) g.SetActive(false);
			map[src] = g;
			map[src.m_Transform] = t;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				// Each component copy starts as a memberwise clone, so private fields that are not
				// serialized keep the original's values; Unity's Instantiate copies serialized
				// data only and leaves such fields at their initial values.
				Component nc = (Component)s_MemberwiseClone.Invoke(c, null);
				nc.NewInstanceID();
				nc.ResetCopy();
				nc.m_GameObject = g;
				g.m_Components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform ch in src.m_Transform.m_Children)
			{
				if (ch.m_GameObject.m_Destroyed) continue;
				GameObject cg = CopyTree(ch.m_GameObject, map);
				cg.m_Transform.m_Parent = t;
				t.m_Children.Add(cg.m_Transform);
			}
			return g;
		}

		// Fields declared below 'stop': references to engine objects inside the copied hierarchy point at their copies;
		// arrays, lists and dictionaries get their own container; [Serializable] objects in serialized fields
		// (public or [SerializeField]) are copied, as Unity's serializer does.
		static void CopyFields(object obj, Type type, Type stop, Dictionary<object, object> map)
		{
			for (Type t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour) || t == typeof(Behaviour)) continue;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type ft = f.FieldType;
					if (ft.IsPrimitive || ft.IsEnum || ft == typeof(string)) continue;
					bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized;
					object v = f.GetValue(obj);
					object nv = CopyValue(v, serialized, map);
					if (!ReferenceEquals(v, nv) || ft.IsValueType) f.SetValue(obj, nv);
				}
			}
		}

		static object CopyValue(object v, bool serialized, Dictionary<object, object> map)
		{
			if (v == null || v is string) return v;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum) return v;
			object done;
			if (map.TryGetValue(v, out done)) return done;
			if (v is Object) return v;
			Delegate d = v as Delegate;
			if (d != null)
			{
				Delegate r = null;
				foreach (Delegate one in d.GetInvocationList())
				{
					object target;
					if (one.Target != null && map.TryGetValue(one.Target, out target) && target is Object)
						r = Delegate.Combine(r, Delegate.CreateDelegate(one.GetType(), target, one.Method));
					else
						r = Delegate.Combine(r, one);
				}
				return r;
			}
			if (t.IsValueType)
			{
				if (t.IsGenericType || t.Namespace == "UnityEngine") return v;
				object boxed = v;
				CopyFields(boxed, t, typeof(ValueType), map);
				return boxed;
			}
			Array a = v as Array;
			if (a != null)
			{
				Array na = (Array)a.Clone();
				map[v] = na;
				if (!t.GetElementType().IsPrimitive)
					for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(na.GetValue(i), serialized, map), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (object e in (IList)v) nl.Add(CopyValue(e, serialized, map));
				return nl;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				IDictionary nd = (IDictionary)Activator.CreateInstance(t, ((IDictionary)v).Count);
				map[v] = nd;
				foreach (DictionaryEntry e in (IDictionary)v) nd[CopyValue(e.Key, serialized, map)] = CopyValue(e.Value, serialized, map);
				return nd;
			}
			if (serialized && t.IsSerializable && !(v is IEnumerable))
			{
				object nc = s_MemberwiseClone.Invoke(v, null);
				map[v] = nc;
				CopyFields(nc, t, typeof(object), map);
				return nc;
			}
			return v;
		}

		sealed class ReferenceComparer : IEqualityComparer<object>
		{
			public static readonly ReferenceComparer Instance = new ReferenceComparer();
			public new bool Equals(object x, object y) { return ReferenceEquals(x, y); }
			public int GetHashCode(object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}
	}
}
