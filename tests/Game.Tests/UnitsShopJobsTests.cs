using System;
using System.Collections.Generic;
using System.Linq;
using DRData;
using UnityEngine;
using Xunit;

/// <summary>
/// J26-J35 and J40-J42: units, parties, equipment, shop exchanges, gacha, exchanges and purchases, each
/// through the network control class the screen starts, against the server stand-in.
/// </summary>
public class UnitsShopJobsTests
{
	static DRDataManager Data { get { return DRDataManager.Instance; } }

	/// <summary>Logs in with the tutorial finished (the calls below are refused or simulated before it).</summary>
	static void Ready()
	{
		GameHarness.LogIn();
		GameHarness.GlobalCalculateManager();
		GameHarness.FinishTutorial();
	}

	/// <summary>Gives back the currencies a test spent, as a users row in a reply would, for the tests that follow.</summary>
	static void Refill()
	{
		GameHarness.Me.Set("magic_stone_amount", 30L);
		GameHarness.Me.Set("friend_point", 1000L);
		Data.UserManager.ReplacePlayerRecord(GameHarness.Me.Csv);
		Data.EconomyManager.ResetCurrencyParameters();
	}

	/// <summary>A new unit on the server, handed to the client as a server reply hands it.</summary>
	static DRDataPlayerUnitInstance NewUnit(long unitId)
	{
		long id = GameHarness.Server.State.AddUnit(GameHarness.Me, unitId);
		Data.UnitManager.ReplacePlayerUnitRecord(GameHarness.Me["user_units"].Csv(GameHarness.Me["user_units"].Find(id)));
		return Data.UnitManager.GetPlayerUnitOwned(id);
	}

	/// <summary>The scene object that finishes purchases in the background, as the common system scene holds it.</summary>
	static DRBGCommunicationManager Background()
	{
		if (DRBGCommunicationManager.Instance == null) {
			GameObject host = new GameObject("DRBGCommunicationManager");
			host.AddComponent<JALMEVIOPaymentController>();
			host.AddComponent<DRBGCommunicationManager>();
		}
		return DRBGCommunicationManager.Instance;
	}

	/// <summary>
	/// PushScene("PurchaseMagicStoneScene") from the Other screen once the background manager's first step (10 s after
	/// login) has initialised billing and asked the store: the shop catalogue is fetched (after the wait popup, a prefab
	/// of the common scene), the store asked about its products, and the scene pushed.
	/// </summary>
	static void OpenShop()
	{
		string prev = DRTemporaryGameData.DRSceneNameHistory.PrevSceneName, now = DRTemporaryGameData.DRSceneNameHistory.NowSceneName;
		Background().GetComponent<JALMEVIOPaymentController>().ProductListAndroid = null;
		GameHarness.RunUntil(() => false, 330);
		Assert.False(Background().ConsumeMagicStoneCtrl.Progress);
		GameHarness.CommonSystemUI();
		new GameObject("OtherTopSceneRoot").AddComponent<DRSceneRootComp>();
		Run(() => DRSceneTransCtrl.Inst.NowSceneName == "OtherTopScene");
		DRDatabaseManager.Instance.ExecuteNonQuery("DELETE FROM shop_items");
		new GameObject("PurchaseMagicStoneSceneRoot").AddComponent<DRSceneRootComp>();
		DRSceneTransCtrl.Inst.PushScene("PurchaseMagicStoneScene");
		Run(() => DRSceneTransCtrl.Inst.NowSceneName == "PurchaseMagicStoneScene");
		// The shop is no scene for the tests that follow to go back to.
		DRTemporaryGameData.DRSceneNameHistory.PrevSceneName = prev;
		DRTemporaryGameData.DRSceneNameHistory.NowSceneName = now;
	}

	static T Start<T>(DRConstant.ECommunicationType type) where T : NetworkBase
	{
		return (T)DRCommunicationManager.StartCommunication(type);
	}

	static DRNetworkEventDefault Done(Action onSuccess)
	{
		DRNetworkEventDefault e = new DRNetworkEventDefault();
		e.OnSuccess = () => onSuccess();
		return e;
	}

	static void Run(Func<bool> done)
	{
		Assert.True(GameHarness.RunUntil(done), "did not finish" + GameHarness.Log());
	}

