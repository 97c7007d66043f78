// Part of the NGUI stand-in: one glyph of a bitmap font.
/// <summary>
/// One character of a bitmap font.
/// </summary>
[System.Serializable]
public class BMGlyph
{
}
