/*
 * Holds the data types for sound configuration. Bus describes an output bus with volume, pitch,
 * optional effect and category. FX keeps settings for Unity's reverb, chorus, echo, distortion and
 * high- or low-pass filters. Cue describes one playable sound: its files, play and stop modes, 3D
 * falloff, limits and randomized volume, pitch and pan. Apart from the SetFilter methods, which
 * copy stored settings onto an existing filter component, these types only store values. Each enum
 * here ends with a Num entry one past its last regular value.
 */
using UnityEngine;

public class SoundParam
{
	public class Bus
	{
		public enum Category : sbyte
		{
			Master  = -1,
			None	= Master,	// no category of its own: takes no category volume
			SE		= 0,
			BGM		= 1,
			Voice	= 2,
			
			/// <summary>
			/// SE, BGM and Voice take 0 to 2, so Num is 3, the number of categories besides Master.
			/// </summary>
			Num,
		};

		public const byte MASTER = 0;

		internal string		m_Name;
		internal float		m_Volume;
		internal float		m_Pitch;
		internal FX.Type	m_FXType;
		internal sbyte		m_FXID;
		internal Category	m_Category;
		internal bool		m_IsStaticObj;

		/// <summary>
		/// Only name, volume and pitch are required; by default a bus has no effect, an effect ID
		/// of -1, the Master category and isStaticObj false.
		/// </summary>
		public Bus(string name, float volume, float pitch, FX.Type fxType = FX.Type.None, sbyte fxID = -1, Category category = Category.Master, bool isStaticObj = false)
		{
			m_Name  		= name;
			m_Volume		= volume;
			m_Pitch			= pitch;
			m_FXType		= fxType;
			m_FXID			= fxID;
			m_Category		= category;
			m_IsStaticObj	= isStaticObj;
		}
	};

	public class FX
	{
		public enum Type : sbyte
		{
			None = -1,

			Reverb = 0,
			Chorus,
			Echo,
			Distortion,
			EQ,
			
			Num,
		};

		public class Reverb
		{
			/// <summary>
			/// Only the preset is kept; every numeric field stays 0, and SetFilter writes just the
			/// preset.
			/// </summary>
			public Reverb(AudioReverbPreset preset)
			{
				m_Preset = preset;
			}

			/// <summary>
			/// Passing individual values marks the reverb as User, the only preset for which
			/// SetFilter applies them.
			/// </summary>
			public Reverb(float dryLevel, float room, float roomHF, float roomLF, float roomRolloff, float decayTime, float decayHFRatio, float reflectionsLevel, float reflectionsDelay, float reverbLevel, float reverbDelay, float hfReference, float lfReference, float diffusion, float density)
			{
				m_Preset			= AudioReverbPreset.User;
				m_DryLevel			= dryLevel;
				m_Room				= room;
				m_RoomHF			= roomHF;
				m_RoomLF			= roomLF;
				m_RoomRolloff		= roomRolloff;
				m_DecayTime			= decayTime;
				m_DecayHFRatio		= decayHFRatio;
				m_ReflectionsLevel	= reflectionsLevel;
				m_ReflectionsDelay	= reflectionsDelay;
				m_ReverbLevel		= reverbLevel;
				m_ReverbDelay		= reverbDelay;
				m_HFReference		= hfReference;
				m_LFReference		= lfReference;
				m_Diffusion			= diffusion;
				m_Density			= density;
			}

			/// <summary>
			/// The filter is taken by ref but never replaced; a null filter is logged as an error
			/// and left alone.
			/// </summary>
			public void SetFilter(ref AudioReverbFilter filter)
			{
				if (filter == null)
				{
					Debug.LogError("Reverb.SetFilter: Filter = null.");
					return;
				}

				filter.reverbPreset		= m_Preset;
				// The preset is written first; the stored values are written over it only for
				// User, and for any other preset the method stops here.
				if (m_Preset != AudioReverbPreset.User)
				{
					return;
				}
				filter.dryLevel			= m_DryLevel;
				filter.room				= m_Room;
				filter.roomHF			= m_RoomHF;
				filter.roomLF			= m_RoomLF;
				filter.roomRolloff		= m_RoomRolloff;
				filter.decayTime		= m_DecayTime;
				filter.decayHFRatio		= m_DecayHFRatio;
				filter.reflectionsLevel	= m_ReflectionsLevel;
				filter.reflectionsDelay	= m_ReflectionsDelay;
				filter.reverbLevel		= m_ReverbLevel;
				filter.reverbDelay		= m_ReverbDelay;
				filter.hfReference		= m_HFReference;
				filter.lFReference		= m_LFReference;
				filter.diffusion		= m_Diffusion;
				filter.density			= m_Density;
			}

