using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using GARVONO;
using UnityEngine;
using WebApi;
using Xunit;

/// <summary>
/// U1 to U5 and U8: the helpers the jobs rest on, as their callers use them.
/// </summary>
public class UtilityTests
{
	/// <summary>
	/// U1: the request body and saved session cipher, the manifest cipher and AesCrypto round-trip; the request
	/// signature is HMAC-SHA1 under Crypto.constIV (vector from an independent HMAC-SHA1), both forms agree.
	/// </summary>
	[Fact]
	public void CryptoRoundTripsAndSignsWithHmacSha1()
	{
		string iv = Crypto.RandomIV();
		string sealedText = Crypto.Encryptor("{\"name\":\"ユーザー\"}", "YOUR_16BYTE_KEY_", iv);
		Assert.Equal("{\"name\":\"ユーザー\"}", Crypto.Decryptor(sealedText, "YOUR_16BYTE_KEY_", Crypto.GetBase64(iv)));
		byte[] manifest = Encoding.UTF8.GetBytes("manifest");
		Assert.Equal(manifest, Crypto.Decryptor(Crypto.Encryptor(manifest, "REPLACE_WITH_KEY"), "REPLACE_WITH_KEY"));
		byte[] twenty = new byte[20];
		byte[] aes = AesCrypto.Encrypt(twenty, "a password longer than sixteen");
		Assert.Equal(48, aes.Length);
		Assert.Equal(twenty, AesCrypto.Decrypt(aes, "a password longer"));

		Assert.Equal("bf1069cd2e4b21f171ee48dbd61c1e143bcf04d8", HMACSHA1.createCode("POST&/login&data&1500000000"));
		Assert.Equal(HMACSHA1.createCode("x"), HMACSHA1.createCodeAlternative("x"));
		Assert.Matches("^[0-9a-f]{32}$", Crypto.CreateTransactionID());
	}

	/// <summary>
	/// U1: the guest account token: s2 = MD5(SHA256(s1 + s3 rotated + s1 reversed)), random parts of 15 to 20
	/// characters; the saved credentials cipher round-trips.
	/// </summary>
	[Fact]
	public void JalmevioTokenCarriesItsOwnCheck()
	{
		JALMEVIOCryptoEncoder encoder = new JALMEVIOCryptoEncoder();
		Dictionary<string, string> form = Encoding.UTF8.GetString(encoder.GetJALMEVIOToken("en", "th", "42").data).Split('&')
			.Select(p => p.Split('=')).ToDictionary(p => p[0], p => WebUtility.UrlDecode(p[1]));
		string s1 = form["s1"], s3 = form["s3"];
		Assert.InRange(s1.Length, 15, 20);
		int half = s3.Length / 2 + (s3.Length / 2 % 2);
		string origin = s1 + s3.Substring(half) + s3.Substring(0, half) + new string(s1.Reverse().ToArray());
		string sha = Hex(SHA256.HashData(Encoding.UTF8.GetBytes(origin)));
		Assert.Equal(Hex(MD5.HashData(Encoding.UTF8.GetBytes(sha))), form["s2"]);
		Assert.Equal("42", form["game_id"]);
		Assert.Equal("saved account", encoder.Decrypt(encoder.OldEncrypt("saved account")));
		Assert.Equal("ユーザー", encoder.Decrypt(encoder.OldEncrypt("ユーザー")));
	}

	static string Hex(byte[] bytes)
	{
		return string.Concat(bytes.Select(b => b.ToString("x2")));
	}

