// Part of the NGUI stand-in: a font asset, either a bitmap font or a dynamic (TrueType) font.
using UnityEngine;

/// <summary>
/// A font: a bitmap font with its glyphs, or a dynamic font.
/// </summary>
public class UIFont : MonoBehaviour
{
	[SerializeField] BMFont mFont = new BMFont();
	[SerializeField] Font mDynamicFont;

	public BMFont bmFont
	{
		get { return mFont; }
		set { mFont = value; }
	}

	public Font dynamicFont
	{
		get { return mDynamicFont; }
		set { mDynamicFont = value; }
	}
}
