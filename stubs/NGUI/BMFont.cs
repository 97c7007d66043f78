// Part of the NGUI stand-in: the glyph table of a bitmap font.
using System.Collections.Generic;

/// <summary>
/// The glyphs of a bitmap font by character code.
/// </summary>
[System.Serializable]
public class BMFont
{
	Dictionary<int, BMGlyph> mDict = new Dictionary<int, BMGlyph>();

	/// <summary>
	/// The glyph of the character, or null when the font has none.
	/// </summary>
	public BMGlyph GetGlyph (int index)
	{
		BMGlyph glyph;
		return mDict.TryGetValue(index, out glyph) ? glyph : null;
	}
}
