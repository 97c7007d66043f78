// Part of the game server stand-in: the resource server (custom_assets), its files read from a folder, and their manifest.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace GameServer
{
	/// <summary>
	/// The resource files: each file under Folder stands at its save path (its path in the folder, such as
	/// "zip/a/texture/tips/tips.zip" or "a/texture/tips/tex_tips_0003.bin"); its download path is that path
	/// under a version taken from its content, so a changed file gets a new download path.
	/// </summary>
	public class ResourceFiles
	{
		public string Folder;

		public ResourceFiles(string folder)
		{
			Folder = folder;
		}

		/// <summary>Save path → download path of every file in the folder (GET resource/manifest).</summary>
		public JsonObject Manifest()
		{
			JsonObject manifest = new JsonObject();
			foreach (KeyValuePair<string, byte[]> file in Files()) {
				manifest[file.Key] = DownloadPath(file.Key, file.Value);
			}
			return manifest;
		}

		/// <summary>
		/// GET custom_assets/{lang}/resources/{download path}: the file from the offset of its Range header
		/// (206, as the client's ranged download expects), or 404 when no file has that download path.
		/// </summary>
		public Reply Serve(Request req)
		{
			string[] p = req.Path.Split('/', 5);
			foreach (KeyValuePair<string, byte[]> file in Files()) {
				if (p.Length == 5 && p[3] == "resources" && DownloadPath(file.Key, file.Value) == p[4]) {
					string range = req.Header("Range");
					int from = range == null ? 0 : int.Parse(range.Substring("bytes=".Length).TrimEnd('-'));
					return new Reply {
						Status = range == null ? 200 : 206, ContentType = "application/octet-stream", Body = file.Value.Skip(from).ToArray(),
						ContentRange = "bytes " + from + "-" + (file.Value.Length - 1) + "/" + file.Value.Length,
					};
				}
			}
			return Reply.NotFound();
		}

		SortedDictionary<string, byte[]> Files()
		{
			SortedDictionary<string, byte[]> files = new SortedDictionary<string, byte[]>(StringComparer.Ordinal);
			foreach (string file in Directory.GetFiles(Folder, "*", SearchOption.AllDirectories)) {
				files[Path.GetRelativePath(Folder, file).Replace('\\', '/')] = File.ReadAllBytes(file);
			}
			return files;
		}

		static string DownloadPath(string savePath, byte[] content)
		{
			return Convert.ToHexString(SHA1.HashData(content)).Substring(0, 8).ToLowerInvariant() + "/" + savePath;
		}
	}
}
