// Part of the NGUI stand-in: a sprite widget keeping its sprite name, type and fill amount.
using UnityEngine;

/// <summary>
/// A widget showing one sprite of an atlas by name. Nothing is drawn.
/// </summary>
public class UISprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled,
	}

	[SerializeField] string mSpriteName = "";
	[SerializeField] Type mType = Type.Simple;
	[SerializeField] float mFillAmount = 1f;

	public virtual Type type
	{
		get { return mType; }
		set { mType = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}

	/// <summary>
	/// Share of a filled sprite that shows, 0 to 1.
	/// </summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}
}
