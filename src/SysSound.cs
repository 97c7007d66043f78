/*
 * Loads comma-separated cue, bus, effect and bank tables from Resources text assets during Awake,
 * then plays cues by adding one AudioSource per file to a pooled static GameObject or to a new
 * child object. Each playing cue is tracked as a ControlBlock keyed by an integer control ID.
 * Every Update advances loading first, then the list of active fades (linear ramps on a cue's
 * volume, pitch or pan, or on a bus volume), then each control block's state machine from Preplay
 * through Stopped. That pass pushes bus, master and category volumes onto the sources and releases
 * finished objects. Runtime bus values in m_Bus start as copies of the loaded rows in m_BusParam;
 * fades and ducking change only the copies, and restores read the loaded rows. Public helpers
 * build game-specific labels such as battle BGM, voice and unit voice names, which carry a
 * "[SUFFIX]" marker that playCue splits off.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System;
using UnityEngine;

public class SysSound : MonoBehaviour
{
	/// <summary>
	/// FadeTime maps FadeTimeType by its numeric value to seconds: None 0, Short 0.5, Middle 1,
	/// Long 1.5. m_ChorusNum starts at 1 while m_Chorus is still null, which is why GetChorus also
	/// checks the array for null.
	/// </summary>
	public SysSound()
	{
		this.FadeTime = new float[] { 0f, 0.5f, 1f, 1.5f };
		this.m_StaticObject = new GameObject[StaticObjectMax];
		this.m_SoundParamIndexTable = new Hashtable();
		this.m_CategoryVolume = new float[(int)SoundParam.Bus.Category.Num];
		this.m_Bus = new List<Bus>();
		this.m_FadeInfo = new List<Fade>();
		this.m_DuckingInfo = new List<Ducking>();
		this.m_ChorusNum = 1;
	}

	private void Awake()
	{
		SdDebug.Log("Awake");
		
		// loadParam must run first: it fills the cue, bus and FX tables, and it hands back the
		// bank list and the two counts from the bank file's first line through the ref arguments,
		// which LoadManager.Init then receives. The loops below depend on m_BusParamNum and
		// m_CueNum that it sets.
		SoundBank[] banks = null;
		int bundleBankNum = 0;
		int assetBundleBankNum = 0;
		loadParam( ref banks, ref bundleBankNum, ref assetBundleBankNum );
		
		LoadManager.Init(banks, bundleBankNum, assetBundleBankNum);
		ControlBlockManager.Init();
		// Static pool objects are parented under this root and marked to survive scene loads.
		// Per-play objects are parented here later by getParentObject.
		this.m_SoundRootObject = new GameObject(SoundRootObjectName);
		if (this.m_SoundRootObject != null)
		{
			this.m_SoundRootObject.transform.parent = base.transform;
			UnityEngine.Object.DontDestroyOnLoad(this.m_SoundRootObject);
		}

		// The pool has StaticObjectMax (8) objects. getParentObject treats an object as free when
		// it has no AudioSource. destroySoundObject strips it and restores the default name
		// instead of destroying it, so the pool keeps its size.
		for (int i = 0; i < StaticObjectMax; i++)
		{
			this.m_StaticObject[i] = new GameObject(DefaultStaticObjectName);
			if (this.m_StaticObject[i] != null)
			{
				this.m_StaticObject[i].transform.parent = this.m_SoundRootObject.transform;
				UnityEngine.Object.DontDestroyOnLoad(this.m_StaticObject[i]);
			}
		}
		// Each category multiplier starts at 1, so it leaves the volume product unchanged until
		// SetBGMVolume, SetSEVolume or SetVoiceVolume changes it.
		for (int j = 0; j < (int)SoundParam.Bus.Category.Num; j++)
		{
			this.m_CategoryVolume[j] = 1f;
		}
		// m_Bus is indexed like m_BusParam, so a cue's output bus number addresses both. A blank
		// bus line has a null row and gets neutral values: volume 1, pitch 1, no FX, FX id -1,
		// category None. The two false arguments start each bus unmuted and without forced bypass.
		for (int k = 0; k < this.m_BusParamNum; k++)
		{
			SoundParam.Bus bus = this.GetBus(k);
			if (bus == null)
			{
				this.m_Bus.Add(new Bus(1f, 1f, SoundParam.FX.Type.None, -1, SoundParam.Bus.Category.None, false, false));
				continue;
			}
			this.m_Bus.Add(new Bus(bus.m_Volume, bus.m_Pitch, bus.m_FXType, bus.m_FXID, bus.m_Category, false, false));
		}
		// One ducking record per bus index keeps m_DuckingInfo[busNo] aligned with m_Bus[busNo].
		// The isDuckingEnd array in updateControlBlock relies on this alignment too.
		for (int l = 0; l < this.m_BusParamNum; l++)
		{
			this.m_DuckingInfo.Add(new Ducking());
		}
		// Maps each cue label to its line index, skipping blank lines. Hashtable.Add throws on a
		// duplicate key, so every label in param_cue must be unique, including across different
		// suffix-free forms.
		for (int m = 0; m < this.m_CueNum; m++)
		{
			SoundParam.Cue cue = this.m_Cue[m];
			if (cue == null)
			{
				continue;
			}
			this.m_SoundParamIndexTable.Add(cue.m_Label, m);
		}
	}

	private void Start()
	{
		SdDebug.Log("Start");
		startApp();
	}

	/// <summary>
	/// Fades run before the control block pass. A value a fade writes into a block's m_Params or
	/// into a bus volume is then pushed to the AudioSources by updateParam in the same frame.
	/// </summary>
	private void Update()
	{
		LoadManager.UpdateLoad();
		this.updateFade();
		this.updateControlBlock();
		updateApp();
	}

	/// <summary>
	/// Returns the loaded bus row, which holds the bus's configured values, not the faded runtime
	/// ones. It returns null for any index outside 0..m_BusParamNum-1, including the -1 that
	/// getBusNo gives for an unknown name, and it also returns null for a blank line.
	/// </summary>
	public SoundParam.Bus GetBus(int Index)
	{
		if (Index < 0 || Index >= this.m_BusParamNum)
		{
			return null;
		}

		return this.m_BusParam[Index];
	}

	/// <summary>
	/// The FX getters share one rule: an index outside the loaded count, such as the -1 FX id of a
	/// bus without effects, yields null. applyBusEffect reports that null as "Setting not found".
	/// </summary>
	public SoundParam.FX.Reverb GetReverb(int Index)
	{
		if (Index < 0 || Index >= this.m_ReverbNum)
		{
			return null;
		}
		return this.m_Reverb[Index];
	}

	public SoundParam.FX.Chorus GetChorus(int Index)
	{
		if (Index < 0 || Index >= this.m_ChorusNum || this.m_Chorus == null)
		{
			return null;
		}
		return this.m_Chorus[Index];
	}

	public SoundParam.FX.Echo GetEcho(int Index)
	{
		if (Index < 0 || Index >= this.m_EchoNum)
		{
			return null;
		}
		return this.m_Echo[Index];
	}

	public SoundParam.FX.Distortion GetDistortion(int Index)
	{
		if (Index < 0 || Index >= this.m_DistortionNum)
		{
			return null;
		}
		return this.m_Distortion[Index];
	}

	public SoundParam.FX.EQ GetEQ(int Index)
	{
		if (Index < 0 || Index >= this.m_EQNum)
		{
			return null;
		}
		return this.m_EQ[Index];
	}

	private void loadParam( ref SoundBank[] refBanks, ref int refBundleBankNum, ref int refAssetBundleBankNum)
	{
		// Path.Combine keeps the trailing slash, so the Resources path becomes
		// "Sound/Parameter/param_cue". Each loader returns false on an empty or missing asset, and
		// that result is ignored here. A failed cue or bus load leaves its count at 0, so Awake's
		// loops do nothing for it.
		this.loadCueParam(Path.Combine("Sound/Parameter/", "param_cue"));
		this.loadBusParam(Path.Combine("Sound/Parameter/", "param_bus"));
		this.loadFXParam(Path.Combine("Sound/Parameter/", "param_fx_reverb"), SoundParam.FX.Type.Reverb);
		this.loadFXParam(Path.Combine("Sound/Parameter/", "param_fx_chorus"), SoundParam.FX.Type.Chorus);
		this.loadFXParam(Path.Combine("Sound/Parameter/", "param_fx_echo"), SoundParam.FX.Type.Echo);
		this.loadFXParam(Path.Combine("Sound/Parameter/", "param_fx_distortion"), SoundParam.FX.Type.Distortion);
		this.loadFXParam(Path.Combine("Sound/Parameter/", "param_fx_eq"), SoundParam.FX.Type.EQ);
		loadBankParam(Path.Combine("Sound/Parameter/", "bank"), ref refBanks, ref refBundleBankNum, ref refAssetBundleBankNum);
	}

	/// <summary>
	/// Every cue line is read strictly left to right with a running column index. The second column
	/// says how many file names follow, so every later column shifts with it. For example,
	/// "A,2,x,y,..." takes files x and y, and the play mode comes from the fifth column. A failed
	/// TryParse only logs an error: it writes default(T), so the initializers such as priority 128
	/// or limit 1 do not survive a bad column. A line with too few columns throws
	/// IndexOutOfRangeException.
	/// </summary>
	private bool loadCueParam(string path)
	{
		string text = SysSound.readTextAsset(path);
		if (text.Length == 0)
		{
			return false;
		}
		SdDebug.Log("Load " + path);
		// Removing carriage returns lets CRLF and LF files split alike. A trailing newline
		// produces a final empty line, which stays as a null slot.
		string[] lines = text.Replace("\r", string.Empty).Split(new char[]
		{
			'\n'
		});
		// The array is sized to all lines, blanks included, so a cue's index equals its line
		// number. The label table in Awake stores that same index.
		this.m_Cue = new SoundParam.Cue[lines.Length];
		this.m_CueNum = lines.Length;
		for (int i = 0; i < this.m_CueNum; i++)
		{
			if (!string.IsNullOrEmpty(lines[i]))
			{
				string[] columns = lines[i].Split(new char[]
				{
					','
				});
				int column = 0;
				string label = columns[column++];
				byte fileNum = 0;
				if (!byte.TryParse(columns[column++], out fileNum))
				{
					SdDebug.LogError("TryParse Failed. (Cue FileNum)");
				}
				// fileNum is a byte. When its column fails to parse, it becomes 0, no file columns
				// are consumed, and the next column is read as the play mode.
				string[] files = new string[(int)fileNum];
				for (int j = 0; j < (int)fileNum; j++)
				{
					files[j] = columns[column++];
				}
				int playMode = -1;
				if (!int.TryParse(columns[column++], out playMode))
				{
					SdDebug.LogError("TryParse Failed. (Cue PlayMode)");
				}
				byte outputBus = 0;
				if (!byte.TryParse(columns[column++], out outputBus))
				{
					SdDebug.LogError("TryParse Failed. (Cue OutputBus)");
				}
				bool bypassFX = false;
				if (!bool.TryParse(columns[column++], out bypassFX))
				{
					SdDebug.LogError("TryParse Failed. (Cue BypassFX)");
				}
				bool is3DSound = false;
				if (!bool.TryParse(columns[column++], out is3DSound))
				{
					SdDebug.LogError("TryParse Failed. (Cue 3D Sound)");
				}
				int rollOff = -1;
				if (!int.TryParse(columns[column++], out rollOff))
				{
					SdDebug.LogError("TryParse Failed. (Cue RollOffMode)");
				}
				float minDistance = 0f;
				if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out minDistance))
				{
					SdDebug.LogError("TryParse Failed. (Cue MinDistance)");
				}
				float maxDistance = 0f;
				if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out maxDistance))
				{
					SdDebug.LogError("TryParse Failed. (Cue MaxDistance)");
				}
				sbyte loop = 0;
				if (!sbyte.TryParse(columns[column++], out loop))
				{
					SdDebug.LogError("TryParse Failed. (Cue Loop)");
				}
				int stopMode = -1;
				if (!int.TryParse(columns[column++], out stopMode))
				{
					SdDebug.LogError("TryParse Failed. (Cue StopMode)");
				}
				float delay = 0f;
				if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out delay))
				{
					SdDebug.LogError("TryParse Failed. (Cue Delay)");
				}
				byte priority = 128;
				if (!byte.TryParse(columns[column++], out priority))
				{
					SdDebug.LogError("TryParse Failed. (Cue Priority)");
				}
				bool pause = false;
				if (!bool.TryParse(columns[column++], out pause))
				{
					SdDebug.LogError("TryParse Failed. (Cue Pause)");
				}
				byte limit = 1;
				if (!byte.TryParse(columns[column++], out limit))
				{
					SdDebug.LogError("TryParse Failed. (Cue Limit)");
				}
				int playType = 0;
				if (!int.TryParse(columns[column++], out playType))
				{
					SdDebug.LogError("TryParse Failed. (Cue PlayType)");
				}
				bool useObjInstID = false;
				if (!bool.TryParse(columns[column++], out useObjInstID))
				{
					SdDebug.LogError("TryParse Failed. (Cue UseObjectInstanceID)");
				}
				float value = 1f;
				float range = 0f;
				// Volume, pitch and pan each take a base value column and a random range column.
				// Because of the short-circuit ||, the range column is read, and the index
				// advanced, only when the value column parses.
				if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out value) || !float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out range))
				{
					SdDebug.LogError("TryParse Failed. (Cue Volume)");
				}
				SoundParam.Cue.Rand volume = new SoundParam.Cue.Rand(value, range);
				value = 1f;
				range = 0f;
				if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out value) || !float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out range))
				{
					SdDebug.LogError("TryParse Failed. (Cue Pitch)");
				}
				SoundParam.Cue.Rand pitch = new SoundParam.Cue.Rand(value, range);
				value = 0f;
				range = 0f;
				if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out value) || !float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out range))
				{
					SdDebug.LogError("TryParse Failed. (Cue Pan)");
				}
				SoundParam.Cue.Rand pan = new SoundParam.Cue.Rand(value, range);
				sbyte targetBus = -1;
				float targetVolume = 1f;
				float fadeInTime = 0f;
				float fadeOutTime = 0f;
				// The ducking block is four columns: target bus (sbyte), target volume factor,
				// fade-in time and fade-out time. A negative target bus makes startDucking return
				// at once. The same short-circuit rule decides how many of the four columns are
				// consumed.
				if (!sbyte.TryParse(columns[column++], out targetBus) || !float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out targetVolume) || !float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out fadeInTime) || !float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out fadeOutTime))
				{
					SdDebug.LogError("TryParse Failed. (Cue Ducking)");
				}
				SoundParam.Cue.Ducking ducking = new SoundParam.Cue.Ducking(targetBus, targetVolume, fadeInTime, fadeOutTime);
				this.m_Cue[i] = new SoundParam.Cue(label, files, fileNum, (SoundParam.Cue.PlayMode)playMode, outputBus, bypassFX, is3DSound, (SoundParam.Cue.RollOffMode)rollOff, minDistance, maxDistance, loop, (SoundParam.Cue.StopMode)stopMode, delay, priority, pause, limit, (SoundParam.Cue.PlayType)playType, useObjInstID, volume, pitch, pan, ducking);
			}
		}
		return true;
	}

	/// <summary>
	/// A bus line holds name, volume, pitch, FX type, FX id, category and static-object flag. The
	/// line index is the bus number that cue output buses, ducking targets and getBusNo all refer
	/// to.
	/// </summary>
	private bool loadBusParam(string path)
	{
		string text = SysSound.readTextAsset(path);
		if (text.Length == 0)
		{
			return false;
		}
		SdDebug.Log("Load " + path);
		string[] lines = text.Replace("\r", string.Empty).Split(new char[]
		{
			'\n'
		});
		// Blank lines count toward m_BusParamNum and stay null. Awake gives each of them a neutral
		// runtime bus and a ducking record, so bus numbers after a blank line keep their
		// positions.
		this.m_BusParam = new SoundParam.Bus[lines.Length];
		this.m_BusParamNum = lines.Length;
		for (int i = 0; i < this.m_BusParamNum; i++)
		{
			if (!string.IsNullOrEmpty(lines[i]))
			{
				string[] columns = lines[i].Split(new char[]
				{
					','
				});
				int column = 0;
				string name = columns[column++];
				float volume = 1f;
				if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out volume))
				{
					SdDebug.LogError("TryParse Failed. (Bus Volume)");
				}
				float pitch = 1f;
				if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out pitch))
				{
					SdDebug.LogError("TryParse Failed. (Bus Pitch)");
				}
				int fxType = -1;
				if (!int.TryParse(columns[column++], out fxType))
				{
					SdDebug.LogError("TryParse Failed. (Bus FX Type)");
				}
				sbyte fxID = -1;
				if (!sbyte.TryParse(columns[column++], out fxID))
				{
					SdDebug.LogError("TryParse Failed. (Bus FX ID)");
				}
				int category = -1;
				if (!int.TryParse(columns[column++], out category))
				{
					SdDebug.LogError("TryParse Failed. (Bus Category)");
				}
				bool isStaticObj = false;
				if (!bool.TryParse(columns[column++], out isStaticObj))
				{
					SdDebug.LogError("TryParse Failed. (Bus Object Type)");
				}
				this.m_BusParam[i] = new SoundParam.Bus(name, volume, pitch, (SoundParam.FX.Type)fxType, fxID, (SoundParam.Bus.Category)category, isStaticObj);
			}
		}
		return true;
	}

	private bool loadFXParam(string path, SoundParam.FX.Type fXType)
	{
		string text = SysSound.readTextAsset(path);
		if (text.Length == 0)
		{
			return false;
		}
		SdDebug.Log("Load " + path);
		string[] lines = text.Replace("\r", string.Empty).Split(new char[]
		{
			'\n'
		});
		// Each FX type has its own parser and array. A type outside the five listed is ignored,
		// but the method still reports success.
		switch (fXType)
		{
		case SoundParam.FX.Type.Reverb:
			this.loadFXParamReverb(lines);
			break;
		case SoundParam.FX.Type.Chorus:
			this.loadFXParamChorus(lines);
			break;
		case SoundParam.FX.Type.Echo:
			this.loadFXParamEcho(lines);
			break;
		case SoundParam.FX.Type.Distortion:
			this.loadFXParamDistortion(lines);
			break;
		case SoundParam.FX.Type.EQ:
			this.loadFXParamEQ(lines);
			break;
		}
		return true;
	}

	private bool loadFXParamReverb(string[] lines)
	{
		// Blank FX lines keep their slots as null entries, as with cues and buses.
		this.m_Reverb = new SoundParam.FX.Reverb[lines.Length];
		this.m_ReverbNum = lines.Length;
		for (int i = 0; i < this.m_ReverbNum; i++)
		{
			if (string.IsNullOrEmpty(lines[i]))
			{
				continue;
			}
			string[] columns = lines[i].Split(new char[]
			{
				','
			});
			int column = 0;
			float dryLevel = 0f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out dryLevel))
			{
				SdDebug.LogError("TryParse Failed. (Reverb DryLevel)");
			}
			float room = 0f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out room))
			{
				SdDebug.LogError("TryParse Failed. (Reverb Room)");
			}
			float roomHF = 0f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out roomHF))
			{
				SdDebug.LogError("TryParse Failed. (Reverb RoomHF)");
			}
			// As with cues, these fallback values hold only until the TryParse call. A column that
			// fails to parse leaves 0, not the value written here.
			float roomLF = 250f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out roomLF))
			{
				SdDebug.LogError("TryParse Failed. (Reverb RoomLF)");
			}
			float roomRolloff = 10f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out roomRolloff))
			{
				SdDebug.LogError("TryParse Failed. (Reverb RoomRolloff)");
			}
			float decayTime = 1f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out decayTime))
			{
				SdDebug.LogError("TryParse Failed. (Reverb DecayTime)");
			}
			float decayHFRatio = 0.5f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out decayHFRatio))
			{
				SdDebug.LogError("TryParse Failed. (Reverb DecayHFRatio)");
			}
			float reflectionsLevel = -10000f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out reflectionsLevel))
			{
				SdDebug.LogError("TryParse Failed. (Reverb ReflectionsLevel)");
			}
			float reflectionsDelay = 0f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out reflectionsDelay))
			{
				SdDebug.LogError("TryParse Failed. (Reverb ReflectionsDelay)");
			}
			float reverbLevel = 0f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out reverbLevel))
			{
				SdDebug.LogError("TryParse Failed. (Reverb ReverbLevel)");
			}
			float reverbDelay = 0.04f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out reverbDelay))
			{
				SdDebug.LogError("TryParse Failed. (Reverb ReverbDelay)");
			}
			float hfReference = 5000f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out hfReference))
			{
				SdDebug.LogError("TryParse Failed. (Reverb HFReference)");
			}
			float lfReference = 250f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out lfReference))
			{
				SdDebug.LogError("TryParse Failed. (Reverb LFReference)");
			}
			float diffusion = 100f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out diffusion))
			{
				SdDebug.LogError("TryParse Failed. (Reverb Diffusion)");
			}
			float density = 100f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out density))
			{
				SdDebug.LogError("TryParse Failed. (Reverb Density)");
			}
			this.m_Reverb[i] = new SoundParam.FX.Reverb(dryLevel, room, roomHF, roomLF, roomRolloff, decayTime, decayHFRatio, reflectionsLevel, reflectionsDelay, reverbLevel, reverbDelay, hfReference, lfReference, diffusion, density);
		}
		return true;
	}

	private bool loadFXParamChorus(string[] lines)
	{
		this.m_Chorus = new SoundParam.FX.Chorus[lines.Length];
		this.m_ChorusNum = lines.Length;
		for (int i = 0; i < this.m_ChorusNum; i++)
		{
			if (string.IsNullOrEmpty(lines[i]))
			{
				continue;
			}
			string[] columns = lines[i].Split(new char[]
			{
				','
			});
			int column = 0;
			float dryMix = 0.5f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out dryMix))
			{
				SdDebug.LogError("TryParse Failed. (Chorus DryMix)");
			}
			float wetMix1 = 0.5f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out wetMix1))
			{
				SdDebug.LogError("TryParse Failed. (Chorus WetMix1)");
			}
			float wetMix2 = 0.5f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out wetMix2))
			{
				SdDebug.LogError("TryParse Failed. (Chorus WetMix2)");
			}
			float wetMix3 = 0.5f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out wetMix3))
			{
				SdDebug.LogError("TryParse Failed. (Chorus WetMix3)");
			}
			float delay = 40f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out delay))
			{
				SdDebug.LogError("TryParse Failed. (Chorus Delay)");
			}
			float rate = 0.8f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out rate))
			{
				SdDebug.LogError("TryParse Failed. (Chorus Rate)");
			}
			float depth = 0.03f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out depth))
			{
				SdDebug.LogError("TryParse Failed. (Chorus Depth)");
			}
			// Only seven chorus columns are read. Feedback is fixed at 0 for every chorus row, so
			// the file cannot set it.
			float feedback = 0f;
			this.m_Chorus[i] = new SoundParam.FX.Chorus(dryMix, wetMix1, wetMix2, wetMix3, delay, rate, depth, feedback);
		}
		return true;
	}

	private bool loadFXParamEcho(string[] lines)
	{
		this.m_Echo = new SoundParam.FX.Echo[lines.Length];
		this.m_EchoNum = lines.Length;
		for (int i = 0; i < this.m_EchoNum; i++)
		{
			if (string.IsNullOrEmpty(lines[i]))
			{
				continue;
			}
			string[] columns = lines[i].Split(new char[]
			{
				','
			});
			int column = 0;
			float dryMix = 1f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out dryMix))
			{
				SdDebug.LogError("TryParse Failed. (Echo DryMix)");
			}
			float wetMix = 1f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out wetMix))
			{
				SdDebug.LogError("TryParse Failed. (Echo WetMix)");
			}
			float delay = 500f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out delay))
			{
				SdDebug.LogError("TryParse Failed. (Echo Delay)");
			}
			float decayRatio = 0.5f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out decayRatio))
			{
				SdDebug.LogError("TryParse Failed. (Echo DelayRatio)");
			}
			this.m_Echo[i] = new SoundParam.FX.Echo(dryMix, wetMix, delay, decayRatio);
		}
		return true;
	}

	/// <summary>
	/// This loader has no blank-line check. An empty line splits into one empty column, whose parse
	/// fails and logs, so every blank line, including one after a final newline, still stores a
	/// Distortion with level 0.
	/// </summary>
	private bool loadFXParamDistortion(string[] lines)
	{
		this.m_Distortion = new SoundParam.FX.Distortion[lines.Length];
		this.m_DistortionNum = lines.Length;
		for (int i = 0; i < this.m_DistortionNum; i++)
		{
			string[] columns = lines[i].Split(new char[]
			{
				','
			});
			int column = 0;
			float distortionLevel = 0.5f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out distortionLevel))
			{
				SdDebug.LogError("TryParse Failed. (Distortion DistortionLevel)");
			}
			this.m_Distortion[i] = new SoundParam.FX.Distortion(distortionLevel);
		}
		return true;
	}

	/// <summary>
	/// EQ rows hold cutoff, high-pass Q and low-pass Q. applyBusEffect reads the signs: a negative
	/// HP Q selects a low-pass filter, otherwise a negative LP Q selects a high-pass filter. When
	/// both are non-negative, no filter is added.
	/// </summary>
	private bool loadFXParamEQ(string[] lines)
	{
		this.m_EQ = new SoundParam.FX.EQ[lines.Length];
		this.m_EQNum = lines.Length;
		for (int i = 0; i < this.m_EQNum; i++)
		{
			if (string.IsNullOrEmpty(lines[i]))
			{
				continue;
			}
			string[] columns = lines[i].Split(new char[]
			{
				','
			});
			int column = 0;
			float cutoffFrequency = 5000f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out cutoffFrequency))
			{
				SdDebug.LogError("TryParse Failed. (EQ CutOffFrequency)");
			}
			float hpResonaceQ = 1f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out hpResonaceQ))
			{
				SdDebug.LogError("TryParse Failed. (EQ HPResonaceQ)");
			}
			float lpResonaceQ = 1f;
			if (!float.TryParse(columns[column++], NumberStyles.Float, CultureInfo.InvariantCulture, out lpResonaceQ))
			{
				SdDebug.LogError("TryParse Failed. (EQ LPResonaceQ)");
			}
			this.m_EQ[i] = new SoundParam.FX.EQ(cutoffFrequency, hpResonaceQ, lpResonaceQ);
		}
		return true;
	}

	private static bool loadBankParam(string path, ref SoundBank[] refBanks, ref int refBundleBankNum, ref int refAssetBundleBankNum)
	{
		string text = SysSound.readTextAsset(path);
		if (text.Length == 0)
		{
			return false;
		}
		SdDebug.Log("Load " + path);
		string[] lines = text.Replace("\r", string.Empty).Split(new char[]
		{
			'\n'
		});
		
		// The first line holds the two bank counts, so there is one bank for each remaining line.
		// Blank lines are dropped from the array once the banks are read.
		refBanks = new SoundBank[lines.Length - 1];
		int bankCount = 0;
		for (int i = 0; i < lines.Length; i++)
		{
			if (!string.IsNullOrEmpty(lines[i]))
			{
				string[] columns = lines[i].Split(new char[]
				{
					','
				});
				if (i == 0)
				{
					// On a failed parse the count is set back to 0 explicitly. A first line with
					// only one column throws when columns[1] is read.
					if (!int.TryParse(columns[0], out refBundleBankNum))
					{
						refBundleBankNum = 0;
						SdDebug.LogError("TryParse Failed.(BundleBankNum)");
					}
					if (!int.TryParse(columns[1], out refAssetBundleBankNum))
					{
						refAssetBundleBankNum = 0;
						SdDebug.LogError("TryParse Failed.(AssetBundleBankNum)");
					}
				}
				else
				{
					int column = 0;
					string name = columns[column++];
					int id = SoundBank.InvalidBankID;
					if (!int.TryParse(columns[column++], out id))
					{
						SdDebug.LogError("TryParse Failed.(BankID, " + name + ")");
					}
					SoundBank.Type type = SoundBank.Type.Bundle;
					bool isAssetBundle = false;
					if (!bool.TryParse(columns[column++], out isAssetBundle))
					{
						SdDebug.LogError("TryParse Failed.(BankType, " + name + ")");
					}
					if (isAssetBundle)
					{
						type = SoundBank.Type.AssetBundle;
					}
					string listPath = columns[column++];
					string listText = SysSound.readTextAsset(listPath);
					if (listText.Length == 0)
					{
						return false;
					}
					string[] list = listText.Replace("\r", string.Empty).Split(new char[]
					{
						'\n'
					});
					refBanks[bankCount] = new SoundBank(name, id, type, list);
					bankCount++;
				}
			}
		}
		// For example, a file of a count line, three bank lines and a trailing newline has 5
		// lines. The array starts at 4 entries, bankCount ends at 3, and the resize trims the null
		// tail.
		Array.Resize(ref refBanks, bankCount);
		return true;
	}

	/// <summary>
	/// Every failure comes back as string.Empty: an empty path, a missing asset, or an asset with
	/// no text. Each loader treats an empty result as a failed load.
	/// </summary>
	private static string readTextAsset(string path)
	{
		if (string.IsNullOrEmpty(path))
		{
			return string.Empty;
		}
		TextAsset textAsset = (TextAsset)Resources.Load(path, typeof(TextAsset));
		if (textAsset == null)
		{
			SdDebug.LogError("Can't open " + path);
			return string.Empty;
		}
		if (textAsset.text.Length == 0)
		{
			SdDebug.LogWarning("Empty: " + path);
		}
		return textAsset.text;
	}

	/// <summary>
	/// Linear scan over the loaded rows, skipping blank ones. With duplicate names, the last match
	/// wins. Without a match the result is -1, which setBusParam, setBusBypassEffect, stopBus and
	/// isPlayingBus reject.
	/// </summary>
	private int getBusNo(string name)
	{
		int result = -1;
		for (int i = 0; i < this.m_BusParamNum; i++)
		{
			if (this.m_BusParam[i] != null && this.m_BusParam[i].m_Name == name)
			{
				result = i;
			}
		}
		return result;
	}

	/// <summary>
	/// A cue's parent object is released according to its layer. A pool object loses every
	/// AudioSource and any of the six filter types, and gets the default name back, so
	/// getParentObject can reuse it. A per-play object is destroyed whole. Unity defers
	/// Object.Destroy until after the current Update loop, so the removed sources are still
	/// returned by GetComponents until then.
	/// </summary>
	private static void destroySoundObject(int ctrlID)
	{
		ControlBlock controlBlock = ControlBlockManager.GetControlBlock(ctrlID);
		if (controlBlock == null)
		{
			return;
		}
		if (controlBlock.m_ParentObject.layer == (int)SysSound.LayerType.StaticObject)
		{
			AudioSource[] components = controlBlock.m_ParentObject.GetComponents<AudioSource>();
			if (components.Length > 0 && components != null)
			{
				for (int i = 0; i < components.Length; i++)
				{
					AudioSource audioSource = components[i];
					UnityEngine.Object.Destroy(audioSource);
				}
			}
			UnityEngine.Object.Destroy(controlBlock.m_ParentObject.GetComponent<AudioReverbFilter>());
			UnityEngine.Object.Destroy(controlBlock.m_ParentObject.GetComponent<AudioChorusFilter>());
			UnityEngine.Object.Destroy(controlBlock.m_ParentObject.GetComponent<AudioEchoFilter>());
			UnityEngine.Object.Destroy(controlBlock.m_ParentObject.GetComponent<AudioDistortionFilter>());
			UnityEngine.Object.Destroy(controlBlock.m_ParentObject.GetComponent<AudioHighPassFilter>());
			UnityEngine.Object.Destroy(controlBlock.m_ParentObject.GetComponent<AudioLowPassFilter>());
			controlBlock.m_ParentObject.name = DefaultStaticObjectName;
			controlBlock.m_ParentObject = null;
		}
		else
		{
			UnityEngine.Object.Destroy(controlBlock.m_ParentObject);
		}
	}

	/// <summary>
	/// Returns a control ID, or -1 on any failure. The steps are: split off a label suffix, look up
	/// the cue, register a control block, ask isPlayable whether to play, get a parent object, add
	/// one source per real file, roll random parameters, attach master and output bus effects,
	/// decide the bypass, start the sources, and finally set Preplay and start ducking.
	/// </summary>
	private int playCue( string cueName, GameObject sourceObject = null, float prgVolume = 1f, float prgPitch = 0f, float prgPan = 0f, SysSound.BypassFXType prgBypassFX = SysSound.BypassFXType.UseDefaultSetting )
	{
		string[] separator = new string[]{"[SUFFIX]"};
		string suffix = string.Empty;
		// Example: "BGM_Battle_[SUFFIX]0003" splits into "BGM_Battle_" and "0003". The cue is
		// looked up as "BGM_Battle_[SUFFIX]", and "0003" is appended to every file name when clips
		// are fetched, so one cue row serves a whole numbered family.
		if (cueName.Contains("[SUFFIX]"))
		{
			string[] labelParts = cueName.Split(separator, StringSplitOptions.RemoveEmptyEntries);
			suffix = labelParts[1];
			cueName = labelParts[0] + "[SUFFIX]";
		}
		if (!this.m_SoundParamIndexTable.ContainsKey(cueName))
		{
			SdDebug.LogError("Invalid Label : " + cueName);
			return -1;
		}
		SoundParam.Cue cue = this.m_Cue[(int)this.m_SoundParamIndexTable[cueName]];
		if (cue == null)
		{
			SdDebug.LogError("Param not found in ParamTable : " + cueName);
			return -1;
		}
		// The block is registered before isPlayable runs. isPlayableNotBGM reads this block's
		// source object for per-instance limits, and isPlayableBGM recognises it by ID to skip it
		// while scanning the bus.
		int controlID = ControlBlockManager.GetControlID();
		ControlBlockManager.Add(new ControlBlock(controlID, null, sourceObject, cue));
		SysSound.IsPlayableResult isPlayableResult = this.isPlayable(cue, controlID, suffix);
		// NotPlay refuses the play, and NotPlayResume means a paused copy was resumed instead;
		// both just return -1. NotPlayBGM means the same BGM is already running, so ducking on its
		// bus is reset at once when that bus is in the BGM category.
		switch (isPlayableResult)
		{
		case SysSound.IsPlayableResult.NotPlay:
		case SysSound.IsPlayableResult.NotPlayResume:
			SdDebug.Log("WARNING : " + cueName + " can not play.");
			return -1;
		case SysSound.IsPlayableResult.NotPlayBGM:
			SdDebug.Log("WARNING : " + cueName + " is now playing. Reset DuckingInfo.");
			if (this.GetBus((int)cue.m_OutputBus).m_Category == SoundParam.Bus.Category.BGM)
			{
				this.resetDucking((int)cue.m_OutputBus, 0f);
			}
			return -1;
		default:
		{
			// A static-object bus takes a free pool object; when all eight are busy the result is
			// null and the play fails. Other buses get a new object placed at the source object's
			// position.
			GameObject parentObject = this.getParentObject(cue.m_Label, this.GetBus((int)cue.m_OutputBus).m_IsStaticObj, sourceObject);
			if (parentObject == null)
			{
				return -1;
			}
			// fileIndex picks the source to start. Random and Shuffle draw from 0 to FileNum-1,
			// because the integer overload of Random.Range excludes its maximum. Layer uses -1 so
			// every source plays, and the other modes keep 0.
			int fileIndex = 0;
			switch (cue.m_PlayMode)
			{
			case SoundParam.Cue.PlayMode.Random:
			case SoundParam.Cue.PlayMode.Shuffle:
				fileIndex = UnityEngine.Random.Range(0, (int)cue.m_FileNum);
				break;
			case SoundParam.Cue.PlayMode.Layer:
				fileIndex = -1;
				break;
			}
			// The three slots are volume, pitch and pan, in that order. SetPlayParameter stores
			// them with the block as m_Params. From then on, fades change these values and
			// updateParam multiplies them by bus and category values every frame.
			float[] parameters = new float[3];
			SysSound.calcRandomParameter(cue, ref parameters, prgVolume, prgPitch, prgPan);
			ControlBlockManager.SetPlayParameter(controlID, parentObject, parameters, fileIndex);
			int fileCount = 0;
			// Dummy file entries get no AudioSource. A missing clip releases the object and fails
			// the whole cue, and so does a cue whose files are all dummies.
			for (int i = 0; i < (int)cue.m_FileNum; i++)
			{
				if (cue.m_Files[i] != SoundParam.Cue.DummyFile)
				{
					fileCount++;
					AudioSource audioSource = parentObject.AddComponent<AudioSource>();
					if (audioSource == null)
					{
						SysSound.destroySoundObject(controlID);
						return -1;
					}
					this.setParameter(audioSource, cue, parameters);
					AudioClip audioClip = LoadManager.GetAudioClip(cue.m_Files[i] + suffix);
					if (audioClip == null)
					{
						SdDebug.LogError("Clip is null : " + cue.m_Files[i]);
						SysSound.destroySoundObject(controlID);
						return -1;
					}
					audioSource.clip = audioClip;
					audioSource.dopplerLevel = 0f;
				}
			}
			if (fileCount == 0)
			{
				SysSound.destroySoundObject(controlID);
				return -1;
			}
			// Master's effect goes on first and the output bus's effect second. applyBusEffect
			// refuses a second filter of the same type, so an output bus whose FX type matches
			// master's logs "Already Add" and keeps master's settings.
			this.applyBusEffect(SoundParam.Bus.MASTER, parentObject);
			if (cue.m_OutputBus != SoundParam.Bus.MASTER)
			{
				this.applyBusEffect((int)cue.m_OutputBus, parentObject);
			}
			// Precedence for the bypass: a bypass flag set on the output bus wins, then the
			// caller's BypassFXType, then the cue's own BypassFX column.
			bool bypassFX;
			if (this.m_Bus[(int)cue.m_OutputBus].m_BypassFX)
			{
				bypassFX = true;
			}
			else
			{
				switch (prgBypassFX)
				{
				case SysSound.BypassFXType.UseDefaultSetting:
					bypassFX = cue.m_BypassFX;
					break;
				case SysSound.BypassFXType.ForceOn:
					bypassFX = true;
					break;
				case SysSound.BypassFXType.ForceOff:
					bypassFX = false;
					break;
				default:
					bypassFX = cue.m_BypassFX;
					break;
				}
			}
			float delay = cue.m_Delay;
			float transitionWait = 0f;
			AudioSource[] components = parentObject.GetComponents<AudioSource>();
			// In BGM mode the first source starts immediately and is set not to loop. Every later
			// source starts after the cue delay plus 1152 samples at its clip's frequency; at
			// 44100 Hz that adds about 0.026 s. In the other modes only the source at fileIndex
			// plays, unless the mode is Layer, where all play. Every source gets the bypass flag,
			// whether it plays or not.
			for (int j = 0; j < components.Length; j++)
			{
				bool isPlaySource = false;
				switch (cue.m_PlayMode)
				{
				case SoundParam.Cue.PlayMode.Layer:
					isPlaySource = true;
					break;
				case SoundParam.Cue.PlayMode.BGM:
					if (j == 0)
					{
						delay = 0f;
						components[j].loop = false;
					}
					else
					{
						delay = cue.m_Delay;
						delay += 1152f / (float)components[j].clip.frequency;
					}
					isPlaySource = true;
					break;
				default:
					if (j == fileIndex)
					{
						isPlaySource = true;
					}
					break;
				}
				components[j].bypassEffects = bypassFX;
				if (isPlaySource)
				{
					components[j].mute = this.m_Bus[(int)cue.m_OutputBus].m_IsMuted;
					// PlayStop comes from isPlayableBGM when another BGM on the bus was told to
					// fade out and this cue's play type is not Transition. In that case every
					// source starts 0.4 s later, and the same wait delays the ducking reset below.
					if (isPlayableResult == SysSound.IsPlayableResult.PlayStop)
					{
						transitionWait = 0.4f;
					}
					SysSound.playAudioSource(components[j], delay + transitionWait);
				}
			}
			// Preplay lets updateControlBlock count the cue delay before the block becomes
			// Playing. Ducking starts now, not after the delay.
			ControlBlockManager.SetControlBlockState(controlID, ControlBlock.State.Preplay, 0f);
			this.startDucking(cue.m_Ducking);
			if (this.GetBus((int)cue.m_OutputBus).m_Category == SoundParam.Bus.Category.BGM)
			{
				this.resetDucking((int)cue.m_OutputBus, transitionWait);
			}
			return controlID;
		}
		}
	}

	/// <summary>
	/// Scans every block on the cue's output bus except the new one. A block with the same label
	/// matches; with a suffix, the clip name of its first AudioSource must also equal the first
	/// file plus the suffix. A matching block is resumed if paused and otherwise reported as
	/// already playing. Any other block is faded out over 0.5 s. The last block in the list decides
	/// the result; for example, with a matching block after a different one, the result is
	/// NotPlayBGM even though the other block was still stopped.
	/// </summary>
	private SysSound.IsPlayableResult isPlayableBGM(SoundParam.Cue cue, int ctrlID, string suffix = "")
	{
		SysSound.IsPlayableResult result = SysSound.IsPlayableResult.Play;
		List<ControlBlock> controlBlocks = ControlBlockManager.GetControlBlocks((int)cue.m_OutputBus);
		if (controlBlocks == null)
		{
			return SysSound.IsPlayableResult.Play;
		}
		foreach (ControlBlock controlBlock in controlBlocks)
		{
			if (controlBlock.m_ID != ctrlID)
			{
				if (controlBlock.m_Cue.m_Label == cue.m_Label && (suffix.Length == 0 || controlBlock.m_ParentObject.audio.clip.name == cue.m_Files[0] + suffix))
				{
					if (controlBlock.m_State == ControlBlock.State.Pause)
					{
						this.resumeCue(controlBlock);
						result = SysSound.IsPlayableResult.NotPlayResume;
					}
					else
					{
						result = SysSound.IsPlayableResult.NotPlayBGM;
					}
				}
				else
				{
					this.stopCue(controlBlock.m_ID, 0.5f);
					result = SysSound.IsPlayableResult.PlayStop;
					if (cue.m_PlayType == SoundParam.Cue.PlayType.Transition)
					{
						result = SysSound.IsPlayableResult.PlayStopNoWait;
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Counts live instances of this label. Blocks that are Reserved, Prestop, Stopping or Stopped
	/// are skipped, as are blocks without sources. With UseObjInstID, only blocks whose source
	/// object is this play's source object count. The oldest is the live block with the smallest
	/// m_CreatedTime.
	/// </summary>
	private SysSound.IsPlayableResult isPlayableNotBGM(SoundParam.Cue cue, int ctrlID)
	{
		int activeCount = 0;
		ControlBlock oldestControlBlock = null;
		int sourceObjectID = -1;
		if (cue.m_UseObjInstID)
		{
			ControlBlock newControlBlock = ControlBlockManager.GetControlBlock(ctrlID);
			if (newControlBlock != null && newControlBlock.m_SourceObject != null)
			{
				sourceObjectID = newControlBlock.m_SourceObject.GetInstanceID();
			}
		}
		// sourceObjectID stays -1 unless UseObjInstID applies and a source object was given. -1 is
		// also what the stop, pause and volume helpers pass when they want every block of a label.
		List<ControlBlock> controlBlocks = ControlBlockManager.GetControlBlocks(cue.m_Label, sourceObjectID);
		if (controlBlocks == null)
		{
			return SysSound.IsPlayableResult.Play;
		}
		foreach (ControlBlock sameCueControlBlock in controlBlocks)
		{
			if (sameCueControlBlock.m_State != ControlBlock.State.Reserved && sameCueControlBlock.m_State != ControlBlock.State.Prestop && sameCueControlBlock.m_State != ControlBlock.State.Stopped && sameCueControlBlock.m_State != ControlBlock.State.Stopping)
			{
				if (sameCueControlBlock.m_ParentObject == null)
				{
					SdDebug.Log(" WARNING : CtrlBlk.m_ParentObject is already Destroyed.");
				}
				else
				{
					AudioSource[] components = sameCueControlBlock.m_ParentObject.GetComponents<AudioSource>();
					if (components.Length == 0 || components == null)
					{
						continue;
					}
					if (activeCount == 0)
					{
						oldestControlBlock = sameCueControlBlock;
					}
					else if (oldestControlBlock.m_CreatedTime > sameCueControlBlock.m_CreatedTime)
					{
						oldestControlBlock = sameCueControlBlock;
					}
					activeCount++;
				}
			}
		}
		SysSound.IsPlayableResult result = SysSound.IsPlayableResult.Play;
		// Example: with limit 2 and two live instances, a Stop-type cue pre-stops the older one
		// and plays, while a NotPlay-type cue is refused. A limit of 0 puts every request into
		// this branch.
		if (activeCount >= (int)cue.m_Limit)
		{
			switch (cue.m_PlayType)
			{
			case SoundParam.Cue.PlayType.NotPlay:
				result = SysSound.IsPlayableResult.NotPlay;
				break;
			case SoundParam.Cue.PlayType.Stop:
			default:
				if (oldestControlBlock != null)
				{
					SysSound.preStopCue(oldestControlBlock.m_ID);
				}
				result = SysSound.IsPlayableResult.PlayStopNoWait;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Transition and TransitionNoWait cues use the per-bus rule of isPlayableBGM. Every other play
	/// type uses the per-label instance limit of isPlayableNotBGM.
	/// </summary>
	private SysSound.IsPlayableResult isPlayable(SoundParam.Cue cue, int ctrlID, string suffix = "")
	{
		SysSound.IsPlayableResult isPlayableResult = SysSound.IsPlayableResult.Play;
		if (cue.m_PlayType == SoundParam.Cue.PlayType.Transition || cue.m_PlayType == SoundParam.Cue.PlayType.TransitionNoWait)
		{
			isPlayableResult = this.isPlayableBGM(cue, ctrlID, suffix);
		}
		else
		{
			isPlayableResult = this.isPlayableNotBGM(cue, ctrlID);
		}
		return isPlayableResult;
	}

	/// <summary>
	/// A pool object is free when it has no AudioSource. Its layer is set to StaticObject so
	/// destroySoundObject recycles it. Per-play objects get the DynamicObject layer and are
	/// destroyed instead. Both kinds are renamed to the cue label while in use.
	/// </summary>
	private GameObject getParentObject(string cueName, bool isStaticObject, GameObject sourceObject)
	{
		GameObject parentObject = null;
		if (isStaticObject)
		{
			for (int i = 0; i < StaticObjectMax; i++)
			{
				bool isInUse = true;
				AudioSource[] components = this.m_StaticObject[i].GetComponents<AudioSource>();
				if (components.Length == 0 || components == null)
				{
					isInUse = false;
				}
				if (!isInUse)
				{
					parentObject = this.m_StaticObject[i];
					parentObject.layer = (int)SysSound.LayerType.StaticObject;
					break;
				}
			}
		}
		else
		{
			parentObject = new GameObject(string.Empty);
			parentObject.layer = (int)SysSound.LayerType.DynamicObject;
			parentObject.transform.parent = this.m_SoundRootObject.transform;
			if (sourceObject != null)
			{
				parentObject.transform.position = sourceObject.transform.position;
			}
			if (parentObject != null)
			{
				UnityEngine.Object.DontDestroyOnLoad(parentObject);
			}
		}
		if (parentObject != null)
		{
			parentObject.name = cueName;
		}
		return parentObject;
	}

	/// <summary>
	/// Looping is set only for single-file cues or BGM-mode cues with a non-zero loop value. Other
	/// multi-file cues repeat through updateIsPlayingSeqLoop restarting sources. A 2D cue gets
	/// panLevel 0 and ignores the listener volume. A 3D cue is fully positional, follows the
	/// listener volume, and takes its rolloff mode and distances from the cue row.
	/// </summary>
	private void setParameter(AudioSource audioSrc, SoundParam.Cue cue, float[] parameters)
	{
		audioSrc.loop = false;
		if (cue.m_FileNum == 1 || cue.m_PlayMode == SoundParam.Cue.PlayMode.BGM)
		{
			if (cue.m_Loop != 0)
			{
				audioSrc.loop = true;
			}
		}
		audioSrc.priority = (int)cue.m_Priority;
		audioSrc.panLevel = 0f;
		audioSrc.ignoreListenerVolume = true;
		if (cue.m_Is3DSound)
		{
			audioSrc.panLevel = 1f;
			audioSrc.ignoreListenerVolume = false;
			audioSrc.rolloffMode = (AudioRolloffMode)cue.m_RollOff;
			audioSrc.minDistance = cue.m_MinDistance;
			audioSrc.maxDistance = cue.m_MaxDistance;
		}
		this.setPlayParameterForAudioSource(audioSrc, cue, parameters);
	}

	/// <summary>
	/// The volume is the rolled cue volume times master, times the output bus when that is not
	/// master, times the category multiplier when the category is not None, clamped to 0..1.
	/// Example: 0.8 × 1 × 0.5 × 0.75 = 0.3.
	/// </summary>
	private void setPlayParameterForAudioSource(AudioSource audioSrc, SoundParam.Cue cue, float[] parameters)
	{
		float volume = parameters[0];
		volume *= this.m_Bus[SoundParam.Bus.MASTER].m_Volume;
		if (cue.m_OutputBus != SoundParam.Bus.MASTER)
		{
			volume *= this.m_Bus[(int)cue.m_OutputBus].m_Volume;
		}
		if (this.m_Bus[(int)cue.m_OutputBus].m_Category != SoundParam.Bus.Category.None)
		{
			volume *= this.m_CategoryVolume[(int)this.m_Bus[(int)cue.m_OutputBus].m_Category];
		}
		audioSrc.volume = Mathf.Clamp(volume, 0f, 1f);
		audioSrc.pitch = parameters[1];
		audioSrc.pan = parameters[2];
	}

	/// <summary>
	/// Volume is the base times prgVolume plus a random offset within ±range; it is clamped later
	/// by setPlayParameterForAudioSource. Pitch is the base times prgPitch plus ±range, clamped to
	/// 0.25..3. Pan is the base plus prgPan plus ±range, clamped to -1..1. A range of 0 adds no
	/// offset. Example: base pitch 1 with range 0.1 gives 0.9 to 1.1.
	/// </summary>
	private static void calcRandomParameter(SoundParam.Cue cue, ref float[] parameters, float prgVolume = 1f, float prgPitch = 1f, float prgPan = 0f)
	{
		float volume = cue.m_Volume.m_Value;
		volume *= prgVolume;
		if (cue.m_Volume.m_Range > 0f)
		{
			volume += UnityEngine.Random.Range(-cue.m_Volume.m_Range, cue.m_Volume.m_Range);
		}
		float pitch = cue.m_Pitch.m_Value;
		pitch *= prgPitch;
		if (cue.m_Pitch.m_Range > 0f)
		{
			pitch += UnityEngine.Random.Range(-cue.m_Pitch.m_Range, cue.m_Pitch.m_Range);
		}
		pitch = Mathf.Clamp(pitch, 0.25f, 3f);
		float pan = cue.m_Pan.m_Value;
		pan += prgPan;
		if (cue.m_Pan.m_Range > 0f)
		{
			pan += UnityEngine.Random.Range(-cue.m_Pan.m_Range, cue.m_Pan.m_Range);
		}
		pan = Mathf.Clamp(pan, -1f, 1f);
		parameters[0] = volume;
		parameters[1] = pitch;
		parameters[2] = pan;
	}

	/// <summary>
	/// Returns false when the bus has no supported FX type, when the effect row is missing, or when
	/// a filter of that type is already on the object. For reverb, chorus, echo and distortion, the
	/// filter is added before the row is looked up, so a missing row leaves a filter with Unity's
	/// default settings on the object.
	/// </summary>
	private bool applyBusEffect(int busNo, GameObject parentObject)
	{
		bool result = true;
		switch (this.m_Bus[busNo].m_FXType)
		{
		case SoundParam.FX.Type.Reverb:
			if (parentObject.GetComponent<AudioReverbFilter>() == null)
			{
				AudioReverbFilter reverbFilter = parentObject.AddComponent<AudioReverbFilter>();
				SoundParam.FX.Reverb reverb = this.GetReverb(this.m_Bus[busNo].m_FXID);
				if (reverb != null)
				{
					reverb.SetFilter(ref reverbFilter);
				}
				else
				{
					SdDebug.LogError("Reverb Setting not found.");
					result = false;
				}
			}
			else
			{
				SdDebug.LogError("Already Add Reverb Filter.");
				result = false;
			}
			break;
		case SoundParam.FX.Type.Chorus:
			if (parentObject.GetComponent<AudioChorusFilter>() == null)
			{
				AudioChorusFilter chorusFilter = parentObject.AddComponent<AudioChorusFilter>();
				SoundParam.FX.Chorus chorus = this.GetChorus(this.m_Bus[busNo].m_FXID);
				if (chorus != null)
				{
					chorus.SetFilter(ref chorusFilter);
				}
				else
				{
					SdDebug.LogError("Chorus Setting not found.");
					result = false;
				}
			}
			else
			{
				SdDebug.LogError("Already Add Chorus Filter.");
				result = false;
			}
			break;
		case SoundParam.FX.Type.Echo:
			if (parentObject.GetComponent<AudioEchoFilter>() == null)
			{
				AudioEchoFilter echoFilter = parentObject.AddComponent<AudioEchoFilter>();
				SoundParam.FX.Echo echo = this.GetEcho(this.m_Bus[busNo].m_FXID);
				if (echo != null)
				{
					echo.SetFilter(ref echoFilter);
				}
				else
				{
					SdDebug.LogError("Echo Setting not found.");
					result = false;
				}
			}
			else
			{
				SdDebug.LogError("Already Add Echo Filter.");
				result = false;
			}
			break;
		case SoundParam.FX.Type.Distortion:
			if (parentObject.GetComponent<AudioDistortionFilter>() == null)
			{
				AudioDistortionFilter distortionFilter = parentObject.AddComponent<AudioDistortionFilter>();
				SoundParam.FX.Distortion distortion = this.GetDistortion(this.m_Bus[busNo].m_FXID);
				if (distortion != null)
				{
					distortion.SetFilter(ref distortionFilter);
				}
				else
				{
					SdDebug.LogError("Distortion Setting not found.");
					result = false;
				}
			}
			else
			{
				SdDebug.LogError("Already Add Distortion Filter.");
				result = false;
			}
			break;
		// EQ is looked up first because the row's Q signs choose which filter to add. A row with
		// both Q values non-negative adds nothing, yet still returns true.
		case SoundParam.FX.Type.EQ:
		{
			SoundParam.FX.EQ eq = this.GetEQ(this.m_Bus[busNo].m_FXID);
			if (eq != null)
			{
				if (eq.m_HPResonaceQ < 0f)
				{
					if (parentObject.GetComponent<AudioLowPassFilter>() == null)
					{
						AudioLowPassFilter lowPassFilter = parentObject.AddComponent<AudioLowPassFilter>();
						eq.SetFilter(ref lowPassFilter);
					}
					else
					{
						SdDebug.LogError("Already Add LowPassFilter Filter.");
						result = false;
					}
				}
				else if (eq.m_LPResonaceQ < 0f)
				{
					if (parentObject.GetComponent<AudioHighPassFilter>() == null)
					{
						AudioHighPassFilter highPassFilter = parentObject.AddComponent<AudioHighPassFilter>();
						eq.SetFilter(ref highPassFilter);
					}
					else
					{
						SdDebug.LogError("Already Add HighPassFilter Filter.");
						result = false;
					}
				}
			}
			else
			{
				SdDebug.LogError("EQ Setting not found.");
				result = false;
			}
			break;
		}
		default:
			result = false;
			break;
		}
		return result;
	}

	/// <summary>
	/// Looping sources start at sample 1152 rather than 0. PlayDelayed takes its delay in seconds.
	/// </summary>
	private static void playAudioSource(AudioSource audioSrc, float delay)
	{
		SdDebug.Log(string.Concat(new string[]
		{
			audioSrc.clip.name,
			", Delay=",
			delay.ToString(),
			", Vol=",
			audioSrc.volume.ToString(),
			", Pitch=",
			audioSrc.pitch.ToString(),
			", Pan=",
			audioSrc.pan.ToString(),
			", BypassFX=",
			audioSrc.bypassEffects.ToString()
		}));
		if (audioSrc.loop)
		{
			audioSrc.timeSamples = 1152;
		}
		audioSrc.PlayDelayed(delay);
	}

	/// <summary>
	/// Silences every source at once and moves the block to Prestop with a 0.1 s wait, after which
	/// updateControlBlockStatePreStop calls Stop. updateParam runs only in Playing, so the zero
	/// volume is not overwritten during the wait.
	/// </summary>
	private static void preStopCue(int ctrlID)
	{
		ControlBlock controlBlock = ControlBlockManager.GetControlBlock(ctrlID);
		if (controlBlock == null || controlBlock.m_ParentObject == null)
		{
			return;
		}
		AudioSource[] components = controlBlock.m_ParentObject.GetComponents<AudioSource>();
		if (components.Length > 0 && components != null)
		{
			for (int i = 0; i < components.Length; i++)
			{
				AudioSource audioSource = components[i];
				audioSource.volume = 0f;
			}
		}
		controlBlock.m_State = ControlBlock.State.Prestop;
		controlBlock.m_StopWaitTime = 0.1f;
	}

	/// <summary>
	/// The suffix is stripped so the label matches the registered cue label. For a cue whose stop
	/// mode is Loop, m_LoopCount is set to -1; updateLoop then clears the looping flag of an
	/// endless cue, and the current pass finishes. Otherwise, a positive fadeTime creates a
	/// stop-flagged volume fade to 0. A zero fadeTime still goes through stopCue(int) with 0.5 s,
	/// so stopping by label always fades for at least half a second.
	/// </summary>
	private void stopCue(string cueName, float fadeTime = 0f)
	{
		string[] separator = new string[]{"[SUFFIX]"};
		if (cueName.Contains("[SUFFIX]"))
		{
			string[] labelParts = cueName.Split(separator, StringSplitOptions.RemoveEmptyEntries);
			cueName = labelParts[0] + "[SUFFIX]";
		}
		List<ControlBlock> controlBlocks = ControlBlockManager.GetControlBlocks(cueName, -1);
		if (controlBlocks == null)
		{
			return;
		}
		using (List<ControlBlock>.Enumerator enumerator = controlBlocks.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ControlBlock controlBlock = enumerator.Current;
				if (controlBlock.m_Cue.m_StopMode == SoundParam.Cue.StopMode.Loop)
				{
					controlBlock.m_LoopCount = -1;
				}
				else if (fadeTime > 0f)
				{
					this.setFade(controlBlock.m_ID, 0f, fadeTime, true, Fade.TargetCue | Fade.ParamVolume);
				}
				else
				{
					this.stopCue(controlBlock.m_ID, 0.5f);
				}
			}
		}
	}

	/// <summary>
	/// Same Loop-mode and fade rules as the label overload. A fadeTime of 0 here means an immediate
	/// silence through preStopCue.
	/// </summary>
	private void stopCue(int ctrlID, float fadeTime = 0f)
	{
		ControlBlock controlBlock = ControlBlockManager.GetControlBlock(ctrlID);
		if (controlBlock == null)
		{
			return;
		}
		if (controlBlock.m_Cue.m_StopMode == SoundParam.Cue.StopMode.Loop)
		{
			controlBlock.m_LoopCount = -1;
		}
		else if (fadeTime > 0f)
		{
			this.setFade(controlBlock.m_ID, 0f, fadeTime, true, Fade.TargetCue | Fade.ParamVolume);
		}
		else
		{
			SysSound.preStopCue(controlBlock.m_ID);
		}
	}

	private static void stopAudioSource(int ctrlID)
	{
		ControlBlock controlBlock = ControlBlockManager.GetControlBlock(ctrlID);
		if (controlBlock == null || controlBlock.m_ParentObject == null)
		{
			return;
		}
		AudioSource[] components = controlBlock.m_ParentObject.GetComponents<AudioSource>();
		if (components.Length == 0 || components == null)
		{
			return;
		}
		foreach (AudioSource audioSource in components)
		{
			audioSource.Stop();
		}
	}

	/// <summary>
	/// Only cues whose Pause column is true are affected. In BGM mode, a looping source still at
	/// sample 0 (not yet started, waiting on its delay) is stopped instead of paused. The
	/// non-looping first source's position is saved in m_PlayPosition so resumeCue can compute the
	/// loop's remaining delay.
	/// </summary>
	private static void pauseCue(ControlBlock ctrlBlk)
	{
		if (ctrlBlk == null || ctrlBlk.m_ParentObject == null)
		{
			return;
		}
		if (!ctrlBlk.m_Cue.m_Pause)
		{
			return;
		}
		AudioSource[] components = ctrlBlk.m_ParentObject.GetComponents<AudioSource>();
		if (components == null)
		{
			return;
		}
		foreach (AudioSource audioSource in components)
		{
			if (ctrlBlk.m_Cue.m_PlayMode == SoundParam.Cue.PlayMode.BGM)
			{
				if (audioSource.loop && audioSource.timeSamples == 0)
				{
					audioSource.Stop();
				}
				else
				{
					audioSource.Pause();
					if (!audioSource.loop)
					{
						ctrlBlk.m_PlayPosition = audioSource.timeSamples;
					}
					SdDebug.Log(string.Concat(new string[]
					{
						"pause: ",
						audioSource.name,
						", CtrlBlk.m_PlayPosition = ",
						ctrlBlk.m_PlayPosition.ToString()
					}));
				}
			}
			else
			{
				audioSource.Pause();
			}
		}
		ctrlBlk.m_State = ControlBlock.State.Pause;
	}

	/// <summary>
	/// A paused BGM's looping source is restarted through playAudioSource with a delay equal to the
	/// cue delay minus the saved intro position in seconds, floored at 0. Example: cue delay 10 s
	/// and a pause at sample 220500 of a 44100 Hz clip gives 10 − 5 = 5 s. The intro source is
	/// played again only if it had advanced past sample 0. For other modes, Play is called on every
	/// source. Blocks not in Pause are left as they are.
	/// </summary>
	private void resumeCue(ControlBlock ctrlBlk)
	{
		if (ctrlBlk == null || ctrlBlk.m_ParentObject == null)
		{
			return;
		}
		if (!ctrlBlk.m_Cue.m_Pause)
		{
			return;
		}
		if (ctrlBlk.m_State == ControlBlock.State.Pause)
		{
			if (ctrlBlk.m_Cue.m_PlayMode == SoundParam.Cue.PlayMode.BGM)
			{
				AudioSource[] components = ctrlBlk.m_ParentObject.GetComponents<AudioSource>();
				if (components.Length > 0 && components != null)
				{
					for (int i = 0; i < components.Length; i++)
					{
						AudioSource audioSource = components[i];
						if (audioSource.loop)
						{
							float delay = ctrlBlk.m_Cue.m_Delay - (float)ctrlBlk.m_PlayPosition / (float)audioSource.clip.frequency;
							if (delay < 0f)
							{
								delay = 0f;
							}
							SysSound.playAudioSource(audioSource, delay);
							SdDebug.Log("resume: " + audioSource.name + ", Delay = " + delay.ToString());
						}
						else if (audioSource.timeSamples > 0)
						{
							audioSource.Play();
							SdDebug.Log("resume: " + audioSource.name);
						}
					}
				}
			}
			else
			{
				AudioSource[] components = ctrlBlk.m_ParentObject.GetComponents<AudioSource>();
				if (components.Length > 0 && components != null)
				{
					for (int i = 0; i < components.Length; i++)
					{
						AudioSource audioSource = components[i];
						audioSource.Play();
						SdDebug.Log("resume: " + audioSource.name);
					}
				}
			}
			ctrlBlk.m_State = ControlBlock.State.Playing;
		}
	}

	/// <summary>
	/// Target volume is the cue's base volume times the factor. Example: base 0.8 and factor 0.5
	/// give 0.4. A fadeTime of 0 makes calcFadeParam apply the whole change on the next update. The
	/// label is matched as given, without stripping a suffix.
	/// </summary>
	private void setCueVolume(string cueName, float volume, float fadeTime = 0f)
	{
		List<ControlBlock> controlBlocks = ControlBlockManager.GetControlBlocks(cueName, -1);
		if (controlBlocks == null)
		{
			return;
		}
		for (int i = 0; i < controlBlocks.Count; i++)
		{
			float targetVolume = controlBlocks[i].m_Cue.m_Volume.m_Value * volume;
			this.setFade(controlBlocks[i].m_ID, targetVolume, fadeTime, false, Fade.TargetCue | Fade.ParamVolume);
		}
	}

	private void setCueBypassEffect(string cueName, bool bypassFlag)
	{
		SysSound.setCueBypassEffect(ControlBlockManager.GetControlBlocks(cueName, -1), bypassFlag);
	}

	/// <summary>
	/// Applies the flag to every AudioSource of each block that still has a parent object; blocks
	/// whose object is gone are skipped.
	/// </summary>
	private static void setCueBypassEffect(List<ControlBlock> ctrlBlks, bool bypassFlag)
	{
		if (ctrlBlks == null)
		{
			return;
		}
		for (int i = 0; i < ctrlBlks.Count; i++)
		{
			if (!(ctrlBlks[i].m_ParentObject == null))
			{
				AudioSource[] components = ctrlBlks[i].m_ParentObject.GetComponents<AudioSource>();
				if (components != null)
				{
					for (int j = 0; j < components.Length; j++)
					{
						components[j].bypassEffects = bypassFlag;
					}
				}
			}
		}
	}

	/// <summary>
	/// A paused block counts as playing. Otherwise the result is true if any of its sources reports
	/// isPlaying.
	/// </summary>
	private static bool isPlayingCue(int ctrlID)
	{
		ControlBlock controlBlock = ControlBlockManager.GetControlBlock(ctrlID);
		if (controlBlock == null)
		{
			return false;
		}
		if (controlBlock.m_State == ControlBlock.State.Pause)
		{
			return true;
		}
		if (controlBlock.m_ParentObject == null)
		{
			return false;
		}
		bool result = false;
		AudioSource[] components = controlBlock.m_ParentObject.GetComponents<AudioSource>();
		if (components.Length > 0 && components != null)
		{
			for (int i = 0; i < components.Length; i++)
			{
				AudioSource audioSource = components[i];
				if (audioSource.isPlaying)
				{
					result = true;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Unlike stopCue, there is no Loop stop-mode handling here: a zero fade silences every block
	/// at once through preStopCue.
	/// </summary>
	private void stopAll(float fadeTime = 0f)
	{
		List<ControlBlock> controlBlocks = ControlBlockManager.GetControlBlocks(string.Empty, -1);
		if (controlBlocks == null)
		{
			return;
		}
		foreach (ControlBlock controlBlock in controlBlocks)
		{
			if (fadeTime > 0f)
			{
				this.setFade(controlBlock.m_ID, 0f, fadeTime, true, Fade.TargetCue | Fade.ParamVolume);
			}
			else
			{
				SysSound.preStopCue(controlBlock.m_ID);
			}
		}
	}

	private void pauseAll()
	{
		List<ControlBlock> controlBlocks = ControlBlockManager.GetControlBlocks(string.Empty, -1);
		if (controlBlocks == null)
		{
			return;
		}
		foreach (ControlBlock ctrlBlk in controlBlocks)
		{
			if (ctrlBlk.m_Cue.m_Pause)
			{
				SysSound.pauseCue(ctrlBlk);
			}
		}
	}

	private void resumeAll()
	{
		List<ControlBlock> controlBlocks = ControlBlockManager.GetControlBlocks(string.Empty, -1);
		if (controlBlocks == null)
		{
			return;
		}
		foreach (ControlBlock ctrlBlk in controlBlocks)
		{
			this.resumeCue(ctrlBlk);
		}
	}

	/// <summary>
	/// The value is stored as given; callers such as startApp keep it within 0..1. New plays read
	/// it in setPlayParameterForAudioSource, and playing cues read it every frame in updateParam.
	/// </summary>
	private void setCategoryVolume(SoundParam.Bus.Category category, float volume)
	{
		this.m_CategoryVolume[(int)category] = volume;
	}

	/// <summary>
	/// Every bus whose runtime category matches is stopped with the same fade time; the method
	/// returns true in every case.
	/// </summary>
	private bool stopCategory(SoundParam.Bus.Category category, float fadeTime = 0f)
	{
		for (int i = 0; i < this.m_BusParamNum; i++)
		{
			if (this.m_Bus[i].m_Category == category)
			{
				this.stopBus(i, fadeTime);
			}
		}
		return true;
	}

	/// <summary>
	/// The flag is copied onto sources by playCue at start and by updateParam every frame, so it
	/// reaches cues that are already playing.
	/// </summary>
	private void setBusMute(int busNo, bool muteFlag)
	{
		this.m_Bus[busNo].m_IsMuted = muteFlag;
	}

	private bool setBusVolume(int busNo, float volume, float fadeTime = 0f)
	{
		return this.setBusParam(busNo, volume, Fade.ParamVolume, fadeTime);
	}

	private bool setBusPitch(int busNo, float pitch, float fadeTime = 0f)
	{
		return this.setBusParam(busNo, pitch, Fade.ParamPitch, fadeTime);
	}

	private bool setBusPan(int busNo, float pan, float fadeTime = 0f)
	{
		return this.setBusParam(busNo, pan, Fade.ParamPan, fadeTime);
	}

	/// <summary>
	/// A negative bus number, such as an unknown name from getBusNo, is rejected. The parameter
	/// bits are combined with TargetBus. setFade supports only the volume parameter for bus
	/// targets.
	/// </summary>
	private bool setBusParam(int busNo, float value, byte fadeType, float fadeTime = 0f)
	{
		if (busNo < 0)
		{
			return false;
		}
		this.setFade(busNo, value, fadeTime, false, (byte)(Fade.TargetBus | fadeType));
		return true;
	}

	/// <summary>
	/// The stored flag governs later plays through playCue, and the same flag is applied at once to
	/// every block currently on the bus.
	/// </summary>
	private void setBusBypassEffect(int busNo, bool bypassFlag)
	{
		if (busNo < 0)
		{
			return;
		}
		this.m_Bus[busNo].m_BypassFX = bypassFlag;
		SysSound.setCueBypassEffect(ControlBlockManager.GetControlBlocks(busNo), bypassFlag);
	}

	/// <summary>
	/// With a fade, a stop-flagged fade takes the runtime bus volume to 0. When it ends,
	/// updateFadeStop stops the bus's cues, and once nothing on the bus plays it restores the
	/// loaded volume. Without a fade, each block gets stopCue with 0 s, which is an immediate
	/// pre-stop or a loop release.
	/// </summary>
	private bool stopBus(int busNo, float fadeTime = 0f)
	{
		if (busNo < 0)
		{
			return false;
		}
		if (fadeTime > 0f)
		{
			this.setFade(busNo, 0f, fadeTime, true, Fade.TargetBus);
		}
		else
		{
			List<ControlBlock> controlBlocks = ControlBlockManager.GetControlBlocks(busNo);
			if (controlBlocks == null)
			{
				return false;
			}
			using (List<ControlBlock>.Enumerator enumerator = controlBlocks.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ControlBlock controlBlock = enumerator.Current;
					this.stopCue(controlBlock.m_ID, 0f);
				}
			}
		}
		return true;
	}

	private bool isPlayingBus(int busNo)
	{
		if (busNo < 0)
		{
			return false;
		}
		List<ControlBlock> controlBlocks = ControlBlockManager.GetControlBlocks(busNo);
		if (controlBlocks == null)
		{
			return false;
		}
		foreach (ControlBlock controlBlock in controlBlocks)
		{
			if (SysSound.isPlayingCue(controlBlock.m_ID))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// In Off (or an unlisted state), the target bus fades from its runtime volume to that volume
	/// times the cue's factor over the fade-in time, and the release time and factor are recorded.
	/// Example: bus 0.8, factor 0.5, fade-in 0.3 s fades to 0.4 over 0.3 s. In VolumeDown or
	/// VolumeUp, the bus's running non-stop fade is retargeted to the loaded volume times the
	/// factor. VolumeKeep leaves the bus unchanged.
	/// </summary>
	private void startDucking(SoundParam.Cue.Ducking ducking)
	{
		if (ducking.m_TargetBus < 0)
		{
			return;
		}
		SdDebug.Log("startDucking");
		switch (this.m_DuckingInfo[(int)ducking.m_TargetBus].m_State)
		{
		case Ducking.State.Off:
		default:
			if (this.setBusVolume((int)ducking.m_TargetBus, this.m_Bus[(int)ducking.m_TargetBus].m_Volume * ducking.m_TargetVolume, ducking.m_FadeInTime))
			{
				this.m_DuckingInfo[(int)ducking.m_TargetBus].m_State = Ducking.State.VolumeDown;
				this.m_DuckingInfo[(int)ducking.m_TargetBus].m_ReleaseTime = ducking.m_FadeOutTime;
				this.m_DuckingInfo[(int)ducking.m_TargetBus].m_TargetVolume = ducking.m_TargetVolume;
			}
			break;
		case Ducking.State.VolumeDown:
		case Ducking.State.VolumeUp:
		{
			Fade fade = this.m_FadeInfo.Find((Fade fadeinfo) => fadeinfo.m_CtrlIDorBusNo == (int)ducking.m_TargetBus);
			if (fade != null && !fade.m_IsStop)
			{
				fade.m_SourceValue = this.m_Bus[(int)ducking.m_TargetBus].m_Volume;
				SoundParam.Bus bus = this.GetBus((int)ducking.m_TargetBus);
				if (bus == null)
				{
					return;
				}
				fade.m_TargetValue = bus.m_Volume * ducking.m_TargetVolume;
				fade.m_Time = ducking.m_FadeInTime;
				this.m_DuckingInfo[(int)ducking.m_TargetBus].m_State = Ducking.State.VolumeDown;
			}
			break;
		}
		case Ducking.State.VolumeKeep:
			if (this.m_Bus[(int)ducking.m_TargetBus].m_Volume != ducking.m_TargetVolume)
			{
				break;
			}
			return;
		}
	}

	/// <summary>
	/// Acts only in VolumeKeep: it fades the bus back to its loaded volume over the recorded
	/// release time and moves to VolumeUp. updateFadeDucking turns that into Off when the fade
	/// ends.
	/// </summary>
	private void endDucking(int busNo)
	{
		if (this.m_DuckingInfo[busNo].m_State == Ducking.State.VolumeKeep)
		{
			SdDebug.Log("endDucking");
			SoundParam.Bus bus = this.GetBus(busNo);
			if (this.setBusVolume(busNo, bus.m_Volume, this.m_DuckingInfo[busNo].m_ReleaseTime))
			{
				this.m_DuckingInfo[busNo].m_State = Ducking.State.VolumeUp;
			}
		}
	}

	/// <summary>
	/// The wait uses realtimeSinceStartup, so Time.timeScale does not stretch it. Afterwards the
	/// runtime volume snaps back to the loaded row, ducking returns to Off, and non-stop fades
	/// whose index equals busNo are dropped, walking backwards so removals do not skip entries.
	/// </summary>
	private IEnumerator resetDuckingCoroutine(int busNo, float waitTime)
	{
		SdDebug.Log("ResetDuckingCoroutine: busNo=" + busNo + ", waitTime=" + waitTime);
		float targetTime = Time.realtimeSinceStartup + waitTime;
		while (Time.realtimeSinceStartup < targetTime)
		{
			yield return new WaitForEndOfFrame();
		}
		SoundParam.Bus bus = this.GetBus(busNo);
		this.m_Bus[busNo].m_Volume = bus.m_Volume;
		this.m_DuckingInfo[busNo].m_State = Ducking.State.Off;
		this.m_DuckingInfo[busNo].m_ReleaseTime = 0f;
		for (int i = this.m_FadeInfo.Count - 1; i >= 0; i--)
		{
			if (this.m_FadeInfo[i].m_CtrlIDorBusNo == busNo && !this.m_FadeInfo[i].m_IsStop)
			{
				this.m_FadeInfo.Remove(this.m_FadeInfo[i]);
			}
		}
		yield break;
	}

	private void resetDucking(int busNo, float waitTime)
	{
		base.StartCoroutine(this.resetDuckingCoroutine(busNo, waitTime));
	}

	/// <summary>
	/// Ducking counts as off when the cue has no target, the target bus's ducking is Off, the cue
	/// no longer plays, or the fade found under the cue's control ID is a stop fade (the cue is
	/// fading out). A playing cue with no fade, or with only a non-stop fade, keeps its ducking
	/// alive.
	/// </summary>
	private bool isDuckingOff(ControlBlock ctrlBlk)
	{
		SoundParam.Cue cue = ctrlBlk.m_Cue;
		if (cue.m_Ducking.m_TargetBus < 0)
		{
			return true;
		}
		if (this.m_DuckingInfo[(int)cue.m_Ducking.m_TargetBus].m_State == Ducking.State.Off)
		{
			return true;
		}
		if (!SysSound.isPlayingCue(ctrlBlk.m_ID))
		{
			return true;
		}
		Fade fade = this.m_FadeInfo.Find((Fade fadeinfo) => fadeinfo.m_CtrlIDorBusNo == ctrlBlk.m_ID);
		return fade != null && fade.m_IsStop;
	}

	/// <summary>
	/// Only the first fade matching both the index and the full type byte (target plus parameter
	/// bits) is removed.
	/// </summary>
	private void removeFade(int ctrlIDorBusNo, byte paramType)
	{
		Fade fade = this.m_FadeInfo.Find((Fade fadeinfo) => fadeinfo.m_CtrlIDorBusNo == ctrlIDorBusNo && fadeinfo.m_Type == paramType);
		if (fade != null)
		{
			this.m_FadeInfo.Remove(fade);
		}
	}

	/// <summary>
	/// The source value is read now from the live value: the block's m_Params slot for a cue, or
	/// the runtime bus volume for a bus. calcFadeParam moves from there toward the target. The
	/// return is false for an unknown target, a missing block, or a bus pitch or pan request. Fades
	/// are appended without replacing earlier ones on the same target.
	/// </summary>
	private bool setFade(int ctrlIDorBusNo, float targetValue, float fadeTime, bool stopFlag = false, byte paramType = 0)
	{
		float sourceValue = 0f;
		switch (Fade.GetFadeTarget(paramType))
		{
		case Fade.TargetCue:
		{
			SdDebug.Log(" [FADE] Fade.TargetCue ");
			ControlBlock controlBlock = ControlBlockManager.GetControlBlock(ctrlIDorBusNo);
			if (controlBlock == null)
			{
				return false;
			}
			switch (Fade.GetFadeParam(paramType))
			{
			case Fade.ParamVolume:
				sourceValue = controlBlock.m_Params[0];
				break;
			case Fade.ParamPitch:
				sourceValue = controlBlock.m_Params[1];
				break;
			case Fade.ParamPan:
				sourceValue = controlBlock.m_Params[2];
				break;
			default:
				return false;
			}
			break;
		}
		case Fade.TargetBus:
			SdDebug.Log(" [FADE] Fade.TargetBus ");
			switch (Fade.GetFadeParam(paramType))
			{
			case Fade.ParamVolume:
				sourceValue = this.m_Bus[ctrlIDorBusNo].m_Volume;
				break;
			case Fade.ParamPitch:
			default:
				return false;
			}
			break;
		default:
			return false;
		}
		Fade fade = new Fade(ctrlIDorBusNo, fadeTime, sourceValue, targetValue, stopFlag, paramType);
		this.m_FadeInfo.Add(fade);
		SdDebug.Log(" [FADE].m_Time\t = " + fade.m_Time);
		SdDebug.Log(" [FADE].m_SourceValue = " + fade.m_SourceValue);
		SdDebug.Log(" [FADE].m_TargetValue = " + fade.m_TargetValue);
		return true;
	}

	/// <summary>
	/// Steps the live value by (target − source) / time × deltaTime, clamps it to min..max, and
	/// reports completion once it reaches or passes the target. Example: source 1, target 0, time
	/// 0.5 s and deltaTime 0.02 give −0.04 per frame, finishing after 25 frames. A time of 0
	/// applies the whole difference in one step. Target equal to source completes on the first
	/// call.
	/// </summary>
	private static bool calcFadeParam(ref float current, Fade fadeInfo, float min, float max)
	{
		bool result = false;
		if (fadeInfo.m_Time == 0f)
		{
			current += fadeInfo.m_TargetValue - fadeInfo.m_SourceValue;
		}
		else
		{
			current += (fadeInfo.m_TargetValue - fadeInfo.m_SourceValue) / fadeInfo.m_Time * Time.deltaTime;
		}
		current = Mathf.Clamp(current, min, max);
		if (fadeInfo.m_TargetValue > fadeInfo.m_SourceValue)
		{
			if (current >= fadeInfo.m_TargetValue)
			{
				current = fadeInfo.m_TargetValue;
				result = true;
			}
		}
		else if (current <= fadeInfo.m_TargetValue)
		{
			current = fadeInfo.m_TargetValue;
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Ranges match calcRandomParameter: cue volume 0..1, pitch 0.25..3, pan −1..1, bus volume
	/// 0..1. When the block is gone, the fade is removed here and false is returned, so updateFade
	/// takes no further action on it.
	/// </summary>
	private bool updateFadeIsEnd(Fade fadeInfo)
	{
		bool result = false;
		ControlBlock controlBlock = ControlBlockManager.GetControlBlock(fadeInfo.m_CtrlIDorBusNo);
		switch (Fade.GetFadeParam(fadeInfo.m_Type))
		{
		case Fade.ParamVolume:
			switch (Fade.GetFadeTarget(fadeInfo.m_Type))
			{
			case Fade.TargetCue:
				if (controlBlock == null)
				{
					this.m_FadeInfo.Remove(fadeInfo);
					break;
				}
				result = SysSound.calcFadeParam(ref controlBlock.m_Params[0], fadeInfo, 0f, 1f);
				break;
			case Fade.TargetBus:
				result = SysSound.calcFadeParam(ref this.m_Bus[fadeInfo.m_CtrlIDorBusNo].m_Volume, fadeInfo, 0f, 1f);
				break;
			}
			break;
		case Fade.ParamPitch:
			switch (Fade.GetFadeTarget(fadeInfo.m_Type))
			{
			case Fade.TargetCue:
				if (controlBlock == null)
				{
					this.m_FadeInfo.Remove(fadeInfo);
					break;
				}
				result = SysSound.calcFadeParam(ref controlBlock.m_Params[1], fadeInfo, 0.25f, 3f);
				break;
			}
			break;
		case Fade.ParamPan:
			switch (Fade.GetFadeTarget(fadeInfo.m_Type))
			{
			case Fade.TargetCue:
				if (controlBlock == null)
				{
					this.m_FadeInfo.Remove(fadeInfo);
					break;
				}
				result = SysSound.calcFadeParam(ref controlBlock.m_Params[2], fadeInfo, -1f, 1f);
				break;
			}
			break;
		}
		return result;
	}

	/// <summary>
	/// A cue fade hands off to stopCue with 0 s and is marked Off for removal. A bus fade stays in
	/// the list across frames: first it stops the bus's cues and moves to End. Because
	/// calcFadeParam keeps reporting completion at the target, each later frame rechecks the bus,
	/// and once nothing on it plays, the loaded volume is restored and the fade is marked Off.
	/// </summary>
	private void updateFadeStop(Fade fadeInfo)
	{
		switch (Fade.GetFadeTarget(fadeInfo.m_Type))
		{
		case Fade.TargetCue:
			SdDebug.Log("preStopCue " + fadeInfo.m_CtrlIDorBusNo);
			this.stopCue(fadeInfo.m_CtrlIDorBusNo, 0f);
			fadeInfo.m_State = Fade.State.Off;
			break;
		case Fade.TargetBus:
			switch (fadeInfo.m_State)
			{
			case Fade.State.Off:
				break;
			case Fade.State.End:
				if (!this.isPlayingBus(fadeInfo.m_CtrlIDorBusNo))
				{
					SoundParam.Bus bus = this.GetBus(fadeInfo.m_CtrlIDorBusNo);
					this.m_Bus[fadeInfo.m_CtrlIDorBusNo].m_Volume = bus.m_Volume;
					fadeInfo.m_State = Fade.State.Off;
				}
				break;
			default:
				SdDebug.Log("stopBus " + fadeInfo.m_CtrlIDorBusNo);
				this.stopBus(fadeInfo.m_CtrlIDorBusNo, 0f);
				fadeInfo.m_State = Fade.State.End;
				break;
			}
			break;
		}
	}

	/// <summary>
	/// Every non-stop fade is marked Off so updateFade removes it. A finished bus fade in
	/// VolumeDown moves to VolumeKeep, or straight to Off when the release time is negative. A
	/// finished bus fade in VolumeUp goes to Off and clears the release time.
	/// </summary>
	private void updateFadeDucking(Fade fadeInfo)
	{
		fadeInfo.m_State = Fade.State.Off;
		switch (Fade.GetFadeTarget(fadeInfo.m_Type))
		{
		case Fade.TargetBus:
			switch (this.m_DuckingInfo[fadeInfo.m_CtrlIDorBusNo].m_State)
			{
			case Ducking.State.VolumeDown:
				if (this.m_DuckingInfo[fadeInfo.m_CtrlIDorBusNo].m_ReleaseTime < 0f)
				{
					this.m_DuckingInfo[fadeInfo.m_CtrlIDorBusNo].m_State = Ducking.State.Off;
				}
				else
				{
					this.m_DuckingInfo[fadeInfo.m_CtrlIDorBusNo].m_State = Ducking.State.VolumeKeep;
				}
				break;
			case Ducking.State.VolumeUp:
				this.m_DuckingInfo[fadeInfo.m_CtrlIDorBusNo].m_State = Ducking.State.Off;
				this.m_DuckingInfo[fadeInfo.m_CtrlIDorBusNo].m_ReleaseTime = 0f;
				break;
			}
			break;
		}
	}

	/// <summary>
	/// The loop walks backwards because entries are removed during the walk, both here and inside
	/// updateFadeIsEnd when a cue's block is gone.
	/// </summary>
	private void updateFade()
	{
		for (int i = this.m_FadeInfo.Count - 1; i >= 0; i--)
		{
			Fade fade = this.m_FadeInfo[i];
			if (this.updateFadeIsEnd(fade))
			{
				SdDebug.Log("FadeEnd");
				if (fade.m_IsStop)
				{
					this.updateFadeStop(fade);
				}
				else
				{
					this.updateFadeDucking(fade);
				}
				if (fade.m_State == Fade.State.Off)
				{
					this.m_FadeInfo.Remove(fade);
					SdDebug.Log("FadeInfo.Remove");
				}
			}
		}
	}

	/// <summary>
	/// isDuckingEnd starts true for every bus. Each Preplay or Playing block whose ducking is still
	/// active clears the flag of its target bus. Buses still flagged after the pass get endDucking,
	/// which acts only in VolumeKeep, so a duck is released in the frame after its last ducking cue
	/// ends.
	/// </summary>
	private void updateControlBlock()
	{
		bool[] isDuckingEnd = new bool[this.m_DuckingInfo.Count];
		for (int i = 0; i < this.m_DuckingInfo.Count; i++)
		{
			isDuckingEnd[i] = true;
		}
		ControlBlockManager.RemoveAllControlBlock();
		List<ControlBlock> controlBlocks = ControlBlockManager.GetControlBlocks(string.Empty, -1);
		if (controlBlocks != null)
		{
			for (int j = 0; j < controlBlocks.Count; j++)
			{
				ControlBlock controlBlock = controlBlocks[j];
				if (controlBlock != null)
				{
					AudioSource[] components = controlBlock.m_ParentObject.GetComponents<AudioSource>();
					if (components != null)
					{
						SysSound.updateSoundObjectPosition(controlBlock);
						switch (controlBlock.m_State)
						{
						case ControlBlock.State.Reserved:
							this.updateControlBlockStateReserved(controlBlock);
							break;
						case ControlBlock.State.Preplay:
							this.updateControlBlockStatePrePlay(controlBlock, components, isDuckingEnd);
							break;
						case ControlBlock.State.Playing:
							this.updateControlBlockStatePlay(controlBlock, components, isDuckingEnd);
							break;
						case ControlBlock.State.Prestop:
							this.updateControlBlockStatePreStop(controlBlock);
							break;
						case ControlBlock.State.Stopping:
							this.updateControlBlockStateStopping(controlBlock);
							break;
						case ControlBlock.State.Stopped:
							this.updateControlBlockStateStopped(controlBlock);
							break;
						case ControlBlock.State.Pause:
							SysSound.updateControlBlockStatePause(controlBlock, components);
							break;
						}
					}
				}
			}
		}
		for (int k = 0; k < this.m_DuckingInfo.Count; k++)
		{
			if (isDuckingEnd[k])
			{
				this.endDucking(k);
			}
		}
	}

	/// <summary>
	/// BGM blocks become Playing at once because their delays are already scheduled through
	/// PlayDelayed. Other blocks accumulate deltaTime until it reaches the cue delay. Only a target
	/// bus number above 0 clears a ducking flag here.
	/// </summary>
	private void updateControlBlockStatePrePlay(ControlBlock ctrlBlk, AudioSource[] comp, bool[] isDuckingEnd)
	{
		if (ctrlBlk.m_Cue.m_PlayMode == SoundParam.Cue.PlayMode.BGM)
		{
			ctrlBlk.m_State = ControlBlock.State.Playing;
		}
		else
		{
			ctrlBlk.m_PlayCount += Time.deltaTime;
			if (ctrlBlk.m_PlayCount >= ctrlBlk.m_Cue.m_Delay)
			{
				ctrlBlk.m_State = ControlBlock.State.Playing;
			}
		}
		if (ctrlBlk.m_Cue.m_Ducking.m_TargetBus > 0)
		{
			isDuckingEnd[ctrlBlk.m_Cue.m_Ducking.m_TargetBus] = isDuckingEnd[ctrlBlk.m_Cue.m_Ducking.m_TargetBus] && this.isDuckingOff(ctrlBlk);
		}
	}

	/// <summary>
	/// Volume is the block's m_Params volume times the output bus volume, times master when the
	/// output bus is not master, times the category multiplier when there is one. Example: 1 × 0.5
	/// × 1 × 0.6 = 0.3. Pitch is multiplied by the output bus pitch and then by master's. Pan is
	/// rewritten only for 2D cues, because 3D cues get their position from the object instead.
	/// </summary>
	private void updateParam(ControlBlock ctrlBlk, AudioSource[] audioSrcs)
	{
		for (int i = 0; i < audioSrcs.Length; i++)
		{
			AudioSource audioSource = audioSrcs[i];
			float volume = ctrlBlk.m_Params[0] * this.m_Bus[(int)ctrlBlk.m_Cue.m_OutputBus].m_Volume;
			if (ctrlBlk.m_Cue.m_OutputBus != SoundParam.Bus.MASTER)
			{
				volume *= this.m_Bus[SoundParam.Bus.MASTER].m_Volume;
			}
			if (this.m_Bus[(int)ctrlBlk.m_Cue.m_OutputBus].m_Category != SoundParam.Bus.Category.None)
			{
				volume *= this.m_CategoryVolume[(int)this.m_Bus[(int)ctrlBlk.m_Cue.m_OutputBus].m_Category];
			}
			audioSource.volume = volume;
			audioSource.mute = this.m_Bus[(int)ctrlBlk.m_Cue.m_OutputBus].m_IsMuted;
			float pitch = ctrlBlk.m_Params[1] * this.m_Bus[(int)ctrlBlk.m_Cue.m_OutputBus].m_Pitch;
			if (ctrlBlk.m_Cue.m_OutputBus != SoundParam.Bus.MASTER)
			{
				pitch *= this.m_Bus[SoundParam.Bus.MASTER].m_Pitch;
			}
			audioSource.pitch = pitch;
			if (!ctrlBlk.m_Cue.m_Is3DSound)
			{
				audioSource.pan = ctrlBlk.m_Params[2];
			}
		}
	}

	private void updateDucking(ControlBlock ctrlBlk, bool[] isDuckingEnd)
	{
		if (ctrlBlk.m_Cue.m_Ducking.m_TargetBus > 0)
		{
			isDuckingEnd[ctrlBlk.m_Cue.m_Ducking.m_TargetBus] = isDuckingEnd[ctrlBlk.m_Cue.m_Ducking.m_TargetBus] && this.isDuckingOff(ctrlBlk);
		}
	}

	/// <summary>
	/// Only the first source is tracked. With a positive loop count, a wrap is detected when
	/// timeSamples drops below the last recorded position, and looping is cleared once m_LoopCount
	/// reaches m_Loop − 1, so the current pass is the last. Example: m_Loop 3 clears the flag at
	/// count 2. A loop value of −1 loops until stopCue sets m_LoopCount to −1.
	/// </summary>
	private static void updateLoop(ControlBlock ctrlBlk, AudioSource[] audioSrcs)
	{
		int srcIndex = 0;
		if (ctrlBlk.m_Cue.m_Loop > 0)
		{
			if (ctrlBlk.m_LoopCount == ctrlBlk.m_Cue.m_Loop - 1)
			{
				audioSrcs[srcIndex].loop = false;
			}
			if (ctrlBlk.m_PlayPosition > audioSrcs[srcIndex].timeSamples)
			{
				ctrlBlk.m_LoopCount++;
			}
			ctrlBlk.m_PlayPosition = audioSrcs[srcIndex].timeSamples;
		}
		else if (ctrlBlk.m_Cue.m_Loop == -1 && ctrlBlk.m_LoopCount == -1)
		{
			audioSrcs[srcIndex].loop = false;
		}
	}

	/// <summary>
	/// Reached only for multi-file cues with endless looping (loop value −1) after every source has
	/// stopped. Random picks a new file and rolls new random parameters. Shuffle does the same but
	/// re-draws while the pick equals the current file; the re-draw ends because this path needs
	/// more than one file. Continuous advances from the current index, and Layer restarts every
	/// file.
	/// </summary>
	private void updateIsPlayingSeqLoop(ControlBlock ctrlBlk, AudioSource[] audioSrcs)
	{
		int fileIndex = 0;
		switch (ctrlBlk.m_Cue.m_PlayMode)
		{
		case SoundParam.Cue.PlayMode.Random:
			fileIndex = UnityEngine.Random.Range(0, (int)ctrlBlk.m_Cue.m_FileNum);
			SysSound.calcRandomParameter(ctrlBlk.m_Cue, ref ctrlBlk.m_Params, 1f, 1f, 0f);
			this.setPlayParameterForAudioSource(audioSrcs[fileIndex], ctrlBlk.m_Cue, ctrlBlk.m_Params);
			break;
		case SoundParam.Cue.PlayMode.Shuffle:
			fileIndex = UnityEngine.Random.Range(0, (int)ctrlBlk.m_Cue.m_FileNum);
			if (ctrlBlk.m_CurrentFileIndex >= 0)
			{
				while (fileIndex == ctrlBlk.m_CurrentFileIndex)
				{
					fileIndex = UnityEngine.Random.Range(0, (int)ctrlBlk.m_Cue.m_FileNum);
				}
			}
			SysSound.calcRandomParameter(ctrlBlk.m_Cue, ref ctrlBlk.m_Params, 1f, 1f, 0f);
			this.setPlayParameterForAudioSource(audioSrcs[fileIndex], ctrlBlk.m_Cue, ctrlBlk.m_Params);
			break;
		case SoundParam.Cue.PlayMode.Continuous:
			fileIndex = ctrlBlk.m_CurrentFileIndex;
			if (++fileIndex > (int)ctrlBlk.m_Cue.m_FileNum)
			{
				fileIndex = 0;
			}
			break;
		case SoundParam.Cue.PlayMode.Layer:
			fileIndex = -1;
			break;
		}
		ctrlBlk.m_CurrentFileIndex = fileIndex;
		for (int i = 0; i < (int)ctrlBlk.m_Cue.m_FileNum; i++)
		{
			if (ctrlBlk.m_Cue.m_PlayMode != SoundParam.Cue.PlayMode.BGM && (fileIndex < 0 || i == fileIndex))
			{
				AudioClip audioClip = LoadManager.GetAudioClip(ctrlBlk.m_Cue.m_Files[i]);
				if (audioClip != null)
				{
					audioSrcs[i].clip = audioClip;
					SysSound.playAudioSource(audioSrcs[i], ctrlBlk.m_Cue.m_Delay);
				}
			}
		}
	}

	/// <summary>
	/// A Continuous cue starts its next file while files remain. Otherwise the cue is over. If the
	/// object carries a reverb or echo filter and at least one source is not bypassed, the block
	/// waits for the effect tail in Prestop; if not, it goes straight to Stopped.
	/// </summary>
	private void updateIsPlayingOneshot(ControlBlock ctrlBlk, AudioSource[] audioSrcs)
	{
		if (ctrlBlk.m_Cue.m_PlayMode == SoundParam.Cue.PlayMode.Continuous && ++ctrlBlk.m_CurrentFileIndex < (int)ctrlBlk.m_Cue.m_FileNum)
		{
			SdDebug.Log("Index = " + ctrlBlk.m_CurrentFileIndex);
			AudioClip audioClip = LoadManager.GetAudioClip(ctrlBlk.m_Cue.m_Files[ctrlBlk.m_CurrentFileIndex]);
			if (audioClip != null)
			{
				audioSrcs[ctrlBlk.m_CurrentFileIndex].clip = audioClip;
				SysSound.playAudioSource(audioSrcs[ctrlBlk.m_CurrentFileIndex], ctrlBlk.m_Cue.m_Delay);
			}
			return;
		}
		AudioReverbFilter reverbFilter = ctrlBlk.m_ParentObject.GetComponent<AudioReverbFilter>();
		AudioEchoFilter echoFilter = ctrlBlk.m_ParentObject.GetComponent<AudioEchoFilter>();
		float longestClipLength = 0f;
		if (reverbFilter != null || echoFilter != null)
		{
			bool hasEffectedSource = false;
			for (int i = 0; i < audioSrcs.Length; i++)
			{
				if (!audioSrcs[i].bypassEffects)
				{
					hasEffectedSource = true;
					if (audioSrcs[i].clip.length > longestClipLength)
					{
						longestClipLength = audioSrcs[i].clip.length;
					}
				}
			}
			if (hasEffectedSource)
			{
				float stopWaitTime = 0f;
				float reverbTime = 0f;
				float echoTime = 0f;
				if (reverbFilter != null)
				{
					reverbTime = reverbFilter.decayTime;
				}
				if (echoFilter != null)
				{
					// Echo tail: wetMix is multiplied by decayRatio until it is 0.01 or less, and
					// each step adds the delay in seconds. Example: wetMix 1, ratio 0.5, delay 500
					// ms takes 7 steps, which is 3.5 s. The longer of this and the reverb decay
					// time becomes the stop wait. The ratio < 1 test keeps the loop finite.
					float wetMix = echoFilter.wetMix;
					while (wetMix > 0.01 && echoFilter.decayRatio < 1f)
					{
						wetMix *= echoFilter.decayRatio;
						echoTime += echoFilter.delay / 1000f;
					}
				}
				if (reverbTime >= echoTime)
				{
					stopWaitTime = reverbTime;
				}
				else
				{
					stopWaitTime = echoTime;
				}
				ctrlBlk.m_StopWaitTime = stopWaitTime;
				ctrlBlk.m_State = ControlBlock.State.Prestop;
			}
			else
			{
				ctrlBlk.m_State = ControlBlock.State.Stopped;
			}
		}
		else
		{
			ctrlBlk.m_State = ControlBlock.State.Stopped;
		}
	}

	/// <summary>
	/// Acts only after no source plays. Endless multi-file cues restart through the sequence logic.
	/// Cues with a loop value of 0 or more finish through the one-shot logic. A single-file endless
	/// cue keeps looping until it is stopped.
	/// </summary>
	private void updateIsPlaying(ControlBlock ctrlBlk, AudioSource[] audioSrcs)
	{
		if (!SysSound.isPlayingCue(ctrlBlk.m_ID))
		{
			if (ctrlBlk.m_Cue.m_FileNum > 1 && ctrlBlk.m_Cue.m_Loop == -1)
			{
				this.updateIsPlayingSeqLoop(ctrlBlk, audioSrcs);
			}
			else if (ctrlBlk.m_Cue.m_Loop >= 0)
			{
				this.updateIsPlayingOneshot(ctrlBlk, audioSrcs);
			}
		}
	}
	
	/// <summary>
	/// updateParam runs before updateLoop and updateIsPlaying, so the loop and end checks see
	/// sources that already have this frame's bus, category and mute values.
	/// </summary>
	private void updateControlBlockStatePlay(ControlBlock ctrlBlk, AudioSource[] audioSrcs, bool[] isDuckingEnd)
	{
		this.updateParam(ctrlBlk, audioSrcs);
		this.updateDucking(ctrlBlk, isDuckingEnd);
		SysSound.updateLoop(ctrlBlk, audioSrcs);
		this.updateIsPlaying(ctrlBlk, audioSrcs);
	}

	/// <summary>
	/// Once the accumulated time reaches m_StopWaitTime (0.1 s from preStopCue, or the effect
	/// tail), every source is stopped and the block waits in Stopping for isPlayingCue to report
	/// silence.
	/// </summary>
	private void updateControlBlockStatePreStop(ControlBlock ctrlBlk)
	{
		ctrlBlk.m_StopCount += Time.deltaTime;
		if (ctrlBlk.m_StopCount >= ctrlBlk.m_StopWaitTime)
		{
			SysSound.stopAudioSource(ctrlBlk.m_ID);
			ctrlBlk.m_State = ControlBlock.State.Stopping;
		}
	}

	/// <summary>
	/// A block in Pause returns to Playing as soon as any of its sources plays again.
	/// </summary>
	private static void updateControlBlockStatePause(ControlBlock ctrlBlk, AudioSource[] audioSrcs)
	{
		for (int i = 0; i < audioSrcs.Length; i++)
		{
			AudioSource audioSource = audioSrcs[i];
			if (audioSource.isPlaying)
			{
				ctrlBlk.m_State = ControlBlock.State.Playing;
				break;
			}
		}
	}

	private void updateControlBlockStateStopping(ControlBlock ctrlBlk)
	{
		if (!SysSound.isPlayingCue(ctrlBlk.m_ID))
		{
			ctrlBlk.m_State = ControlBlock.State.Stopped;
		}
	}

	/// <summary>
	/// Stopped blocks release their sound object through destroySoundObject: pool objects are
	/// stripped for reuse, per-play objects destroyed.
	/// </summary>
	private void updateControlBlockStateStopped(ControlBlock ctrlBlk)
	{
		SysSound.destroySoundObject(ctrlBlk.m_ID);
	}

	private void updateControlBlockStateReserved(ControlBlock ctrlBlk)
	{
	}

	/// <summary>
	/// The sound object follows its source object every frame, so 3D cues keep their position while
	/// the source moves.
	/// </summary>
	private static void updateSoundObjectPosition(ControlBlock ctrlBlk)
	{
		if (ctrlBlk.m_SourceObject != null)
		{
			ctrlBlk.m_ParentObject.transform.position = ctrlBlk.m_SourceObject.transform.position;
		}
	}

	/// <summary>
	/// Example: ID 3 gives "BGM_Battle_[SUFFIX]0003"; playCue then looks up "BGM_Battle_[SUFFIX]"
	/// and appends "0003" to the file names. A negative ID gives an empty label, which PlayBGM
	/// rejects.
	/// </summary>
	private static string getBattleBGMLabel(int bgmID)
	{
		if (bgmID < 0)
		{
			return string.Empty;
		}
		return "BGM_Battle_[SUFFIX]" + bgmID.ToString("D4");
	}

	/// <summary>
	/// A missing saved volume is stored as 1. A stored value outside 0..1 is replaced by 1 for this
	/// session only and is not written back. Both values are then applied through SysGame.Sound.
	/// </summary>
	private static void startApp()
	{
		if (!DRPlayerPrefs.HasKey(DRCommonUIUtility.BGMSaveKey))
		{
			DRPlayerPrefs.SetFloat(DRCommonUIUtility.BGMSaveKey, 1f);
		}
		float bgmVolume = DRPlayerPrefs.GetFloat(DRCommonUIUtility.BGMSaveKey);
		if (bgmVolume < 0f || bgmVolume > 1f)
		{
			bgmVolume = 1f;
		}
		SysGame.Sound.SetBGMVolume(bgmVolume);
		if (!DRPlayerPrefs.HasKey(DRCommonUIUtility.SESaveKey))
		{
			DRPlayerPrefs.SetFloat(DRCommonUIUtility.SESaveKey, 1f);
		}
		float seVolume = DRPlayerPrefs.GetFloat(DRCommonUIUtility.SESaveKey);
		if (seVolume < 0f || seVolume > 1f)
		{
			seVolume = 1f;
		}
		SysGame.Sound.SetSEVolume(seVolume);
	}

	/// <summary>
	/// Even IDs play at a 0.75 volume factor and odd ones at 1. Example: ID 4 plays
	/// "BGM_Battle_[SUFFIX]0004" at 0.75.
	/// </summary>
	public int PlayBGM(int bgmID)
	{
		float prgVolume = 1f;
		if (bgmID % 2 == 0)
		{
			prgVolume = 0.75f;
		}
		return this.PlayBGM(SysSound.getBattleBGMLabel(bgmID), prgVolume);
	}

	public int PlayBGM(string cueName, float prgVolume = 1f)
	{
		if (string.IsNullOrEmpty(cueName))
		{
			return -1;
		}
		SdDebug.Log(string.Concat(new object[]
		{
			"PlayBGM: SndLabel=",
			cueName,
			", PrgVolume=",
			prgVolume
		}));
		// After the play, every block under this exact label has effects bypassed, so battle music
		// starts unfiltered until SetMusicFilter or SetBGMFilter changes it.
		bool bypassFlag = true;
		int controlID = this.Play(cueName, null, prgVolume);
		this.setCueBypassEffect(cueName, bypassFlag);
		return controlID;
	}

	public int PlaySE(string cueName, GameObject parentObj = null)
	{
		if (string.IsNullOrEmpty(cueName))
		{
			return -1;
		}
		SdDebug.Log("PlaySE: SndLabel=" + cueName);
		return this.Play(cueName, parentObj, 1f, 1f, 0f);
	}

	public int PlayVoicePlayer(string cueName, GameObject playerObject, DRData.DRDataPlayerUnitInstance playerUnitData)
	{
		if (playerUnitData == null)
		{
			SdDebug.LogError("PlayVoicePlayer: PlayerUnitData = null.");
			return -1;
		}
		// A unit with SkeletonID 11 is voiced as a Knight whatever its class. Players are passed
		// size M, but PlayVoice adds a size tag only for enemies, so player labels carry no size
		// tag.
		DRData.EClass unitClass = playerUnitData.Class;
		if (playerUnitData.SkeletonID == 11)
		{
			unitClass = DRData.EClass.Knight;
		}
		return this.PlayVoice(cueName, playerObject, true, unitClass, DRData.EUnitSize.M, false);
	}

	public int PlayVoiceEnemy(string cueName, GameObject enemyObject, DRData.DRDataEnemyUnit enemyUnitData, int sortOrder)
	{
		if (enemyUnitData == null)
		{
			SdDebug.LogError("PlayVoiceEnemy: EnemyUnitData = null.");
			return -1;
		}
		DRData.EClass unitClass = enemyUnitData.Class;
		if (enemyUnitData.SkeletonID == 11)
		{
			unitClass = DRData.EClass.Knight;
		}
		// Sort orders 9995 to 9998 mark the enemy as a mimic, which makes Brave and Machine voices
		// use the "_Mmc" tag instead of "_Mtr00".
		bool isMimic = false;
		if (sortOrder == 9995 || sortOrder == 9996 || sortOrder == 9997 || sortOrder == 9998)
		{
			isMimic = true;
		}
		return this.PlayVoice(cueName, enemyObject, false, unitClass, enemyUnitData.Size, isMimic);
	}

	public int PlayUnitVoice(int voiceID)
	{
		// Example: voice 42 plays "VO_Unit_[SUFFIX]000042", matching the six-digit numbering that
		// getUnitVoicePath uses for the vo_unit files.
		return this.PlaySE("VO_Unit_[SUFFIX]" + voiceID.ToString("D6"), null);
	}

	/// <summary>
	/// The label is the base name plus a class tag, then a size tag for enemies only. Example: base
	/// "X" for an enemy Beast of size L becomes "X_Bst_L". An unlisted class logs a warning and
	/// returns −1. An unlisted size adds no tag.
	/// </summary>
	private int PlayVoice(string cueName, GameObject parentObj = null, bool isPlayer = true, DRData.EClass unitClass = DRData.EClass.Knight, DRData.EUnitSize unitSize = DRData.EUnitSize.M, bool IsMimic = false)
	{
		switch (unitClass)
		{
		case DRData.EClass.Knight:
		case DRData.EClass.Samurai:
		case DRData.EClass.Wizard:
		case DRData.EClass.Ninja:
			cueName += "_Hmn";
			break;
		case DRData.EClass.Beast:
			cueName += "_Bst";
			break;
		case DRData.EClass.Angel:
			cueName += "_Ang";
			break;
		case DRData.EClass.Demon:
			cueName += "_Dvl";
			break;
		case DRData.EClass.Golem:
			cueName += "_Glm";
			break;
		case DRData.EClass.Dragon:
			cueName += "_Drg";
			break;
		case DRData.EClass.Brave:
		case DRData.EClass.Machine:
			if (IsMimic)
			{
				cueName += "_Mmc";
			}
			else
			{
				cueName += "_Mtr00";
			}
			break;
		case DRData.EClass.Spirit:
		case DRData.EClass.Evil:
		case DRData.EClass.Marionette:
			cueName += "_Mtr01";
			break;
		default:
			Debug.LogWarning("[SND] Invalid Class. ( Class = " + unitClass.ToString() + " )");
			return -1;
		}
		if (!isPlayer)
		{
			switch (unitSize)
			{
			case DRData.EUnitSize.S:
				cueName += "_S";
				break;
			case DRData.EUnitSize.M:
				cueName += "_M";
				break;
			case DRData.EUnitSize.L:
				cueName += "_L";
				break;
			case DRData.EUnitSize.LL:
				cueName += "_LL";
				break;
			}
		}
		return this.PlaySE(cueName, parentObj);
	}

	public void StartBattle()
	{
		// Restores the runtime volume of the five battle buses to their loaded values. A zero fade
		// time means the whole change is applied on the next update. This undoes GiveupBattle and
		// MuteLoopSE.
		int[] busNos = new int[]
		{
			this.getBusNo("SE_BTL"),
			this.getBusNo("SE"),
			this.getBusNo("SE_DEMO"),
			this.getBusNo("VOICE_ENM"),
			this.getBusNo("VOICE_PLY")
		};
		foreach (int busNo in busNos)
		{
			this.setBusVolume(busNo, this.GetBus(busNo).m_Volume, 0f);
		}
	}

	public void EndBattle()
	{
		// Fades the SE_BTL bus to 0 over 0.5 s with a stop flag. The fade system stops the bus's
		// cues and restores its loaded volume once they are silent.
		this.stopBus(this.getBusNo("SE_BTL"), 0.5f);
	}

	public void GiveupBattle()
	{
		int[] busNos = new int[]
		{
			this.getBusNo("SE_BTL"),
			this.getBusNo("SE"),
			this.getBusNo("SE_DEMO"),
			this.getBusNo("VOICE_ENM"),
			this.getBusNo("VOICE_PLY")
		};
		// Each bus is zeroed and its cues stopped without a fade. The music filter is then
		// switched off, which re-enables effect bypass on the BGM and JINGLE buses.
		foreach (int busNo in busNos)
		{
			this.setBusVolume(busNo, 0f, 0f);
			this.stopBus(busNo, 0f);
		}
		this.SetMusicFilter(false);
	}

	public void GameOver()
	{
		// The SE_BTL fade here has no stop flag, so its cues keep playing at zero volume until the
		// bus volume is restored, for example by StartBattle.
		this.setBusVolume(this.getBusNo("SE_BTL"), 0f, 0.5f);
		this.PlayBGM("BGM_Battle_Gameover", 1f);
	}

	public void SetActiveGodSkill( bool isActive )
	{
		float fadeTime = 1f;
		int busNo = this.getBusNo("SE_BTL");
		float busVolume;
		float categoryVolume;
		// Calls must alternate: true saves the current BGM category volume in m_TempBGMVol and
		// halves it, and false restores the saved value. A second true in a row would save the
		// already halved value. The SE_BTL bus fades over 1 s, but the category change takes
		// effect at once.
		if (isActive)
		{
			busVolume = 0f;
			this.m_TempBGMVol = this.m_CategoryVolume[(int)SoundParam.Bus.Category.BGM];
			categoryVolume = this.m_TempBGMVol * 0.5f;
			SdDebug.Log(string.Concat(new object[]
			{
				"Start GodSkill: m_TempBGMVol = ",
				this.m_TempBGMVol,
				", bgmVol = ",
				categoryVolume
			}));
		}
		else
		{
			busVolume = this.GetBus(busNo).m_Volume;
			categoryVolume = this.m_TempBGMVol;
			SdDebug.Log(string.Concat(new object[]
			{
				"End GodSkill: m_TempBGMVol = ",
				this.m_TempBGMVol,
				", bgmVol = ",
				categoryVolume
			}));
		}
		this.setBusVolume(busNo, busVolume, fadeTime);
		this.setCategoryVolume(SoundParam.Bus.Category.BGM, categoryVolume);
	}

	public void PauseBattle()
	{
		// Turning the filter on clears bypass on the BGM and JINGLE buses so their bus effects are
		// heard while paused.
		this.SetMusicFilter(true);
		this.Pause();
	}

	public void ResumeBattle()
	{
		this.SetMusicFilter(false);
		this.Resume();
	}

	public void SetMusicFilter(bool isOn)
	{
		// isOn is inverted into the bypass flag. The flag affects cues playing now and, through
		// playCue, later plays on these buses.
		this.setBusBypassEffect(this.getBusNo("BGM"), !isOn);
		this.setBusBypassEffect(this.getBusNo("JINGLE"), !isOn);
	}

	public void MuteLoopSE(float fadeTime = 0.25f)
	{
		int busNo = this.getBusNo("SE_BTL");
		// The fade has no stop flag, so looping battle effects keep running silently; UnMuteLoopSE
		// fades the bus back to its loaded volume.
		this.setBusVolume(busNo, 0f, fadeTime);
		SdDebug.Log("MuteLoopSE: BusVolume = " + this.GetBus(busNo).m_Volume);
	}

	public void UnMuteLoopSE(float fadeTime = 0.25f)
	{
		int busNo = this.getBusNo("SE_BTL");
		// The target and the logged value are both the loaded row's volume, not the current
		// runtime volume.
		this.setBusVolume(busNo, this.GetBus(busNo).m_Volume, fadeTime);
		SdDebug.Log("UnMuteLoopSE: BusVolume = " + this.GetBus(busNo).m_Volume);
	}

	public void SetCueVolume(string cueName, float volume)
	{
		SdDebug.Log(string.Concat(new object[]
		{
			"SetCueVolume: Label = ",
			cueName,
			", Volume = ",
			volume
		}));
		this.setCueVolume(cueName, volume, 0f);
	}

	public int GetLoadedFileNum(string loadLabel)
	{
		return LoadManager.GetLoadedFileNum(loadLabel);
	}

	public int GetLoadFileNum(string loadLabel)
	{
		return LoadManager.GetLoadFileNum(loadLabel);
	}

	public bool LoadSound(string loadLabel)
	{
		return this.Load(loadLabel, true);
	}

	public bool IsLoadedSound(string loadLabel)
	{
		// An empty label counts as loaded. Otherwise the debug path is used, so the label's own
		// load progress decides the answer.
		if (string.IsNullOrEmpty(loadLabel))
		{
			SdDebug.LogWarning("IsLoaded: LoadLabel is Empty.");
			return true;
		}
		return this.IsLoaded(loadLabel, true);
	}

	private static string prepareLoadAssetBundle(string[] files)
	{
		return LoadManager.PrepareLoadAssetBundle(files);
	}

	private static bool loadAssetBundle(string loadLabel)
	{
		return LoadManager.LoadAssetBundle(loadLabel);
	}

	private static bool unloadAssetBundle(string loadLabel)
	{
		return LoadManager.UnLoadAssetBundle(loadLabel);
	}

	private static string getBattleBGMPath(int bgmID)
	{
		if (bgmID < 0)
		{
			return string.Empty;
		}
		// Example: ID 7 gives "sound/bgm/bgm_battle_0007.bin". A negative ID gives an empty
		// string. The other path builders follow the same pattern with four digits, and six for
		// unit voices.
		return "sound/bgm/bgm_battle_" + bgmID.ToString("D4") + ".bin";
	}

	private static string getBossDirectWarningPath(int bossDirectID_Warning)
	{
		if (bossDirectID_Warning < 0)
		{
			return string.Empty;
		}
		return "sound/se/se_bossdirect_start_" + bossDirectID_Warning.ToString("D4") + ".bin";
	}

	private static string getBossDirectAppearPath(int bossDirectID_Appear)
	{
		if (bossDirectID_Appear < 0)
		{
			return string.Empty;
		}
		return "sound/se/se_bossdirect_appear_" + bossDirectID_Appear.ToString("D4") + ".bin";
	}

	private static string getGodSkillPath(int godSkillID)
	{
		if (godSkillID < 0)
		{
			return string.Empty;
		}
		return "sound/se/se_godskill_" + godSkillID.ToString("D4") + ".bin";
	}

	private static string getUnitVoicePath(int voiceID)
	{
		if (voiceID < 0)
		{
			return string.Empty;
		}
		return "sound/vo/vo_unit_" + voiceID.ToString("D6") + ".bin";
	}

	/// <summary>
	/// The method logs every requested ID and then unloads. It builds one path list: battle BGM
	/// paths only for non-negative IDs, and one entry for every element of each array, where a
	/// negative element becomes an empty string. LoadManager prepares a label for the list, and
	/// replaceAssetBundle is started to load it. The returned label is what callers poll with
	/// IsLoadedSound.
	/// </summary>
	public string LoadQuestSound(int bgmID_Normal, int bgmID_Boss, int[] bossDirectID_Warning, int[] bossDirectID_Appear, int[] godSkillID, int[] skillCutinID, int[] skillAttackID, int[] moveWaveID)
	{
		string loadLabel = string.Empty;
		SdDebug.Log(string.Concat(new object[]
		{
			"LoadQuestSound: BGMID_Normal=",
			bgmID_Normal,
			", BGMID_Boss = ",
			bgmID_Boss
		}));
		if (bossDirectID_Appear != null)
		{
			for (int i = 0; i < bossDirectID_Appear.Length; i++)
			{
				SdDebug.Log(string.Concat(new object[]
				{
					"LoadQuestSound: BossDirectID_Appear[",
					i,
					"] = ",
					bossDirectID_Appear[i]
				}));
			}
		}
		if (bossDirectID_Warning != null)
		{
			for (int j = 0; j < bossDirectID_Warning.Length; j++)
			{
				SdDebug.Log(string.Concat(new object[]
				{
					"LoadQuestSound: BossDirectID_Warning[",
					j,
					"] = ",
					bossDirectID_Warning[j]
				}));
			}
		}
		if (godSkillID != null)
		{
			for (int k = 0; k < godSkillID.Length; k++)
			{
				SdDebug.Log(string.Concat(new object[]
				{
					"LoadQuestSound: GodSkillID[",
					k,
					"] = ",
					godSkillID[k]
				}));
			}
		}
		if (skillCutinID != null)
		{
			for (int l = 0; l < skillCutinID.Length; l++)
			{
				SdDebug.Log(string.Concat(new object[]
				{
					"LoadQuestSound: SkillCutinID[",
					l,
					"] = ",
					skillCutinID[l]
				}));
			}
		}
		if (skillAttackID != null)
		{
			for (int m = 0; m < skillAttackID.Length; m++)
			{
				SdDebug.Log(string.Concat(new object[]
				{
					"LoadQuestSound: SkillAttackID[",
					m,
					"] = ",
					skillAttackID[m]
				}));
			}
		}
		if (moveWaveID != null)
		{
			for (int n = 0; n < moveWaveID.Length; n++)
			{
				SdDebug.Log(string.Concat(new object[]
				{
					"LoadQuestSound: MoveWaveID[",
					n,
					"] = ",
					moveWaveID[n]
				}));
			}
		}
		else
		{
			SdDebug.Log("LoadQuestSound: GodSkillID = null");
		}
		// loadLabel is still empty here, so the empty label is what gets unloaded.
		SysSound.unloadAssetBundle(loadLabel);
		List<string> list = new List<string>();
		if (bgmID_Normal >= 0)
		{
			list.Add(SysSound.getBattleBGMPath(bgmID_Normal));
		}
		if (bgmID_Boss >= 0)
		{
			list.Add(SysSound.getBattleBGMPath(bgmID_Boss));
		}
		if (bossDirectID_Warning != null)
		{
			for (int i = 0; i < bossDirectID_Warning.Length; i++)
			{
				list.Add(SysSound.getBossDirectWarningPath(bossDirectID_Warning[i]));
			}
		}
		if (bossDirectID_Appear != null)
		{
			for (int i = 0; i < bossDirectID_Appear.Length; i++)
			{
				list.Add(SysSound.getBossDirectAppearPath(bossDirectID_Appear[i]));
			}
		}
		if (godSkillID != null)
		{
			for (int i = 0; i < godSkillID.Length; i++)
			{
				list.Add(SysSound.getGodSkillPath(godSkillID[i]));
			}
		}
		if (skillCutinID != null)
		{
			for (int i = 0; i < skillCutinID.Length; i++)
			{
				list.Add(SysSound.getUnitVoicePath(skillCutinID[i]));
			}
		}
		if (skillAttackID != null)
		{
			for (int i = 0; i < skillAttackID.Length; i++)
			{
				list.Add(SysSound.getUnitVoicePath(skillAttackID[i]));
			}
		}
		if (moveWaveID != null)
		{
			for (int i = 0; i < moveWaveID.Length; i++)
			{
				list.Add(SysSound.getUnitVoicePath(moveWaveID[i]));
			}
		}
		// Sorting makes the list order independent of the order of the arguments, so the same set
		// of IDs is handed to PrepareLoadAssetBundle in the same order.
		list.Sort();
		loadLabel = SysSound.prepareLoadAssetBundle(list.ToArray());
		base.StartCoroutine(this.replaceAssetBundle(loadLabel));
		return loadLabel;
	}

	/// <summary>
	/// Same sequence as LoadQuestSound, with only unit voice paths, for example ID 42 giving
	/// "sound/vo/vo_unit_000042.bin".
	/// </summary>
	public string LoadUnitVoice(int[] voiceID)
	{
		string loadLabel = string.Empty;
		SysSound.unloadAssetBundle(loadLabel);
		List<string> list = new List<string>();
		if (voiceID != null)
		{
			for (int i = 0; i < voiceID.Length; i++)
			{
				list.Add(SysSound.getUnitVoicePath(voiceID[i]));
			}
		}
		list.Sort();
		loadLabel = SysSound.prepareLoadAssetBundle(list.ToArray());
		base.StartCoroutine(this.replaceAssetBundle(loadLabel));
		return loadLabel;
	}

	/// <summary>
	/// "yield return 0" waits one frame per check. LoadAssetBundle is called only after
	/// IsLoadedSound stops reporting the label as loaded.
	/// </summary>
	private IEnumerator replaceAssetBundle(string loadLabel)
	{
		while (this.IsLoadedSound(loadLabel))
		{
			yield return 0;
		}
		SysSound.loadAssetBundle(loadLabel);
		yield break;
	}

	public bool SetAssetBundleList(string[] assetBundleList)
	{
		SdDebug.Log("SetAssetBundleList: ");
		if (assetBundleList != null)
		{
			LoadManager.AddAssetBundleList(assetBundleList);
			return true;
		}
		return false;
	}

	private static void updateApp()
	{
	}

	/// <summary>
	/// Without isDebug, "Startup" loads that bank alone. Any other label is ignored, and banks 1 up
	/// to the combined bundle and asset-bundle count minus one are loaded by name, skipping index
	/// 0. Because result starts true and is combined with |=, that branch returns true whatever the
	/// individual loads report.
	/// </summary>
	public bool Load(string loadLabel, bool isDebug = false)
	{
		bool result = true;
		SdDebug.Log("Load: LoadLabel = " + loadLabel);
		if (!isDebug)
		{
			if (loadLabel == "Startup")
			{
				result = LoadManager.Load(loadLabel);
			}
			else
			{
				int bundleBankNum = LoadManager.GetBankNum(SoundBank.Type.Bundle);
				int assetBundleBankNum = LoadManager.GetBankNum(SoundBank.Type.AssetBundle);
				for (int i = 1; i < bundleBankNum + assetBundleBankNum; i++)
				{
					result |= LoadManager.Load(LoadManager.GetBankName(i));
				}
			}
		}
		else
		{
			result = LoadManager.Load(loadLabel);
		}
		return result;
	}

	public bool IsLoaded(string loadLabel, bool isDebug = false)
	{
		return this.GetLoadProgress(loadLabel, isDebug) >= 1f;
	}

	/// <summary>
	/// Without isDebug, a label other than "Startup" gives the mean progress of banks 1 up to the
	/// combined count minus one. Example: banks 1 and 2 at 1.0 and 0.5 give 0.75. With one bank or
	/// none, the float division is 0/0, the result is NaN, and IsLoaded then reports false.
	/// </summary>
	public float GetLoadProgress(string loadLabel, bool isDebug = false)
	{
		float progress = 0f;
		if (!isDebug)
		{
			if (loadLabel == "Startup")
			{
				progress = LoadManager.GetProgress(loadLabel);
			}
			else
			{
				int bankCount = 0;
				progress = 0f;
				int bundleBankNum = LoadManager.GetBankNum(SoundBank.Type.Bundle);
				int assetBundleBankNum = LoadManager.GetBankNum(SoundBank.Type.AssetBundle);
				for (int i = 1; i < bundleBankNum + assetBundleBankNum; i++)
				{
					progress += LoadManager.GetProgress(LoadManager.GetBankName(i));
					bankCount++;
				}
				progress /= (float)bankCount;
			}
		}
		else
		{
			progress = LoadManager.GetProgress(loadLabel);
		}
		return progress;
	}

	public void Pause()
	{
		SdDebug.Log("Pause");
		this.pauseAll();
	}

	public void Resume()
	{
		SdDebug.Log("Resume");
		this.resumeAll();
	}

	public void SetBGMFilter(bool bypassFX, float volume = 1f, float time = 0f)
	{
		this.setBusBypassEffect(this.getBusNo("BGM"), bypassFX);
		// The new BGM volume is the loaded volume times the factor, faded over the given time.
		// Example: 0.8 × 0.5 fades to 0.4.
		this.setBusVolume(this.getBusNo("BGM"), this.GetBus(this.getBusNo("BGM")).m_Volume * volume, time);
	}

	/// <summary>
	/// The public entry point, with a pitch factor of 1 by default. It returns the control ID that
	/// Stop(int) accepts, or −1.
	/// </summary>
	public int Play(string cueName, GameObject parentObj = null, float prgVolume = 1f, float prgPitch = 1f, float prgPan = 0f)
	{
		if (string.IsNullOrEmpty(cueName))
		{
			return -1;
		}
		SdDebug.Log(string.Concat(new object[]
		{
			"Play: CueName=",
			cueName,
			", Volume=",
			prgVolume,
			", Pitch=",
			prgPitch,
			", PrgPan=",
			prgPan
		}));
		return this.playCue(cueName, parentObj, prgVolume, prgPitch, prgPan, SysSound.BypassFXType.UseDefaultSetting);
	}

	public void Stop(string cueName, SysSound.FadeTimeType fadeTime = SysSound.FadeTimeType.None)
	{
		SdDebug.Log("Stop: CueName=" + cueName);
		// FadeTimeType picks the seconds from FadeTime. Stopping by label fades for at least 0.5 s
		// even with None, because stopCue(string) routes a zero time through stopCue(int, 0.5).
		// Stop(int) with None silences at once.
		this.stopCue(cueName, this.FadeTime[(int)fadeTime]);
	}

	public void Stop(int ctrlID, SysSound.FadeTimeType fadeTime = SysSound.FadeTimeType.None)
	{
		SdDebug.Log("Stop: CtrlID=" + ctrlID);
		this.stopCue(ctrlID, this.FadeTime[(int)fadeTime]);
	}

	public void StopSE(string cueName = "", SysSound.FadeTimeType fadeTime = SysSound.FadeTimeType.None)
	{
		SdDebug.Log("StopSE: FadeTimeType=" + fadeTime);
		// An empty label stops every SE-category bus through bus fades. A label stops only that
		// cue.
		if (string.IsNullOrEmpty(cueName))
		{
			this.stopCategory(SoundParam.Bus.Category.SE, this.FadeTime[(int)fadeTime]);
		}
		else
		{
			this.Stop(cueName, fadeTime);
		}
	}

	/// <summary>
	/// The default Short type gives 0.5 s. With an empty label, every BGM-category bus fades out
	/// and its loaded volume is restored once it is silent.
	/// </summary>
	public void StopBGM(string cueName = "", SysSound.FadeTimeType fadeTime = SysSound.FadeTimeType.Short)
	{
		SdDebug.Log("StopBGM: FadeTimeType=" + fadeTime);
		if (string.IsNullOrEmpty(cueName))
		{
			this.stopCategory(SoundParam.Bus.Category.BGM, this.FadeTime[(int)fadeTime]);
		}
		else
		{
			this.Stop(cueName, fadeTime);
		}
	}

	public void StopVoice(string cueName = "", SysSound.FadeTimeType fadeTime = SysSound.FadeTimeType.None)
	{
		SdDebug.Log("StopVoice: FadeTimeType=" + fadeTime);
		if (string.IsNullOrEmpty(cueName))
		{
			this.stopCategory(SoundParam.Bus.Category.Voice, this.FadeTime[(int)fadeTime]);
		}
		else
		{
			this.Stop(cueName, fadeTime);
		}
	}

	public void StopAll(SysSound.FadeTimeType fadeTime = SysSound.FadeTimeType.None)
	{
		SdDebug.Log("StopAll: FadeTimeType=" + fadeTime);
		this.stopAll(this.FadeTime[(int)fadeTime]);
	}

	public void MuteVoice()
	{
		// Muting is per bus, so every bus in the Voice category is affected, and updateParam
		// applies the flag to playing cues on the next frame.
		for (int i = 0; i < this.m_Bus.Count; i++)
		{
			if (this.m_Bus[i].m_Category == SoundParam.Bus.Category.Voice)
			{
				this.setBusMute(i, true);
			}
		}
	}

	public void UnMuteVoice()
	{
		for (int i = 0; i < this.m_Bus.Count; i++)
		{
			if (this.m_Bus[i].m_Category == SoundParam.Bus.Category.Voice)
			{
				this.setBusMute(i, false);
			}
		}
	}

	public void MuteSE()
	{
		for (int i = 0; i < this.m_Bus.Count; i++)
		{
			if (this.m_Bus[i].m_Category == SoundParam.Bus.Category.SE)
			{
				this.setBusMute(i, true);
			}
		}
	}

	public void UnMuteSE()
	{
		for (int i = 0; i < this.m_Bus.Count; i++)
		{
			if (this.m_Bus[i].m_Category == SoundParam.Bus.Category.SE)
			{
				this.setBusMute(i, false);
			}
		}
	}

	public void MuteBGM()
	{
		for (int i = 0; i < this.m_Bus.Count; i++)
		{
			if (this.m_Bus[i].m_Category == SoundParam.Bus.Category.BGM)
			{
				this.setBusMute(i, true);
			}
		}
	}

	public void UnMuteBGM()
	{
		for (int i = 0; i < this.m_Bus.Count; i++)
		{
			if (this.m_Bus[i].m_Category == SoundParam.Bus.Category.BGM)
			{
				this.setBusMute(i, false);
			}
		}
	}

	/// <summary>
	/// The category multiplier is applied at play time and every frame by updateParam, so cues
	/// already playing change on the next update.
	/// </summary>
	public void SetBGMVolume(float volume)
	{
		this.setCategoryVolume(SoundParam.Bus.Category.BGM, volume);
	}

	public void SetSEVolume(float volume)
	{
		this.setCategoryVolume(SoundParam.Bus.Category.SE, volume);
	}

	public void SetVoiceVolume(float volume)
	{
		this.setCategoryVolume(SoundParam.Bus.Category.Voice, volume);
	}

	private const string SoundRootObjectName = "SoundObjects";

	/// <summary>
	/// Pool objects get this name back when released. getParentObject decides whether a pool object
	/// is free by its AudioSource count, not by its name.
	/// </summary>
	private const string DefaultStaticObjectName = " * not attached * ";

	/// <summary>
	/// Size of the static pool. When every pool object has sources, cues on static-object buses
	/// fail to play.
	/// </summary>
	private const int StaticObjectMax = 8;

	public const string DefaultButtonSE = "SE_Cmn_Button_Default";

	private const SysSound.FadeTimeType DefaultBGMFadeOutTimeType = SysSound.FadeTimeType.Short;

	private GameObject m_SoundRootObject;

	private GameObject[] m_StaticObject;

	/// <summary>
	/// Maps a cue label to its line index in m_Cue, stored as a boxed int.
	/// </summary>
	private Hashtable m_SoundParamIndexTable;

	/// <summary>
	/// Indexed by SoundParam.Bus.Category. It holds one multiplier per category, all starting at 1.
	/// </summary>
	private float[] m_CategoryVolume;

	/// <summary>
	/// Runtime bus state (volume, pitch, FX, category, bypass, mute), changed by fades, ducking and
	/// mute calls. m_BusParam keeps the loaded values used for restores.
	/// </summary>
	private List<Bus> m_Bus;

	/// <summary>
	/// Active fades. Cue fades hold a control ID and bus fades a bus number in the same
	/// m_CtrlIDorBusNo field; the type byte tells them apart.
	/// </summary>
	private List<Fade> m_FadeInfo;

	/// <summary>
	/// One ducking record per bus index, holding its state, release time and target factor.
	/// </summary>
	private List<Ducking> m_DuckingInfo;

	private SoundParam.Cue[] m_Cue;

	private int m_CueNum;

	private SoundParam.Bus[] m_BusParam;

	private int m_BusParamNum;

	private SoundParam.FX.Reverb[] m_Reverb;

	private int m_ReverbNum;

	private SoundParam.FX.Chorus[] m_Chorus;

	private int m_ChorusNum;

	private SoundParam.FX.Echo[] m_Echo;

	private int m_EchoNum;

	private SoundParam.FX.Distortion[] m_Distortion;

	private int m_DistortionNum;

	private SoundParam.FX.EQ[] m_EQ;

	private int m_EQNum;

	/// <summary>
	/// Holds the BGM category volume saved by SetActiveGodSkill(true) for its matching false call.
	/// </summary>
	private float m_TempBGMVol;

	/// <summary>
	/// Seconds indexed by the numeric value of FadeTimeType.
	/// </summary>
	private float[] FadeTime;

	public enum FadeTimeType : byte
	{
		None,
		Short,
		Middle,
		Long
	}

	/// <summary>
	/// The values are used directly as GameObject layer numbers, 0 for per-play objects and 1 for
	/// pool objects. destroySoundObject reads the layer to decide between stripping and destroying.
	/// </summary>
	private enum LayerType
	{
		DynamicObject,
		StaticObject,
		Num
	}

	/// <summary>
	/// UseDefaultSetting takes the cue's BypassFX column; ForceOn and ForceOff override it. A
	/// bus-level bypass flag still takes precedence over all three.
	/// </summary>
	private enum BypassFXType
	{
		UseDefaultSetting,
		ForceOn,
		ForceOff
	}

	/// <summary>
	/// Play means no conflict was found. PlayStopNoWait means another instance was cut and this one
	/// starts now. PlayStop means another BGM was faded out and this one starts 0.4 s late. NotPlay
	/// means the limit refused the play. NotPlayResume means a paused copy was resumed. NotPlayBGM
	/// means the same BGM is already playing.
	/// </summary>
	private enum IsPlayableResult
	{
		Play,
		PlayStopNoWait,
		PlayStop,
		NotPlay,
		NotPlayResume,
		NotPlayBGM
	}
}
