// Part of the Unity stand-in: GameObject, a named holder of components in the scene's Transform hierarchy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// A scene object: a Transform, more components, an active flag, a tag and a layer.
	/// </summary>
	public sealed class GameObject : Object {
		// every live GameObject, scene objects and registered assets alike, in creation order
		static readonly List<GameObject> s_all = new List<GameObject>();

		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_dontDestroyOnLoad;
		// set on a prefab handed to Resources.Register: it is an asset, not in the scene, and runs no callbacks
		internal bool m_isAsset;
		Transform m_transform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") {
		}

		public GameObject(string name) {
			this.name = name;
			s_all.Add(this);
			m_transform = (Transform)AddComponentInternal(typeof(Transform));
		}

		public GameObject(string name, params Type[] components) : this(name) {
			foreach (Type t in components) {
				AddComponent(t);
			}
		}

		public Transform transform {
			get { return m_transform; }
		}

		public GameObject gameObject {
			get { return this; }
		}

		// the old shortcuts to a component of the object

		public Animation animation {
			get { return GetComponent<Animation>(); }
		}

		public AudioSource audio {
			get { return GetComponent<AudioSource>(); }
		}

		public Camera camera {
			get { return GetComponent<Camera>(); }
		}

		public Collider2D collider2D {
			get { return GetComponent<Collider2D>(); }
		}

		public Renderer renderer {
			get { return GetComponent<Renderer>(); }
		}

		// --- Scene

		/// <summary>Live GameObjects of the scene (not assets), a copy safe to iterate while the scene changes.</summary>
		internal static List<GameObject> SceneObjects() {
			List<GameObject> list = new List<GameObject>(s_all.Count);
			foreach (GameObject go in s_all) {
				if (!go.m_destroyed && !go.IsAsset) {
					list.Add(go);
				}
			}
			return list;
		}

		internal static List<GameObject> AllObjects() {
			return new List<GameObject>(s_all);
		}

		internal static void ClearAll() {
			s_all.Clear();
		}

		internal bool IsAsset {
			get { return m_transform.root.gameObject.m_isAsset; }
		}

		/// <summary>True while the object takes part in the player loop: active in the hierarchy, in the scene, alive.</summary>
		internal bool IsLive {
			get { return !m_destroyed && activeInHierarchy && !IsAsset; }
		}

		// --- Active state

		public bool activeSelf {
			get { return m_activeSelf; }
		}

		public bool activeInHierarchy {
			get {
				Transform p = m_transform.parent;
				return m_activeSelf && (p == null || p.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value) {
			if (m_activeSelf == value) {
				return;
			}
			bool wasLive = IsLive;
			m_activeSelf = value;
			ApplyLiveChange(wasLive);
		}

		/// <summary>Runs Awake/OnEnable or OnDisable through the subtree when its live state changed.</summary>
		internal void ApplyLiveChange(bool wasLive) {
			bool nowLive = IsLive;
			if (nowLive && !wasLive) {
				Activate();
			} else if (!nowLive && wasLive) {
				Deactivate();
			}
		}

		void Activate() {
			foreach (Component c in m_components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && IsLive) {
					mb.Activate();
				}
			}
			foreach (Transform child in m_transform.ChildrenCopy()) {
				if (child.gameObject.m_activeSelf && IsLive) {
					child.gameObject.Activate();
				}
			}
		}

		void Deactivate() {
			foreach (Transform child in m_transform.ChildrenCopy()) {
				if (child.gameObject.m_activeSelf) {
					child.gameObject.Deactivate();
				}
			}
			foreach (Component c in m_components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) {
					mb.Deactivate();
				}
			}
		}

		// --- Components

		/// <summary>Adds the component (and those it requires); Awake and OnEnable run at once on an active object.</summary>
		public Component AddComponent(Type componentType) {
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(req.m_Type0) == null) {
					AddComponent(req.m_Type0);
				}
			}
			Component c = AddComponentInternal(componentType);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && IsLive) {
				mb.Activate();
			}
			return c;
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		/// <summary>Creates and attaches a component without running callbacks.</summary>
		internal Component AddComponentInternal(Type componentType) {
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_gameObject = this;
			m_components.Add(c);
			return c;
		}

		public T GetComponent<T>() {
			foreach (Component c in m_components) {
				if (c is T) {
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type) {
			foreach (Component c in m_components) {
				if (type.IsInstanceOfType(c)) {
					return c;
				}
			}
			return null;
		}

		/// <summary>The first component whose class name is the given name.</summary>
		public Component GetComponent(string type) {
			foreach (Component c in m_components) {
				for (Type t = c.GetType(); t != null; t = t.BaseType) {
					if (t.Name == type) {
						return c;
					}
				}
			}
			return null;
		}

		public T[] GetComponents<T>() {
			List<T> list = new List<T>();
			CollectComponents(list);
			return list.ToArray();
		}

		public Component[] GetComponents(Type type) {
			List<Component> list = new List<Component>();
			foreach (Component c in m_components) {
				if (type.IsInstanceOfType(c)) {
					list.Add(c);
				}
			}
			return list.ToArray();
		}

		void CollectComponents<T>(List<T> list) {
			foreach (Component c in m_components) {
				if (c is T) {
					list.Add((T)(object)c);
				}
			}
		}

		public T GetComponentInChildren<T>() {
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive) {
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public Component GetComponentInChildren(Type type) {
			foreach (Component c in GetComponentsInChildren<Component>(false)) {
				if (type.IsInstanceOfType(c)) {
					return c;
				}
			}
			return null;
		}

		/// <summary>This object's and its descendants' components, depth first; inactive objects only when asked.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			List<T> list = new List<T>();
			CollectInChildren(this, includeInactive, list);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>() {
			return GetComponentsInChildren<T>(false);
		}


		static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list) {
			if (!includeInactive && !go.activeInHierarchy) {
				return;
			}
			go.CollectComponents(list);
			foreach (Transform child in go.m_transform.ChildrenCopy()) {
				CollectInChildren(child.gameObject, includeInactive, list);
			}
		}

		public T GetComponentInParent<T>() {
			for (Transform t = m_transform; t != null; t = t.parent) {
				if (t.gameObject.activeInHierarchy) {
					T c = t.gameObject.GetComponent<T>();
					if (c != null) {
						return c;
					}
				}
			}
			return default(T);
		}

		public T[] GetComponentsInParent<T>(bool includeInactive) {
			List<T> list = new List<T>();
			for (Transform t = m_transform; t != null; t = t.parent) {
				if (includeInactive || t.gameObject.activeInHierarchy) {
					t.gameObject.CollectComponents(list);
				}
			}
			return list.ToArray();
		}

		public T[] GetComponentsInParent<T>() {
			return GetComponentsInParent<T>(false);
		}

		// --- Find

		/// <summary>The first active scene object with the tag.</summary>
		public static GameObject FindWithTag(string tag) {
			foreach (GameObject go in SceneObjects()) {
				if (go.tag == tag && go.activeInHierarchy) {
					return go;
				}
			}
			return null;
		}

		/// <summary>An active scene object by name, or by path ("a/b/c"; a leading '/' starts at a root).</summary>
		public static GameObject Find(string name) {
			bool rootOnly = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split(new char[] { '/' }, 2);
			foreach (GameObject go in SceneObjects()) {
				if (go.name != parts[0] || !go.activeInHierarchy || (rootOnly && go.m_transform.parent != null)) {
					continue;
				}
				if (parts.Length == 1) {
					return go;
				}
				Transform found = go.m_transform.Find(parts[1]);
				if (found != null && found.gameObject.activeInHierarchy) {
					return found.gameObject;
				}
			}
			return null;
		}


		// --- Messages

		/// <summary>Calls the named method on every MonoBehaviour of this object.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			bool received = false;
			foreach (Component c in m_components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb) {
					received |= Messages.Call(mb, methodName, value, true);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void SendMessage(string methodName) {
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value) {
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options) {
			SendMessage(methodName, null, options);
		}

		/// <summary>Calls the named method on every MonoBehaviour of this object and its active descendants.</summary>
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) {
			bool received = Broadcast(this, methodName, parameter);
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
			}
		}

		static bool Broadcast(GameObject go, string methodName, object parameter) {
			if (!go.activeInHierarchy) {
				return false;
			}
			bool received = false;
			foreach (Component c in go.m_components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb) {
					received |= Messages.Call(mb, methodName, parameter, true);
				}
			}
			foreach (Transform child in go.m_transform.ChildrenCopy()) {
				received |= Broadcast(child.gameObject, methodName, parameter);
			}
			return received;
		}

		public void BroadcastMessage(string methodName) {
			BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, object parameter) {
			BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options) {
			BroadcastMessage(methodName, null, options);
		}

		// --- Destroy

		internal override void DestroyNow() {
			if (m_destroyed) {
				return;
			}
			bool wasLive = IsLive;
			foreach (Transform child in m_transform.ChildrenCopy()) {
				child.gameObject.DestroyNow();
			}
			foreach (Component c in m_components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && wasLive) {
					mb.Deactivate();
				}
			}
			foreach (Component c in m_components.ToArray()) {
				if (!(c is Transform)) {
					c.DestroyNow();
				}
			}
			m_transform.DetachFromParent();
			s_all.Remove(this);
			m_transform.m_destroyed = true;
			m_destroyed = true;
		}
	}

	/// <summary>Whether SendMessage/BroadcastMessage complain when nothing receives the message.</summary>
	public enum SendMessageOptions {
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
