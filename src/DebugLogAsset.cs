/*
 * Asset of parallel key and log lists, with editing helpers. A static lookup loads the asset from
 * Resources once on first use.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DebugLogAsset : ScriptableObject {
	public List<string> key;
	public List<string> log;
	
	// staticな辞書データ.
	private static Dictionary<string, string> logDictionary = null;
	
	public void Create() {
		// Both lists grow together, so the same index still refers to the same pair.
		key.Add(string.Empty);
		log.Add(string.Empty);
	}
	
	/// <summary>
	/// Swaps the pair at id with the one above it. Id 0 does nothing, and an id outside the list
	/// throws.
	/// </summary>
	public void Up(int id) {
		if (id == 0) return;
		
		string t_key = key[id];
		string t_log = log[id];
		key[id] = key[id - 1];
		log[id] = log[id - 1];
		key[id - 1] = t_key;
		log[id - 1] = t_log;
	}
	
	public void Down(int id) {
		// Swaps the pair at id with the one below it. The last index does nothing.
		if (id == key.Count - 1) return;
		
		string t_key = key[id];
		string t_log = log[id];
		key[id] = key[id + 1];
		log[id] = log[id + 1];
		key[id + 1] = t_key;
		log[id + 1] = t_log;
	}
	
	public static string Get(string key) {
		if (logDictionary == null) {
			createLogDictionary();
		}
		
		// A missing key logs an error and returns an empty string rather than throwing.
		if (!logDictionary.ContainsKey(key)) {
			Debug.LogError("There was no key. '" + key + "'");
			return string.Empty;
		}
		
		return logDictionary[key];
	}
	
	private static void createLogDictionary() {
		logDictionary = new Dictionary<string, string>();
		// The dictionary is built once and never rebuilt, so edits made to the asset after the
		// first Get are not seen.
		DebugLogAsset asset = (DebugLogAsset)Resources.Load("Debug/DebugLogAsset");
		for (int i = 0, max = asset.key.Count; i < max; i++) {
			// Dictionary.Add throws on a duplicate key. Keys in the asset must be unique, and both
			// lists must have the same length.
			logDictionary.Add(asset.key[i], asset.log[i]);
		}
	}
}