			/// <summary>
			/// Defaults are preset Off with every value 0, until a constructor sets them.
			/// </summary>
			internal AudioReverbPreset	m_Preset            = AudioReverbPreset.Off;
			internal float				m_DryLevel          = 0;
			internal float				m_Room              = 0;
			internal float				m_RoomHF            = 0;
			internal float				m_RoomLF            = 0;
			internal float				m_RoomRolloff       = 0;
			internal float				m_DecayTime         = 0;
			internal float				m_DecayHFRatio      = 0;
			internal float				m_ReflectionsLevel  = 0;
			internal float				m_ReflectionsDelay  = 0;
			internal float				m_ReverbLevel       = 0;
			internal float				m_ReverbDelay       = 0;
			internal float				m_HFReference       = 0;
			internal float				m_LFReference       = 0;
			internal float				m_Diffusion         = 0;
			internal float				m_Density           = 0;
		};

		public class Chorus
		{
			public Chorus(float dryMix, float wetMix1, float wetMix2, float wetMix3, float delay, float rate, float depth, float feedback)
			{
				m_DryMix	= dryMix;
				m_WetMix1	= wetMix1;
				m_WetMix2	= wetMix2;
				m_WetMix3	= wetMix3;
				m_Delay		= delay;
				m_Rate		= rate;
				m_Depth		= depth;
				m_Feedback	= feedback;
			}

			/// <summary>
			/// Copies the stored mix, delay, rate and depth values onto the filter; a null filter
			/// logs an error, and nothing is set.
			/// </summary>
			public void SetFilter(ref AudioChorusFilter filter)
			{
				if (filter == null)
				{
					Debug.LogError("Chorus.SetFilter: Filter = null.");
					return;
				}
				
				filter.dryMix	= m_DryMix;
				filter.wetMix1	= m_WetMix1;
				filter.wetMix2	= m_WetMix2;
				filter.wetMix3	= m_WetMix3;
				filter.delay	= m_Delay;
				filter.rate		= m_Rate;
				filter.depth	= m_Depth;
			}
			
			internal float m_DryMix   = 0;
			internal float m_WetMix1  = 0;
			internal float m_WetMix2  = 0;
			internal float m_WetMix3  = 0;
			internal float m_Delay    = 0;
			internal float m_Rate     = 0;
			internal float m_Depth    = 0;
			internal float m_Feedback = 0;
		};

		public class Echo
		{
			public Echo(float dryMix, float wetMix, float delay, float delayRatio)
			{
				m_DryMix	  = dryMix;
				m_WetMix	  = wetMix;
				m_Delay		  = delay;
				m_DecayRatio  = delayRatio;
			}

			/// <summary>
			/// Same pattern for echo: a null filter is logged and skipped; otherwise the four
			/// stored values are written.
			/// </summary>
			public void SetFilter(ref AudioEchoFilter filter)
			{
				if (filter == null)
				{
					Debug.LogError("Echo.SetFilter: Filter = null.");
					return;
				}
				
				filter.dryMix     = m_DryMix;
				filter.wetMix     = m_WetMix;
				filter.delay      = m_Delay;
				filter.decayRatio = m_DecayRatio;
			}
			
			internal float m_DryMix     = 0;
			internal float m_WetMix     = 0;
			internal float m_Delay      = 0;
			internal float m_DecayRatio = 0;
		};

		public class Distortion
		{
			public Distortion(float distortionlevel)
			{
				m_DistortionLevel = distortionlevel;
			}

			public void SetFilter(ref AudioDistortionFilter filter)
			{
				if (filter == null)
				{
					Debug.LogError("Distortion.SetFilter: Filter = null.");
					return;
				}
				
				filter.distortionLevel = m_DistortionLevel;
			}
			internal float m_DistortionLevel = 0;
		};

		public class EQ
		{
			/// <summary>
			/// One cutoff frequency serves both filter kinds, while the high-pass and low-pass
			/// resonance values are kept apart, and each SetFilter overload uses its own.
			/// </summary>
			public EQ(float cutOffFrequency, float hpResonanceQ, float lpResonanceQ)
			{
				m_CutoffFrequency = cutOffFrequency;
				m_HPResonaceQ = hpResonanceQ;
				m_LPResonaceQ = lpResonanceQ;
			}
			public void SetFilter(ref AudioHighPassFilter filter)
			{
				if (filter == null)
				{
					Debug.LogError("HPF.SetFilter: Filter = null.");
					return;
				}
				
				filter.cutoffFrequency    = m_CutoffFrequency;
				filter.highpassResonaceQ  = m_HPResonaceQ;
			}

			public void SetFilter(ref AudioLowPassFilter filter)
			{
				if (filter == null)
				{
					Debug.LogError("LPF.SetFilter: Filter = null.");
					return;
				}
				
				filter.cutoffFrequency    = m_CutoffFrequency;
				filter.lowpassResonaceQ   = m_LPResonaceQ;
			}
			
			internal float m_CutoffFrequency   = 0;
			internal float m_HPResonaceQ       = 0; 
			internal float m_LPResonaceQ       = 0;
		};
	};

	public class Cue
	{
		public enum RollOffMode : sbyte
		{
			None = -1,

			Log = 0,
			Liner,
			Custom,
			
			Num,
		};

		public enum PlayMode : sbyte
		{
			None = -1,

			Random = 0,		// ランダムに鳴らす
			Shuffle,		// シャッフルして順番に鳴らす
			Layer,			// 全部同時に鳴らす
			BGM,			// BGMで鳴らすので、フェードを考慮する
			Continuous,		// ファイルを順番に鳴らし続ける

