// Part of the Unity stand-in: Transform, position/rotation/scale in the parent-child hierarchy, and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Local position, rotation and scale under a parent; world values are computed through the hierarchy.
	/// </summary>
	public class Transform : Component, IEnumerable {
		Transform m_parent;
		readonly List<Transform> m_children = new List<Transform>();
		Vector3 m_localPosition = Vector3.zero;
		Quaternion m_localRotation = Quaternion.identity;
		Vector3 m_localScale = Vector3.one;

		// --- Hierarchy

		/// <summary>The parent; setting it keeps the world position, rotation and scale.</summary>
		public Transform parent {
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent) {
			SetParent(parent, true);
		}

		/// <summary>
		/// Unlike Unity, which refuses to make a transform the parent of itself or of one of its
		/// own ancestors, this stub has no such check and would form a loop.
		/// </summary>
		public void SetParent(Transform parent, bool worldPositionStays) {
			if (ReferenceEquals(parent, m_parent)) {
				return;
			}
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			bool wasLive = m_gameObject.IsLive;
			DetachFromParent();
			m_parent = parent;
			if (parent != null) {
				parent.m_children.Add(this);
			}
			if (worldPositionStays) {
				position = worldPosition;
				rotation = worldRotation;
				Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
				m_localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
			}
			m_gameObject.ApplyLiveChange(wasLive);
		}

		internal void DetachFromParent() {
			if (m_parent != null) {
				m_parent.m_children.Remove(this);
				m_parent = null;
			}
		}

		internal List<Transform> ChildrenCopy() {
			return new List<Transform>(m_children);
		}

		public int childCount {
			get { return m_children.Count; }
		}

		/// <summary>
		/// An out-of-range index throws the list's ArgumentOutOfRangeException here, where Unity
		/// throws a UnityException reporting that the child is out of bounds.
		/// </summary>
		public Transform GetChild(int index) {
			return m_children[index];
		}

		public Transform root {
			get { return m_parent == null ? this : m_parent.root; }
		}

		public bool IsChildOf(Transform parent) {
			for (Transform t = this; t != null; t = t.m_parent) {
				if (t == parent) {
					return true;
				}
			}
			return false;
		}

		public void DetachChildren() {
			foreach (Transform child in ChildrenCopy()) {
				child.parent = null;
			}
		}

		/// <summary>A descendant by name or by path ("a/b/c"), inactive ones included.</summary>
		public Transform Find(string name) {
			Transform current = this;
			foreach (string part in name.Split('/')) {
				Transform next = null;
				foreach (Transform child in current.m_children) {
					if (child.name == part) {
						next = child;
						break;
					}
				}
				if (next == null) {
					return null;
				}
				current = next;
			}
			return current;
		}

		public Transform FindChild(string name) {
			return Find(name);
		}

		public IEnumerator GetEnumerator() {
			return ChildrenCopy().GetEnumerator();
		}

		// --- Local values

		public Vector3 localPosition {
			get { return m_localPosition; }
			set { m_localPosition = value; }
		}

		public Quaternion localRotation {
			get { return m_localRotation; }
			set { m_localRotation = value; }
		}

		public Vector3 localScale {
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		public Vector3 localEulerAngles {
			get { return m_localRotation.eulerAngles; }
			set { m_localRotation = Quaternion.Euler(value); }
		}

		// --- World values

		public Vector3 position {
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>World scale, the product of the scales up the hierarchy.</summary>
		public Vector3 lossyScale {
			get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
		}

		public Vector3 forward {
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right {
			get { return rotation * Vector3.right; }
		}

		public Vector3 up {
			get { return rotation * Vector3.up; }
		}

		/// <summary>A point from this transform's local space to world space.</summary>
		public Vector3 TransformPoint(Vector3 position) {
			Vector3 p = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, position);
			return m_parent == null ? p : m_parent.TransformPoint(p);
		}

		/// <summary>A point from world space to this transform's local space.</summary>
		public Vector3 InverseTransformPoint(Vector3 position) {
			Vector3 p = m_parent == null ? position : m_parent.InverseTransformPoint(position);
			p = Quaternion.Inverse(m_localRotation) * (p - m_localPosition);
			return new Vector3(Div(p.x, m_localScale.x), Div(p.y, m_localScale.y), Div(p.z, m_localScale.z));
		}

		public Vector3 TransformDirection(Vector3 direction) {
			return rotation * direction;
		}

		static float Div(float a, float b) {
			return b == 0f ? 0f : a / b;
		}

		// --- Moves

		/// <summary>Rotates by Euler angles in local space.</summary>
		public void Rotate(Vector3 eulerAngles) {
			m_localRotation = m_localRotation * Quaternion.Euler(eulerAngles);
		}

		public void Rotate(Vector3 axis, float angle) {
			m_localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis);
		}

		public void LookAt(Transform target) {
			LookAt(target.position, Vector3.up);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 0f) {
				rotation = Quaternion.LookRotation(dir, worldUp);
			}
		}
	}

	/// <summary>The transform of a uGUI element; its offsets from the anchors are kept.</summary>
	public class RectTransform : Transform {
		/// <summary>
		/// In this stub, offsetMin and offsetMax are plain stored values with no anchors or size
		/// behind them; in Unity they are computed from the anchors, and setting them moves and
		/// resizes the rect.
		/// </summary>
		public Vector2 offsetMin { get; set; }
		public Vector2 offsetMax { get; set; }
	}
}
