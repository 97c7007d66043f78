// Part of the Unity stand-in: Animator, its controller asset and state info; parameters are kept, no state machine runs.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>An animator controller asset (state machine data); engine data, kept only as a reference.</summary>
	public class RuntimeAnimatorController : Object
	{
	}

	/// <summary>The state a layer of an Animator is in.</summary>
	public struct AnimatorStateInfo
	{
		internal int m_NameHash;
		internal float m_NormalizedTime;

		public int nameHash { get { return m_NameHash; } }
		public float normalizedTime { get { return m_NormalizedTime; } }

		public bool IsName(string name) { return Animator.StringToHash(name) == m_NameHash; }
	}

	/// <summary>
	/// Drives a controller's state machine. The controller's states are engine data that is not
	/// here, so no layer exists and no state runs; parameters set by scripts are kept.
	/// </summary>
	public class Animator : Behaviour
	{
		Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();


		public int layerCount { get { return 0; } }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }

		public void Play(int stateNameHash) { }

		public void SetBool(string name, bool value) { m_Bools[name] = value; }

		public bool GetBool(string name)
		{
			bool value;
			return m_Bools.TryGetValue(name, out value) && value;
		}

		/// <summary>A stable number for a state or parameter name.</summary>
		public static int StringToHash(string name)
		{
			unchecked
			{
				int hash = (int)2166136261;
				foreach (char c in name) hash = (hash ^ c) * 16777619;
				return hash;
			}
		}
	}
}
