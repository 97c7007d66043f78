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
	static GameServer.User Me
	{
		get { return GameHarness.Server.State.FindUser(DRDataManager.Instance.UserManager.Player.ID); }
	}

	/// <summary>Starts a controller as the screens do (DRCommunicationManager) and runs frames until it calls back.</summary>
	static bool Run<T>(DRConstant.ECommunicationType type, Action<T, DRNetworkEventDefault> init) where T : NetworkBase
	{
		bool done = false;
		DRNetworkEventDefault e = new DRNetworkEventDefault();
		e.OnSuccess = () => done = true;
		init(DRCommunicationManager.StartCommunication(type, false, false) as T, e);
		return GameHarness.RunUntil(() => done, 600);
	}

	/// <summary>The common system scene's play games object, its model set as the scene data sets it.</summary>
	static void Gpgs()
	{
		if (DRGpgsUtility.Inst == null) {
			GameObject gpgs = new GameObject("Gpgs");
			gpgs.AddComponent<DRGpgsUtility>().RefGpgsModel = gpgs.AddComponent<DRGpgsModel>();
			GameHarness.RunUntil(() => DRGpgsUtility.Inst != null, 2);
		}
	}

	/// <summary>
	/// J8: the loading screen with nothing left to download sets up the database and the data, waits for the
	/// sound banks, then routes a player past the tutorial: the bonus scenes are queued before the notices,
	/// the party feedback and battle item calls go out, and the first queued scene is pushed.
	/// </summary>
	[Fact]
	public void LoadingRoutesAPlayerPastTheTutorialThroughTheBonusScenes()
	{
		GameHarness.LogIn();
		GameHarness.CommonSystemUI();
		Assert.NotNull(DRSceneManager.Inst);
		Gpgs();
		GameHarness.FinishTutorial();
		// The title chain's GET user brings the finished tutorial into the database the loading screen reads.
		Assert.True(Run<DRGetUserHomeNetworkCtrl>(DRConstant.ECommunicationType.GetUserHome, (c, e) => c.Init(e)), GameHarness.Log());
		DRNetworkUtility.Quest.DeleteQuestParams();
		DRTemporaryGameData.DownloadData.MasterTableNames = new List<string>();
		DRTemporaryGameData.BonusData.GotLoginBoardBonus = true;
		DRTemporaryGameData.BonusData.GotLoginTotalBonus = false;
		DRTemporaryGameData.BonusData.AssistFriendCount = DRTemporaryGameData.BonusData.AssistOtherCount = 0;

		GameObject screen = new GameObject("ResourceDownloadScene");
		screen.SetActive(false);
		screen.AddComponent<DRResourceDownloadUIManager>();
		GameObject gauge = new GameObject("Gauge");
		gauge.transform.parent = screen.transform;
		gauge.AddComponent<UISlider>();
		gauge.AddComponent<DRResourceDownloadGaugeCtrl>().ProgressText = gauge.AddComponent<UILabel>();
		screen.SetActive(true);
		screen.SendMessage("OnStartScene");
		Assert.True(GameHarness.RunUntil(() => DRSceneTransCtrl.Inst.NextSceneName == "LoginBonusScene"), GameHarness.Log());

		Assert.Equal(new[] { "NoticeInformationScene", "HomeScene" }, DRTemporaryGameData.SceneSchedule.Scenes.ToArray());
		Assert.Equal(DRConstant.EQuestResumeState.None, DRTemporaryGameData.SceneSchedule.QuestResumeState);
		Assert.Null(DRTemporaryGameData.DownloadData.MasterTableNames);
		UnityEngine.Object.Destroy(screen);
	}

	/// <summary>
	/// J10: the starter unit choice goes to the server (progress 1 with the initial unit group) and the
	/// client replaces its units and party with the tutorial's rows of that type, the trademark set to it.
	/// </summary>
	[Fact]
	public void StarterUnitReplacesUnitsAndPartyWithTheTutorialRows()
	{
		GameHarness.LogIn();
		GameHarness.CommonSystemUI();
		try {
			Assert.True(Run<DRPutTutorialInitialUnitNetworkCtrl>(DRConstant.ECommunicationType.PutTutorialInitialUnit, (c, e) => c.Init(EInitialUnitsType.Fire, e)), GameHarness.Log());

			Assert.Equal(new long[] { 1001 }, DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Keys.ToArray());
			Assert.Equal(101L, DRDataManager.Instance.UnitManager.GetPlayerUnitOwned(1001).UnitBase.ID);
			Assert.Equal(1001L, Convert.ToInt64(DRDatabaseManager.Instance.ExecuteScalar("SELECT group_concat(user_unit_id) FROM user_party_units")));
			Assert.Equal(1L, Convert.ToInt64(DRDatabaseManager.Instance.ExecuteScalar("SELECT trademark FROM users WHERE id = " + DRDataUserManager.PlayerID)));
			Assert.Equal(ETutorialProgress.Progress01, DRDataManager.Instance.MiscManager.Tutorial.TutorialProgress);
			Assert.Equal(1L, Convert.ToInt64(Me["user_tutorials"].Rows[0]["progress"]));
			Assert.Contains(Me["user_units"].Rows, r => Convert.ToInt64(r["unit_id"]) == 1001);
		} finally {
			Reload();
		}
	}

	/// <summary>
	/// J11: the tutorial gacha asks for gacha 99999 (the id the tutorial screens read too); the drawn unit
	/// is the player's and goes to the result data.
	/// </summary>
	[Fact]
	public void TutorialGachaDrawsAUnit()
	{
		GameHarness.LogIn();
		GameHarness.CommonSystemUI();
		Gpgs();
		Assert.NotNull(DRDataManager.Instance.EconomyManager.GetGachaTable(99999L));
		bool done = false;
		new DRTutorialGachaCommunication().StartCommunication(() => done = true);
		Assert.True(GameHarness.RunUntil(() => done, 600), GameHarness.Log());

		DRDataPlayerUnitInstance unit = DRTemporaryGameData.GachaResultData.GachaResultUnitList.Single();
		Assert.Same(unit, DRDataManager.Instance.UnitManager.GetPlayerUnitOwned(unit.ID));
		Assert.NotNull(Me["user_gachas"].FindBy("gacha_id", 99999L));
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

	/// <summary>The player's data back from the server, as the title chain and the loading screen bring it.</summary>
	static void Reload()
	{
		Assert.True(Run<DRGetUserHomeNetworkCtrl>(DRConstant.ECommunicationType.GetUserHome, (c, e) => c.Init(e)), GameHarness.Log());
		bool initialized = false;
		GameObject host = new GameObject("DataInitializer");
		host.AddComponent<GameHarness.CoroutineHost>().StartCoroutine(DRDataManager.Instance.InitializeThreaded(() => initialized = true));
		Assert.True(GameHarness.RunUntil(() => initialized), GameHarness.Log());
		UnityEngine.Object.Destroy(host);
	}
}
