// Part of the Unity stand-in: ParticleSystem, which keeps its settings and play state on the frame clock; nothing is emitted.
namespace UnityEngine
{
	/// <summary>
	/// A particle effect. No particles exist; while playing its time runs with the frame clock at
	/// playbackSpeed, and a system that does not loop stops once its last particle would have died
	/// (duration plus startLifetime).
	/// </summary>
	public class ParticleSystem : Component
	{
		float m_Time;
		float m_ClockAtTime;
		bool m_Playing;
		bool m_Paused;

		public float duration { get; set; } = 5f;
		public bool loop { get; set; } = true;
		public float startLifetime { get; set; } = 5f;
		public float playbackSpeed { get; set; } = 1f;
		public float startSize { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;

		public float time
		{
			get { Sync(); return m_Time; }
			set { Sync(); m_Time = value; }
		}

		public bool isPlaying { get { Sync(); return m_Playing; } }
		public bool isPaused { get { Sync(); return m_Paused; } }
		public bool isStopped { get { Sync(); return !m_Playing && !m_Paused; } }

		/// <summary>Brings the time up to the frame clock, stopping a finished system.</summary>
		void Sync()
		{
			float now = Time.time;
			if (m_Playing) Advance((now - m_ClockAtTime) * playbackSpeed);
			m_ClockAtTime = now;
		}

		void Advance(float seconds)
		{
			m_Time += seconds;
			if (loop)
			{
				if (duration > 0f) m_Time %= duration;
			}
			else if (m_Time >= duration + startLifetime)
			{
				m_Playing = false;
				m_Time = 0f;
			}
		}

		/// <summary>The systems of this object and, when <paramref name="withChildren"/>, of its children.</summary>
		ParticleSystem[] Systems(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
		}

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.Sync();
				ps.m_Playing = true;
				ps.m_Paused = false;
			}
		}

		public void Stop() { Stop(true); }

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.Sync();
				ps.m_Playing = false;
				ps.m_Paused = false;
				ps.m_Time = 0f;
			}
		}


		public void Pause(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.Sync();
				if (ps.m_Playing)
				{
					ps.m_Playing = false;
					ps.m_Paused = true;
				}
			}
		}

		/// <summary>Removes the live particles; there are none to remove.</summary>
		public void Clear(bool withChildren) { }

		/// <summary>Moves the time on by <paramref name="t"/> seconds, leaving the system paused as the engine does.</summary>
		public void Simulate(float t, bool withChildren = true, bool restart = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.Sync();
				if (restart) ps.m_Time = 0f;
				ps.m_Playing = true;
				ps.Advance(t);
				ps.m_Paused = ps.m_Playing;
				ps.m_Playing = false;
			}
		}
	}

	/// <summary>The renderer of a particle system; it keeps its mesh and materials.</summary>
	public class ParticleSystemRenderer : Renderer
	{
		public Mesh mesh { get; set; }
	}
}
