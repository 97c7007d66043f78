using System;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using DRData;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Friends, invites, sharing, options, profile, support, data transfer, web pages and the debug and test tools
/// (J36-J39, J43-J51), each through the network controller or component the screen starts, against the game
/// server stand-in.
/// </summary>
public class SocialToolsJobsTests
{
	static GameServer.GameState State
	{
		get { return GameHarness.Server.State; }
	}

	/// <summary>A second player on the server.</summary>
	static GameServer.User NewPlayer()
	{
		return State.CreateUser(Guid.NewGuid().ToString("N"), "Other");
	}

	static bool RunFriend<T>(DRConstant.ECommunicationType type, Action<T, DRNetworkEventFriend> init) where T : NetworkBase
	{
		bool done = false;
		DRNetworkEventFriend e = new DRNetworkEventFriend();
		e.OnSuccess = () => done = true;
		init(DRCommunicationManager.StartCommunication(type, false, false) as T, e);
		GameHarness.RunUntil(() => done, 600);
		return done;
	}

	/// <summary>
	/// J37: a player found by invite code (typed in lower case) is stored as another player; a request sent to
	/// them lands on the server and is cancelled again; a code nobody has is a notice, after which the search
	/// screen shows its not-found label.
	/// </summary>
	[Fact]
	public void SearchByInviteCodeThenSendAndCancelARequest()
	{
		GameHarness.LogIn();
		GameServer.User other = NewPlayer();
		DRDataPlayer found = null;
		DRNetworkEvent<DRDataPlayer> search = new DRNetworkEvent<DRDataPlayer>();
		search.OnSuccess = p => found = p;
		(DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetUserSearchByInviteCode, false, false) as DRGetUserSearchByInviteCodeNetworkCtrl)
			.Init(((string)other.Row["invite_code"]).ToLowerInvariant(), search);
		Assert.True(GameHarness.RunUntil(() => found != null, 600), GameHarness.Log());
		Assert.Equal(other.Id, found.ID);

		Assert.True(RunFriend<DRPostFriendRequestNetworkCtrl>(DRConstant.ECommunicationType.PostFriendRequest, (c, e) => c.Init(other.Id, e)), GameHarness.Log());
		long requestId = Convert.ToInt64(other["user_friend_requests"].Rows.Single()["id"]);
		Assert.True(GameHarness.Run<DRPutFriendRequestCancelNetworkCtrl>(DRConstant.ECommunicationType.PutFriendRequestCancel, (c, e) => c.Init(requestId, e)), GameHarness.Log());
		Assert.Empty(other["user_friend_requests"].Rows);

