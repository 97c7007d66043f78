// Part of the Unity stand-in: ScriptableObject, a data asset that lives outside the scene.
using System;

namespace UnityEngine {
	/// <summary>
	/// A data asset; made with CreateInstance (Awake and OnEnable run then, as in Unity) or handed in through Resources.Register.
	/// </summary>
	public class ScriptableObject : Object {
		public static T CreateInstance<T>() where T : ScriptableObject {
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type) {
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			foreach (string callback in new string[] { "Awake", "OnEnable" }) {
				System.Reflection.MethodInfo m = Messages.Find(type, callback, false);
				if (m != null) {
					try {
						m.Invoke(so, null);
					} catch (System.Reflection.TargetInvocationException e) {
						Debug.LogException(e.InnerException ?? e);
					}
				}
			}
			return so;
		}
	}
}
