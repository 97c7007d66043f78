/*
 * Strips characters that a UI font cannot show from text. The bitmap-font path walks the text and
 * keeps newlines and characters from code 32 up that have a glyph in the font. The dynamic-font
 * path instead round-trips the text through the CP932 Japanese code page and drops whatever comes
 * back as a question mark.
 */
using UnityEngine;
using System.Text;

public static class cc2InputValidator
{
    public static string RemoveUnprintableBMFontCharacter(string text, UIFont font)
    {
        var builder = new StringBuilder();
        BMFontIterate(text, font, (glyph) =>
        {
            builder.Append(glyph);
        });
        return builder.ToString();
    }

    public static string RemoveUnprintableDynamicFontCharacter(string text, UIFont font)
    {
        string result = text;

        // 入力に含まれる「?」は後の除去で消えないよう「？」に置き換えておく。
        result = result.Replace("?", "？");
        var encoding = new I18N.CJK.CP932();
        var fallback = new System.Text.DecoderReplacementFallback("?");
        encoding.GetDecoder().Fallback = fallback;

        byte[] encodedText = encoding.GetBytes(result);
        result = encoding.GetString(encodedText);
        // Anything the CP932 round trip turned into "?" is deleted here, along with any null
        // characters.
        result = result.Replace("?", string.Empty);
        result = result.Replace("\0", string.Empty);

        return string.IsNullOrEmpty(result) ? string.Empty : result;
    }

    private delegate void OnGlyph(char glyph);
    static private void BMFontIterate(string text, UIFont font, OnGlyph onGlyph)
    {
        BMFont bmFont = font.bmFont;

        int max = text.Length;
        for (int i = 0; i < max; ++i)
        {
            char ch = text[i];

            // A newline is kept; other control codes below 32 are dropped without a glyph lookup.
            bool isNonPrintable = (ch != '\n') && (ch < 32);
            if (!isNonPrintable)
            {
                // Characters the font has no glyph for are skipped.
                BMGlyph glyph = bmFont.GetGlyph((int)ch);
                if (glyph != null)
                {
                    onGlyph(ch);
                }
            }
        }
    }

    private delegate void OnDynamic(char dynamic);
    private static void DynamicFontIterate(string text, UIFont font, OnDynamic onDynamic)
    {
        Font trueType = font.dynamicFont;

        int max = text.Length;
        for (int i = 0; i < max; ++i)
        {
            char ch = text[i];

            bool isNonPrintable = (ch != '\n') && (ch < 32);
            if (!isNonPrintable)
            {
                bool exist = trueType.HasCharacter(ch);
                if (exist)
                {
                    onDynamic(ch);
                }
            }
        }
    }
}
