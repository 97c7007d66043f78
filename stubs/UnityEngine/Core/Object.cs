// Part of the Unity stand-in: Object, the base of every engine object (names, ids, Instantiate, Destroy, null semantics).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Base of every engine object. A destroyed object compares equal to null, as in Unity.
	/// </summary>
	public class Object {
		static int s_nextInstanceId = 1;

		readonly int m_instanceId = s_nextInstanceId++;
		string m_name = "";
		internal bool m_destroyed;

		/// <summary>The object's name (for a component, its GameObject's name).</summary>
		public virtual string name {
			get { return m_name; }
			set { m_name = value; }
		}

		public int GetInstanceID() {
			return m_instanceId;
		}

		public override string ToString() {
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other) {
			Object o = other as Object;
			if (o == null && other != null && !(other is Object)) {
				return false;
			}
			return this == o;
		}

		public override int GetHashCode() {
			return m_instanceId;
		}

		static bool IsNull(Object o) {
			return ReferenceEquals(o, null) || o.m_destroyed;
		}

		public static bool operator ==(Object x, Object y) {
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull) {
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) {
			return !(x == y);
		}

		public static implicit operator bool(Object exists) {
			return !IsNull(exists);
		}

		// --- Instantiate

		/// <summary>Deep copy of a GameObject (children and components), or of a component's GameObject returning the copy's matching component.</summary>
		public static Object Instantiate(Object original) {
			return Cloner.Clone(original, null, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Cloner.Clone(original, null, true, position, rotation);
		}

		public static Object Instantiate(Object original, Transform parent) {
			return Cloner.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original) where T : Object {
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			return (T)Instantiate((Object)original, position, rotation);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object {
			return (T)Instantiate((Object)original, parent);
		}

		// --- Destroy

		/// <summary>Destroys the object at the end of the frame (after t seconds of game time when given).</summary>
		public static void Destroy(Object obj, float t) {
			if (IsNull(obj)) {
				return;
			}
			PlayerLoop.ScheduleDestroy(obj, Time.time + t);
		}

		public static void Destroy(Object obj) {
			Destroy(obj, 0f);
		}

		public static void DestroyObject(Object obj) {
			Destroy(obj, 0f);
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) {
			if (IsNull(obj)) {
				return;
			}
			obj.DestroyNow();
		}

		public static void DestroyImmediate(Object obj) {
			DestroyImmediate(obj, false);
		}

		/// <summary>Called by the player loop when a scheduled Destroy comes due.</summary>
		internal virtual void DestroyNow() {
			m_destroyed = true;
		}

		/// <summary>Keeps the object (its root GameObject) through scene loads.</summary>
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject;
			Component c = target as Component;
			if (c != null) {
				go = c.gameObject;
			}
			if (go != null) {
				go.transform.root.gameObject.m_dontDestroyOnLoad = true;
			}
		}

		// --- Find

		public static Object FindObjectOfType(Type type) {
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object {
			return (T)FindObjectOfType(typeof(T));
		}

		/// <summary>Every live object of the type in the scene: active GameObjects and their enabled-or-not components.</summary>
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> result = new List<Object>();
			foreach (GameObject go in GameObject.SceneObjects()) {
				if (!go.activeInHierarchy) {
					continue;
				}
				if (type.IsInstanceOfType(go)) {
					result.Add(go);
				}
				foreach (Component c in go.m_components) {
					if (type.IsInstanceOfType(c)) {
						result.Add(c);
					}
				}
			}
			return result.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
		}
	}

	/// <summary>Thrown when a destroyed or missing engine object is used.</summary>
	public class MissingReferenceException : Exception {
		public MissingReferenceException(string message) : base(message) {
		}
	}
}
