// Part of the Unity stand-in: Animation, AnimationState, AnimationClip and PlayMode, keeping clips and play state on the frame clock.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>When an animation is updated.</summary>
	public enum AnimationCullingType
	{
		AlwaysAnimate = 0,
		BasedOnRenderers = 1
	}

	/// <summary>Which other clips a Play call stops.</summary>
	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4
	}

	/// <summary>A clip of keyframed motion; only its length and wrap mode are kept.</summary>
	public class AnimationClip : Object
	{
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	/// <summary>
	/// One clip on an Animation component. While enabled its time runs with the frame clock at its
	/// speed; a clip that does not loop stops once its time reaches its length.
	/// </summary>
	[System.Serializable]
	public class AnimationState
	{
		float m_Time;
		float m_ClockAtTime;
		bool m_Enabled;

		internal AnimationState(AnimationClip clip, string name)
		{
			this.clip = clip;
			this.name = name;
			speed = 1f;
		}

		public AnimationClip clip { get; private set; }
		public string name { get; private set; }
		public float speed { get { return m_Speed; } set { Sync(); m_Speed = value; } }
		float m_Speed;
		public float length { get { return clip != null ? clip.length : 0f; } }

		public WrapMode wrapMode
		{
			get { return m_WrapMode != WrapMode.Default ? m_WrapMode : (clip != null ? clip.wrapMode : WrapMode.Default); }
			set { m_WrapMode = value; }
		}
		WrapMode m_WrapMode;

		bool Loops { get { return wrapMode == WrapMode.Loop; } }

		public bool enabled
		{
			get { Sync(); return m_Enabled; }
			set { Sync(); m_Enabled = value; }
		}

		public float time
		{
			get { Sync(); return m_Time; }
			set { Sync(); m_Time = value; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		/// <summary>Brings the time up to the frame clock, stopping a clip that has run out.</summary>
		void Sync()
		{
			float now = Time.time;
			if (m_Enabled)
			{
				m_Time += (now - m_ClockAtTime) * m_Speed;
				if (!Loops && (m_Speed >= 0f ? m_Time >= length : m_Time <= 0f))
				{
					m_Enabled = false;
					m_Time = 0f;
				}
			}
			m_ClockAtTime = now;
		}
	}

	/// <summary>Plays clips by name. Nothing moves; each state keeps its time on the frame clock.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_States = new List<AnimationState>();

		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationCullingType cullingType { get; set; }

		public AnimationState this[string name]
		{
			get { return m_States.Find(s => s.name == name); }
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			m_States.RemoveAll(s => s.name == newName);
			m_States.Add(new AnimationState(clip, newName));
		}

		/// <summary>Plays the default clip.</summary>
		public bool Play()
		{
			if (clip == null) return false;
			if (this[clip.name] == null) AddClip(clip, clip.name);
			return Play(clip.name);
		}

		/// <summary>Starts the named clip from the beginning and stops the others; false when there is no such clip.</summary>
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null) return false;
			foreach (AnimationState other in m_States)
			{
				if (other != state) other.enabled = false;
			}
			if (wrapMode != WrapMode.Default && state.wrapMode == WrapMode.Default) state.wrapMode = wrapMode;
			state.time = 0f;
			state.enabled = true;
			return true;
		}

		/// <summary>Every clip sits on one layer here, so both modes stop the others.</summary>
		public bool Play(string animation, PlayMode mode) { return Play(animation); }

		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }

		public void Stop()
		{
			foreach (AnimationState state in m_States) Stop(state);
		}

		public void Stop(string name)
		{
			AnimationState state = this[name];
			if (state != null) Stop(state);
		}

		static void Stop(AnimationState state)
		{
			state.enabled = false;
			state.time = 0f;
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = this[name];
			return state != null && state.enabled;
		}

		public bool isPlaying { get { return m_States.Exists(s => s.enabled); } }

		public IEnumerator GetEnumerator() { return new List<AnimationState>(m_States).GetEnumerator(); }
	}
}
