// Part of the Unity stand-in: Resources (assets read from a folder on disk, or handed in at runtime) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine {
	/// <summary>
	/// Loads assets by path from the resources folder (setting UNITY_RESOURCES_PATH, default AppContext.BaseDirectory + "/Resources"):
	/// a text file loads as a TextAsset. Prefabs and other objects built at runtime are handed in with Register.
	/// </summary>
	public static class Resources {
		static readonly string[] TextExtensions = { ".txt", ".json", ".bytes", ".sql", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };

		static readonly Dictionary<string, Object> s_registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, TextAsset> s_loaded = new Dictionary<string, TextAsset>();

		static string Root {
			get {
				string path = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
				return string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "Resources") : path;
			}
		}

		/// <summary>Stand-in helper: hands in an asset (a prefab GameObject, a ScriptableObject ...) under a path.
		/// A GameObject handed in becomes an asset: it leaves the scene and runs no callbacks; Instantiate makes live copies.</summary>
		public static void Register(string path, Object asset) {
			GameObject go = asset as GameObject;
			if (go != null) {
				go.m_isAsset = true;
			}
			s_registered[path] = asset;
		}

		internal static void ClearRegistrations() {
			s_registered.Clear();
			s_loaded.Clear();
		}

		public static Object Load(string path) {
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance) {
			Object asset;
			if (s_registered.TryGetValue(path, out asset) && systemTypeInstance.IsInstanceOfType(asset)) {
				return asset;
			}
			bool clip = systemTypeInstance == typeof(AudioClip);
			if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && !clip) {
				return null;
			}
			string slash = path.Replace('\\', '/');
			int cut = slash.LastIndexOf('/');
			string dir = FindDirectory(cut < 0 ? "" : slash.Substring(0, cut));
			if (dir == null) {
				return null;
			}
			string file = slash.Substring(cut + 1);
			foreach (string f in Directory.GetFiles(dir)) {
				if (string.Equals(Path.GetFileNameWithoutExtension(f), file, StringComparison.OrdinalIgnoreCase) && (clip ? Path.GetExtension(f).ToLowerInvariant() == ".wav" : IsText(f))) {
					return clip ? LoadClip(f) : LoadText(f);
				}
			}
			return null;
		}

		public static T Load<T>(string path) where T : Object {
			return Load(path, typeof(T)) as T;
		}

		/// <summary>Every asset in the folder and below: the text files, and the objects registered under it.</summary>
		public static Object[] LoadAll(string path) {
			List<Object> list = new List<Object>();
			string prefix = path.TrimEnd('/') + "/";
			foreach (KeyValuePair<string, Object> r in s_registered) {
				if (r.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) {
					list.Add(r.Value);
				}
			}
			string dir = FindDirectory(path.Replace('\\', '/').Trim('/'));
			if (dir != null) {
				string[] files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
				Array.Sort(files, StringComparer.Ordinal);
				foreach (string f in files) {
					if (IsText(f)) {
						list.Add(LoadText(f));
					}
				}
			}
			return list.ToArray();
		}

		/// <summary>Nothing is held beyond what the scripts reference: finishes at once.</summary>
		public static AsyncOperation UnloadUnusedAssets() {
			AsyncOperation op = new AsyncOperation();
			op.m_isDone = true;
			return op;
		}

		// --- Files

		static bool IsText(string file) {
			return Array.IndexOf(TextExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0;
		}

		/// <summary>The folder under the root for a relative path, matching names without regard to case.</summary>
		static string FindDirectory(string relative) {
			string dir = Root;
			if (!Directory.Exists(dir)) {
				return null;
			}
			foreach (string part in relative.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
				string next = null;
				foreach (string d in Directory.GetDirectories(dir)) {
					if (string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase)) {
						next = d;
						break;
					}
				}
				if (next == null) {
					return null;
				}
				dir = next;
			}
			return dir;
		}

		/// <summary>A clip from a PCM .wav file with the canonical 44-byte header: its name, length and format (no samples are kept).</summary>
		static AudioClip LoadClip(string file) {
			byte[] b = File.ReadAllBytes(file);
			int channels = BitConverter.ToInt16(b, 22), bytesPerSample = BitConverter.ToInt16(b, 34) / 8;
			return AudioClip.Create(Path.GetFileNameWithoutExtension(file), BitConverter.ToInt32(b, 40) / (channels * bytesPerSample), channels, BitConverter.ToInt32(b, 24), false);
		}

		static TextAsset LoadText(string file) {
			TextAsset asset;
			if (!s_loaded.TryGetValue(file, out asset)) {
				asset = new TextAsset(File.ReadAllBytes(file));
				asset.name = Path.GetFileNameWithoutExtension(file);
				s_loaded[file] = asset;
			}
			return asset;
		}
	}

	/// <summary>
	/// A text or binary file loaded as an asset.
	/// </summary>
	public class TextAsset : Object {
		readonly byte[] m_bytes;

		internal TextAsset(byte[] bytes) {
			m_bytes = bytes;
		}

		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text)) {
		}

		/// <summary>The file read as UTF-8 (a leading byte order mark dropped).</summary>
		public string text {
			get {
				int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
			}
		}

		public byte[] bytes {
			get { return m_bytes; }
		}

		public override string ToString() {
			return text;
		}
	}
}
