/*
 * Typed result holders for asset-bundle loads. A_BundleFile carries the loaded object, an error
 * string and a done flag, which FileNode and SysBundle fill in. Each subclass exposes that object
 * through an `as` cast, so a wrong type or an unloaded file gives null rather than an exception.
 */
using UnityEngine;

public class A_BundleFile
{
	public UnityEngine.Object bundle;
	public string error;
	public bool isDone;
	
	public bool isError
	{
		get
		{
			// Any non-empty error string counts as a failure; null and empty both mean no error.
			return !string.IsNullOrEmpty (error);
		}
	}
}

public class FileTexture : A_BundleFile
{
	public UnityEngine.Texture2D Texture
	{
		get
		{
			return bundle as UnityEngine.Texture2D;
		}
	}
}

public class FilePrefab : A_BundleFile
{
	public UnityEngine.GameObject Prefab
	{
		get
		{
			return bundle as UnityEngine.GameObject;
		}
	}
}


public class FileSound : A_BundleFile
{
	public SoundSetting Setting
	{
		get
		{
			return bundle as SoundSetting;
		}
	}

	public UnityEngine.AudioClip[] SE
	{
		get
		{
			// Null when the loaded object is absent or is not a SoundSetting, so callers must
			// check before indexing.
			return Setting == null ? null : Setting.SE;
		}
	}

	public UnityEngine.AudioClip[] BGM
	{
		get
		{
			return Setting == null ? null : Setting.BGM;
		}
	}
}

public class FileScriptableObj : A_BundleFile
{
	public UnityEngine.ScriptableObject ScriptObj
	{
		get
		{
			return bundle as UnityEngine.ScriptableObject;
		}
	}
}

public class FileAnimation : A_BundleFile
{
	public AnimationSetting Setting
	{
		get {
			return bundle as AnimationSetting;
		}
	}

	public UnityEngine.AnimationClip[] Clips
	{
		get{
			return Setting == null ? null : Setting.clips;
		}
	}
}

public class FileAnimationNameSetting : A_BundleFile
{
	public DRAnimationNameSetting Setting
	{
		get {
			return bundle as DRAnimationNameSetting;
		}
	}
	
	public string[] AnimationNames
	{
		get{
			return Setting == null ? null : Setting.AnimationNames;
		}
	}
}

public class FileAnimationClip : A_BundleFile
{
	public UnityEngine.AnimationClip Clip
	{
		get {
			return bundle as UnityEngine.AnimationClip;
		}
	}
}
