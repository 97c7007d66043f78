// Part of the Unity stand-in: the deep copy behind Object.Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	/// <summary>
	/// Copies a GameObject tree with its components. Field values are copied by reflection as Unity's serializer
	/// would: values, strings, engine objects (references into the original tree point into the copy), arrays,
	/// lists and [Serializable] classes; delegates and other classes keep the new component's own value.
	/// </summary>
	internal static class Cloner {
		static readonly object Skip = new object();

		internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation) {
			if (original == null) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Component component = original as Component;
			GameObject source = component != null ? component.gameObject : original as GameObject;
			if (source == null) {
				Object asset = (Object)Activator.CreateInstance(original.GetType(), true);
				map[original] = asset;
				CopyFields(original, asset, map, true);
				asset.name = original.name + "(Clone)";
				return asset;
			}

			List<KeyValuePair<GameObject, bool>> actives = new List<KeyValuePair<GameObject, bool>>();
			List<Component> sources = new List<Component>();
			GameObject root = CloneTree(source, map, actives, sources);
			foreach (Component c in sources) {
				Component copy = (Component)map[c];
				CopyFields(c, copy, map, true);
				Behaviour b = c as Behaviour;
				if (b != null) {
					((Behaviour)copy).enabled = b.enabled;
				}
			}
			root.name = source.name + "(Clone)";
			if (parent != null) {
				root.transform.SetParent(parent, false);
			}
			if (placed) {
				root.transform.position = position;
				root.transform.rotation = rotation;
			}
			foreach (KeyValuePair<GameObject, bool> a in actives) {
				a.Key.m_activeSelf = a.Value;
			}
			root.ApplyLiveChange(false);
			return component != null ? (Object)map[component] : root;
		}

		/// <summary>Copies the objects and their components, held inactive and without callbacks until the copy is whole.</summary>
		static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<GameObject, bool>> actives, List<Component> sources) {
			GameObject go = new GameObject(source.name);
			go.m_activeSelf = false;
			actives.Add(new KeyValuePair<GameObject, bool>(go, source.m_activeSelf));
			go.tag = source.tag;
			go.layer = source.layer;
			map[source] = go;
			Transform st = source.transform;
			Transform t = go.transform;
			map[st] = t;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			foreach (Component c in source.m_components) {
				if (!(c is Transform)) {
					map[c] = go.AddComponentInternal(c.GetType());
					sources.Add(c);
				}
			}
			for (int i = 0; i < st.childCount; i++) {
				GameObject child = CloneTree(st.GetChild(i).gameObject, map, actives, sources);
				child.transform.SetParent(t, false);
			}
			return go;
		}

		static bool IsCoreType(Type t) {
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(object);
		}

		static void CopyFields(object source, object target, Dictionary<object, object> map, bool skipCore) {
			for (Type t = source.GetType(); t != null && !(skipCore && IsCoreType(t)); t = t.BaseType) {
				// Every instance field is copied here, private fields without [SerializeField]
				// included. Unity copies only serialized fields, meaning public ones and those
				// marked [SerializeField], so a private unmarked field in its clone keeps the
				// value the new component was created with.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsNotSerialized || f.IsInitOnly) {
						continue;
					}
					object value = CopyValue(f.GetValue(source), map);
					if (value != Skip) {
						f.SetValue(target, value);
					}
				}
			}
		}

		static object CopyValue(object value, Dictionary<object, object> map) {
			if (value == null) {
				return null;
			}
			Type type = value.GetType();
			if (type.IsValueType || value is string) {
				return value;
			}
			object mapped;
			if (map.TryGetValue(value, out mapped)) {
				return mapped;
			}
			if (value is Object) {
				return value;
			}
			Array array = value as Array;
			if (array != null) {
				Array copy = (Array)array.Clone();
				map[value] = copy;
				for (int i = 0; i < copy.Length; i++) {
					object element = CopyValue(array.GetValue(i), map);
					copy.SetValue(element == Skip ? null : element, i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				IList copy = (IList)Activator.CreateInstance(type);
				map[value] = copy;
				foreach (object item in (IList)value) {
					object element = CopyValue(item, map);
					copy.Add(element == Skip ? null : element);
				}
				return copy;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(type)) {
				object copy = RuntimeHelpers.GetUninitializedObject(type);
				ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (ctor != null) {
					copy = ctor.Invoke(null);
				}
				map[value] = copy;
				CopyFields(value, copy, map, false);
				return copy;
			}
			return Skip;
		}
	}
}
