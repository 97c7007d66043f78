// Part of the Unity stand-in: coroutines and the things they yield (WaitForSeconds, WaitForEndOfFrame ...).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>Base of what a coroutine may yield to wait.</summary>
	public class YieldInstruction {
	}

	/// <summary>Resumes the coroutine once Time.time has moved on by the given seconds.</summary>
	public sealed class WaitForSeconds : YieldInstruction {
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) {
			m_Seconds = seconds;
		}
	}

	/// <summary>Resumes the coroutine at the end of the frame, after LateUpdate.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction {
	}

	/// <summary>
	/// A running coroutine: a stack of IEnumerators (nested routines run inside it) and what it waits for.
	/// </summary>
	public sealed class Coroutine : YieldInstruction {
		internal readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_routine;
		internal readonly string m_methodName;
		readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		object m_wait;
		float m_resumeTime;
		int m_stepFrame = -1;
		internal bool m_done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
			m_owner = owner;
			m_routine = routine;
			m_methodName = methodName;
			m_stack.Push(routine);
		}

		internal void Stop() {
			m_done = true;
			m_stack.Clear();
		}

		internal bool WaitsForEndOfFrame {
			get { return m_wait is WaitForEndOfFrame; }
		}

		/// <summary>True while it waits on a web request or a load that runs in real time.</summary>
		internal bool WaitsOnPending {
			get {
				WWW www = m_wait as WWW;
				AsyncOperation op = m_wait as AsyncOperation;
				return (www != null && !www.isDone) || (op != null && !op.isDone);
			}
		}

		/// <summary>Whether the routine may go on now (in the frame's normal coroutine phase, or its end-of-frame phase).</summary>
		internal bool Ready(bool endOfFrame) {
			if (m_done || !m_owner) {
				return false;
			}
			if (m_wait is WaitForEndOfFrame) {
				return endOfFrame;
			}
			if (endOfFrame || m_stepFrame == Time.frameCount) {
				return false;
			}
			if (m_wait is WaitForSeconds) {
				return Time.time + 1e-4f >= m_resumeTime;
			}
			Coroutine other = m_wait as Coroutine;
			if (other != null) {
				return other.m_done;
			}
			WWW www = m_wait as WWW;
			if (www != null) {
				return www.isDone;
			}
			AsyncOperation op = m_wait as AsyncOperation;
			if (op != null) {
				return op.isDone;
			}
			return true;
		}

		/// <summary>Runs the routine to its next yield; a yielded IEnumerator runs nested, inside this one.</summary>
		internal void Step() {
			m_stepFrame = Time.frameCount;
			m_wait = null;
			while (!m_done) {
				if (m_stack.Count == 0) {
					m_done = true;
					return;
				}
				IEnumerator top = m_stack.Peek();
				bool moved;
				try {
					moved = top.MoveNext();
				} catch (Exception e) {
					Debug.LogException(e.InnerException ?? e);
					Stop();
					return;
				}
				if (m_done) {
					return;
				}
				if (!moved) {
					m_stack.Pop();
					continue;
				}
				object y = top.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null) {
					m_stack.Push(nested);
					continue;
				}
				m_wait = y;
				WaitForSeconds seconds = y as WaitForSeconds;
				if (seconds != null) {
					m_resumeTime = Time.time + seconds.m_Seconds;
				}
				return;
			}
		}
	}
}