		GameHarness.CommonSystemUI();
		DRFriendIDSearchManager screen = GameHarness.Prefab<DRFriendIDSearchManager>(null);
		screen.RefNotFoundLabelObj.AddComponent<UILabel>();
		screen.RefIDInput.value = "NOSUCH1";
		screen.OnIDSearchButtonClick();
		Assert.Equal(Localization.Get("Common_Close"), GameHarness.CloseErrorPopUp());
		Assert.True(screen.RefNotFoundLabelObj.activeSelf);
	}

	/// <summary>
	/// J37 and J36: requests from other players are accepted into the friend list (one rejected is not);
	/// a friend is marked favourite; two friends are cheered (each cheer counts, the sender gets the settings'
	/// stamina, the receiver a cheer in its present box), a second cheer of one the same day is a notice; the friend
	/// is deleted again.
	/// </summary>
	[Fact]
	public void AcceptedFriendIsFavouritedCheeredAndDeleted()
	{
		GameHarness.LogIn();
		GameServer.User other = NewPlayer(), second = NewPlayer(), refused = NewPlayer();
		long accept = Request(other), acceptSecond = Request(second), reject = Request(refused);

		Assert.True(RunFriend<DRPutFriendRequestAcceptNetworkCtrl>(DRConstant.ECommunicationType.PutFriendRequestAccept, (c, e) => c.Init(accept, e)), GameHarness.Log());
		Assert.True(RunFriend<DRPutFriendRequestAcceptNetworkCtrl>(DRConstant.ECommunicationType.PutFriendRequestAccept, (c, e) => c.Init(acceptSecond, e)), GameHarness.Log());
		Assert.True(GameHarness.Run<DRPutFriendRequestRejectNetworkCtrl>(DRConstant.ECommunicationType.PutFriendRequestReject, (c, e) => c.Init(reject, e)), GameHarness.Log());
		DRDataUserManager users = DRDataManager.Instance.UserManager;
		Assert.NotNull(users.GetFriend(other.Id));
		Assert.False(users.FriendDict.ContainsKey(refused.Id));

		Assert.True(GameHarness.Run<DRPutFriendFavoriteNetworkCtrl>(DRConstant.ECommunicationType.PutFriendFavorite, (c, e) => c.Init(other.Id, DRPutFriendFavoriteNetworkCtrl.EState.Favorite, e)), GameHarness.Log());
		Assert.True(users.GetFriend(other.Id).Favorite);
		long stamina = other.Get("stamina");
		int rest = DRCommonUIUtility.GetRestYellSendNum(), mine = users.Player.Stamina;
		Assert.True(GameHarness.Run<DRPostFriendYellNetworkCtrl>(DRConstant.ECommunicationType.PostFriendYell, (c, e) => c.Init(other.Id, e)), GameHarness.Log());
		Assert.True(GameHarness.Run<DRPostFriendYellNetworkCtrl>(DRConstant.ECommunicationType.PostFriendYell, (c, e) => c.Init(second.Id, e)), GameHarness.Log());
		Assert.Equal(rest - 2, DRCommonUIUtility.GetRestYellSendNum());
		Assert.True(users.GetFriend(other.Id).IsYellTransmited && users.GetFriend(second.Id).IsYellTransmited);
		// The sender recovers the settings' stamina for each cheer; the receiver's cheer waits in its present box (J14).
		Assert.Equal(mine + 2 * DRDataManager.Instance.ParameterManager.YellParameters.SenderStaminaRecoveryValue, users.Player.Stamina);
		Assert.Equal(stamina, other.Get("stamina"));
		Assert.Equal(19L, Convert.ToInt64(other["yell_items"].Rows.Single()["parent_id"]));
		GameHarness.CommonSystemUI();
		(DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostFriendYell) as DRPostFriendYellNetworkCtrl).Init(other.Id, new DRNetworkEventDefault());
		Assert.Equal(Localization.Get("Common_Close"), GameHarness.CloseErrorPopUp());
		Assert.Equal(rest - 2, DRCommonUIUtility.GetRestYellSendNum());

		Assert.True(GameHarness.Run<DRDeleteFriendNetworkCtrl>(DRConstant.ECommunicationType.DeleteFriend, (c, e) => c.Init(other.Id, e)), GameHarness.Log());
		Assert.False(users.FriendDict.ContainsKey(other.Id));
		Assert.DoesNotContain(GameHarness.Me["user_friends"].Rows, r => Convert.ToInt64(r["friend_user_id"]) == other.Id);
	}

	/// <summary>
	/// J37 and J36: a request this player sent to a player found by invite code is accepted by that player; when the
	/// friend list next comes (with the acceptance of another's request), that player is a friend and still a known
	/// player.
	/// </summary>
	[Fact]
	public void SentRequestAcceptedByTheOtherKeepsThePlayer()
	{
		GameHarness.LogIn();
		GameServer.User other = NewPlayer(), second = NewPlayer();
		DRDataPlayer found = null;
		DRNetworkEvent<DRDataPlayer> search = new DRNetworkEvent<DRDataPlayer>();
		search.OnSuccess = p => found = p;
		(DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetUserSearchByInviteCode, false, false) as DRGetUserSearchByInviteCodeNetworkCtrl)
			.Init((string)other.Row["invite_code"], search);
		Assert.True(GameHarness.RunUntil(() => found != null, 600), GameHarness.Log());
		Assert.True(RunFriend<DRPostFriendRequestNetworkCtrl>(DRConstant.ECommunicationType.PostFriendRequest, (c, e) => c.Init(other.Id, e)), GameHarness.Log());
		long sent = Convert.ToInt64(other["user_friend_requests"].Rows.Single()["id"]);
		GameServer.Friends.Call(State, other, "put user_friend_requests/{}/accept", "user_friend_requests/" + sent + "/accept", sent, null);

		long accept = Request(second);
		Assert.True(RunFriend<DRPutFriendRequestAcceptNetworkCtrl>(DRConstant.ECommunicationType.PutFriendRequestAccept, (c, e) => c.Init(accept, e)), GameHarness.Log());
		DRDataUserManager users = DRDataManager.Instance.UserManager;
		Assert.NotNull(users.GetFriend(other.Id));
		Assert.NotNull(users.GetPlayer(other.Id));
	}

	/// <summary>
	/// J44: the profile window's name and greeting go to the server percent-encoded, as the window sends them;
	/// the player's name reads back plain, and so another player reads it.
	/// </summary>
	[Fact]
	public void ProfileNameAndGreetingAreSaved()
	{
		GameHarness.LogIn();
		Assert.True(GameHarness.Run<DRPutUserNetworkCtrl>(DRConstant.ECommunicationType.PutUser, (c, e) => c.Init(Uri.EscapeDataString("Rin & Co"), e)), GameHarness.Log());
		Assert.True(GameHarness.Run<DRPutUserCommentNetworkCtrl>(DRConstant.ECommunicationType.PutComment, (c, e) => c.Init(Uri.EscapeDataString("Hello all"), e)), GameHarness.Log());

		Assert.Equal("Hello all", GameHarness.Me.Row["comment"]);
		Assert.Equal("Rin & Co", DRDataManager.Instance.UserManager.Player.Name);
		Assert.Contains("'Rin & Co'", State.NotFriendUsers(NewPlayer()).ToJsonString(GameServer.Server.JsonOptions));
	}

	/// <summary>
	/// J38: friend points bought with gold at the settings' rate (10 points for 100 gold) reach the player and the
	/// currency; registering another player's invite code names them as inviter, a second registration is refused.
	/// </summary>
	[Fact]
	public void FriendPointsAreBoughtAndAnInviterIsRegistered()
	{
		GameHarness.LogIn();
		DRDataEconomyManager economy = DRDataManager.Instance.EconomyManager;
		int points = economy.FriendPoints, gold = economy.Gold;
		Assert.True(GameHarness.Run<DRPutUserExchangeFriendPointNetworkCtrl>(DRConstant.ECommunicationType.PutUserExchangeFriendPoint, (c, e) => c.Init(20, e)), GameHarness.Log());
		Assert.Equal(points + 20, economy.FriendPoints);
		Assert.Equal(gold - 200, economy.Gold);

		GameServer.User inviter = NewPlayer();
		DRDataPlayer registered = null;
		DRNetworkEvent<DRDataPlayer> invite = new DRNetworkEvent<DRDataPlayer>();
		invite.OnSuccess = p => registered = p;
		(DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostUserInviteRegistNetwork, false, false) as DRPostUserInviteRegistNetworkCtrl)
			.Init((string)inviter.Row["invite_code"], invite);
		Assert.True(GameHarness.RunUntil(() => registered != null, 600), GameHarness.Log());
		Assert.Equal(inviter.Id, registered.ID);
		Assert.Equal(1L, DRDatabaseManager.Instance.ExecuteScalar("SELECT count(*) FROM user_invites"));
	}

	/// <summary>
	/// J39: not signed in to Facebook, its button tries the sign-in and posts nothing; the Twitter form carries the
	/// invite code and posts through the tweet page.
	/// </summary>
	[Fact]
	public void SharingWithoutFacebookSignInAndThroughTwitter()
	{
		GameHarness.LogIn();
		DRSNSManager sns = SceneObject<DRSNSManager>();
		sns.SendMessage("OnStartScene");
		string before = Opened();
		sns.OnFacebookButtonClick();
		Assert.Equal(DRSNSUtility.SelectSNSType.Facebook, DRSNSUtility.SelectSNSTypeID);
		Assert.False(FB.IsLoggedIn);
		Assert.Equal(before, Opened());

		DRSNSUtility.Inst.SetSelectSNSType(DRSNSUtility.SelectSNSType.Twitter);
		DRSNSPostManager post = SceneObject<DRSNSPostManager>();
		post.SendMessage("OnStartScene");
		post.OnPostButtonClick();
		Assert.StartsWith("http://twitter.com/intent/tweet?text=", Opened());
		Assert.Contains(DRDataManager.Instance.ParameterManager.SNSParameters.Link, Opened());
		Assert.Contains(DRDataManager.Instance.UserManager.Player.InviteCode.ToString(), Opened());
	}

	/// <summary>
	/// J43: the option sliders save their values and set SysSound's category volumes (a sound effect plays at the
	/// SE volume); the push notice switch goes to the server and its state is saved; the language switch saves the
	/// language it sets as the preference the next launch starts in.
	/// </summary>
	[Fact]
	public void OptionsReachSoundAndAreSaved()
	{
		GameHarness.LogIn();
		DROptionManager options = SceneObject<DROptionManager>();
		options.SendMessage("OnStartScene");
		options.RefBGMSlider.value = 0.5f;
		options.RefSESlider.value = 0.25f;
		Assert.Equal(0.5f, DRPlayerPrefs.GetFloat(DRCommonUIUtility.BGMSaveKey));
		Assert.Equal(0.25f, DRPlayerPrefs.GetFloat(DRCommonUIUtility.SESaveKey));
		int id = SysGame.Sound.PlaySE("SE_Cmn_Button_Unit");
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => a.clip != null && a.clip.name == "se_cmn_button_unit" && Math.Abs(a.volume - 0.25f) < 0.001f);
		SysGame.Sound.SetSEVolume(1f);

		bool on = DRDataManager.Instance.MiscManager.PlayerOptionSettingDict[EOptionSettingType.PushNotification].Value != 0;
		options.OnActivatePushNoticeButtonClick();
		Assert.True(GameHarness.RunUntil(() => DRPlayerPrefs.GetString(DRCommonUIUtility.PushNoticeSaveKey) == (!on).ToString(), 600), GameHarness.Log());
		Assert.Equal(on ? 0L : 1L, Convert.ToInt64(GameHarness.Me["user_options"].FindBy("option_id", (long)EOptionSettingType.PushNotification)["value"]));

		JALMEVIODownloadLocalizeAsset language = SceneObject<JALMEVIODownloadLocalizeAsset>();
		Localization.language = "en";
		foreach (string next in new[] { "th", "jp", "en" }) {
			language.SwitchLanguage();
			Assert.Equal(next, Localization.language);
			Assert.Equal(next, PlayerPrefs.GetString("lang"));
		}
		UnityEngine.Object.Destroy(language.gameObject);
	}

	/// <summary>
	/// J45, J5: the support mail carries the player's id and name once the server answers; the title's device change
	/// support link fetches the secret questions its support popup lists; data transfer registers a mail address and
	/// password, reads them back as registered, and the transfer moves the account to this device (a wrong password is
	/// refused).
	/// </summary>
	[Fact]
	public void SupportMailAndDataTransfer()
	{
		GameHarness.LogIn();
		GameHarness.CommonSystemUI();
		DRBootTitleModelChangeButton button = new GameObject("ModelChangeButton").AddComponent<DRBootTitleModelChangeButton>();
		button.RefUserCertificationPopUpObj = GameHarness.Prefab<DRBootTitleModelChangePopUp>().gameObject;
		button.RefDataMigrationSupportPopUpObj = GameHarness.Prefab<DRDataMigrationSupportPopUpWindow>().gameObject;
		button.OnClickModelChangeButton();
		UnityEngine.Object.FindObjectOfType<DRBootTitleModelChangePopUp>().OnSupportLinkButtonClick();
		Assert.True(GameHarness.RunUntil(() => UnityEngine.Object.FindObjectOfType<DRDataMigrationSupportPopUpWindow>() != null, 600), GameHarness.Log());
		Assert.Equal(DRDataManager.Instance.ParameterManager.UserParameters.SecretQuestionDict.Values.ToArray(),
			UnityEngine.Object.FindObjectOfType<DRDataMigrationSupportPopUpWindow>().RefSecretQuestionPopUpList.items);
		UnityEngine.Object.Destroy(button.gameObject);

		SceneObject<DRSupportContactPopUp>().OnMailContactButtonClick();
		Assert.True(GameHarness.RunUntil(() => Opened() != null && Opened().StartsWith("mailto:"), 600), GameHarness.Log());
		Assert.Contains("User ID: " + DRDataManager.Instance.UserManager.Player.InviteCode, Opened());

		DRPutMigrateRegistNetworkCtrl.Result registered = null;
		DRNetworkEvent<DRPutMigrateRegistNetworkCtrl.Result> register = new DRNetworkEvent<DRPutMigrateRegistNetworkCtrl.Result>();
		register.OnSuccess = r => registered = r;
		(DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutMigrateRegist, false, false) as DRPutMigrateRegistNetworkCtrl).Init("me@example.com", 1, "blue", register);
		Assert.True(GameHarness.RunUntil(() => registered != null, 600), GameHarness.Log());
		DRGetMigrateUserInfoNetworkCtrl.Result read = null;
		DRNetworkEvent<DRGetMigrateUserInfoNetworkCtrl.Result> get = new DRNetworkEvent<DRGetMigrateUserInfoNetworkCtrl.Result>();
		get.OnSuccess = r => read = r;
		(DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetMigrateUserInfo, false, false) as DRGetMigrateUserInfoNetworkCtrl).Init(get);
		Assert.True(GameHarness.RunUntil(() => read != null, 600), GameHarness.Log());
		Assert.True(read.Registed);
		Assert.Equal("me@example.com", read.EMail);

		Assert.False(GameHarness.Run<DRPutMigrateExecuteNetworkCtrl>(DRConstant.ECommunicationType.PutMigrateExecute, (c, e) => c.Init("me@example.com", "wrong", e)));
		GameHarness.Me.Uuid = "old-device";
		Assert.True(GameHarness.Run<DRPutMigrateExecuteNetworkCtrl>(DRConstant.ECommunicationType.PutMigrateExecute, (c, e) => c.Init("me@example.com", registered.Password, e)), GameHarness.Log());
		Assert.Equal(UniqueIdentifier.GetUniqueIdentifier(), GameHarness.Me.Uuid);
	}

	/// <summary>J46: a page opened by address shows in the web view with its title; back closes it.</summary>
	[Fact]
	public void WebPageOpensInTheWebViewAndCloses()
	{
		GameHarness.Start();
		GameHarness.CommonSystemUI();
		Assert.NotNull(DRSceneManager.Inst);
		DRWebViewSceneController.OpenWebViewScene("https://example.com/help", "Help");
		DRWebViewSceneEventFlow page = SceneObject<DRWebViewSceneEventFlow>();
		page.RefBrowser.RefViewMargin = new GameObject("Margin");
		page.SendMessage("OnStartScene");
		cc2WebViewPlugin view = UnityEngine.Object.FindObjectOfType<cc2WebViewPlugin>();
		Assert.Equal("https://example.com/help", view.Url);
		Assert.Equal("Help", page.RefTitleLabel.text);

		page.OnPressedBackButton();
		Assert.False(DRWebViewSceneController.IsOpen);
		Assert.True(GameHarness.RunUntil(() => UnityEngine.Object.FindObjectOfType<cc2WebViewPlugin>() == null, 5));
	}

	/// <summary>Runs body as a debug build runs it.</summary>
	static void DebugBuild(Action body)
	{
		Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", "1");
		try {
			body();
		} finally {
			Environment.SetEnvironmentVariable("UNITY_DEBUG_BUILD", null);
		}
	}

	/// <summary>J47: the test menu's button for an entry "scene,label" loads that scene and the menu goes.</summary>
	[Fact]
	public void TestMenuLoadsTheChosenScene()
	{
		GameHarness.Start();
		DebugBuild(() => {
			GameObject go = new GameObject("SysGame");
			go.SetActive(false);
			go.AddComponent<SysDebug>();
			SysTestMenu menu = go.AddComponent<SysTestMenu>();
			typeof(SysTestMenu).GetField("SceneName", Private).SetValue(menu, new[] { "HomeScene,Home" });
			go.SetActive(true);
			Press("Home");
			Assert.True(GameHarness.RunUntil(() => go.GetComponent<SysTestMenu>() == null, 5));
			lock (Debug.Lines) {
				Assert.Contains("Level 'HomeScene' (additive): scene files are not there; nothing was loaded.", Debug.Lines);
			}
			UnityEngine.Object.Destroy(go);
		});
	}

	/// <summary>
	/// J48: the debug overlay built from Debug/DebugSetting opens on DBG; its battle effect toggle flips the saved
	/// flag; the Data tab's entry deletes the quest resume data.
	/// </summary>
	[Fact]
	public void DebugOverlayEntriesWork()
	{
		GameHarness.Start();
		DebugBuild(() => {
			SysDebug debug = SceneObject<SysDebug>();
			int effect = DRPlayerPrefs.GetInt(DRCommonUIUtility.IsCreateBattleEffectSaveKey);
			Press("DBG");
			Press(" Battle effect");
			Assert.Equal((effect + 1) % 2, DRPlayerPrefs.GetInt(DRCommonUIUtility.IsCreateBattleEffectSaveKey));

			DRPlayerPrefs.SetString("LastQuestQuestId", "1");
			Press("Data");
			Press("Quest resume data delete");
			Assert.False(DRPlayerPrefs.HasKey("LastQuestQuestId"));
			UnityEngine.Object.Destroy(debug.gameObject);
		});
	}

	/// <summary>
	/// J49: the account picked from Framework/UUIDList becomes the debug player, the game server is the first of
	/// the configured list (the stand-in), the name is saved and the title scene follows; in a debug build each
	/// server button switches the three servers to its entry of the lists, and back.
	/// </summary>
	[Fact]
	public void DebugAccountSelectSwitchesAccountAndServer()
	{
		GameHarness.Start();
		GameHarness.CommonSystemUI();
		Assert.NotNull(DRSceneManager.Inst);
		new GameObject("DebugAccountNamePool").AddComponent<SpawnPool>();
		SysDebugAccountSelect select = SceneObject<SysDebugAccountSelect>();
		select.RefAccountNameLabelObj.AddComponent<UILabel>();
		select.SendMessage("OnStartScene");
		select.OnSelectButtonClick();

		Assert.Equal("dad8e738-bcc6-40f1-b83c-b22f37fe3448", SysDebugUUIDSetting.PlayerUUID);
		Assert.Equal("debug", DRPlayerPrefs.GetString(DRCommonUIUtility.DebugAccountNameSaveKey));
		Assert.Equal(SysGame.Config.SERVER[0], WWWTemplete.url);
		Assert.Equal("BootTitleScene", DRSceneTransCtrl.Inst.NextSceneName);

		string standIn = WWWTemplete.url;
		DebugBuild(SysGame.Config.Init);
		select.OnSelectTest03ButtonClick();
		Assert.Equal(SysGame.Config.SERVER[(int)DRWWWConstant.EURL.Test03], WWWTemplete.url);
		Assert.Equal(SysGame.Config.RESOURCESERVER[(int)DRWWWConstant.EURL.Test03], WWWTemplete.resourceUrl);
		Assert.Equal(SysGame.Config.MASTERSERVER[(int)DRWWWConstant.EURL.Test03], WWWTemplete.masterUrl);
		SysGame.Config.SERVER = SysGame.Config.RESOURCESERVER = SysGame.Config.MASTERSERVER = Array.ConvertAll(SysGame.Config.SERVER, s => standIn);
		select.OnSelectMasterButtonClick();
		Assert.Equal(standIn, WWWTemplete.url);
		Assert.Equal(standIn, WWWTemplete.masterUrl);
	}

	/// <summary>J50: the network tester's buttons call the stand-in and log the decoded replies.</summary>
	[Fact]
	public void NetworkTesterCallsTheServer()
	{
		GameHarness.LogIn();
		NetworkTester tester = new GameObject("NetworkTester").AddComponent<NetworkTester>();
		Press("@GetSecretQuestion");
		Press("User");
		Press("user");
		Assert.True(GameHarness.RunUntil(() => { lock (Debug.Lines) { return Debug.Lines.Contains("WebApi.GetUser"); } }, 600), GameHarness.Log());
		lock (Debug.Lines) {
			Assert.Contains("WebApi.GetSecretQuestion", Debug.Lines);
		}
		UnityEngine.Object.Destroy(tester.gameObject);
		Application.RegisterLogCallback(null);
	}

	/// <summary>
	/// J51: the table test restarts the database from the saved table files and counts a table's rows both ways.
	/// The game restarts afterwards (the test left the database with master tables only).
	/// </summary>
	[Fact]
	public void TableTestCountsRowsBothWays()
	{
		GameHarness.LogIn();
		TcgTest tcg = SceneObject<TcgTest>();
		GameHarness.RunUntil(() => false, 2);
		Field<InputField>(tcg, "TableNameInput").text = "quests";
		tcg.LoadNewWay();
		tcg.LoadOldWay();
		string expected = "quests\n(" + DRDatabaseManager.Instance.ExecuteScalar("SELECT count(*) FROM quests") + " records)";
		Assert.Equal(expected, Field<Text>(tcg, "NewResultTable").text);
		Assert.Equal(expected, Field<Text>(tcg, "OldResultTable").text);
		UnityEngine.Object.Destroy(GameObject.Find("GARVONO"));
		GameHarness.RunUntil(() => false, 1);
	}

	/// <summary>
	/// A scene object holding T, its unset inspector references (GameObjects, components) filled with new objects as
	/// the scene data fills them; it wakes once they are in.
	/// </summary>
	static T SceneObject<T>() where T : MonoBehaviour
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		T c = go.AddComponent<T>();
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
			if ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetValue(c) != null) {
				continue;
			}
			if (f.FieldType == typeof(GameObject)) {
				f.SetValue(c, new GameObject(f.Name));
			} else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract) {
				f.SetValue(c, new GameObject(f.Name).AddComponent(f.FieldType));
			}
		}
		go.SetActive(true);
		return c;
	}

	const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

	/// <summary>An inspector field of a component.</summary>
	static T Field<T>(object component, string name)
	{
		return (T)component.GetType().GetField(name, Private).GetValue(component);
	}

	/// <summary>The pointer presses the GUI control with this text; frames run until it was drawn and pressed.</summary>
	static void Press(string text)
	{
		GUI.Pressed = text;
		Assert.True(GameHarness.RunUntil(() => GUI.Pressed == null, 10), "no control " + text);
	}

	/// <summary>The last address Application.OpenURL was given.</summary>
	static string Opened()
	{
		lock (Debug.Lines) {
			string line = Debug.Lines.LastOrDefault(l => l.StartsWith("Application.OpenURL: "));
			return line == null ? null : Uri.UnescapeDataString(line.Substring("Application.OpenURL: ".Length));
		}
	}

	/// <summary>A friend request from another player to this one, as the server keeps it; its id.</summary>
	static long Request(GameServer.User from)
	{
		GameServer.Friends.Call(State, from, "post user_friend_requests", "user_friend_requests", 0, new JsonObject { ["id"] = (double)GameHarness.Me.Id });
		return Convert.ToInt64(from["user_friend_requests"].Rows.Last()["id"]);
	}
}
