using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DRData;
using GARVONO;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs J2 to J15 (start chain after the start, title, registration, tutorial data, home, bonuses,
/// presents, missions) against the server stand-in, and the rules they rest on.
/// </summary>
public class TitleHomeJobsTests
{
	/// <summary>
	/// J2: the first scene root registers itself, then PushScene fades out, DRSceneCachesCtrl hands the
	/// scene to a DRSceneLoader, the stand-in's empty load ends in OnLoadedScene: the new root is
	/// parented under _NowScene, the old one cached, the history and the stack move on.
	/// </summary>
	[Fact]
	public void SceneStackPushesASceneByNameThroughToOnLoadedScene()
	{
		GameHarness.Start();
		GameHarness.CommonSystemUI();
		DRSceneManager manager = DRSceneManager.Inst;
		GameObject title = new GameObject("BootTitleSceneRoot");
		title.AddComponent<DRSceneRootComp>();
		Assert.True(GameHarness.RunUntil(() => DRSceneTransCtrl.Inst.NowSceneName == "BootTitleScene", 100), GameHarness.Log());

		// The scene file would bring its root; the stand-in's load brings nothing.
		GameObject home = new GameObject("MissionSceneRoot");
		home.AddComponent<DRSceneRootComp>();
		DRSceneTransCtrl.Inst.PushScene("MissionScene");
		Assert.True(GameHarness.RunUntil(() => DRSceneTransCtrl.Inst.NowSceneName == "MissionScene", 200), GameHarness.Log());

		Assert.Same(manager.NowSceneObj.transform, home.transform.parent);
		Assert.True(DRSceneCachesCtrl.Inst.IsCached("BootTitleScene"));
		Assert.False(title.activeSelf);
		Assert.Equal("MissionScene", DRTemporaryGameData.DRSceneNameHistory.NowSceneName);

		// A scene whose root the load does not find (a misnamed root) still ends its push.
		DRSceneTransCtrl.Inst.PushScene("FriendScene");
		Assert.True(GameHarness.RunUntil(() => DRSceneTransCtrl.Inst.NowSceneName == "FriendScene", 200), GameHarness.Log());
	}

	/// <summary>
	/// J4 through JALMEVIOCoreSDK against the sign-in stand-in: play as guest (credentials saved, guest
	/// flag set), auto login with the saved credentials, bind the guest to a named account, sign up (through the
	/// login popup's and then the sign-up popup's button, on a title whose controller is on the tap collision and
	/// which has no login button object) and log in; a wrong password comes back on the SDK's platform-error path.
	/// </summary>
	[Fact]
	public void SignInAsGuestLogInBindAndSignUpThroughTheSdk()
	{
		GameHarness.Start();
		GameHarness.CommonSystemUI();
		// The SDK sits beside JALMEVIODataObject on the one GARVONO object; the harness's user comes back at the end.
		GameObject host = GameObject.Find("GARVONO");
		JALMEVIODataObject data = host.GetComponent<JALMEVIODataObject>();
		string userId = data.JALMEVIOUserID, sessionKey = data.JALMEVIOSessionKey;
		JALMEVIOCoreSDK sdk = host.GetComponent<JALMEVIOCoreSDK>() ?? host.AddComponent<JALMEVIOCoreSDK>();
		GARVONOViewController title = new GameObject("TapCollision").AddComponent<GARVONOViewController>();
		Transform prefabs = new GameObject("Prefabs").transform;
		prefabs.parent = title.transform;
		prefabs.gameObject.SetActive(false);
		title.LoginPopupObj = GameHarness.Prefab<GARVONOLoginPopup>(prefabs).gameObject;
		title.SignupPopupObj = GameHarness.Prefab<GARVONOSignupPopup>(prefabs).gameObject;
		SdkResults results = new SdkResults();
		sdk.InitSDK("1", "en", "66", "1.0.0");
		sdk.CoreSDKDelegate = results;
		PlayerPrefs.DeleteKey("BindingAcc");
		// The language DRSceneManager.Awake stores on the first run; the SDK reads it back after each login.
		PlayerPrefs.SetString("lang", "en");

		sdk.LoginAsGuest();
		Assert.True(GameHarness.RunUntil(() => results.Last != null, 300), GameHarness.Log());
		Assert.Equal("LoginAsGuest:", results.Take());
		Assert.Equal(GARVONOStatus.GuestAccount, sdk.CurrentStatus);
		sdk.Login();
		Assert.True(GameHarness.RunUntil(() => results.Last != null, 300), GameHarness.Log());
		Assert.Equal("Login:", results.Take());
		GameServer.Account guest = GameHarness.Server.State.Accounts.Single(a => a.UserId == data.JALMEVIOUserID);
		Assert.Equal(guest.SessionKey, data.JALMEVIOSessionKey);

		sdk.BindingAccount("bound" + guest.UserId, "", "", data);
		Assert.True(GameHarness.RunUntil(() => results.Last != null, 300), GameHarness.Log());
		Assert.Equal("BindingAccount:", results.Take());
		Assert.Equal("bound" + guest.UserId, guest.Username);
		Assert.False(sdk.IsShowBindingJALMEVIOAccountButton);

		string name = "new" + guest.UserId;
		title.OnLoginButtonClick();
		UnityEngine.Object.FindObjectOfType<GARVONOLoginPopup>().OnSignupButtonClick();
		GARVONOSignupPopup signup = null;
		Assert.True(GameHarness.RunUntil(() => (signup = UnityEngine.Object.FindObjectOfType<GARVONOSignupPopup>()) != null, 100));
		signup.userNameInput.value = name;
		signup.passwordInput.value = signup.confirmPasswordInput.value = "secret123";
		signup.OnSignupButtonClick();
		Assert.True(GameHarness.RunUntil(() => results.Last != null, 300), GameHarness.Log());
		Assert.Equal("Signup:", results.Take());
		sdk.Login(name, "wrong1234");
		Assert.True(GameHarness.RunUntil(() => results.Last != null, 300), GameHarness.Log());
		Assert.Equal("Login:platform-error", results.Take());
		sdk.Login(name, "secret123");
		Assert.True(GameHarness.RunUntil(() => results.Last != null, 300), GameHarness.Log());
		Assert.Equal("Login:", results.Take());
		Assert.Equal(GameHarness.Server.State.Accounts.Single(a => a.Username == name).UserId, data.JALMEVIOUserID);
		data.JALMEVIOUserID = userId;
		data.JALMEVIOSessionKey = sessionKey;
		UnityEngine.Object.Destroy(title.gameObject);
	}

	/// <summary>The SDK's callbacks as the title screen gets them: the call's name and its error.</summary>
	class SdkResults : JALMEVIOCoreSDKInterface
	{
		public string Last;

		public string Take()
		{
			string last = Last;
			Last = null;
			return last;
		}

		public void HealthCheckCallback(JALMEVIOCoreSDKResult r) { Last = "HealthCheck:" + r.Error; }
		public void LoginCallback(JALMEVIOCoreSDKResult r) { Last = "Login:" + r.Error; }
		public void LoginAsGuestCallback(JALMEVIOCoreSDKResult r) { Last = "LoginAsGuest:" + r.Error; }
		public void SignupCallback(JALMEVIOCoreSDKResult r) { Last = "Signup:" + r.Error; }
		public void BindingAccountCallback(JALMEVIOCoreSDKResult r) { Last = "BindingAccount:" + r.Error; }
		public void FacebookLoginCallback(JALMEVIOCoreSDKResult r) { Last = "FacebookLogin:" + r.Error; }
	}

	/// <summary>
	/// U8 under every job: DRPlayerPrefs stores key and value through DRUtility.Data.Encrypt and reads them
	/// back through Decrypt (nothing plain in the raw prefs), and HttpSession keeps the session id that way.
	/// </summary>
	[Fact]
	public void PlayerPrefsAndSessionIdRoundTripThroughTheEncoding()
	{
		DRPlayerPrefs.SetString("TicketGetCheckData", "a,b;c");
		DRPlayerPrefs.SetInt("GoldAmount", -42);
		DRPlayerPrefs.SetFloat("Volume", 0.1f);
		Assert.False(PlayerPrefs.HasKey("TicketGetCheckData"));
		Assert.Equal("a,b;c", DRPlayerPrefs.GetString("TicketGetCheckData"));
		Assert.Equal(-42, DRPlayerPrefs.GetInt("GoldAmount"));
		Assert.Equal(0.1f, DRPlayerPrefs.GetFloat("Volume"));
		DRPlayerPrefs.DeleteKey("GoldAmount");
		Assert.False(DRPlayerPrefs.HasKey("GoldAmount"));

		// The logged-in session back afterwards: the tests after this one call the server with it.
		string session = WebApi.HttpSession.GetSessionID();
		try {
			WebApi.HttpSession.SaveSessionID("session-1");
			Assert.Equal("session-1", WebApi.HttpSession.GetSessionID());
		} finally {
			WebApi.HttpSession.SaveSessionID(session);
		}
	}

	/// <summary>
	/// J5: the title's advertisement call replaces the banner list with the server's banner and stores the show-ad
	/// flag; the title's banner downloads its image and opens its link; the cache clear removes the master files,
	/// their update times and the tutorial progress.
	/// </summary>
	[Fact]
	public void TitleBannersAreFetchedAndCachesCleared()
	{
		GameHarness.LogIn();
		GameHarness.CommonSystemUI();
		DRTemporaryGameData.Advertisement.Banners.Add(new DRTemporaryGameData.Advertisement.Banner("http://old", "old"));
		Assert.True(GameHarness.Run<DRGetAdvertisementNetworkCtrl>(DRConstant.ECommunicationType.GetAdvertisement, (c, e) => c.Init(e)), GameHarness.Log());
		DRTemporaryGameData.Advertisement.Banner banner = Assert.Single(DRTemporaryGameData.Advertisement.Banners);
		Assert.True(PlayerPrefs.HasKey("ShowTitleAdBanner") || DRPlayerPrefs.HasKey("ShowTitleAdBanner"));

		// The title's banner shows the loading image until its image is downloaded (a failed download keeps it), and opens its link.
		Texture2D loading = new Texture2D(4, 4);
		typeof(DRAssetBundleUtility).GetField("LoadingAdBannerTex", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(DRAssetBundleUtility.Instance, loading);
		GameObject title = new GameObject("MutualEventBanner");
		title.SetActive(false);
		DRMutualEventBanner view = title.AddComponent<DRMutualEventBanner>();
		UITexture texture = new GameObject("BannerTexture").AddComponent<UITexture>();
		typeof(DRMutualEventBanner).GetField("RefBannerTexture", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(view, texture);
		title.SetActive(true);
		Assert.Same(loading, texture.mainTexture);
		Assert.True(GameHarness.RunUntil(() => texture.mainTexture == null, 600), GameHarness.Log());
		view.OnBannerClick();
		Assert.Contains("Application.OpenURL: " + banner.url, GameHarness.Log());
		UnityEngine.Object.Destroy(title);

		DRPlayerPrefs.SetInt("TutorialProgress", 1);
		Assert.NotEmpty(DRDatabaseManager.Instance.FileGetAllDatabaseFileTableNames());
		DRNetworkUtility.Data.ClearAllCaches();
		Assert.Empty(DRDatabaseManager.Instance.FileGetAllDatabaseFileTableNames());
		Assert.False(DRPlayerPrefs.HasKey("MasterDataUpdateTimes"));
		Assert.False(DRPlayerPrefs.HasKey("TutorialProgress"));
	}

	/// <summary>
	/// The title chain's update step lists a master for download when the saved update time is missing or
	/// differs from the server's, never one whose time matches; tips always downloads and leaves the list.
	/// </summary>
	[Fact]
	public void MasterUpdateTimesDecideWhichTablesDownload()
	{
		GameHarness.LogIn();
		// The masters are on disk with the server's times, as the loading screen leaves them.
		RunTitleChain();
		foreach (string table in DRTemporaryGameData.DownloadData.MasterTableNames) {
			bool got = false;
			DRNetworkEventDefault e = new DRNetworkEventDefault();
			e.OnSuccess = () => got = true;
			(DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetMasterTable) as DRGetMasterNetworkCtrl).Init(table, DRTemporaryGameData.DownloadData.LastUpdateMasterServerTime, e);
			Assert.True(GameHarness.RunUntil(() => got, 600), GameHarness.Log());
		}
		var times = DRTemporaryGameData.DownloadData.ServerMasterTableUpdateDict.ToDictionary(p => p.Key, p => DRUtility.Data.DateTimeToString(p.Value));
		times["units"] = DRUtility.Data.DateTimeToString(DRTemporaryGameData.DownloadData.ServerMasterTableUpdateDict["units"].AddDays(-1));
		times.Remove("quests");
		DRUtility.Data.PlayerPrefsWriteDictionary(times, ',', ';', "MasterDataUpdateTimes");

		RunTitleChain();
		Assert.Equal(new[] { "quests", "units" }, DRTemporaryGameData.DownloadData.MasterTableNames.OrderBy(n => n).ToArray());
	}

	internal static void RunTitleChain()
	{
		bool finished = false, failed = false;
		new DRPreResourceDownloadSceneCommunication(() => finished = true, () => failed = true);
		Assert.True(GameHarness.RunUntil(() => finished || failed) && !failed, GameHarness.Log());
	}

	/// <summary>The preferences asset must carry both clear revisions: one left out stops Init.</summary>
	[Fact]
	public void PreferencesWithoutARevisionAreRefused()
	{
		string text = (Resources.Load("preferences") as TextAsset).text;
		try {
			Resources.Register("preferences", new TextAsset(text.Replace("\"PREFERENCES_MASTER_CLEAR_REVISION\": \"0\",", "")));
			Assert.ThrowsAny<ArgumentException>(() => new Preferences().Init());
			Resources.Register("preferences", new TextAsset(text.Replace("\"PREFERENCES_MASTER_CLEAR_REVISION\": \"0\"", "\"PREFERENCES_MASTER_CLEAR_REVISION\": \"7\"")));
			Preferences read = new Preferences();
			read.Init();
			Assert.Equal(7, read.PREFERENCES_MASTER_CLEAR_REVISION);
		} finally {
			Resources.Register("preferences", null);
		}
	}

	/// <summary>
	/// J9: a lost session (AE_LS) logs in again by itself (WWWTemplete.Login) and the call goes through. In maintenance
	/// (CAE_SM) the call opens the maintenance popup with the server's period and message; closing it retries the call.
	/// </summary>
	[Fact]
	public void LostSessionLogsInAgainAndMaintenanceOpensItsPopUp()
	{
		GameHarness.LogIn();
		GameHarness.CommonSystemUI();
		WebApi.HttpSession.SaveSessionID("gone");
		Assert.True(GameHarness.Run<DRGetUserPresentsNetworkCtrl>(DRConstant.ECommunicationType.GetUserPresents, (c, e) => c.Init(e)), GameHarness.Log());
		Assert.NotEqual("gone", WebApi.HttpSession.GetSessionID());

		UnityEngine.Object.FindObjectOfType<DRCommunicationPopUpUtility>().RefMaintenancePopUpObj = GameHarness.Prefab<DRCommunicationMaintenancePopUpWindow>().gameObject;
		DateTime end = DateTime.Now.AddHours(1);
		GameHarness.Server.MaintenanceEnd = end;
		try {
			bool done = false;
			DRNetworkEventDefault e = new DRNetworkEventDefault();
			e.OnSuccess = () => done = true;
			(DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetUserPresents, true) as DRGetUserPresentsNetworkCtrl).Init(e);
			Assert.True(GameHarness.RunUntil(() => UnityEngine.Object.FindObjectOfType<DRCommunicationMaintenancePopUpWindow>() != null, 600), GameHarness.Log());
			DRCommunicationMaintenancePopUpWindow window = UnityEngine.Object.FindObjectOfType<DRCommunicationMaintenancePopUpWindow>();
			Assert.EndsWith(end.ToString("yyyy/MM/dd HH:mm"), window.PeriodLabel.text);
			Assert.Equal("Maintenance until " + end.ToString("yyyy-MM-dd HH:mm"), window.MessageLabel.text);
			Assert.False(done);

			GameHarness.Server.MaintenanceEnd = null;
			window.OnCloseButtonClick();
			Assert.True(GameHarness.RunUntil(() => done, 600), GameHarness.Log());
		} finally {
			GameHarness.Server.MaintenanceEnd = null;
		}

	}

	/// <summary>
	/// J12: the home screen's present and mission calls set the present count and replace the missions. The home,
	/// opened through the scene change after the loading screen, preloads the unit model and animation on the device.
	/// </summary>
	[Fact]
	public void HomeCountsPresentsAndLoadsMissions()
	{
		GameHarness.LogIn();
		GameHarness.CommonSystemUI();
		TutorialRoutingJobsTests.Gpgs();
		GameHarness.FinishTutorial();
		GameServer.ResourceFiles resources = GameHarness.Server.State.Resources;
		string shipped = resources.Folder, folder = Path.Combine(GameHarness.DataPath, "home-assets");
		GameObject notice = null;
		string prefab = "prefab/unit_model_body/pref_unit_model_body_j12.unity3d", animation = "animation/unit_model_body/anim_j12.unity3d";
		foreach (string path in new[] { prefab, animation }) {
			Directory.CreateDirectory(Path.GetDirectoryName(folder + "/a/" + path));
			File.WriteAllBytes(folder + "/a/" + path, new byte[] { 1 });
		}
		try {
			resources.Folder = folder;
			RunTitleChain();
			// No sortie of an earlier test left to resume.
			DRNetworkUtility.Quest.DeleteQuestParams();
			// The loading scene's root is the first scene; the notice scene's root is what its file would bring.
			new GameObject("ResourceDownloadSceneRoot").AddComponent<DRSceneRootComp>();
			Assert.True(GameHarness.RunUntil(() => DRSceneTransCtrl.Inst.NowSceneName == "ResourceDownloadScene", 100));
			notice = new GameObject("NoticeInformationSceneRoot");
			notice.AddComponent<DRSceneRootComp>();
			notice.AddComponent<DRNoticeInformationCreate>().RefWebViewPopUpObj = GameHarness.Prefab<DRWebViewPopUpEventFlow>().gameObject;
			GameObject screen = TutorialRoutingJobsTests.LoadingScreen();
			Assert.True(GameHarness.RunUntil(() => DRSceneTransCtrl.Inst.NowSceneName == "NoticeInformationScene"), GameHarness.Log());
			UnityEngine.Object.Destroy(screen);
		} finally {
			resources.Folder = shipped;
		}
		GameHarness.Server.State.AddPresent(GameHarness.Me, 1001, 6, 50, "Friend points");
		GameHarness.Server.State.Add(GameHarness.Me, "user_missions", "user_id", GameHarness.Me.Id, "mission_id", 1L, "value", 0L, "achieved_at", null);
		Assert.True(GameHarness.Run<DRGetUserPresentsNetworkCtrl>(DRConstant.ECommunicationType.GetUserPresents, (c, e) => c.Init(e)), GameHarness.Log());
		Assert.True(GameHarness.Run<DRGetUserMissionNetworkCtrl>(DRConstant.ECommunicationType.GetUserMission, (c, e) => c.Init(e)), GameHarness.Log());
		Assert.Equal(GameHarness.Me["user_presents"].Rows.Count, DRTemporaryGameData.Network.PresentCount);
		Assert.Equal(GameHarness.Me["user_presents"].Rows.Count, DRDataManager.Instance.EconomyManager.PresentBox.Count);
		Assert.Equal((long)GameHarness.Me["user_missions"].Rows.Count, DRDatabaseManager.Instance.ExecuteScalar("SELECT count(*) FROM user_missions"));

		// The home screen's start (its scene's OnStartScene message) reads the missions' chains for its badge.
		GameHarness.GlobalCalculateManager();
		DRHomeUpsideMenuManager menu = GameHarness.ScreenObject<DRHomeUpsideMenuManager>();
		menu.RefEventButtonObj.AddComponent<BoxCollider2D>();
		menu.RefMissionBadgeIconObj.SetActive(false);
		GameObject home = new GameObject("HomeSceneRoot");
		home.AddComponent<DRSceneRootComp>();
		menu.transform.parent = home.transform;
		int logged = Debug.Lines.Count;
		// The notices closed: the notice scene goes on to the home.
		Assert.True(GameHarness.RunUntil(() => UnityEngine.Object.FindObjectOfType<DRWebViewPopUpEventFlow>() != null, 100), GameHarness.Log());
		UnityEngine.Object.FindObjectOfType<DRWebViewPopUpEventFlow>().OnCloseButtonClick();
		Assert.True(GameHarness.RunUntil(() => DRSceneTransCtrl.Inst.NowSceneName == "HomeScene", 300), GameHarness.Log());
		Assert.True(menu.RefMissionBadgeIconObj.activeSelf);
		// The preload loads the prefab, then the animation, and throws nothing.
		Assert.True(GameHarness.RunUntil(() => SysGame.Bundle.Contains(animation), 300), GameHarness.Log());
		lock (Debug.Lines) {
			Assert.DoesNotContain(Debug.Lines.Skip(logged), l => l.StartsWith("Exception"));
		}
		Assert.Contains(prefab, DRTemporaryGameData.PreLoadPathData.PrefabPathList);
		Assert.Contains(animation, DRTemporaryGameData.PreLoadPathData.AnimationPathList);
		Assert.True(SysGame.Bundle.Contains(prefab));
		UnityEngine.Object.Destroy(home);
		UnityEngine.Object.Destroy(notice);
	}

	/// <summary>
	/// J14: the present box fills a row for every present, its expiry date shifted by this machine's raw offset;
	/// claiming a present of magic stones (an item reward) adds them on the server and in the player's currency,
	/// and takes the present out of the box. Cheers have their own list, count and tab, and give stamina.
	/// </summary>
	[Fact]
	public void ClaimedPresentAddsItsReward()
	{
		GameHarness.LogIn();
		long id = GameHarness.Server.State.AddPresent(GameHarness.Me, 1001, 7, 5, "Stones");
		Assert.True(GameHarness.Run<DRGetUserPresentsNetworkCtrl>(DRConstant.ECommunicationType.GetUserPresents, (c, e) => c.Init(e)), GameHarness.Log());
		foreach (DRDataPresent present in DRDataManager.Instance.EconomyManager.PresentBox.Values) {
			// A row of the list, its parts as the scene data gives them.
			DRPresentItemData row = new GameObject("PresentRow").AddComponent<DRPresentItemData>();
			row.RefPresentData = new DRPresentItemData.PresentData { DataObj = new GameObject("Present"), PresentLabel = new GameObject().AddComponent<UILabel>(),
				DescriptionLabel = new GameObject().AddComponent<UILabel>(), RetentionPeriodLabel = new GameObject().AddComponent<UILabel>(), ItemTexture = new GameObject().AddComponent<UITexture>() };
			row.RefSerialData = new DRPresentItemData.SerialData { DataObj = new GameObject("Serial") };
			row.SetPresentItemData(present, null);
			DateTime expiry = ((DateTime)present.TimeExpires).AddHours((int)TimeZoneInfo.Local.BaseUtcOffset.TotalHours);
			Assert.Equal(string.Format(Localization.Get("Common_Period"), expiry.ToString("MM/dd HH:mm")), row.RefPresentData.RetentionPeriodLabel.text);
		}
		long stones = GameHarness.Me.Get("magic_stone_amount");
		DRPutUserPresentReceiveNetworkCtrl.Result result = null;
		DRNetworkEvent<DRPutUserPresentReceiveNetworkCtrl.Result> e2 = new DRNetworkEvent<DRPutUserPresentReceiveNetworkCtrl.Result>();
		e2.OnSuccess = r => result = r;
		(DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUserPresentsReceive, false, false) as DRPutUserPresentReceiveNetworkCtrl).Init(new System.Collections.Generic.List<long> { id }, e2);
		Assert.True(GameHarness.RunUntil(() => result != null, 600), GameHarness.Log());

		Assert.Equal(5, result.Rewards.Single().Amount);
		Assert.Equal(ERewardType.Item, result.Rewards.Single().Type);
		Assert.Equal(stones + 5, GameHarness.Me.Get("magic_stone_amount"));
		Assert.Null(DRDataManager.Instance.EconomyManager.GetPresent(id, false));
		Assert.Equal(GameHarness.Me["user_presents"].Rows.Count, DRTemporaryGameData.Network.PresentCount);

		// A cheer of two (J36's receiver) is listed and counted apart; the box opens on its tab, whose "receive all" is
		// refused at full stamina and below it gives the settings' stamina for each.
		GameHarness.CommonSystemUI();
		long cheer = GameHarness.Server.State.AddPresent(GameHarness.Me, 1001, 19, 2, "Other", "yell_items");
		Assert.True(GameHarness.Run<DRGetUserPresentsNetworkCtrl>(DRConstant.ECommunicationType.GetUserPresents, (c, e) => c.Init(e)), GameHarness.Log());
		Assert.Equal(new[] { 1, 1 }, new[] { DRTemporaryGameData.Network.YellCount, DRCommonUIUtility.GetNowPresentBoxInYellNum() });
		DRPresentListManager box = PresentBox();
		box.SendMessage("OnStartScene");
		Assert.Equal(DRPresentListManager.ListTypeID.Yell, box.GetNowListTypeID());
		string[] shown = new[] { GameHarness.Me.Get("max_stamina"), 10L }.Select(stamina => {
			GameHarness.Me.Set("stamina", stamina);
			DRDataManager.Instance.UserManager.ReplacePlayerRecord(GameHarness.Me.Csv);
			box.OnAllRecieveButtonClick();
			return GameHarness.PressMessageBox();
		}).ToArray();
		int recovered = 2 * DRDataManager.Instance.ParameterManager.YellParameters.ReceiverStaminaRecoveryValue;
		Assert.Equal(new[] { Localization.Get("GiftBox_Yell_Not_Receive_Message"), string.Format(Localization.Get("GiftBox_Yell_AllRecieve_Message"), 1, recovered) }, shown);
		Assert.Equal(10 + recovered, DRDataManager.Instance.UserManager.Player.Stamina);
		Assert.Equal(10 + recovered, GameHarness.Me.Get("stamina"));
		Assert.Null(DRDataManager.Instance.EconomyManager.GetPresent(cheer, false));
		Assert.Equal(0, DRTemporaryGameData.Network.YellCount);
		UnityEngine.Object.Destroy(box.gameObject);
	}

	/// <summary>J14: the present box opened from the home screen goes back to it, whatever the equipment screens last listed.</summary>
	[Fact]
	public void PresentBoxBackReturnsToTheSceneItWasOpenedFrom()
	{
		GameHarness.LogIn();
		GameHarness.CommonSystemUI();
		GameObject title = new GameObject("BootTitleSceneRoot");
		title.AddComponent<DRSceneRootComp>();
		Assert.True(GameHarness.RunUntil(() => DRSceneTransCtrl.Inst.NowSceneName == "BootTitleScene", 100), GameHarness.Log());
		GameObject home = new GameObject("HomeSceneRoot");
		home.AddComponent<DRSceneRootComp>();
		DRSceneTransCtrl.Inst.PushScene("HomeScene");
		Assert.True(GameHarness.RunUntil(() => DRSceneTransCtrl.Inst.NowSceneName == "HomeScene", 200), GameHarness.Log());
		GameHarness.RunUntil(() => false, 60);
		// The scene file would bring its root with the box.
		GameObject root = new GameObject("PresentBoxSceneRoot");
		root.AddComponent<DRSceneRootComp>();
		DRPresentListManager box = PresentBox();
		box.transform.parent = root.transform;
		DRSceneTransCtrl.Inst.PushScene("PresentBoxScene");
		Assert.True(GameHarness.RunUntil(() => DRSceneTransCtrl.Inst.NowSceneName == "PresentBoxScene", 200), GameHarness.Log());
		GameHarness.RunUntil(() => false, 60);

		box.OnBackButtonClick();
		Assert.Equal("HomeScene", DRSceneTransCtrl.Inst.NextSceneName);
		UnityEngine.Object.Destroy(root);
		UnityEngine.Object.Destroy(home);
		UnityEngine.Object.Destroy(title);
	}

	/// <summary>The present box scene's list manager, its references (the tabs' and the scroll list's parts too) filled as the scene data fills them.</summary>
	static DRPresentListManager PresentBox()
	{
		GameObject scene = new GameObject("PresentBoxScene");
		scene.SetActive(false);
		DRPresentListManager box = scene.AddComponent<DRPresentListManager>();
		GameHarness.Fill(box, scene.transform, 3);
		scene.SetActive(true);
		return box;
	}

	/// <summary>
	/// J22, J16, J15: clears of the quests that drop a treasure group's treasures give them; the clear of the last shows
	/// its treasure and the completed group (as the result screen reads them) and the quest's row shows it collected;
	/// the group then gives its reward set as presents, and is marked rewarded on both sides.
	/// </summary>
	[Fact]
	public void CompletedTreasureGroupGivesItsPresents()
	{
		GameHarness.LogIn();
		GameHarness.Me.Set("stamina", 50L);
		// Quest 4 drops the first of group 2's treasures, quest 5 the last.
		QuestBattleJobsTests.Prepare(4);
		DRPutQuestResultNetworkData result = QuestBattleJobsTests.Result(4, 0, DRPutQuestResultNetworkCtrl.ResultType.Clear);
		Assert.Equal("Old lamp", result.GotTreasure.Name);
		Assert.Equal(DRDataTreasureSet.EStatus.Incomplete, result.GotTreasureSet.Status);
		QuestBattleJobsTests.Prepare(5);
		result = QuestBattleJobsTests.Result(5, 0, DRPutQuestResultNetworkCtrl.ResultType.Clear);
		Assert.Equal("Old map", result.GotTreasure.Name);
		Assert.Equal(DRDataTreasureSet.EStatus.CompleteRewardAvailable, result.GotTreasureSet.Status);
		long group = result.GotTreasureSet.UserTreasureGroupID;
		// The quest's row in the quest list (DRQuestDataListManagerBase sets its quest), its prefab's parts filled.
		DRQuestDataWindow row = GameHarness.ScreenObject<DRQuestDataWindow>();
		UISprite icon = row.RefStaminaDataObj.AddComponent<UISprite>();
		UILabel time = row.RefLimitTimeValueLabel;
		row.RefTreasures1 = row.RefTreasures2 = row.RefTreasures3 = new DRQuestDataWindow.TreasureIcon { Parent = row.RefStateNewIcon, Icon = new System.Collections.Generic.List<UISprite> { icon }, Icon_BG = new System.Collections.Generic.List<UISprite>() };
		row.RefSpecialClearConditionData = row.RefClearCountRewardConditionData = row.RefSortieConditionData = new DRQuestDataWindow.ButtonData { ButtonObj = row.RefStateSpecialClearIcon };
		row.RefTimeAttackData = row.RefTimeLimitData = row.RefTimeAttackAndTimeLimitData = new DRQuestDataWindow.TimeQuestData { BestTimeHeadLabel = time, BestTimeBackLabel = time, BestTimeRecordWidget = time, JoinRankingLabel = time };
		row.SetQuestData(DRDataManager.Instance.QuestManager.GetQuest(5));
		Assert.Equal("Quest_TreasureIcon_Get", icon.spriteName);
		UnityEngine.Object.Destroy(row.gameObject);

		int count = DRTemporaryGameData.Network.PresentCount;

		System.Collections.Generic.List<DRDataPresent> presents = null;
		DRNetworkEvent<System.Collections.Generic.List<DRDataPresent>> e = new DRNetworkEvent<System.Collections.Generic.List<DRDataPresent>>();
		e.OnSuccess = p => presents = p;
		(DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutTreasureGroupComplete, false, false) as DRPutTreasureGroupCompleteNetworkCtrl).Init(2, e);
		Assert.True(GameHarness.RunUntil(() => presents != null, 600), GameHarness.Log());

		Assert.Equal(5, presents.Single().Reward.Amount);
		Assert.Equal(count + 1, DRTemporaryGameData.Network.PresentCount);
		Assert.Equal(1L, Convert.ToInt64(GameHarness.Me["user_treasure_groups"].Find(group)["reward_obtained"]));
		Assert.Equal(1L, Convert.ToInt64(DRDatabaseManager.Instance.ExecuteScalar("SELECT reward_obtained FROM user_treasure_groups WHERE id = " + group)));

		// The group's mission row (DRMissionDataWindow.SetUpQuestMissionData) shows each treasure by the quest it drops in.
		DRMissionTreasure treasure = GameHarness.ScreenObject<DRMissionTreasure>();
		treasure.TreasureData = DRDataManager.Instance.EconomyManager.TreasureSetDict[2].TreasureList[1];
		treasure.ChangeTreasureIcon(treasure.TreasureData.Collected);
		Assert.Equal("Quest_Icon_Treasure_None_Get", treasure.RefTreasureIcon.spriteName);
		Assert.Equal(5L, treasure.TreasureData.Quest.ID);
		UnityEngine.Object.Destroy(treasure.gameObject);
	}

	/// <summary>
	/// J10: the name screen keeps its register button off while the name is empty; a name sent goes to the
	/// server and into the player's record.
	/// </summary>
	[Fact]
	public void NameRegistrationRefusesAnEmptyNameAndSavesOne()
	{
		GameHarness.LogIn();
		GameObject screen = new GameObject("UserNameRegistration");
		DRTutorialUserNameRegist regist = screen.AddComponent<DRTutorialUserNameRegist>();
		regist.Button = screen.AddComponent<UIButton>();
		regist.Label = screen.AddComponent<UILabel>();
		regist.InputName = screen.AddComponent<UIInput>();
		regist.InputName.value = "";
		regist.OnChangeInput();
		Assert.False(regist.Button.isEnabled);

		regist.InputName.value = "Hero One";
		regist.OnChangeInput();
		Assert.True(regist.Button.isEnabled);
		regist.OnPushButton();
		Assert.True(GameHarness.RunUntil(() => DRTemporaryGameData.NewUserRegistData.UserName == "Hero One", 600), GameHarness.Log());
		Assert.Equal("Hero One", (string)GameHarness.Me.Row["name"]);
		Assert.Equal("Hero One", DRDataManager.Instance.UserManager.Player.Name);
		UnityEngine.Object.Destroy(screen);
		GameHarness.Run<DRPutUserNetworkCtrl>(DRConstant.ECommunicationType.PutUser, (c, e) => c.Init("Player", e));
	}

	/// <summary>J10: the starter screen's three entries each show their group's leader.</summary>
	[Fact]
	public void StarterScreenShowsEachGroupsLeader()
	{
		GameHarness.LogIn();
		DRTutorialUserCharacterRegist screen = GameHarness.ScreenObject<DRTutorialUserCharacterRegist>();
		screen.RefStarterUnits = Enumerable.Range(0, 3).Select(i => GameHarness.ScreenObject<DRUserCharacterSelectUnitData>()).ToList();
		screen.RefStarterUnits.ForEach(u => u.RefPartyMemberTextures = new System.Collections.Generic.List<UITexture>());
		screen.SendMessage("OnStartScene");
		Assert.Equal(new[] { "Knight", "Archer", "Druid" }, screen.RefStarterUnits.Select(u => u.RefUnitLeaderLabel.text));
		screen.RefStarterUnits.ForEach(u => UnityEngine.Object.Destroy(u.gameObject));
		UnityEngine.Object.Destroy(screen.gameObject);
	}
}