	/// <summary>J26: the favourite flag is stored, and the favourite sort puts it first.</summary>
	[Fact]
	public void FavouriteIsStoredAndSortsFirst()
	{
		Ready();
		DRDataPlayerUnitInstance plain = NewUnit(1001), favourite = NewUnit(1001);
		bool done = false;
		DRNetworkEventDefault e = Done(() => done = true);
		Start<DRPutUnitsFavoriteNetworkCtrl>(DRConstant.ECommunicationType.PutUnitsFavorite).Init(favourite.ID, DRPutUnitsFavoriteNetworkCtrl.EState.Favorite, e);
		Run(() => done);

		Assert.True(Data.UnitManager.GetPlayerUnitOwned(favourite.ID).Favorite);
		Dictionary<long, bool> filter;
		List<DRDataPlayerUnitInstance> list = new List<DRDataPlayerUnitInstance> { Data.UnitManager.GetPlayerUnitOwned(plain.ID), Data.UnitManager.GetPlayerUnitOwned(favourite.ID) };
		list = DRSortUtility.SortPlayerUnitListData(DRSortUtility.SortTypeID.UnitFavorite, DRSortUtility.ListOrderTypeID.DescendingOrder, list, out filter);
		Assert.Equal(favourite.ID, list[0].ID);
		Assert.Equal(DRSortUtility.SortTypeID.UnitFavorite, DRSortUtility.GetSaveSortType(DRSortUtility.ListTypeID.UnitDataList));
	}

	/// <summary>U6: a level sort turns round with the order, and the chosen order is kept.</summary>
	[Fact]
	public void LevelSortFollowsTheOrder()
	{
		Ready();
		DRDataPlayerUnitInstance low = NewUnit(1001), high = NewUnit(1001);
		GameHarness.Me["user_units"].Find(high.ID)["level"] = 9L;
		Data.UnitManager.ReplacePlayerUnitRecord(GameHarness.Me["user_units"].Csv(GameHarness.Me["user_units"].Find(high.ID)));
		Dictionary<long, bool> filter;
		foreach (DRSortUtility.ListOrderTypeID order in new[] { DRSortUtility.ListOrderTypeID.DescendingOrder, DRSortUtility.ListOrderTypeID.AscendingOrder }) {
			List<DRDataPlayerUnitInstance> list = new List<DRDataPlayerUnitInstance> { Data.UnitManager.GetPlayerUnitOwned(low.ID), Data.UnitManager.GetPlayerUnitOwned(high.ID) };
			list = DRSortUtility.SortPlayerUnitListData(DRSortUtility.SortTypeID.Level, order, list, out filter);
			Assert.Equal(order == DRSortUtility.ListOrderTypeID.DescendingOrder ? high.ID : low.ID, list[0].ID);
			Assert.Equal(order, DRSortUtility.GetSaveSortOrderType(DRSortUtility.ListTypeID.UnitDataList));
		}
	}

	/// <summary>J27: two units sold at once leave the box and pay their price in gold.</summary>
	[Fact]
	public void SellingTwoUnitsRemovesThemAndPaysGold()
	{
		Ready();
		DRDataPlayerUnitInstance a = NewUnit(1001), b = NewUnit(1002);
		long gold = GameHarness.Me.Get("gold_amount");
		bool done = false;
		Start<DRDeleteUnitNetworkCtrl>(DRConstant.ECommunicationType.DeleteUnit).Init(new List<long> { a.ID, b.ID }, Done(() => done = true));
		Run(() => done);

		Assert.Null(Data.UnitManager.GetPlayerUnitOwned(a.ID, false));
		Assert.Null(Data.UnitManager.GetPlayerUnitOwned(b.ID, false));
		Assert.Equal(gold + 300, Data.EconomyManager.Gold);
	}

