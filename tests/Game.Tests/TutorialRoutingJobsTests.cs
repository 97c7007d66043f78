using System;
using System.Collections.Generic;
using System.Linq;
using DRData;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs J8 to J13 (routing after loading, date change, starter unit, the tutorial's data steps) against
/// the server stand-in.
/// </summary>
public class TutorialRoutingJobsTests
{
	/// <summary>The common system scene's play games object, its model set as the scene data sets it.</summary>
	internal static void Gpgs()
	{
		if (DRGpgsUtility.Inst == null) {
			GameObject gpgs = new GameObject("Gpgs");
			gpgs.AddComponent<DRGpgsUtility>().RefGpgsModel = gpgs.AddComponent<DRGpgsModel>();
			GameHarness.RunUntil(() => DRGpgsUtility.Inst != null, 2);
		}
	}

	/// <summary>
	/// J8, J13: the loading screen with nothing left to download sets up the database and the data, waits for the
	/// sound banks, then routes a player past the tutorial. On a second day's login, after another player took this
	/// one as helper, GET user moved the login board and the login count on and granted their bonuses: the bonus and
	/// helper scenes are queued before the notices, the party feedback and battle item calls go out, and the first
	/// queued scene is pushed. The helper history's popup shows the friend points of the assist, which are granted.
	/// </summary>
	[Fact]
	public void LoadingRoutesAPlayerPastTheTutorialThroughTheBonusScenes()
	{
		GameHarness.LogIn();
		GameHarness.CommonSystemUI();
		Assert.NotNull(DRSceneManager.Inst);
		Gpgs();
		GameHarness.FinishTutorial();
		GameServer.User me = SecondDay(), other = GameHarness.Server.State.CreateUser(Guid.NewGuid().ToString("N"), "Other");
		GameServer.Api.Call(GameHarness.Server.State, other, "post", "quests/1/user_quests", new System.Text.Json.Nodes.JsonObject { ["assist_user_id"] = (double)me.Id }, null);
		long stones = me.Get("magic_stone_amount"), gold = me.Get("gold_amount"), points = me.Get("friend_point");
		// The title chain's GET user brings the finished tutorial and the day's bonuses into the database the loading screen reads.
		Assert.True(GameHarness.Run<DRGetUserHomeNetworkCtrl>(DRConstant.ECommunicationType.GetUserHome, (c, e) => c.Init(e)), GameHarness.Log());
		// Day 2 of the board gives 5 magic stones, the second day logged in 1000 gold.
		Assert.Equal(new[] { stones + 5, gold + 1000 }, new[] { me.Get("magic_stone_amount"), me.Get("gold_amount") });
		LoadingRoutesToTheBonusScenes("TotalLoginBonusScene", "HelperHistoryScene", "NoticeInformationScene", "HomeScene");
		// The helper history scene's popup shows the friend points of the assist (by a player who is no friend); they are granted.
		DRHelperHistoryCreate history = new GameObject("HelperHistoryScene").AddComponent<DRHelperHistoryCreate>();
		history.RefHelperHistoryPopUpObj = GameHarness.Prefab<DRHelperHistoryPopUpWindow>().gameObject;
		history.SendMessage("OnStartScene");
		DRHelperHistoryPopUpWindow popUp = UnityEngine.Object.FindObjectsOfType<DRHelperHistoryPopUpWindow>().Single(w => w.Settings != null);
		int reward = DRDataManager.Instance.ParameterManager.UserParameters.FriendPointHelperNoFriend;
		Assert.Equal(string.Format(Localization.Get("Helper_History_Reward"), reward), popUp.RefRewardFriendPointLabel.text);
		Assert.Equal(string.Format(Localization.Get("Helper_History_NowPoint"), points + reward), popUp.RefNowFriendPointLabel.text);
		Assert.Equal(points + reward, me.Get("friend_point"));
		UnityEngine.Object.Destroy(history.gameObject);
		Assert.Equal(2, DRDataManager.Instance.EconomyManager.ActiveLoginBonusTable.LastRewardIndex);
		Assert.Equal(2, DRDataManager.Instance.EconomyManager.LoginTotalCount);
		Assert.Equal(DRConstant.EQuestResumeState.None, DRTemporaryGameData.SceneSchedule.QuestResumeState);
		Assert.Null(DRTemporaryGameData.DownloadData.MasterTableNames);
	}

	/// <summary>The player as the next day's first login finds them: logged in yesterday, on the first day of the board and of the count.</summary>
	static GameServer.User SecondDay()
	{
		GameServer.User me = GameHarness.Me;
		me.LastLogin = DateTime.Now.AddDays(-1);
		me.LoginCount = 1;
		me["user_login_board_bonuses"].Rows[0]["received_at"] = me.LastLogin.ToString("yyyy-MM-dd HH:mm:ss");
		me["user_login_board_bonuses"].Rows[0]["current_number"] = 1L;
		me["user_login_total_bonuses"].Rows.Clear();
		return me;
	}

	/// <summary>The loading screen with nothing to download and the board bonus taken pushes the login bonus scene, the rest queued.</summary>
	static void LoadingRoutesToTheBonusScenes(params string[] queued)
	{
		DRNetworkUtility.Quest.DeleteQuestParams();
		DRTemporaryGameData.DownloadData.MasterTableNames = new List<string>();

		GameObject screen = LoadingScreen();
		Assert.True(GameHarness.RunUntil(() => DRSceneTransCtrl.Inst.NextSceneName == "LoginBonusScene"), GameHarness.Log());
		Assert.Equal(queued, DRTemporaryGameData.SceneSchedule.Scenes.ToArray());
		UnityEngine.Object.Destroy(screen);
	}

	/// <summary>
	/// J8: a new player (tutorial progress 0) is routed into the tutorial: the current quest is the
	/// tutorial's first quest and route from the masters, the tutorial data is set up, the gold saved,
	/// and the registration scene pushed.
	/// </summary>
	[Fact]
	public void LoadingRoutesANewPlayerIntoTheTutorial()
	{
		GameHarness.LogIn();
		GameHarness.CommonSystemUI();
		Assert.NotNull(DRSceneManager.Inst);
		object progress = GameHarness.Me["user_tutorials"].Rows[0]["progress"];
		GameHarness.Me["user_tutorials"].Rows[0]["progress"] = 0L;
		DRPlayerPrefs.DeleteKey("GoldAmount");
		try {
			LoadingRoutesTo("UserDataRegistrationScene");

			DRDataQuestChain current = DRDataManager.Instance.QuestManager.PlayerCurrentQuest;
			Assert.Equal(900101L, current.Quest.ID);
			Assert.Equal(90010101L, current.Route.ID);
			Assert.True(DRPlayerPrefs.HasKey("GoldAmount"));
		} finally {
			GameHarness.Me["user_tutorials"].Rows[0]["progress"] = progress;
			Reload();
		}
	}

	/// <summary>
	/// J10: the starter unit choice (the Wood one) goes to the server (progress 1 with the initial unit group) and
	/// the client replaces its units and party with the tutorial's rows of that type, the trademark set to it.
	/// </summary>
	[Fact]
	public void StarterUnitReplacesUnitsAndPartyWithTheTutorialRows()
	{
		GameHarness.LogIn();
		GameHarness.CommonSystemUI();
		NoSupportSlots();
		Action restore = KeepUnits();
		try {
			Assert.True(GameHarness.Run<DRPutTutorialInitialUnitNetworkCtrl>(DRConstant.ECommunicationType.PutTutorialInitialUnit, (c, e) => c.Init(EInitialUnitsType.Wood, e)), GameHarness.Log());

			Assert.Equal(new long[] { 3001 }, DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Keys.ToArray());
			Assert.Equal(103L, DRDataManager.Instance.UnitManager.GetPlayerUnitOwned(3001).UnitBase.ID);
			Assert.Equal(3001L, Convert.ToInt64(DRDatabaseManager.Instance.ExecuteScalar("SELECT group_concat(user_unit_id) FROM user_party_units")));
			Assert.Equal(3L, Convert.ToInt64(DRDatabaseManager.Instance.ExecuteScalar("SELECT trademark FROM users WHERE id = " + DRDataUserManager.PlayerID)));
			Assert.Equal(ETutorialProgress.Progress01, DRDataManager.Instance.MiscManager.Tutorial.TutorialProgress);
			Assert.Equal(1L, Convert.ToInt64(GameHarness.Me["user_tutorials"].Rows[0]["progress"]));
			Assert.Contains(GameHarness.Me["user_units"].Rows, r => Convert.ToInt64(r["unit_id"]) == 1003);
		} finally {
			restore();
			Reload();
		}
	}

	/// <summary>
	/// J11: the tutorial after the starter unit. After a restart at progress 1 (the server reload, then the loading
	/// screen) the player holds the starter alone, under the bundled rows' id, in party 1; the battles' results come
	/// from Result1..4 (quests cleared and opened, the player's and the units' exp, the unit records, drop and
	/// reward gold), the enhance and the party from TutorialDatas/3, the evolution from TutorialDatas/4, each
	/// kept to the leader's element; the gacha 99999 draws a unit, keeps the gold sent and ends the tutorial at
	/// the server's date, so the next login routes to the bonus scenes and home.
	/// </summary>
	[Fact]
	public void TutorialResumesAppliesItsDataStepsAndEndsThroughTheGacha()
	{
		GameHarness.LogIn();
		GameHarness.CommonSystemUI();
		Gpgs();
		DRDataManager data = DRDataManager.Instance;
		NoSupportSlots();
		Action restore = KeepUnits();
		try {
			Assert.True(GameHarness.Run<DRPutTutorialInitialUnitNetworkCtrl>(DRConstant.ECommunicationType.PutTutorialInitialUnit, (c, e) => c.Init(EInitialUnitsType.Fire, e)), GameHarness.Log());
			// The app restarted before the first battle: the player reloaded from the server, the tutorial resumed at progress 1.
			LoadingRoutesTo("BattleScene");
			Assert.Equal(new long[] { 1001 }, data.UnitManager.PlayerUnitOwnedDict.Keys.ToArray());
			Assert.Equal(1001L, data.UserManager.Player.LeaderUnit.ID);

			int gold = data.EconomyManager.Gold;
			QuestBattleJobsTests.Result(900101, 50, DRPutQuestResultNetworkCtrl.ResultType.Clear);
			Assert.Equal("900101:1,900201:0", DRDatabaseManager.Instance.ExecuteScalar("SELECT group_concat(quest_id || ':' || clear_count) FROM user_quests"));
			Assert.Equal(gold + 50 + 100, data.EconomyManager.Gold);
			Assert.Equal(20, data.UserManager.Player.Experience);
			Assert.Equal(30, data.UnitManager.GetPlayerUnitOwned(1001).Experience);

			DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData = data.UnitManager.GetPlayerUnitOwned(1001);
			DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel = 1;
			DRPutUnitsGrownNetworkCtrl.Result grown = null;
			DRNetworkEvent<DRPutUnitsGrownNetworkCtrl.Result> grownEvent = new DRNetworkEvent<DRPutUnitsGrownNetworkCtrl.Result>();
			grownEvent.OnSuccess = r => grown = r;
			(DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUnitsGrown, false, false) as DRPutUnitsGrownNetworkCtrl).Init(1001, new List<long>(), grownEvent);
			Assert.Equal(5, grown.Unit.Level);
			Assert.Equal(new long[] { 1001 }, data.UnitManager.PlayerUnitOwnedDict.Keys.ToArray());

			Assert.True(GameHarness.Run<DRPutUserPartyNetworkCtrl>(DRConstant.ECommunicationType.PutUserParty, (c, e) => c.Init(1, e)), GameHarness.Log());
			Assert.Equal(1001L, Convert.ToInt64(DRDatabaseManager.Instance.ExecuteScalar("SELECT group_concat(user_unit_id) FROM user_party_units")));

			DRTemporaryGameData.EvolutionData.EvolutionUnitData = grown.Unit.EvolutionTable.EvolutionList[0].EvolutionUnit;
			DRDataPlayerUnitInstance evolved = null;
			DRNetworkEvent<DRDataPlayerUnitInstance> evolvedEvent = new DRNetworkEvent<DRDataPlayerUnitInstance>();
			evolvedEvent.OnSuccess = u => evolved = u;
			(DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUnitsEvolved) as DRPutUnitsEvolvedNetworkCtrl).Init(1001, 1, new List<long>(), evolvedEvent);
			Assert.Equal(10, evolved.Level);
			Assert.Same(evolved, data.UserManager.Player.LeaderUnit);

			for (int progress = 2; progress <= 4; progress++) {
				data.MiscManager.SetTutorialProgress((ETutorialProgress)progress);
				QuestBattleJobsTests.Result(900301, 50, DRPutQuestResultNetworkCtrl.ResultType.Clear);
			}
			Assert.Equal("900101:1,900201:1,900301:1", DRDatabaseManager.Instance.ExecuteScalar("SELECT group_concat(quest_id || ':' || clear_count) FROM user_quests"));
			Assert.Equal(80, data.UserManager.Player.Experience);
			Assert.Equal(530, data.UnitManager.GetPlayerUnitOwned(1001).Experience);
			Assert.Equal(ECollectionStatus.Discovered, data.UnitManager.EncyclopediaEntryDict[201].CollectionStatus);

			gold = data.EconomyManager.Gold;
			bool done = false;
			new DRTutorialGachaCommunication().StartCommunication(() => done = true);
			Assert.True(GameHarness.RunUntil(() => done, 600), GameHarness.Log());
			DRDataPlayerUnitInstance unit = DRTemporaryGameData.GachaResultData.GachaResultUnitList.Single();
			Assert.Same(unit, data.UnitManager.GetPlayerUnitOwned(unit.ID));
			Assert.Equal(gold, data.EconomyManager.Gold);
			Assert.Equal((long)gold, GameHarness.Me.Get("gold_amount"));
			Assert.Equal((string)GameHarness.Me.Row["tutorial_ended_at"], data.UserManager.Player.TutorialEndDate.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));

			// Back to the title as DRGachaTutorial.GotoTitleScene goes, on the next day: the tutorial's tables cleared, the title
			// chain, on a new scene stack (the battle scene the restart pushed is none that the stand-in's load brings).
			SecondDay();
			GameHarness.CommonSystemUI();
			DRUtility.Data.ClearTableForTutorial();
			bool back = false;
			new DRPreResourceDownloadSceneCommunication(() => back = true, null);
			Assert.True(GameHarness.RunUntil(() => back), GameHarness.Log());
			Assert.True(DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial);
			LoadingRoutesToTheBonusScenes("TotalLoginBonusScene", "NoticeInformationScene", "HomeScene");
		} finally {
			restore();
			Reload();
		}
	}

	/// <summary>
	/// J9: a screen opened yesterday sees the server date pass the login board's change hour and pushes the
	/// date change scene once; the same day, nothing happens.
	/// </summary>
	[Fact]
	public void ServerDatePastTheChangeHourPushesTheDateChangeScene()
	{
		GameHarness.LogIn();
		GameHarness.CommonSystemUI();
		Assert.NotNull(DRSceneManager.Inst);
		GameHarness.FinishTutorial();
		DRDateChangeCheck check = DRDateChangeCheck.Inst;
		check.UpdateSceneOpenTime();
		Assert.False(check.CheckDateChange());

		check.SetSceneOpenTime(DRServerTime.Time.AddDays(-1));
		Assert.True(check.CheckDateChange());
		Assert.Equal("DateChangeScene", DRSceneTransCtrl.Inst.NextSceneName);
		Assert.False(check.CheckDateChange());
	}

	/// <summary>The shared player's units, party and trademark on the server as they are, for a test that chooses a starter to put back.</summary>
	static Action KeepUnits()
	{
		GameServer.User me = GameHarness.Me;
		List<Dictionary<string, object>> units = me["user_units"].Rows.Select(r => new Dictionary<string, object>(r)).ToList();
		List<Dictionary<string, object>> party = me["user_party_units"].Rows.Select(r => new Dictionary<string, object>(r)).ToList();
		long trademark = me.Get("trademark");
		return () => {
			me["user_units"].Rows.Clear();
			me["user_units"].Rows.AddRange(units);
			me["user_party_units"].Rows.Clear();
			me["user_party_units"].Rows.AddRange(party);
			me.Set("trademark", trademark);
		};
	}

	/// <summary>A player in the tutorial has no support slot units: an earlier test's go, on the server and in the client's data.</summary>
	static void NoSupportSlots()
	{
		GameHarness.Me["user_support_slot_units"].Rows.Clear();
		Reload();
	}

	/// <summary>
	/// The app's start: the title chain's GET user brings the player from the server into the database, and the loading
	/// screen, with nothing to download, reads it and pushes the tutorial's scene.
	/// </summary>
	static void LoadingRoutesTo(string scene)
	{
		DRTemporaryGameData.DownloadData.MasterTableNames = new List<string>();
		Assert.True(GameHarness.Run<DRGetUserHomeNetworkCtrl>(DRConstant.ECommunicationType.GetUserHome, (c, e) => c.Init(e)), GameHarness.Log());
		GameObject screen = LoadingScreen();
		Assert.True(GameHarness.RunUntil(() => DRSceneTransCtrl.Inst.NextSceneName == scene), GameHarness.Log());
		UnityEngine.Object.Destroy(screen);
	}

	/// <summary>The loading screen as its scene holds it (the manager, its gauge), started.</summary>
	internal static GameObject LoadingScreen()
	{
		GameObject screen = new GameObject("ResourceDownloadScene");
		screen.SetActive(false);
		screen.AddComponent<DRResourceDownloadUIManager>();
		GameObject gauge = new GameObject("Gauge");
		gauge.transform.parent = screen.transform;
		gauge.AddComponent<UISlider>();
		gauge.AddComponent<DRResourceDownloadGaugeCtrl>().ProgressText = gauge.AddComponent<UILabel>();
		screen.SetActive(true);
		screen.SendMessage("OnStartScene");
		return screen;
	}

	/// <summary>The player's data back from the server, as the title chain and the loading screen bring it.</summary>
	static void Reload()
	{
		Assert.True(GameHarness.Run<DRGetUserHomeNetworkCtrl>(DRConstant.ECommunicationType.GetUserHome, (c, e) => c.Init(e)), GameHarness.Log());
		bool initialized = false;
		GameObject host = new GameObject("DataInitializer");
		host.AddComponent<GameHarness.CoroutineHost>().StartCoroutine(DRDataManager.Instance.InitializeThreaded(() => initialized = true));
		Assert.True(GameHarness.RunUntil(() => initialized), GameHarness.Log());
		UnityEngine.Object.Destroy(host);
	}
}
