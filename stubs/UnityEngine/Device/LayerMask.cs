// Part of the Unity stand-in: LayerMask, layer names to numbers.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Layer names. The built-in names have Unity's numbers; the project's own names, set in engine
	/// settings that are not part of the scripts, take free user layers (8..31) in order of first use.
	/// </summary>
	public static class LayerMask
	{
		static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
		};
		static int s_NextUserLayer = 8;

		/// <summary>The layer number of the name; -1 for an empty name or once all 32 layers are taken.</summary>
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			int layer;
			if (s_Layers.TryGetValue(layerName, out layer)) return layer;
			if (s_NextUserLayer > 31) return -1;
			s_Layers[layerName] = s_NextUserLayer;
			return s_NextUserLayer++;
		}
	}
}
