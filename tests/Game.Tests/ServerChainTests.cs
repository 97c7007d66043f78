using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using DRData;
using UnityEngine;
using Xunit;

public class ServerChainTests
{
	/// <summary>
	/// J6 and J7 against the server stand-in: the title chain (login, settings, user information, user,
	/// master versions, tips), the master download, the database load and the DRData initialization
	/// leave the user, its units (with their masters and equipment linked) and the quests in the managers.
	/// </summary>
	[Fact]
	public void LoginChainAndMasterDownloadFillTheDatabaseAndTheManagers()
	{
		GameHarness.LogIn();

		GameServer.User user = GameHarness.Server.State.Users.First(u => u.Uuid == GameHarness.UserId);
		DRDataManager data = DRDataManager.Instance;
		Assert.Equal(user.Id, data.UserManager.Player.ID);
		// The name as the server holds it now (stored percent-escaped; another test may have renamed the player).
		Assert.Equal(Uri.UnescapeDataString((string)user.Row["name"]), data.UserManager.Player.Name);
		Assert.Equal((long)user["user_units"].Rows.Count, DRDatabaseManager.Instance.ExecuteScalar("SELECT count(*) FROM user_units WHERE user_id = " + user.Id));
		// The user information call stored what the client's User-Agent carries.
		Assert.EndsWith(SysGame.Config.VERSION + " (Android; " + SystemInfo.operatingSystem + "; " + SystemInfo.deviceModel + "; " + user.Row["device_id"] + ")", UserAgent.GetUserAgent());
		Assert.Equal(SysGame.Config.VERSION, user.Row["app_version"]);

		// The first unit (master 1001: attack 120) carries the Iron sword (attack 20, which equipment counts ten times).
		long unitId = Convert.ToInt64(user["user_units"].Rows[0]["id"]);
		DRDataPlayerUnitInstance unit = data.UnitManager.GetPlayerUnitOwned(unitId);
		Assert.Equal(1, unit.Level);
		Assert.Equal(320, unit.Attack);

		DRDataQuest quest = data.QuestManager.GetQuest(2);
		Assert.Equal("Cave", quest.Name);
		Assert.Equal(8, quest.StaminaRequired);
		Assert.Same(data.QuestManager.GetQuest(1), quest.PreviousQuest);
		Assert.NotEmpty(DRDatabaseManager.Instance.ExecuteScalar("SELECT value FROM settings WHERE key = 'secret_question'").ToString());
	}

