using System;
using System.Collections.Generic;
using System.Linq;
using DRData;
using UnityEngine;
using Xunit;

/// <summary>
/// Quests, stamina, sortie, battle, continue, retire, clear, resume, gate parties and battle items (J16-J25),
/// each through the network controller or manager the screen starts, against the game server stand-in.
/// </summary>
public class QuestBattleJobsTests
{
	/// <summary>Starts a controller as the screens do and runs frames until its success callback.</summary>
	static void Run<T>(DRConstant.ECommunicationType type, Action<T, Action> init) where T : NetworkBase
	{
		bool done = false;
		init(DRCommunicationManager.StartCommunication(type, false, false) as T, () => done = true);
		Assert.True(GameHarness.RunUntil(() => done, 600), type + " did not succeed" + GameHarness.Log());
	}

	static DRNetworkEventDefault Event(Action done)
	{
		DRNetworkEventDefault e = new DRNetworkEventDefault();
		e.OnSuccess = () => done();
		return e;
	}

	/// <summary>J18 as DRQuestSortieBottomMenu starts it: the quest's prepare with the current party and no helper.</summary>
	internal static void Prepare(long questId, bool overSaved = false)
	{
		// The sortie of a player past the tutorial (the tutorial's own sortie sends nothing), with no sortie of
		// an earlier test saved unless asked to sortie over it.
		GameHarness.FinishTutorial();
		if (!overSaved) {
			DRNetworkUtility.Quest.DeleteQuestParams();
		}
		// The helper as the helper select screen hands it on: another player's record and leader unit.
		GameServer.GameState s = GameHarness.Server.State;
		GameServer.User helper = s.Users.FirstOrDefault(u => u.Uuid == "helper") ?? s.CreateUser("helper", "Helper");
		string leader = s.LeaderUnit(helper);
		DRNetworkUtility.User.ReplaceOtherPlayerData(helper.Csv, leader, s.LeaderEquipment(helper));
		DRTemporaryGameData.DRHelperSelectData.SelectPlayerData = DRDataManager.Instance.UserManager.GetPlayer(helper.Id);
		DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData = DRDataManager.Instance.UnitManager.GetOtherPlayerUnit(DRUtility.Data.GetIDFromCsv(leader));
		Run<DRPutQuestPrepareNetworkCtrl>(DRConstant.ECommunicationType.PutQuestPrepare, (c, done) => {
			DRNetworkEventQuestResume e = new DRNetworkEventQuestResume();
			e.OnSuccess = () => done();
			c.Init(e, helper.Id, DRUtility.Data.GetIDFromCsv(leader), DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData.UnitBase.ID, questId, GameHarness.Me.Get("current_user_party_id"), false, 0);
		});
	}

	/// <summary>J21/J22 as DRContinueTopUIManager and DRBattleClearWindowManager send them; the data the result screen shows.</summary>
	internal static DRPutQuestResultNetworkData Result(long questId, int gold, DRPutQuestResultNetworkCtrl.ResultType type)
	{
		DRPutQuestResultNetworkData result = null;
		DRPutQuestResultNetworkCtrl ctrl = null;
		Run<DRPutQuestResultNetworkCtrl>(DRConstant.ECommunicationType.PutQuestResult, (c, done) => {
			DRNetworkEvent<DRPutQuestResultNetworkData> e = new DRNetworkEvent<DRPutQuestResultNetworkData>();
			e.OnSuccess = d => { result = d; done(); };
			(ctrl = c).Init(questId, gold, 60L, new long[0], type, new List<DRBattleDropData.GetBattleDropInfo>(), new List<DRDataBattleItemManager.FormationItem>(), e);
		});
		// Until the call is gone with its lock, as the next battle's result finds it.
		Assert.True(GameHarness.RunUntil(() => !ctrl, 600), GameHarness.Log());
		return result;
	}

	/// <summary>
	/// J16, J24: the first quest of the story is open, the one after it waits for its clear, the group is listed; the gate
	/// category list (DRQuestCategoryManager of GateQuestCategoryScene) holds the gate category with the gate group.
	/// </summary>
	[Fact]
	public void QuestListShowsOpenAndLockedQuests()
	{
		GameHarness.LogIn();
		DRDataQuestManager quests = DRDataManager.Instance.QuestManager;
		Assert.Contains(quests.GetActiveMainQuestGroupList(), g => g.ID == 1);
		Assert.NotEqual(EQuestStatus.Unavailable, quests.GetQuest(1).Status);
		Assert.True(quests.GetQuest(1).IsAvailable(DRServerTime.Time));
		Assert.Equal(new long[] { 2 }, quests.GetActiveGateQuestCategoryList().Single().QuestGroupList.Select(g => g.ID));
	}