	/// <summary>J28: enhancing feeds the material's composition exp to the base and deletes the material.</summary>
	[Fact]
	public void EnhanceFeedsTheMaterialToTheBase()
	{
		Ready();
		DRDataPlayerUnitInstance unit = NewUnit(1001), material = NewUnit(1002);
		DRPutUnitsGrownNetworkCtrl.Result result = null;
		DRNetworkEvent<DRPutUnitsGrownNetworkCtrl.Result> e = new DRNetworkEvent<DRPutUnitsGrownNetworkCtrl.Result>();
		e.OnSuccess = r => result = r;
		Start<DRPutUnitsGrownNetworkCtrl>(DRConstant.ECommunicationType.PutUnitsGrown).Init(unit.ID, new List<long> { material.ID }, e);
		Run(() => result != null);

		Assert.Equal(unit.ID, result.Unit.ID);
		Assert.Equal(80, result.Unit.Experience);
		Assert.Equal(DRConstant.EGrownStatus.Good, result.Status);
		Assert.Null(Data.UnitManager.GetPlayerUnitOwned(material.ID, false));
	}

	/// <summary>J29: evolving turns the base into the pattern's unit and uses up the material.</summary>
	[Fact]
	public void EvolveTurnsTheBaseIntoThePatternsUnit()
	{
		Ready();
		DRDataPlayerUnitInstance unit = NewUnit(1001), material = NewUnit(1002);
		DRDataPlayerUnitInstance result = null;
		DRNetworkEvent<DRDataPlayerUnitInstance> e = new DRNetworkEvent<DRDataPlayerUnitInstance>();
		e.OnSuccess = r => result = r;
		Start<DRPutUnitsEvolvedNetworkCtrl>(DRConstant.ECommunicationType.PutUnitsEvolved).Init(unit.ID, 1, new List<long> { material.ID }, e);
		Run(() => result != null);

		Assert.Equal(unit.ID, result.ID);
		Assert.Equal(1002, result.PlayerUnitBase.ID);
		Assert.Null(Data.UnitManager.GetPlayerUnitOwned(material.ID, false));
	}

