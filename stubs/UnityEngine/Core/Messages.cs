// Part of the Unity stand-in: calling a script's methods by name (callbacks, SendMessage, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Finds and calls a script's method by name; an exception inside is logged and the caller goes on.
	/// </summary>
	internal static class Messages {
		static readonly Dictionary<string, MethodInfo> s_cache = new Dictionary<string, MethodInfo>();

		/// <summary>The instance method of that name, any visibility, with no parameter or (when withArg) one.</summary>
		internal static MethodInfo Find(Type type, string name, bool withArg) {
			string key = type.AssemblyQualifiedName + ":" + name + ":" + withArg;
			MethodInfo found;
			if (s_cache.TryGetValue(key, out found)) {
				return found;
			}
			for (Type t = type; t != null && found == null; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name || m.IsGenericMethodDefinition) {
						continue;
					}
					int n = m.GetParameters().Length;
					if (n == 1 && withArg) {
						found = m;
						break;
					}
					if (n == 0 && found == null) {
						found = m;
					}
				}
			}
			s_cache[key] = found;
			return found;
		}

		/// <summary>Calls a callback with no argument; false when the script has no such method.</summary>
		internal static bool Call(MonoBehaviour target, string name) {
			return Call(target, name, null, false);
		}

		internal static bool Call(MonoBehaviour target, string name, object arg, bool withArg) {
			MethodInfo m = Find(target.GetType(), name, withArg);
			if (m == null) {
				return false;
			}
			object result = Invoke(target, m, arg);
			IEnumerator routine = result as IEnumerator;
			if (routine != null && target) {
				target.StartCoroutine(routine);
			}
			return true;
		}

		/// <summary>Calls the named method for the IEnumerator it returns (StartCoroutine by name).</summary>
		internal static IEnumerator CallForRoutine(MonoBehaviour target, string name, object arg) {
			MethodInfo m = Find(target.GetType(), name, true);
			return m == null ? null : Invoke(target, m, arg) as IEnumerator;
		}

		static object Invoke(object target, MethodInfo m, object arg) {
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1) {
				Type pt = ps[0].ParameterType;
				args = new object[] { arg == null && pt.IsValueType ? Activator.CreateInstance(pt) : arg };
			}
			try {
				return m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
			} catch (ArgumentException e) {
				Debug.LogException(e);
			}
			return null;
		}
	}
}
