// Part of the Unity stand-in: Component and Behaviour, the parts attached to a GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// A part attached to a GameObject; its lookups go through the GameObject.
	/// </summary>
	public class Component : Object {
		internal GameObject m_gameObject;

		public GameObject gameObject {
			get { return m_gameObject; }
		}

		public Transform transform {
			get { return m_gameObject.transform; }
		}

		public override string name {
			get { return m_gameObject.name; }
			set { m_gameObject.name = value; }
		}

		// the old shortcuts to a sibling component

		public Animation animation {
			get { return GetComponent<Animation>(); }
		}

		public Camera camera {
			get { return GetComponent<Camera>(); }
		}

		public Collider collider {
			get { return GetComponent<Collider>(); }
		}

		public ParticleSystem particleSystem {
			get { return GetComponent<ParticleSystem>(); }
		}

		public Renderer renderer {
			get { return GetComponent<Renderer>(); }
		}

		public string tag {
			get { return m_gameObject.tag; }
			set { m_gameObject.tag = value; }
		}

		public T GetComponent<T>() {
			return m_gameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type) {
			return m_gameObject.GetComponent(type);
		}

		public Component GetComponent(string type) {
			return m_gameObject.GetComponent(type);
		}

		public T[] GetComponents<T>() {
			return m_gameObject.GetComponents<T>();
		}

		public Component[] GetComponents(Type type) {
			return m_gameObject.GetComponents(type);
		}

		public T GetComponentInChildren<T>() {
			return m_gameObject.GetComponentInChildren<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive) {
			return m_gameObject.GetComponentInChildren<T>(includeInactive);
		}

		public Component GetComponentInChildren(Type type) {
			return m_gameObject.GetComponentInChildren(type);
		}

		public T[] GetComponentsInChildren<T>() {
			return m_gameObject.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			return m_gameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public T GetComponentInParent<T>() {
			return m_gameObject.GetComponentInParent<T>();
		}

		public T[] GetComponentsInParent<T>() {
			return m_gameObject.GetComponentsInParent<T>();
		}

		public T[] GetComponentsInParent<T>(bool includeInactive) {
			return m_gameObject.GetComponentsInParent<T>(includeInactive);
		}

		public void SendMessage(string methodName) {
			m_gameObject.SendMessage(methodName);
		}

		public void SendMessage(string methodName, object value) {
			m_gameObject.SendMessage(methodName, value);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			m_gameObject.SendMessage(methodName, value, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options) {
			m_gameObject.SendMessage(methodName, options);
		}

		public void BroadcastMessage(string methodName) {
			m_gameObject.BroadcastMessage(methodName);
		}

		public void BroadcastMessage(string methodName, object parameter) {
			m_gameObject.BroadcastMessage(methodName, parameter);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) {
			m_gameObject.BroadcastMessage(methodName, parameter, options);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options) {
			m_gameObject.BroadcastMessage(methodName, options);
		}

		/// <summary>Removes the component from its GameObject (OnDisable/OnDestroy for a MonoBehaviour).</summary>
		internal override void DestroyNow() {
			if (m_destroyed) {
				return;
			}
			if (this is Transform) {
				Debug.LogError("Destroying the transform component is not allowed.");
				return;
			}
			OnDestroying();
			m_gameObject.m_components.Remove(this);
			m_destroyed = true;
		}

		/// <summary>Callbacks run before the component is removed.</summary>
		internal virtual void OnDestroying() {
		}
	}

	/// <summary>
	/// A component that can be enabled and disabled.
	/// </summary>
	public class Behaviour : Component {
		bool m_enabled = true;

		public bool enabled {
			get { return m_enabled; }
			set {
				if (m_enabled == value) {
					return;
				}
				m_enabled = value;
				OnEnabledChanged();
			}
		}

		internal virtual void OnEnabledChanged() {
		}
	}
}