	/// <summary>
	/// J17: the stamina button's popup asks for the settings' cost in stones; its "Yes" recovers the stamina in full at
	/// that cost, and the player record and the stone count follow the server.
	/// </summary>
	[Fact]
	public void StaminaRecoveryWithStonesRefillsStamina()
	{
		GameHarness.LogIn();
		GameHarness.CommonSystemUI();
		GameHarness.Me.Set("stamina", 3L);
		DRDataManager.Instance.UserManager.ReplacePlayerRecord(GameHarness.Me.Csv);
		long stones = GameHarness.Me.Get("magic_stone_amount");
		int cost = DRDataManager.Instance.EconomyManager.CostStaminaRecover;

		DRStaminaRecoveryPopUpButton button = new GameObject("StaminaRecovery").AddComponent<DRStaminaRecoveryPopUpButton>();
		button.OnStaminaRecoverysWindowButtonClick();
		Assert.Equal(string.Format(Localization.Get("Quest_StaminaShortText"), cost), GameHarness.PressMessageBox());
		Assert.Equal(Localization.Get("Quest_StaminaFullText"), GameHarness.PressMessageBox());

		DRDataPlayer player = DRDataManager.Instance.UserManager.Player;
		Assert.Equal(player.StaminaMax, player.Stamina);
		Assert.Equal(stones - cost, DRDataManager.Instance.EconomyManager.MagicStones);

		// With no stone on the client the screen's own check sends nothing after "Yes", though the server would pay.
		GameHarness.Me.Set("stamina", 3L);
		GameHarness.Me.Set("magic_stone_amount", 0L);
		DRDataManager.Instance.UserManager.ReplacePlayerRecord(GameHarness.Me.Csv);
		DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();
		GameHarness.Me.Set("magic_stone_amount", stones);
		typeof(DRStaminaRecoveryPopUpButton).GetField("PushButtonYesNo", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
			.SetValue(button, DRStaminaRecoveryPopUpButton.EMSPopUpPushButtonYesNo.Yes);
		button.OnCloseStaminaPopUp();
		GameHarness.RunUntil(() => false, 60);
		Assert.Equal(3L, GameHarness.Me.Get("stamina"));
		DRDataManager.Instance.UserManager.ReplacePlayerRecord(GameHarness.Me.Csv);
		DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();
		UnityEngine.Object.Destroy(button.gameObject);
	}

	/// <summary>J18, J20, J22, J23: a sortie spends stamina and saves its resume data, a continue spends stones, a clear pays gold and opens the next quest.</summary>
	[Fact]
	public void SortieContinueAndClearFollowTheServer()
	{
		GameHarness.LogIn();
		GameHarness.Me.Set("stamina", 50L);
		Prepare(1);
		Assert.Equal(45, DRDataManager.Instance.UserManager.Player.Stamina);
		Assert.Equal(1, DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest.ID);
		Assert.NotEqual(0, DRNetworkUtility.Quest.GetLastQuestHistoryID());
		DRBattleResumeManager.Load();
		Assert.Equal(DRConstant.BattleResumeType.New, DRBattleResumeManager.BattleResumeType);

		int stones = DRDataManager.Instance.EconomyManager.MagicStones;
		Run<DRPutQuestContinueNetworkCtrl>(DRConstant.ECommunicationType.PutQuestContinue, (c, done) => c.Init(1, 5, Event(done)));
		Assert.Equal(stones - 5, DRDataManager.Instance.EconomyManager.MagicStones);

		long gold = DRDataManager.Instance.EconomyManager.Gold;
		Result(1, 120, DRPutQuestResultNetworkCtrl.ResultType.Clear);
		Assert.Equal(gold + 120, DRDataManager.Instance.EconomyManager.Gold);
		Assert.Equal(1, DRDataManager.Instance.QuestManager.GetQuest(1).ClearCount);
		Assert.Equal(EQuestStatus.NotCleared, DRDataManager.Instance.QuestManager.GetQuest(2).Status);
	}

	/// <summary>J21: giving up reports a failed result; nothing is paid and the resume data is gone.</summary>
	[Fact]
	public void RetireReportsAFailedResult()
	{
		GameHarness.LogIn();
		GameHarness.Me.Set("stamina", 50L);
		Prepare(1);
		long gold = DRDataManager.Instance.EconomyManager.Gold;
		int clears = DRDataManager.Instance.QuestManager.GetQuest(1).ClearCount;

		Result(1, 500, DRPutQuestResultNetworkCtrl.ResultType.GiveUp);

		Assert.Equal(gold, DRDataManager.Instance.EconomyManager.Gold);
		Assert.Equal(clears, DRDataManager.Instance.QuestManager.GetQuest(1).ClearCount);
		Assert.False(DRPlayerPrefs.HasKey("LastQuestUserPartyId"));
		Assert.Null(GameHarness.Me["user_parties"].Find(GameHarness.Me.Get("current_user_party_id"))["sortie_status"]);
	}

	/// <summary>J24: a cleared gate quest leaves the party out until its return time; forcing it back costs gold and frees it.</summary>
	[Fact]
	public void GatePartyIsForcedBackWithItsPossessions()
	{
		GameHarness.LogIn();
		GameHarness.Me.Set("stamina", 50L);
		long partyId = GameHarness.Me.Get("current_user_party_id");
		Prepare(3);
		Run<DRPutQuestResultNetworkCtrl>(DRConstant.ECommunicationType.PutQuestResult, (c, done) =>
			c.Init(3, 300, 60L, new long[0], DRPutQuestResultNetworkCtrl.ResultType.Clear, new List<DRBattleDropData.GetBattleDropInfo>(), new List<DRDataBattleItemManager.FormationItem>(), Event(done)));
		DRDataParty party = DRDataManager.Instance.UnitManager.GetPlayerParty(partyId);
		Assert.NotNull(party.SortieStatus);
		Assert.NotNull(party.FeedbackScheduledTime);
		long gold = DRDataManager.Instance.EconomyManager.Gold;

		Run<DRPutUserPartyPossessionNetworkCtrl>(DRConstant.ECommunicationType.PutUserPartyPossession, (c, done) => {
			DRNetworkEvent<DRPutQuestResultNetworkData> e = new DRNetworkEvent<DRPutQuestResultNetworkData>();
			e.OnSuccess = d => done();
			c.Init(partyId, DRPutUserPartyPossessionNetworkCtrl.EFeedbackType.ForceByGold, e);
		});

		Assert.Equal(gold - 100, DRDataManager.Instance.EconomyManager.Gold);
		Assert.Null(DRDataManager.Instance.UnitManager.GetPlayerParty(partyId).SortieStatus);
	}

	/// <summary>J25: crafting spends the recipe's materials and adds the item; disposal answers with the items held.</summary>
	[Fact]
	public void CraftingABattleItemSpendsItsMaterials()
	{
		GameHarness.LogIn();
		GameServer.GameState s = GameHarness.Server.State;
		// What the player holds now (other tests add items and materials).
		Func<string, string, long> held = (table, key) => { Dictionary<string, object> r = GameHarness.Me[table].FindBy(key, 1L); return r == null ? 0 : Convert.ToInt64(r["amount"]); };
		long items = held("user_battle_items", "battle_item_id"), materials = held("user_battle_item_materials", "battle_item_material_id");
		long recipe = s.Add(GameHarness.Me, "user_battle_item_recipes", "user_id", GameHarness.Me.Id, "battle_item_recipe_id", 1L, "status", 1L);
		s.AddAmount(GameHarness.Me, "user_battle_item_materials", "battle_item_material_id", 1L, 5L);

		Run<DRPostUserBattleItemNetworkCtrl>(DRConstant.ECommunicationType.PostUserBattleItem, (c, done) => c.Init(recipe, 2, Event(done)));

		Assert.Equal(items + 2, DRDataManager.Instance.BattleItemManager.GetBattleItemOwned(1).Amount);
		Assert.Equal(materials + 1, DRDataManager.Instance.BattleItemManager.GetBattleItemMaterialOwned(1).Amount);
	}
	/// <summary>J18, J23: a sortie over the saved data of one never finished saves its own start, as a cut-off battle resumes it.</summary>
	[Fact]
	public void SortieOverUnfinishedSavedDataSavesItsStart()
	{
		GameHarness.LogIn();
		GameHarness.Me.Set("stamina", 50L);
		Prepare(1);
		Assert.True(DRBattleResumeManager.IsExists);
		Prepare(1, true);
		DRBattleResumeManager.Load();
		Assert.Equal(DRConstant.BattleResumeType.New, DRBattleResumeManager.BattleResumeType);
		Result(1, 0, DRPutQuestResultNetworkCtrl.ResultType.GiveUp);
	}

	/// <summary>
	/// J23: after a sortie cut off, the loading screen finds its saved data, prepares the quest again from it and
	/// queues the save data check scene after the notices; its "resume" reads the battle data back.
	/// </summary>
	[Fact]
	public void InterruptedSortieIsResumedFromItsSavedData()
	{
		GameHarness.LogIn();
		GameHarness.CommonSystemUI();
		TutorialRoutingJobsTests.Gpgs();
		GameHarness.Me.Set("stamina", 50L);
		Prepare(1);
		// The title chain's GET user brings the finished tutorial into the database the loading screen reads.
		Run<DRGetUserHomeNetworkCtrl>(DRConstant.ECommunicationType.GetUserHome, (c, done) => c.Init(Event(done)));
		DRTemporaryGameData.DownloadData.MasterTableNames = new List<string>();
		DRTemporaryGameData.BonusData.GotLoginBoardBonus = DRTemporaryGameData.BonusData.GotLoginTotalBonus = false;
		DRTemporaryGameData.BonusData.AssistFriendCount = DRTemporaryGameData.BonusData.AssistOtherCount = 0;
		// Not the scenes an earlier test's loading screen queued.
		DRTemporaryGameData.SceneSchedule.Scenes = null;
		long history = DRNetworkUtility.Quest.GetLastQuestHistoryID();

		GameObject screen = TutorialRoutingJobsTests.LoadingScreen();
		Assert.True(GameHarness.RunUntil(() => DRTemporaryGameData.SceneSchedule.Scenes != null && DRTemporaryGameData.SceneSchedule.Scenes.Contains("BattleSaveDataCheckScene")), GameHarness.Log());
		UnityEngine.Object.Destroy(screen);

		Assert.Equal(DRConstant.EQuestResumeState.Resumable, DRTemporaryGameData.SceneSchedule.QuestResumeState);
		Assert.Equal("NoticeInformationScene", DRSceneTransCtrl.Inst.NextSceneName);
		Assert.Equal(new[] { "BattleSaveDataCheckScene" }, DRTemporaryGameData.SceneSchedule.Scenes.ToArray());
		Assert.NotEqual(history, DRNetworkUtility.Quest.GetLastQuestHistoryID());
		DRBattleResumeManager.Load();
		Assert.Equal(DRConstant.BattleResumeType.New, DRBattleResumeManager.BattleResumeType);
		Result(1, 0, DRPutQuestResultNetworkCtrl.ResultType.GiveUp);
	}

	/// <summary>
	/// J25: a formation is held to the stock and the item's formation limit; the items a cut-off battle used are
	/// disposed of on the server and taken off the formation.
	/// </summary>
	[Fact]
	public void BattleItemsUsedFromTheFormationAreDisposed()
	{
		GameHarness.LogIn();
		GameHarness.Server.State.AddAmount(GameHarness.Me, "user_battle_items", "battle_item_id", 1L, 0L);
		Dictionary<string, object> row = GameHarness.Me["user_battle_items"].FindBy("battle_item_id", 1L);
		row["amount"] = 4L;
		DRDataBattleItemManager items = DRDataManager.Instance.BattleItemManager;
		items.ReplaceRecord("user_battle_items", GameHarness.Me["user_battle_items"].Csv(row));
		DRDataBattleItemManager.FormationItem[] formation = new DRDataBattleItemManager.FormationItem[DRConstant.BattleItemFormationCount];
		formation[0] = new DRDataBattleItemManager.FormationItem(1, 9);
		items.SaveItemFormation(formation);
		Assert.Equal(3, items.CurrentFormationItems[0].Amount);
		// What DRBattleItemManager.SaveUsedItems records when the battle saves its resume data.
		items.SaveUsedItems(new List<DRDataBattleItemManager.FormationItem> { new DRDataBattleItemManager.FormationItem(1, 2) });

		Run<DRPostUserBattleItemDisposalNetworkCtrl>(DRConstant.ECommunicationType.PostUserBattleItemDisposal, (c, done) => c.Init(Event(done)));

		Assert.Equal(2L, row["amount"]);
		Assert.Equal(2, items.GetBattleItemOwned(1).Amount);
		Assert.Equal(1, items.CurrentFormationItems[0].Amount);
		Assert.Empty(items.UsedFormationItems);
		items.SaveItemFormation(new DRDataBattleItemManager.FormationItem[DRConstant.BattleItemFormationCount]);
	}

	/// <summary>
	/// J25: a saved formation naming an item the masters no longer hold loads, after the loading screen's data
	/// initialization, with that slot empty, and the formation screen saves it again.
	/// </summary>
	[Fact]
	public void SavedFormationWithAnItemNoLongerInTheMastersSaves()
	{
		GameHarness.LogIn();
		DRPlayerPrefs.SetString("BattleItemFormation", "{\"data\":[{\"id\":2,\"amount\":1},{},{}]}");
		bool initialized = false;
		GameObject host = new GameObject("DataInitializer");
		host.AddComponent<GameHarness.CoroutineHost>().StartCoroutine(DRDataManager.Instance.InitializeThreaded(() => initialized = true));
		Assert.True(GameHarness.RunUntil(() => initialized), GameHarness.Log());
		UnityEngine.Object.Destroy(host);

		DRDataBattleItemManager items = DRDataManager.Instance.BattleItemManager;
		items.SaveItemFormation(items.CurrentFormationItems);
		Assert.Null(items.CurrentFormationItems[0]);
		Assert.Equal("{\"data\":[{},{},{}]}", DRPlayerPrefs.GetString("BattleItemFormation"));
	}
}
