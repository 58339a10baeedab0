// Stands in for UnityEngine.GameObject: components, active flags, layer/tag, Find, SendMessage.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform m_transform;
		internal bool m_active = true;
		internal string sceneName;
		internal bool building;    // set while Instantiate copies it: no messages yet

		/// <summary>
		/// Any int is kept here, while Unity allows only layers 0 to 31.
		/// </summary>
		public int layer;
		/// <summary>
		/// Any string can be stored here, while Unity throws when a tag not defined in its tag list
		/// is assigned.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
			Init(name, rect);
			foreach (Type t in components)
				if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
		}
		internal GameObject(string name, bool rectTransform, bool building)
		{
			this.building = building;
			Init(name, rectTransform);
		}

		void Init(string name, bool rect)
		{
			this.name = name;
			sceneName = SceneManager.activeSceneName;
			m_transform = rect ? new RectTransform() : new Transform();
			m_transform.m_gameObject = this;
			components.Add(m_transform);
			Host.Register(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_transform; } }
		public Scene scene { get { return new Scene(transform.root.gameObject.sceneName); } }
		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy
		{
			get { return !destroyed && m_active && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_active == value || destroyed) return;
			bool was = activeInHierarchy;
			m_active = value;
			Host.ActiveChanged(this, was);
		}

		public bool CompareTag(string t) { return tag == t; }

		// ---- components ----
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return null;
			if (type == typeof(RectTransform))
			{
				if (!(m_transform is RectTransform)) m_transform.ConvertToRect();
				return m_transform;
			}
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && GetComponent(req) == null) AddComponent(req);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			components.Add(c);
			if (!building && activeInHierarchy) Host.Wake(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return Collect<T>(false, false, true); }
		public Component[] GetComponents(Type type) { return components.FindAll(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = Collect<T>(true, false, includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return Collect<T>(true, false, false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(true, false, includeInactive); }
		public T GetComponentInParent<T>()
		{
			T[] all = Collect<T>(false, true, false);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInParent<T>(bool includeInactive) { return Collect<T>(false, true, includeInactive); }

		internal T[] Collect<T>(bool children, bool parents, bool includeInactive)
		{
			List<T> result = new List<T>();
			if (children) CollectDown(transform, result, includeInactive);
			else if (parents)
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (includeInactive || t.gameObject.activeInHierarchy) AddOwn(t.gameObject, result);
			}
			else AddOwn(this, result);
			return result.ToArray();
		}
		static void CollectDown<T>(Transform t, List<T> result, bool includeInactive)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			AddOwn(t.gameObject, result);
			foreach (Transform child in t.children.ToArray()) CollectDown(child, result, includeInactive);
		}
		static void AddOwn<T>(GameObject go, List<T> result)
		{
			foreach (Component c in go.components)
				if (!c.destroyed && c is T t) result.Add(t);
		}

		// ---- messages ----
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) received |= Messages.Send(mb, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// ---- find ----
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			// The leading slash is only trimmed, so "/Name" finds an active object of that name at
			// any depth, while in Unity a leading slash requires an object without a parent.
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject go in Host.AllGameObjects())
			{
				if (!go.activeInHierarchy || go.name != first) continue;
				if (slash < 0) return go;
				if (go.transform.parent != null) continue;
				Transform t = go.transform.Find(path.Substring(slash + 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
