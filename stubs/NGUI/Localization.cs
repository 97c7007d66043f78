// Part of the NGUI stand-in: the text table, read from the "Localization" CSV in Resources.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Localized texts by key. The table is the text asset "Localization": a CSV whose first row is
/// "KEY" and the language names, each further row a key and its text in each language.
/// </summary>
public static class Localization
{
	static bool mLoaded = false;
	static string[] mLanguages;
	static Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();
	static string mLanguage;
	static int mColumn = 0;

	/// <summary>
	/// The languages of the table, null when there is none.
	/// </summary>
	public static string[] knownLanguages
	{
		get
		{
			Load();
			return mLanguages;
		}
	}

	/// <summary>
	/// The language texts are taken in; the first of the table until set.
	/// </summary>
	public static string language
	{
		get
		{
			Load();
			return mLanguage;
		}
		set
		{
			Load();
			mLanguage = value;
			mColumn = 0;
			if (mLanguages == null) return;
			for (int i = 0; i < mLanguages.Length; ++i)
				if (mLanguages[i] == value) mColumn = i;
		}
	}

	static void Load ()
	{
		if (mLoaded) return;
		mLoaded = true;
		TextAsset asset = Resources.Load("Localization") as TextAsset;
		if (asset == null) return;

		List<List<string>> rows = ReadCSV(asset.text);
		if (rows.Count == 0 || rows[0].Count < 2) return;
		mLanguages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
		mLanguage = mLanguages[0];

		for (int r = 1; r < rows.Count; ++r)
		{
			List<string> row = rows[r];
			if (row.Count < 2 || string.IsNullOrEmpty(row[0])) continue;
			mDictionary[row[0]] = row.GetRange(1, row.Count - 1).ToArray();
		}
	}

	/// <summary>
	/// Splits CSV text into rows of fields; quoted fields may hold commas, line breaks and "".
	/// </summary>
	static List<List<string>> ReadCSV (string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;

		for (int i = 0; i < text.Length; ++i)
		{
			char ch = text[i];
			if (quoted)
			{
				if (ch != '"') field.Append(ch);
				else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); ++i; }
				else quoted = false;
			}
			else if (ch == '"') quoted = true;
			else if (ch == ',') { row.Add(field.ToString()); field.Length = 0; }
			else if (ch == '\n' || ch == '\r')
			{
				if (ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ++i;
				row.Add(field.ToString());
				field.Length = 0;
				rows.Add(row);
				row = new List<string>();
			}
			else field.Append(ch);
		}
		if (field.Length > 0 || row.Count > 0)
		{
			row.Add(field.ToString());
			rows.Add(row);
		}
		return rows;
	}

	/// <summary>
	/// The text of the key in the current language; the key itself when the table has none.
	/// </summary>
	public static string Get (string key)
	{
		Load();
		string[] vals;
		if (key != null && mDictionary.TryGetValue(key, out vals) && mColumn < vals.Length)
			return vals[mColumn];
		return key;
	}

	/// <summary>
	/// The key's text with the arguments put in its {0}, {1} ... places.
	/// </summary>
	public static string Format (string key, params object[] parameters)
	{
		return string.Format(Get(key), parameters);
	}

	public static bool Exists (string key)
	{
		Load();
		return key != null && mDictionary.ContainsKey(key);
	}
}
