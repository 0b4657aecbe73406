// Stand-in of UnityEngine.GameObject: a named, activatable node with a Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		bool m_ActiveSelf = true;
		// Out of the scene (a Resources asset): its scripts don't run.
		internal readonly bool m_Asset;
		// From missing art (a Resources placeholder, its copies, children made from it): what the art would
		// have had is made blank on demand, a missing child by Transform.Find, a missing component by GetComponent.
		internal bool m_Placeholder;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Transform()) { }
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, Transform t) : this(name, t, true) { }

		GameObject(string name, Transform t, bool inScene)
		{
			this.name = name;
			m_Transform = t;
			t.m_GameObject = this;
			m_Components.Add(t);
			m_Asset = !inScene;
			if (inScene) Host.Register(this);
		}

		// A prefab-like object kept out of the scene (Resources.Load placeholder).
		internal static GameObject CreateAsset(string name) { return new GameObject(name, new Transform(), false) { m_Placeholder = true }; }

		// What the art would have had under a placeholder: a descendant of that name, else a new blank child.
		internal Transform PlaceholderChild(string name)
		{
			foreach (Transform d in m_Transform.GetComponentsInChildren<Transform>(true))
				if (d != m_Transform && d.name == name) return d;
			GameObject g = new GameObject(name, new Transform(), !m_Asset) { m_Placeholder = true };
			g.m_Transform.m_Parent = m_Transform;
			m_Transform.m_Children.Add(g.m_Transform);
			return g.m_Transform;
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_Transform; } }

		public int layer { get; set; }
		/// <summary>
		/// Any string is taken, while Unity throws a UnityException when the tag is not defined in
		/// the Tag Manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed || !m_ActiveSelf) return false;
				Transform p = m_Transform.m_Parent;
				return p == null || p.m_GameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_Destroyed || m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (was != now) Host.ActivationChanged(this, now);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType)) return UseTransform(componentType);
			// [DisallowMultipleComponent] is not checked, so a second copy of such a script is
			// added, while Unity refuses it and returns null.
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			Host.ComponentAdded(c);
			return c;
		}

		// A RectTransform takes the place of the plain Transform.
		Transform UseTransform(Type type)
		{
			if (type.IsInstanceOfType(m_Transform)) return m_Transform;
			Transform old = m_Transform;
			Transform t = (Transform)Activator.CreateInstance(type, true);
			t.m_GameObject = this;
			t.localPosition = old.localPosition;
			t.localRotation = old.localRotation;
			t.localScale = old.localScale;
			t.m_Parent = old.m_Parent;
			t.m_Children = old.m_Children;
			foreach (Transform ch in t.m_Children) ch.m_Parent = t;
			if (t.m_Parent != null) t.m_Parent.m_Children[t.m_Parent.m_Children.IndexOf(old)] = t;
			m_Components[m_Components.IndexOf(old)] = t;
			m_Transform = t;
			old.m_Destroyed = true;
			return t;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			if (m_Placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) return AddComponent(type);
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && c.GetType().Name == type) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> r = new List<T>();
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && c is T) r.Add((T)(object)c);
			return r.ToArray();
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> r = new List<Component>();
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) r.Add(c);
			return r.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			if (all.Length == 0 && m_Placeholder && (includeInactive || activeInHierarchy)) return GetComponent<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> r = new List<T>();
			Collect(m_Transform, includeInactive, r);
			return r.ToArray();
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> r)
		{
			GameObject go = t.m_GameObject;
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.m_Components)
				if (!c.m_Destroyed && c is T) r.Add((T)(object)c);
			foreach (Transform ch in t.m_Children)
				Collect(ch, includeInactive, r);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
			{
				if (!t.m_GameObject.activeInHierarchy) continue;
				T c = t.m_GameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Host.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			foreach (Transform t in m_Transform.GetComponentsInChildren<Transform>())
				any |= Host.SendMessage(t.m_GameObject, methodName, parameter);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		// An active object by name, or by a path "a/b/c" from a root ("/a/b" only from a root).
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (name.IndexOf('/') >= 0)
			{
				bool rooted = name[0] == '/';
				string path = rooted ? name.Substring(1) : name;
				int slash = path.IndexOf('/');
				string first = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in Host.AllGameObjects())
				{
					if (go.name != first || (rooted && go.m_Transform.m_Parent != null)) continue;
					Transform t = slash < 0 ? go.m_Transform : go.m_Transform.Find(path.Substring(slash + 1));
					if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
				}
				return null;
			}
			foreach (GameObject go in Host.AllGameObjects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

	}

	public struct LayerMask
	{
		static readonly List<string> s_Names = new List<string>();

		// "Default" is 0; the project's own layers get 8, 9, ... in the order they are first named.
		public static int NameToLayer(string layerName)
		{
			if (layerName == "Default") return 0;
			int i = s_Names.IndexOf(layerName);
			// Unity gives -1 for a name not defined in the project, and fixed numbers for built-in
			// layers such as UI, which is 5; here any other unknown name gets a new layer until 24
			// are taken, then -1.
			if (i < 0)
			{
				if (s_Names.Count >= 24) return -1;
				s_Names.Add(layerName);
				i = s_Names.Count - 1;
			}
			return 8 + i;
		}
	}
}
