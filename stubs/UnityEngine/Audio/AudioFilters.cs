// Part of the Unity stand-in: the audio effect filters and reverb presets, which keep their settings; nothing is processed.
namespace UnityEngine
{
	/// <summary>Reverb presets; User applies the filter's own values.</summary>
	public enum AudioReverbPreset
	{
		Off = 0,
		User = 27
	}

	/// <summary>Reverb; its settings are kept.</summary>
	public class AudioReverbFilter : Behaviour
	{
		public AudioReverbPreset reverbPreset { get; set; }
		public float dryLevel { get; set; }
		public float room { get; set; }
		public float roomHF { get; set; }
		public float roomLF { get; set; }
		public float roomRolloff { get; set; }
		public float decayTime { get; set; }
		public float decayHFRatio { get; set; }
		public float reflectionsLevel { get; set; }
		public float reflectionsDelay { get; set; }
		public float reverbLevel { get; set; }
		public float reverbDelay { get; set; }
		public float hfReference { get; set; }
		public float lFReference { get; set; }
		public float diffusion { get; set; }
		public float density { get; set; }
	}

	/// <summary>Chorus; its settings are kept.</summary>
	public class AudioChorusFilter : Behaviour
	{
		public float dryMix { get; set; }
		public float wetMix1 { get; set; }
		public float wetMix2 { get; set; }
		public float wetMix3 { get; set; }
		public float delay { get; set; }
		public float rate { get; set; }
		public float depth { get; set; }
	}

	/// <summary>Echo; its settings are kept.</summary>
	public class AudioEchoFilter : Behaviour
	{
		public float dryMix { get; set; }
		public float wetMix { get; set; }
		public float delay { get; set; }
		public float decayRatio { get; set; }
	}

	/// <summary>Distortion; its setting is kept.</summary>
	public class AudioDistortionFilter : Behaviour
	{
		public float distortionLevel { get; set; }
	}

	/// <summary>High-pass filter; its settings are kept.</summary>
	public class AudioHighPassFilter : Behaviour
	{
		public float cutoffFrequency { get; set; }
		public float highpassResonaceQ { get; set; }
	}

	/// <summary>Low-pass filter; its settings are kept.</summary>
	public class AudioLowPassFilter : Behaviour
	{
		public float cutoffFrequency { get; set; }
		public float lowpassResonaceQ { get; set; }
	}
}