	/// <summary>
	/// J7 as the title chain and the loading screen run it: the resources the manifest lists are downloaded
	/// (the zip extracted under Contents/a, the bin saved as it is) and Manif.dat written, with the master that
	/// changed; started again (Manif.dat read back), nothing is downloaded; a file changed on the server is
	/// listed again, and while it is missing there its download takes the error popup, whose retry fetches it (so
	/// do a resource host URL that does not parse and a save that fails; a body broken off resumes);
	/// after the title's cache clear every file is listed and downloaded again.
	/// </summary>
	[Fact]
	public void LoadingScreenDownloadsTheResourcesOnceAndChangedOnesAgain()
	{
		GameHarness.LogIn();
		GameHarness.CommonSystemUI();
		TutorialRoutingJobsTests.Gpgs();
		GameServer.ResourceFiles resources = GameHarness.Server.State.Resources;
		string shipped = resources.Folder, folder = Path.Combine(GameHarness.DataPath, "server-assets"), contents = SysGame.File.FileContentPath;
		foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories)) {
			Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, Path.GetRelativePath(shipped, file))));
			File.Copy(file, Path.Combine(folder, Path.GetRelativePath(shipped, file)), true);
		}
		string bin = "a/texture/tips/tex_tips_0003.bin";
		try {
			resources.Folder = folder;
			// The resource host as the title's endpoint_hosts call sets it (https).
			WWWTemplete.ChangeResourceServer(WWWTemplete.ToHttps(WWWTemplete.resourceUrl));
			// A terminal that has no resources yet, and one master older than the server's.
			File.Delete(contents + "Manif.dat");
			if (Directory.Exists(contents + "a/texture/tips")) {
				Directory.Delete(contents + "a/texture/tips", true);
			}
			DRTemporaryGameData.ResourceManifestInfo.SavedFileDict = null;
			Dictionary<string, string> times = DRUtility.Data.PlayerPrefsReadDictionary(',', ';', "MasterDataUpdateTimes");
			times.Remove("quests");
			DRUtility.Data.PlayerPrefsWriteDictionary(times, ',', ';', "MasterDataUpdateTimes");

			TitleHomeJobsTests.RunTitleChain();
			Assert.Contains("quests", DRTemporaryGameData.DownloadData.MasterTableNames);
			GameObject screen = TutorialRoutingJobsTests.LoadingScreen();
			Assert.True(GameHarness.RunUntil(() => DRTemporaryGameData.DownloadData.MasterTableNames == null), GameHarness.Log());
			UnityEngine.Object.Destroy(screen);
			Assert.True(File.Exists(contents + "a/texture/tips/tex_tips_0001.bin") && File.Exists(contents + "a/texture/tips/tex_tips_0002.bin"));
			Assert.Equal(File.ReadAllBytes(folder + "/" + bin), File.ReadAllBytes(contents + bin));
			Assert.Contains("quests", DRUtility.Data.PlayerPrefsReadDictionary(',', ';', "MasterDataUpdateTimes").Keys);

			// Started again: Manif.dat holds every download path, so nothing is listed.
			DRTemporaryGameData.ResourceManifestInfo.SavedFileDict = null;
			TitleHomeJobsTests.RunTitleChain();
			Assert.Empty(DRResourceUpdateCheck.Instance.ShouldDLPaths);
			Assert.Equal(resources.Manifest().Select(p => p.Key + " " + p.Value), DRTemporaryGameData.ResourceManifestInfo.SavedFileDict.Select(p => p.Key + " " + p.Value).OrderBy(l => l, StringComparer.Ordinal));

			// Changed on the server, then missing there while the loading screen fetches it.
			File.WriteAllBytes(folder + "/" + bin, new byte[] { 0, 0 });
			TitleHomeJobsTests.RunTitleChain();
			Assert.Equal(new[] { bin }, DRResourceUpdateCheck.Instance.ShouldDLPaths.Keys);
			File.Move(folder + "/" + bin, folder + ".gone");
			// The loading screen follows the title's scene, whose wait popup has closed by then: a download that fails
			// while a popup is still up gets no error popup of its own.
			Assert.True(GameHarness.RunUntil(() => !DRPopUpUtility.IsCreatedPopUp, 600));
			screen = TutorialRoutingJobsTests.LoadingScreen();
			Assert.True(GameHarness.RunUntil(() => GameHarness.ErrorPopUp() != null), GameHarness.Log());
			// The code of a texture file outside zip/ that the server refused (6: FailDownloadServerDataReceive).
			Assert.Equal(DRNetworkUtility.Error.GetErrorMessageWithErrorCode(Localization.Get("Communication_Error_Retry_Description"), 13506), GameHarness.ErrorPopUp().ErrorMessageLabel.text);

			File.Move(folder + ".gone", folder + "/" + bin);
			GameHarness.CloseErrorPopUp();
			Assert.True(GameHarness.RunUntil(() => DRTemporaryGameData.DownloadData.MasterTableNames == null), GameHarness.Log());
			Assert.Equal(new byte[] { 0, 0 }, File.ReadAllBytes(contents + bin));
			UnityEngine.Object.Destroy(screen);

			// Changed again, while the resource host's URL does not parse: the error popup (2: FailDownloadException),
			// whose retry against the right host fetches the file.
			string host = WWWTemplete.resourceUrl;
			File.WriteAllBytes(folder + "/" + bin, new byte[] { 1, 2, 3, 4 });
			TitleHomeJobsTests.RunTitleChain();
			WWWTemplete.ChangeResourceServer("https://127.0.0.1:99999/");
			Assert.True(GameHarness.RunUntil(() => !DRPopUpUtility.IsCreatedPopUp, 600));
			screen = TutorialRoutingJobsTests.LoadingScreen();
			Assert.True(GameHarness.RunUntil(() => GameHarness.ErrorPopUp() != null), GameHarness.Log());
			Assert.Equal(DRNetworkUtility.Error.GetErrorMessageWithErrorCode(Localization.Get("Communication_Error_Retry_Description"), 13502), GameHarness.ErrorPopUp().ErrorMessageLabel.text);
			WWWTemplete.ChangeResourceServer(host);
			GameHarness.CloseErrorPopUp();
			Assert.True(GameHarness.RunUntil(() => DRTemporaryGameData.DownloadData.MasterTableNames == null), GameHarness.Log());
			Assert.Equal(new byte[] { 1, 2, 3, 4 }, File.ReadAllBytes(contents + bin));
			UnityEngine.Object.Destroy(screen);

			// Changed again, from a host that breaks off the body (the download resumes where it broke), to a terminal with
			// a folder at the save path: the save's popup (17: FailSaveCapacity), whose retry once it is gone saves the file.
			File.WriteAllBytes(folder + "/" + bin, new byte[] { 5, 6, 7, 8 });
			TitleHomeJobsTests.RunTitleChain();
			File.Delete(contents + bin);
			Directory.CreateDirectory(contents + bin);
			TcpListener breaking = BreakingResourceHost(new byte[] { 5, 6, 7, 8 });
			try {
				WWWTemplete.ChangeResourceServer("http://127.0.0.1:" + ((IPEndPoint)breaking.LocalEndpoint).Port + "/");
				Assert.True(GameHarness.RunUntil(() => !DRPopUpUtility.IsCreatedPopUp, 600));
				screen = TutorialRoutingJobsTests.LoadingScreen();
				Assert.True(GameHarness.RunUntil(() => GameHarness.ErrorPopUp() != null), GameHarness.Log());
				Assert.Equal(DRNetworkUtility.Error.GetErrorMessageWithErrorCode(Localization.Get("Loading_Attention_FreeSpace"), 13517), GameHarness.ErrorPopUp().ErrorMessageLabel.text);
				Directory.Delete(contents + bin);
				GameHarness.CloseErrorPopUp();
				Assert.True(GameHarness.RunUntil(() => DRTemporaryGameData.DownloadData.MasterTableNames == null), GameHarness.Log());
				Assert.Equal(new byte[] { 5, 6, 7, 8 }, File.ReadAllBytes(contents + bin));
				UnityEngine.Object.Destroy(screen);
			} finally {
				WWWTemplete.ChangeResourceServer(host);
				breaking.Stop();
			}

			// The title's cache clear ("Yes", then the notice closed), then the title chain: every file is listed and downloaded again.
			DRBootTitleCacheClearButton clear = GameHarness.ScreenObject<DRBootTitleCacheClearButton>();
			clear.RefCacheClearCautionPopUpObj.AddComponent<UIPanel>();
			clear.OnClickCacheClearButton();
			Assert.True(GameHarness.RunUntil(() => UnityEngine.Object.FindObjectOfType<DRPopUpAttachmentBox>() != null, 100));
			UnityEngine.Object.FindObjectOfType<DRPopUpAttachmentBox>().OnClickButton1();
			Assert.Equal(Localization.Get("Common_CacheClear_Complete"), GameHarness.PressMessageBox());
			Assert.False(File.Exists(contents + "Manif.dat") || File.Exists(contents + bin));
			TitleHomeJobsTests.RunTitleChain();
			Assert.Equal(resources.Manifest().Select(p => p.Key), DRResourceUpdateCheck.Instance.ShouldDLPaths.Keys.OrderBy(k => k, StringComparer.Ordinal));
			screen = TutorialRoutingJobsTests.LoadingScreen();
			Assert.True(GameHarness.RunUntil(() => DRTemporaryGameData.DownloadData.MasterTableNames == null), GameHarness.Log());
			UnityEngine.Object.Destroy(screen);
			Assert.True(File.Exists(contents + "Manif.dat") && File.Exists(contents + "a/texture/tips/tex_tips_0001.bin") && File.Exists(contents + "a/texture/tips/tex_tips_0002.bin"));
			Assert.Equal(new byte[] { 5, 6, 7, 8 }, File.ReadAllBytes(contents + bin));
		} finally {
			resources.Folder = shipped;
		}
	}

	/// <summary>
	/// A resource host on 127.0.0.1 that answers as the server stand-in does (206 from the Range offset, HEAD
	/// without a body), but breaks off its first body after half of it.
	/// </summary>
	static TcpListener BreakingResourceHost(byte[] content)
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		new Thread(() => {
			for (int answered = 0; ; answered++) {
				try {
					using TcpClient client = listener.AcceptTcpClient();
					using NetworkStream stream = client.GetStream();
					StringBuilder head = new StringBuilder();
					for (int b; !head.ToString().EndsWith("\r\n\r\n") && (b = stream.ReadByte()) >= 0; ) {
						head.Append((char)b);
					}
					Match range = Regex.Match(head.ToString(), @"Range: bytes=(\d+)-");
					int from = range.Success ? int.Parse(range.Groups[1].Value) : 0;
					byte[] reply = Encoding.ASCII.GetBytes((range.Success ? "HTTP/1.1 206 Partial Content" : "HTTP/1.1 200 OK") + "\r\nContent-Range: bytes " + from + "-"
						+ (content.Length - 1) + "/" + content.Length + "\r\nContent-Length: " + (content.Length - from) + "\r\nConnection: close\r\n\r\n");
					stream.Write(reply, 0, reply.Length);
					if (head.ToString().StartsWith("GET")) {
						stream.Write(content, from, answered == 0 ? (content.Length - from) / 2 : content.Length - from);
					}
				} catch (IOException) {
				} catch (Exception) {
					return;
				}
			}
		}) { IsBackground = true }.Start();
		return listener;
	}
}
