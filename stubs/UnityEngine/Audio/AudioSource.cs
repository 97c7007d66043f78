// Part of the Unity stand-in: AudioClip, AudioSource and AudioListener, keeping settings and play position on the clock; nothing is heard.
namespace UnityEngine
{
	/// <summary>How a 3D sound fades with distance.</summary>
	public enum AudioRolloffMode
	{
		Logarithmic = 0,
		Linear = 1,
		Custom = 2
	}

	/// <summary>A sound asset: its length in samples at a sample rate. No audio data is kept.</summary>
	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

		/// <summary>A clip of the given length in samples, as the engine makes one from code.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
		}
	}

	/// <summary>
	/// Plays a clip. Nothing is heard: the play position runs with the unscaled clock at the pitch,
	/// from the end of any delay; a clip that does not loop stops at its end.
	/// </summary>
	public class AudioSource : Behaviour
	{
		float m_Samples;
		float m_ClockAtSamples;
		float m_StartClock;
		bool m_Playing;
		bool m_Paused;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public float pan { get; set; }
		public float panLevel { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public int priority { get; set; } = 128;
		public bool bypassEffects { get; set; }
		public bool ignoreListenerVolume { get; set; }
		public float dopplerLevel { get; set; } = 1f;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public AudioRolloffMode rolloffMode { get; set; }

		/// <summary>True from Play until Stop, Pause or the end of a clip that does not loop, the delay included.</summary>
		public bool isPlaying { get { Sync(); return m_Playing; } }

		/// <summary>The play position in samples.</summary>
		public int timeSamples
		{
			get { Sync(); return (int)m_Samples; }
			set { Sync(); m_Samples = value; }
		}

		public float time
		{
			get { return clip != null && clip.frequency > 0 ? timeSamples / (float)clip.frequency : 0f; }
			set { timeSamples = clip != null ? (int)(value * clip.frequency) : 0; }
		}

		/// <summary>Brings the play position up to the clock.</summary>
		void Sync()
		{
			float now = Time.unscaledTime;
			if (m_Playing && clip != null && now > m_StartClock)
			{
				float from = m_ClockAtSamples > m_StartClock ? m_ClockAtSamples : m_StartClock;
				m_Samples += (now - from) * clip.frequency * pitch;
				if (m_Samples >= clip.samples)
				{
					if (loop && clip.samples > 0)
					{
						m_Samples %= clip.samples;
					}
					else
					{
						m_Playing = false;
						m_Samples = 0f;
					}
				}
			}
			m_ClockAtSamples = now;
		}

		public void Play() { PlayDelayed(0f); }

		/// <summary>Starts the clip after <paramref name="delay"/> seconds, from the set position; a paused source resumes.</summary>
		public void PlayDelayed(float delay)
		{
			Sync();
			if (clip == null) return;
			m_StartClock = Time.unscaledTime + (delay > 0f ? delay : 0f);
			m_Playing = true;
			m_Paused = false;
		}

		public void Pause()
		{
			Sync();
			if (m_Playing)
			{
				m_Playing = false;
				m_Paused = true;
			}
		}

		public void Stop()
		{
			Sync();
			m_Playing = false;
			m_Paused = false;
			m_Samples = 0f;
		}
	}

	/// <summary>The ears of the scene; only its enabled state is kept.</summary>
	public class AudioListener : Behaviour
	{
	}
}