	/// <summary>J29's own check on the unit list: a base is evolvable only at its level cap with a pattern's material owned besides it.</summary>
	[Fact]
	public void EvolutionIsRefusedWithoutTheMaterial()
	{
		Ready();
		DRDataPlayerUnitInstance unit = NewUnit(1001);
		GameHarness.Me["user_units"].Find(unit.ID)["level"] = (long)unit.LevelMax;
		Data.UnitManager.ReplacePlayerUnitRecord(GameHarness.Me["user_units"].Csv(GameHarness.Me["user_units"].Find(unit.ID)));
		// The list's icon, inactive as the list keeps it until shown, holding the unit as SetUpUnitData sets it.
		GameObject host = new GameObject("UnitIcon");
		host.SetActive(false);
		DRSelectUnitData icon = host.AddComponent<DRSelectUnitData>();
		typeof(DRSelectableUnitIconBase).GetField("PlayerUnitData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(icon, Data.UnitManager.GetPlayerUnitOwned(unit.ID));
		Func<bool> possible = () => (bool)typeof(DRSelectUnitData).GetMethod("CheckPossibleEvolution", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(icon, null);
		// Units of the material's kind that other tests left are out of the box for the check.
		List<DRDataPlayerUnitInstance> others = Data.UnitManager.PlayerUnitOwnedDict.Values.Where(u => u.PlayerUnitBase.ID == 1002).ToList();
		others.ForEach(u => Data.UnitManager.PlayerUnitOwnedDict.Remove(u.ID));
		try {
			Assert.False(possible());
			NewUnit(1002);
			Assert.True(possible());
		} finally {
			others.ForEach(u => Data.UnitManager.PlayerUnitOwnedDict[u.ID] = u);
			UnityEngine.Object.DestroyImmediate(host);
		}
	}

	/// <summary>J30: the party sent is stored with its units in order and its support slot.</summary>
	[Fact]
	public void PartyEditIsStored()
	{
		Ready();
		DRDataPlayerUnitInstance a = NewUnit(1001), b = NewUnit(1002), support = NewUnit(1001);
		long party = GameHarness.Me.Get("current_user_party_id");
		bool done = false;
		DRPutUserPartyNetworkCtrl ctrl = Start<DRPutUserPartyNetworkCtrl>(DRConstant.ECommunicationType.PutUserParty);
		ctrl.SetPartyInfo(party, new List<long> { b.ID, a.ID });
		ctrl.SetSupportSlotInfo(new List<DRConstant.SupportSlot> { new DRConstant.SupportSlot(party, support, 1, 1) });
		ctrl.Init(party, Done(() => done = true));
		Run(() => done);

		DRDataParty stored = Data.UnitManager.PlayerPartyOrderedList.First(p => p.ID == party);
		Assert.Equal(new[] { b.ID, a.ID }, stored.PlayerUnitList.Where(u => u != null).Select(u => u.ID).ToArray());
		Assert.Contains(stored.SupportSlots.SelectMany(r => r), s => s.DBData != null && s.DBData.PlayerUnit != null && s.DBData.PlayerUnit.ID == support.ID);
	}

	/// <summary>
	/// J31: equipment moves onto a unit and is not for sale there; taken off, it is gone on both sides (GET user
	/// too); sold equipment leaves the box for gold.
	/// </summary>
	[Fact]
	public void EquipThenSellEquipment()
	{
		Ready();
		DRDataPlayerUnitInstance unit = NewUnit(1001);
		long equipment = GameHarness.Server.State.AddEquipment(GameHarness.Me, 1);
		Data.EquipmentManager.ReplaceUserEquipments(GameHarness.Me["user_equipments"].Csv(GameHarness.Me["user_equipments"].Find(equipment)), true);
		DRDataPlayerUnitInstance equipped = null;
		DRNetworkEvent<DRDataPlayerUnitInstance> e = new DRNetworkEvent<DRDataPlayerUnitInstance>();
		e.OnSuccess = r => equipped = r;
		Start<DRPutUnitsEquipmentNetworkCtrl>(DRConstant.ECommunicationType.PutUnitsEquipment).Init(unit.ID, equipment, e);
		Run(() => equipped != null);
		Assert.Equal(equipment, Data.UnitManager.GetPlayerUnitOwned(unit.ID).UserEquipment.ID);

		// Equipment a unit wears is not for sale: a notice.
		GameHarness.CommonSystemUI();
		Start<DRDeleteEquipmentNetworkCtrl>(DRConstant.ECommunicationType.DeleteEquipment).Init(new List<long> { equipment }, Done(() => { }));
		Assert.Equal(Localization.Get("Common_Close"), GameHarness.CloseErrorPopUp());
		// Taken off, it is thrown away on both sides, and GET user does not bring it back.
		equipped = null;
		Start<DRPutUnitsEquipmentNetworkCtrl>(DRConstant.ECommunicationType.PutUnitsEquipment).Init(unit.ID, null, e);
		Run(() => equipped != null);
		Assert.True(GameHarness.Run<DRGetUserHomeNetworkCtrl>(DRConstant.ECommunicationType.GetUserHome, (c, done) => c.Init(done)), GameHarness.Log());
		Assert.Null(Data.EquipmentManager.GetMyUserEquipment(equipment));

		long other = GameHarness.Server.State.AddEquipment(GameHarness.Me, 1);
		Data.EquipmentManager.ReplaceUserEquipments(GameHarness.Me["user_equipments"].Csv(GameHarness.Me["user_equipments"].Find(other)), true);
		bool sold = false;
		Start<DRDeleteEquipmentNetworkCtrl>(DRConstant.ECommunicationType.DeleteEquipment).Init(new List<long> { other }, Done(() => sold = true));
		Run(() => sold);
		Assert.Null(Data.EquipmentManager.GetMyUserEquipment(other));
	}

	/// <summary>J32: a unit box expansion paid with stones raises the box size; without the stones it is refused.</summary>
	[Fact]
	public void BoxExpansionIsPaidWithStonesAndRefusedWithout()
	{
		Ready();
		OpenShop();
		DRDataShopProduct product = Data.EconomyManager.ProductExpansionUnitsDict[EPlatformType.Android];
		GameHarness.Me.Set("magic_stone_amount", 5L);
		int max = Data.UnitManager.UnitCountMyMax;
		bool done = false;
		Start<DRPostShopExchangeNetworkCtrl>(DRConstant.ECommunicationType.PostShopExchange).Init(product.ID, GARVONO.JALMEVIODataObject.fullPrinevoPurchaseRate, Done(() => done = true));
		Run(() => done);
		Assert.Equal(max + product.Item.Amount, Data.UnitManager.UnitCountMyMax);
		Assert.Equal(0, Data.EconomyManager.MagicStones);
		Assert.False(Background().PurchaseNetworkCtrl.HasItemPurchaseTransaction);

		GameHarness.RunUntil(() => false, 3);
		done = false;
		Start<DRPostShopExchangeNetworkCtrl>(DRConstant.ECommunicationType.PostShopExchange).Init(product.ID, GARVONO.JALMEVIODataObject.fullPrinevoPurchaseRate, Done(() => done = true));
		GameHarness.RunUntil(() => done, 100);
		Assert.False(done);
		Assert.Equal(max + product.Item.Amount, Data.UnitManager.UnitCountMyMax);
		DRBGPurchaseNetworkCtrl.DeleteItemPurchaseTransactionID();
		Refill();
	}

	/// <summary>What the gacha screen's parts hear when a draw's result is in.</summary>
	class GachaResultReceiver : MonoBehaviour
	{
		public bool Done;

		void OnSuccessGachaCommunication() { Done = true; }
	}

	/// <summary>
	/// J33, J34: a paid, a friend point and a ticket draw, each through its button on the gacha screen (the friend one
	/// takes the gacha the screen shows as active), pay their currency and hand the drawn unit to the result data.
	/// </summary>
	[Fact]
	public void PaidFriendAndTicketDrawsAddUnits()
	{
		Ready();
		GameHarness.CommonSystemUI();
		GameHarness.Me.Set("magic_stone_amount", 5L);
		GameHarness.Me.Set("friend_point", 200L);
		GameHarness.Server.State.Grant(GameHarness.Me, 1003, 1, 1);
		DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData = Data.EconomyManager.GetGachaTable(2);
		DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaConsumeType = EGachaConsumptionAmountConsumeType.MagicStone;
		GameObject screen = new GameObject("GachaTopGachaCommunication");
		screen.transform.parent = DRSceneManager.Inst.NowSceneObj.transform;
		DRGachaTopGachaCommunicationController buttons = screen.AddComponent<DRGachaTopGachaCommunicationController>();
		GachaResultReceiver result = screen.AddComponent<GachaResultReceiver>();
		foreach (string button in new[] { "OnClickOnceRareGachaButton", "OnClickOnceFriendGachaButton", "OnClickTicketGachaButton" }) {
			screen.SendMessage(button, Data.EconomyManager.GetGachaTable(3));
			result.Done = false;
			buttons.StartCommunication();
			Run(() => result.Done);
			DRDataPlayerUnitInstance unit = DRTemporaryGameData.GachaResultData.GachaResultUnitList.Single();
			Assert.Same(unit, Data.UnitManager.GetPlayerUnitOwned(unit.ID));
			GameHarness.RunUntil(() => false, 3);
		}
		Assert.Equal(0, Data.EconomyManager.MagicStones);
		Assert.Equal(0, Data.EconomyManager.FriendPoints);
		Assert.Equal(0L, Convert.ToInt64(GameHarness.Me["user_tickets"].FindBy("ticket_id", 1L)["amount"]));
		UnityEngine.Object.Destroy(screen);
		Refill();
	}

	/// <summary>
	/// J35: fragment souls and rings buy their rewards into the present box, and the exchange lists follow each reward's
	/// limit (the fragment reward once, the ring reward without one); a friend point charge adds points.
	/// </summary>
	[Fact]
	public void FragmentAndRingExchangesAndFriendPointCharge()
	{
		Ready();
		Assert.Single(Data.EconomyManager.GetFragmentSoulExchangeRewardList(EExchangeType.Material));
		Assert.Single(Data.EconomyManager.GetRingExchangeRewardList(EExchangeType.Material));
		GameHarness.Me.Set("fragment_soul_amount", 1L);
		GameHarness.Me.Set("ring_amount", 1L);
		List<DRDataPresent> souls = null, rings = null;
		DRNetworkEvent<List<DRDataPresent>> e = new DRNetworkEvent<List<DRDataPresent>>();
		e.OnSuccess = r => souls = r;
		Start<DRPutUserFragmentSoulExchangeNetworkCtrl>(DRConstant.ECommunicationType.PutUserFragmentSoulExchange).Init(1, e);
		Run(() => souls != null);
		e = new DRNetworkEvent<List<DRDataPresent>>();
		e.OnSuccess = r => rings = r;
		Start<DRPutUserRingExchangeNetworkCtrl>(DRConstant.ECommunicationType.PutUserRingExchange).Init(1, e);
		Run(() => rings != null);
		Assert.Same(souls.Single(), Data.EconomyManager.GetPresent(souls[0].ID));
		Assert.Same(rings.Single(), Data.EconomyManager.GetPresent(rings[0].ID));
		Assert.Equal(0, Data.EconomyManager.FragmentSoul);
		Assert.Equal(0, Data.EconomyManager.Ring);
		Assert.Empty(Data.EconomyManager.GetFragmentSoulExchangeRewardList(EExchangeType.Material));
		Assert.Single(Data.EconomyManager.GetRingExchangeRewardList(EExchangeType.Material));

		int points = Data.EconomyManager.FriendPoints;
		bool charged = false;
		Start<DRPutUserFriendPointChargeNetworkCtrl>(DRConstant.ECommunicationType.PutUserFriendPointCharge).Init(Done(() => charged = true));
		Run(() => charged);
		Assert.Equal(points + 100, Data.EconomyManager.FriendPoints);
	}

	/// <summary>
	/// J40: on a new device, the shop scene is pushed with the catalogue in the shop tables (stones for sale, expansions
	/// for stones) and the store's listing of the Android products.
	/// </summary>
	[Fact]
	public void ShopCatalogueFillsTheShopTables()
	{
		GameHarness.NewDevice();
		Ready();
		OpenShop();
		Assert.Equal("stone10", Background().GetComponent<JALMEVIOPaymentController>().ProductListAndroid.Single().productId);
		Assert.Equal("stone10", Data.EconomyManager.ShopPaidCurrency.ProductListDict[EPlatformType.Android].Single().ProductID);
		Assert.Equal(EItemType.FriendIncrease, (EItemType)Data.EconomyManager.ProductExpansionFriendsDict[EPlatformType.Android].Item.Item.ID);
		Assert.Equal(EConsumeType.PaidCurrency, Data.EconomyManager.ProductExpansionEquipmentsDict[EPlatformType.Android].Currency);
	}

	/// <summary>
	/// J41: the shop row's button, its confirm popup answered yes, asks the store to buy the product; the store answers
	/// unpaid, so the purchase ends on the cancel path, whose notice is pressed, and no stones are granted.
	/// </summary>
	[Fact]
	public void UnpaidMagicStonePurchaseGrantsNothing()
	{
		Ready();
		OpenShop();
		int stones = Data.EconomyManager.MagicStones;
		string answer = null;
		Action<string> unpaid = error => answer = error;
		GoogleIABManager.purchaseFailedEvent += unpaid;
		DRBootPurchaseMagicStoneButton row = GameHarness.ScreenObject<DRBootPurchaseMagicStoneButton>();
		row.SetUpPurchaseMagicStoneData(Data.EconomyManager.ShopPaidCurrency.ProductListDict[EPlatformType.Android].Single(), null);
		row.OnClickPurchaseButton();
		GameHarness.PressMessageBox();
		Assert.Equal(Localization.Get("Communication_Purchase_Cancel"), GameHarness.PressMessageBox());
		GoogleIABManager.purchaseFailedEvent -= unpaid;
		UnityEngine.Object.Destroy(row.gameObject);
		Assert.Equal("unpaid: stone10", answer);
		Assert.Equal(stones, Data.EconomyManager.MagicStones);
		Assert.False(DRPostMagicStonePurchaseNetworkCtrl.ShouldInitRetry());
	}

	/// <summary>J42: an exchange begun but not completed is finished by the background manager's polling.</summary>
	[Fact]
	public void PendingExchangeIsCompletedInTheBackground()
	{
		Ready();
		DRBGCommunicationManager manager = Background();
		GameHarness.Me.Set("magic_stone_amount", 5L);
		long transaction = GameHarness.Server.State.NextId();
		GameHarness.Server.State.Transactions[transaction.ToString()] = 2;
		int max = Data.UnitManager.UnitCountMyMax;
		DRBGPurchaseNetworkCtrl.SaveFailedTransactionID(transaction);
		Run(() => !manager.PurchaseNetworkCtrl.HasItemPurchaseTransaction);
		Assert.Equal(max + 5, Data.UnitManager.UnitCountMyMax);
		Refill();
	}

	/// <summary>
	/// J42: on a new device, once the background manager's first steps are done, the receipt store takes receipts until
	/// it holds its limit of 90; after a resume the manager asks the store and sends a stored receipt again (the server,
	/// verifying none, refuses it: all stay stored).
	/// </summary>
	[Fact]
	public void ReceiptStoreStopsAtItsLimit()
	{
		GameHarness.NewDevice();
		Ready();
		DRBGCommunicationManager manager = Background();
		GameHarness.RunUntil(() => false, 660);
		PostReceiptController store = manager.ConsumeMagicStoneCtrl.postReceiptController;
		for (int i = 1; i <= 90; i++) {
			Assert.True(store.IsOkAmountOfReceipt());
			store.SaveRecepit(new PostReceiptController.Recepit { transaction_id = 900000 + i, android_product_id = "stone10" });
		}
		Assert.False(store.IsOkAmountOfReceipt());
		bool sent = false;
		store._OnPaymentNotifyFailed += () => sent = true;
		PlayerLoop.Pause(true);
		PlayerLoop.Pause(false);
		Run(() => sent);
		Assert.False(store.IsOkAmountOfReceipt());
		PlayerPrefs.DeleteKey(PostReceiptController.PlayerPrefsKeys.RECEIPT_TRANSACTION_ID_LIST);
	}

	/// <summary>J33's currency check: a draw costs the gacha's price per draw, the same for ten without a set of its own; the draws a
	/// rare gacha affords follow the chosen currency.</summary>
	[Fact]
	public void GachaCostIsThePricePerDraw()
	{
		Ready();
		bool variable, discount, daily;
		int one, ten;
		Data.EconomyManager.CalculateGachaConsumptionAmount(2, EGachaConsumptionAmountConsumeType.MagicStone, 1, out variable, out one, out discount, out daily);
		Data.EconomyManager.CalculateGachaConsumptionAmount(2, EGachaConsumptionAmountConsumeType.MagicStone, 10, out variable, out ten, out discount, out daily);
		Assert.Equal(5, one);
		Assert.Equal(50, ten);

		// The premium gacha with a magic-coin price too, paid in coins (the use select popup's coin button): the
		// affordable count divides the coins, not the stones, by the coin price.
		DRDatabaseManager.Instance.ExecuteNonQuery("UPDATE gachas SET coin_consume_amount_per_draw = 2 WHERE id = 2");
		DRDataGachaTable premium = new DRDataGachaTable(2);
		premium.LinkDataReferences();
		DRDatabaseManager.Instance.ExecuteNonQuery("UPDATE gachas SET coin_consume_amount_per_draw = NULL WHERE id = 2");
		GameHarness.Me.Set("magic_coin_amount", 7L);
		Refill();
		DRDataGachaTable selected = DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData;
		DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData = premium;
		DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaConsumeType = EGachaConsumptionAmountConsumeType.MagicCoin;
		Assert.Equal(3, DRGachaUtility.PossibleRareGachaCount);
		DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaConsumeType = EGachaConsumptionAmountConsumeType.MagicStone;
		Assert.Equal(6, DRGachaUtility.PossibleRareGachaCount);
		DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData = selected;
	}

	/// <summary>The box-full checks: units may be got up to the box size, one more is over, and a full box diverts.</summary>
	[Fact]
	public void BoxFullChecksCountUpToTheBoxSize()
	{
		Ready();
		int room = Data.UnitManager.UnitCountMyMax - Data.UnitManager.PlayerUnitOwnedDict.Count;
		Assert.False(DRCommonUIUtility.CheckGetUnitNumOver(room));
		Assert.True(DRCommonUIUtility.CheckGetUnitNumOver(room + 1));
		Assert.False(DRCommonUIUtility.ChangeSceneWithUnitOverCheck("GachaTopScene"));
	}
}