			Num,
		};

		public enum StopMode : sbyte
		{
			None = -1,

			LoopEnd = 0,	// ループ終了で止める
			/// <summary>
			/// Loop is another name for LoopEnd, both 0, so Num is 1.
			/// </summary>
			Loop = LoopEnd,

			Num,
		};

		public enum PlayType : sbyte
		{
			Stop = 0,		// 停止する
			NotPlay,		// 可変パラメータ設定のみ
			BGM,			// BGM
			BGM_CrossFade, 	// クロスフェードをするBGM
			/// <summary>
			/// These aliases share values with BGM (2) and BGM_CrossFade (3), so Num is 4.
			/// </summary>
			Transition = BGM,				// the BGM types under the names SysSound checks
			TransitionNoWait = BGM_CrossFade,

			Num,
		};

		public class Rand
		{
			/// <summary>
			/// Stores a base value and a range exactly as given; nothing here draws a random
			/// number.
			/// </summary>
			public Rand (float value, float range)
			{
				m_Value = value;
				m_Range = range;
			}
			internal float m_Value;
			internal float m_Range;
		};

		public class Ducking
		{
			/// <summary>
			/// Stores which bus to lower, the volume to lower it to, and the fade-in and fade-out
			/// times, as given.
			/// </summary>
			public Ducking(sbyte targetBus, float targetVolume, float fadeInTime, float fadeOutTime)
			{
				m_TargetBus    = targetBus;
				m_TargetVolume = targetVolume;
				m_FadeInTime   = fadeInTime;
				m_FadeOutTime  = fadeOutTime;
			}

			internal sbyte m_TargetBus;
			internal float m_TargetVolume;
			internal float m_FadeInTime;
			internal float m_FadeOutTime;
		};

		public const string DummyFile = "_dummy_";
		/// <summary>
		/// Size of the default m_Files array.
		/// </summary>
		public const byte MaxFile     = 8;
		
		public Cue(
			string cueName,
			string[] files,
			byte fileNum,
			PlayMode playMode,
			byte outputBus,
			bool bypassFX,
			bool is3DSound,
			RollOffMode rollOff,
			float minDistance,
			float maxDistance,
			sbyte loop,
			StopMode stopMode,
			float delay,
			byte priority,
			bool pause,
			byte limit,
			PlayType playType,
			bool useObjInstID,
			Rand volume,
			Rand pitch,
			Rand pan,
			SoundParam.Cue.Ducking ducking)
		{
			// The constructor replaces the default eight-slot m_Files with the caller's array, so
			// its length is whatever was passed, and m_FileNum is stored separately as the file
			// count.
			m_Label        = cueName;
			m_Files	       = files;
			m_FileNum      = fileNum;
			m_PlayMode     = playMode;
			m_OutputBus    = outputBus;
			m_Is3DSound    = is3DSound;
			m_BypassFX     = bypassFX;
			m_RollOff      = rollOff;
			m_MinDistance  = minDistance;
			m_MaxDistance  = maxDistance;
			m_Loop         = loop;
			m_StopMode     = stopMode;
			m_Delay        = delay;
			m_Limit        = limit;
			m_Pause        = pause;
			m_PlayType     = playType;
			m_UseObjInstID = useObjInstID;
			m_Priority     = priority;
			m_Volume       = volume;
			m_Pitch        = pitch;
			m_Pan          = pan;
			m_Ducking      = ducking;
		}
		
		internal	string		m_Label;
		internal	string[]	m_Files = new string[MaxFile]; // 複数ファイルを指定できるようにします。
		internal	byte		m_FileNum;
		internal	PlayMode	m_PlayMode;
		internal	byte		m_OutputBus;
		internal	bool		m_BypassFX;
		internal	bool		m_Is3DSound;
		internal	RollOffMode	m_RollOff;		// 減衰種別
		internal	float		m_MinDistance;	// 最小距離
		internal	float		m_MaxDistance;	// 最大距離
		internal	sbyte		m_Loop;			// ループ回数
		internal	StopMode	m_StopMode;		// 停止方法
		internal	float		m_Delay;		// 再生までの遅延
		internal	byte		m_Priority;		// 優先度	// 優先度によって、Limitに達した時の処理を行う
		internal	bool		m_Pause;		// 一時停止
		internal	byte		m_Limit;		// 2D/3D別で同時に鳴らせる最大数
		internal	PlayType	m_PlayType;		// 種別
		internal	bool		m_UseObjInstID;	// オブジェクト固有のインスタンスIDをもつかどうか
		internal	Rand		m_Volume;		// ボリューム ( 0が基本、0〜1のレンジで乱数を取って足す )
		internal	Rand		m_Pitch;		// ピッチ ( 0が基本、0〜1のレンジで乱数を取って足す )
		internal	Rand		m_Pan;			// パン ( 0が基本、0〜180、−180〜0のレンジで乱数を取って足す )
		internal	Ducking		m_Ducking;		// ダッキング情報
	};
}