	/// <summary>
	/// U2: the login request built by HttpRequest (encrypted body, signature, SDK headers) is accepted by the
	/// server stand-in, and its gzipped, encrypted reply is decoded into PostLogin and the saved session id.
	/// </summary>
	[Fact]
	public void RequestIsBuiltAndItsReplyDecoded()
	{
		GameHarness.Start();
		WWWTemplete.Login login = new WWWTemplete.Login();
		WWW www = login.GetWWW(GameHarness.UserId, string.Empty, "127.0.0.1");
		Assert.StartsWith("https://127.0.0.1:", www.url);
		Assert.True(System.Threading.SpinWait.SpinUntil(() => www.isDone, 10000));
		Assert.Null(www.error);
		Assert.Equal("gzip", www.responseHeaders["CONTENT-ENCODING"]);

		PostLogin reply = Assert.IsType<PostLogin>(login.DeserializeJSON(www));
		Assert.Equal(reply.ssid, HttpSession.GetSessionID());
		Assert.Equal(GameHarness.Server.State.Users.First(u => u.Uuid == GameHarness.UserId).Row["secret_code"], reply.secret_code);
	}

	/// <summary>
	/// U3: gzip replies, zip entries (the last one, and all by name) and zlib compression.
	/// </summary>
	[Fact]
	public void CompressionReadsGzipZipAndWritesZlib()
	{
		MemoryStream gz = new MemoryStream();
		using (GZipStream s = new GZipStream(gz, CompressionLevel.Optimal, true)) {
			s.Write(Encoding.UTF8.GetBytes("{\"content\":\"é\"}"));
		}
		Assert.Equal("{\"content\":\"é\"}", Compression.GzipDecompress(gz.ToArray()));

		MemoryStream zip = new MemoryStream();
		using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create, true)) {
			foreach (string name in new[] { "a.txt", "b.txt" }) {
				using (Stream s = archive.CreateEntry(name).Open()) {
					s.Write(Encoding.UTF8.GetBytes(name.ToUpperInvariant()));
				}
			}
		}
		Assert.Equal("B.TXT", Encoding.UTF8.GetString(Compression.zipDecompress(zip.ToArray())));
		Dictionary<string, byte[]> entries = Compression.zipDecompressDictionary(zip.ToArray());
		Assert.Equal(new[] { "a.txt", "b.txt" }, entries.Keys.OrderBy(k => k));
		Assert.Equal("A.TXT", Encoding.UTF8.GetString(entries["a.txt"]));

		byte[] data = Encoding.UTF8.GetBytes(new string('x', 1000));
		MemoryStream inflated = new MemoryStream();
		using (ZLibStream s = new ZLibStream(new MemoryStream(Compression.zipCommpress(data)), CompressionMode.Decompress)) {
			s.CopyTo(inflated);
		}
		Assert.Equal(data, inflated.ToArray());
	}

	/// <summary>
	/// U4: SysGame.Bundle loads a bundle file from Contents/a/ into its holder and cache (a second load is
	/// served from the cache at once); a missing file gives the holder an error; Dispose drops the entry.
	/// </summary>
	[Fact]
	public void BundleLoadsFromContentsAndCaches()
	{
		GameHarness.Start();
		Directory.CreateDirectory(SysGame.File.FileContentPath + "a");
		File.WriteAllBytes(SysGame.File.FileContentPath + "a/u4tex.unity3d", new byte[] { 1, 2, 3 });
		FileTexture texture = new FileTexture(), missing = new FileTexture(), again = new FileTexture();
		SysGame.Bundle.LoadTexture("u4tex.unity3d.png", texture);
		SysGame.Bundle.LoadTexture("u4none.unity3d", missing);
		Assert.True(GameHarness.RunUntil(() => texture.isDone && missing.isDone));

		Assert.Null(texture.error);
		Assert.True(SysGame.Bundle.Contains("u4tex.unity3d"));
		Assert.NotNull(missing.error);
		Assert.False(SysGame.Bundle.Contains("u4none.unity3d"));
		SysGame.Bundle.LoadTexture("u4tex.unity3d", again);
		Assert.True(again.isDone);
		Assert.True(SysGame.Bundle.Dispose("u4tex.unity3d"));
		Assert.False(SysGame.Bundle.Contains("u4tex.unity3d"));
	}

	/// <summary>
	/// U5: a cue plays on an AudioSource under its control block, at the SE category volume; muting the SE
	/// bus reaches the source; an unknown cue does not play.
	/// </summary>
	[Fact]
	public void SoundPlaysAtCategoryVolumeAndMutes()
	{
		GameHarness.Start();
		SysGame.Sound.SetSEVolume(0.5f);
		AudioSource[] before = UnityEngine.Object.FindObjectsOfType<AudioSource>();
		int id = SysGame.Sound.PlaySE("SE_Cmn_Button_Unit");
		Assert.True(id > 0);
		Assert.NotNull(ControlBlockManager.GetControlBlock(id));
		AudioSource source = UnityEngine.Object.FindObjectsOfType<AudioSource>().Except(before).Single(a => a.clip != null && a.clip.name == "se_cmn_button_unit");
		Assert.Equal(0.5f, source.volume, 3);

		SysGame.Sound.MuteSE();
		Assert.True(GameHarness.RunUntil(() => source.mute, 10));
		SysGame.Sound.UnMuteSE();
		SysGame.Sound.SetSEVolume(1f);
		Assert.Equal(-1, SysGame.Sound.PlaySE("No_Such_Cue"));
	}

	/// <summary>
	/// U5: sound parameter files ending with a newline, the cues' file with a blank line between its rows, load at
	/// the start: the groups load, the cue after the blank line plays, and the battle's pause and resume find their buses.
	/// </summary>
	[Fact]
	public void SoundParametersWithBlankLinesLoad()
	{
		string shipped = Path.Combine(AppContext.BaseDirectory, "Resources");
		string root = Path.Combine(Path.GetTempPath(), "resources-test-" + Guid.NewGuid().ToString("N"));
		foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories)) {
			string copy = Path.Combine(root, Path.GetRelativePath(shipped, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
			if (Path.GetFileName(Path.GetDirectoryName(file)) == "Parameter" && !Path.GetFileName(file).StartsWith("bank_")) {
				string text = File.ReadAllText(file);
				File.WriteAllText(copy, (Path.GetFileName(file) == "param_cue.txt" ? text.Replace("\n", "\n\n") : text) + "\n");
			}
		}
		Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", root);
		try {
			GameHarness.NewDevice();
			GameHarness.Start();
			Assert.True(SysGame.Sound.IsLoadedSound("Common"));
			Assert.True(SysGame.Sound.PlaySE("SE_Cmn_Select_Unit") > 0);
			SysGame.Sound.PauseBattle();
			SysGame.Sound.ResumeBattle();
		} finally {
			Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", null);
			Directory.Delete(root, true);
			// The next test starts on the shipped parameters.
			GameHarness.NewDevice();
		}
	}

	/// <summary>
	/// U8: a table saved to its file (ciphered name, encoded body) loads back into the database in place of
	/// what the table held; a deleted table file no longer loads.
	/// </summary>
	[Fact]
	public void DatabaseTableFileSavesAndLoadsBack()
	{
		GameHarness.Start();
		DRDatabaseManager db = DRDatabaseManager.Instance;
		Directory.CreateDirectory(db.FileDataPath);
		db.SaveTableToFile("options", "id,name\n1,'Sound'\n2,'Push'\n");
		Assert.True(db.FileDoesTableExist("options"));
		Assert.False(File.Exists(Path.Combine(db.FileDataPath, "options")));

		db.ClearTable("options");
		db.InsertRecord("options", "9,'Other'");
		Assert.True(db.FileLoadTableToDB("options"));
		Assert.Equal(2L, db.ExecuteScalar("SELECT count(*) FROM options"));
		Assert.Equal("2,'Push'", db.SelectRecord("options", 2));

		db.FileDeleteTable("options");
		Assert.False(db.FileLoadTableToDB("options"));
	}
}
