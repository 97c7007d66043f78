// Part of the Unity stand-in: MonoBehaviour, the base of the game's scripts (callbacks, coroutines, Invoke).
using System;
using System.Collections;

namespace UnityEngine {
	/// <summary>
	/// The base of the game's scripts. The player loop calls its Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy by name.
	/// </summary>
	public class MonoBehaviour : Behaviour {
		internal bool m_awoken;
		internal bool m_started;
		// OnEnable was called and OnDisable not yet
		internal bool m_enabledCalled;

		/// <summary>Awake once, then OnEnable when enabled; run when the object becomes active in the scene.</summary>
		internal void Activate() {
			if (!m_awoken) {
				m_awoken = true;
				Messages.Call(this, "Awake");
			}
			if (enabled && !m_enabledCalled && !m_destroyed && m_gameObject.IsLive) {
				m_enabledCalled = true;
				Messages.Call(this, "OnEnable");
			}
		}

		/// <summary>The object leaves the scene's active part: coroutines stop, OnDisable.</summary>
		internal void Deactivate() {
			PlayerLoop.StopCoroutines(this, null, null);
			if (m_enabledCalled) {
				m_enabledCalled = false;
				Messages.Call(this, "OnDisable");
			}
		}

		internal override void OnEnabledChanged() {
			if (!m_awoken || !m_gameObject.IsLive) {
				return;
			}
			if (enabled && !m_enabledCalled) {
				m_enabledCalled = true;
				Messages.Call(this, "OnEnable");
			} else if (!enabled && m_enabledCalled) {
				m_enabledCalled = false;
				Messages.Call(this, "OnDisable");
			}
		}

		internal override void OnDestroying() {
			Deactivate();
			PlayerLoop.CancelInvokes(this, null);
			if (m_awoken) {
				Messages.Call(this, "OnDestroy");
			}
		}

		// --- Coroutines

		/// <summary>Runs the routine to its first yield now, then on from the player loop.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			return PlayerLoop.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName) {
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value) {
			IEnumerator routine = Messages.CallForRoutine(this, methodName, value);
			if (routine == null) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return PlayerLoop.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(IEnumerator routine) {
			PlayerLoop.StopCoroutines(this, routine, null);
		}

		public void StopCoroutine(string methodName) {
			PlayerLoop.StopCoroutines(this, null, methodName);
		}

		public void StopCoroutine(Coroutine routine) {
			if (routine != null) {
				routine.Stop();
			}
		}

		public void StopAllCoroutines() {
			PlayerLoop.StopCoroutines(this, null, null);
		}

		// --- Invoke

		public void Invoke(string methodName, float time) {
			PlayerLoop.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			PlayerLoop.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke() {
			PlayerLoop.CancelInvokes(this, null);
		}

		public void CancelInvoke(string methodName) {
			PlayerLoop.CancelInvokes(this, methodName);
		}

		public bool IsInvoking() {
			return PlayerLoop.IsInvoking(this, null);
		}

		public bool IsInvoking(string methodName) {
			return PlayerLoop.IsInvoking(this, methodName);
		}

		public static void print(object message) {
			Debug.Log(message);
		}
	}
}
