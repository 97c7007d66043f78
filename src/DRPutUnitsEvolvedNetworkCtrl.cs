/*
 * Evolves a unit. After the tutorial, Init sends the unit, element pattern and material unit IDs
 * to the server, unless master data needs an update, in which case it fails with MasterUpdate. On
 * success, UpdateData applies the response to equipment, units, parties and the user's currency,
 * then passes the evolved unit to the caller. During the tutorial nothing is sent:
 * TutorialEvolution rebuilds units and party data locally from bundled text resources, deducts the
 * evolution cost itself and reports success directly. The achievement unlock happens only on the
 * tutorial path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WebApi;

/// <summary>
/// 進化したときのクラス
/// </summary>
public class DRPutUnitsEvolvedNetworkCtrl : DRNetworkCtrl {
	long UnitID;
	long ElementPatternID;
	/// <summary>
	/// Stored by Init and read by GetWWW on each attempt, so a retry sends the same IDs.
	/// </summary>
	List<long> ElementUnitID;

	WWWTemplete.Evolution template = new WWWTemplete.Evolution();

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="unitId">進化対象ユニットのユニットID</param>
	public void Init(
		long unitId
		, long elementPatternId
		, List<long> elementUnitId
		, DRNetworkEvent<DRData.DRDataPlayerUnitInstance> eventData
		) {

		UnitID = unitId;
		ElementPatternID = elementPatternId;
		ElementUnitID = elementUnitId;
		EventData = eventData;

		// The tutorial flag chooses between the server path and the local path; the master data
		// check applies only to the server path.
		if (DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial) {
			if (IsMasterDataUpdate)
			{
				OnFailed(FailMode.MasterUpdate);
				return;
			}
			StartCommunication();
		} else {
			TutorialEvolution();
			// 初めて1ユニット進化の実績解除
			DRGpgsUtility.Inst.UnlockAchievement(DRConstant.GpgsAchievementId.EvolvedFirstTime);
		}
	}

	/// <summary>
	/// リトライ
	/// </summary>
	public override void Retry() {
		base.Retry();
		StartCommunication();
	}

	/// <summary>
	/// WWWを取得します
	/// </summary>
	protected override UnityEngine.WWW GetWWW() {
		return template.GetWWW(UnitID, ElementPatternID, ElementUnitID);
	}

	/// <summary>
	/// JSONのデシリアライズ
	/// </summary>
	protected override WebApi.HttpResponse DeserializeJSON(UnityEngine.WWW www) {
		return template.DeserializeJSON(www);
	}

	/// <summary>
	/// 終了
	/// </summary>
	protected override void Finish() {
		if (json != null && json.isOk<PutEvolution>())
		{
			SuccessEvent += UpdateData;
			OnSuccess(true, true, true);
		}
		else
		{
			OnFailed();
		}
	}

	/// <summary>
	/// 成功時の処理
	/// </summary>
	private void UpdateData() {
		// A direct cast, since Finish has already checked that json is a successful PutEvolution.
		var data = (WebApi.PutEvolution)json;

		var unitManager			= DRData.DRDataManager.Instance.UnitManager;
		var userDataManager		= DRData.DRDataManager.Instance.UserManager;
		var equipmentManager	= DRData.DRDataManager.Instance.EquipmentManager;

		// ユーザー装備更新
		if (data.user_equipments != null)
		{
			// Reached only when user_equipments is not null; a missing list leaves equipment
			// unchanged.
			foreach (var equipment in data.user_equipments)
			{
				equipmentManager.ReplaceUserEquipments(equipment, true);
			}
		}

		// 消費ユニット削除
		foreach (var consumedUnitId in data.consumed_user_unit_id)
		{
			// consumed_user_unit_id and user_unit_records are iterated without a null check, so
			// the response must include both. Each consumed material unit is removed from the
			// player's units.
			unitManager.DeletePlayerUnits(consumedUnitId);
		}

		// ユニットデータ更新
		unitManager.ReplacePlayerUnitRecord(data.user_units);
		foreach (var record in data.user_unit_records)
		{
			// Unit records are replaced one by one in the user_unit_records table.
			unitManager.ReplaceRecord("user_unit_records", record);
		}

		// 編成データ更新
		// 必ず、ユニットデータ更新後に実施
		unitManager.UpdateParties(null, data.user_party_units, data.user_support_slot_units, true);

		// ユーザーデータ更新
		// ゴールドの変動
		DRData.DRDataDictionary<string, string> dict = new DRData.DRDataDictionary<string, string>();
		// gold_amount and unit_amount are the server's new totals and overwrite the player's users
		// row; ResetCurrencyParameters then refreshes the currency data.
		dict.Add("gold_amount", data.gold_amount.ToString());
		dict.Add("unit_amount", data.unit_amount.ToString());
		userDataManager.UpdateRecord("users", userDataManager.Player.ID, dict);
		DRData.DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();

		// The evolved unit's ID is the first CSV field of user_units, the record just replaced, so
		// GetPlayerUnitOwned returns the updated unit.
		long id = DRUtility.Data.GetIDFromCsv(data.user_units);
		var unit = unitManager.GetPlayerUnitOwned(id);

		// イベント
		((DRNetworkEvent<DRData.DRDataPlayerUnitInstance>)EventData).OnSuccess(unit);
	}

	/// <summary>
	/// チュートリアルデータ(進化)
	/// </summary>
	private void TutorialEvolution() {
		// Resource folder that holds the text files for this tutorial step.
		string basePath = "Database/TutorialDatas/4";
		TextAsset asset = null;
		string[] split = null;
		string playerName = null;
		// ユーザー情報格納
		var playerManager = DRData.DRDataManager.Instance.UserManager;
		// Name and secret type are read before the unit tables are cleared, and are written back
		// to the users row further down.
		if (playerManager != null) {
			// 名前格納
			playerName = playerManager.Player.Name;
		}
		
		int secretType = 0;
		if (playerManager != null) {
			// シークレット格納
			secretType = playerManager.Player.SecretType;
		}
		
		// unitテーブルの削除
		var dbMng = DRDatabaseManager.Instance;
		// Both the user_units table and every unit held by UnitManager are removed before the
		// tutorial rows are loaded.
		dbMng.ClearTable("user_units");
		// すべての所持ユニットのIDリストの作成
		List<long> unitList = new List<long>();
		// IDs are gathered into a separate list first, so DeletePlayerUnits runs only after the
		// enumeration of PlayerUnitOwnedDict has finished.
		foreach(var item in DRData.DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict){
			unitList.Add(item.Value.ID);
		}
		// すべての所持ユニットの削除
		foreach( long unitId in unitList){
			DRData.DRDataManager.Instance.UnitManager.DeletePlayerUnits(unitId);
		}
		
		// パーティユニット
		List<string> deleteList = new List<string>();
		asset = Resources.Load(basePath + "/user_party_units") as TextAsset;
		if (asset != null && !String.IsNullOrEmpty(asset.text))
		{
			// One row per line; blank lines, such as the one after a final newline, are skipped.
			split = asset.text.Split('\n');
			for (int i=0;i<split.Length;i++)
			{
				// データに１行以上なければ処理を抜ける
				if (string.IsNullOrEmpty(split[i])){
					// スプリット中に空データがある場合処理を抜ける。
					continue;
				}
				String[] lineParts = split[i].Split('(');
				// The text after the first '(' up to the next comma is the user unit ID. A
				// non-blank line with no '(' or with a non-numeric ID throws.
				String[] rowValues = lineParts[1].Split(',');
				long userUnitId = long.Parse(rowValues[0]);
				// Integer division, so ID 2005 gives 2. A row is kept only if this result equals
				// the leader unit's Element or equals 4.
				long element = userUnitId / 1000 ;
				if ( element != (int)DRData.DRDataManager.Instance.UserManager.Player.LeaderUnit.Element &&
				     element != 4
				) {
					continue;
				}
				// INSERT文をDELETE文に変更する
				string deleteData = DRUtility.Data.TutorialDeleteSQLFormat(split[i]);
				// Converted party rows are collected and passed to UpdateParties at the end, after
				// the unit rows are in place.
				deleteList.Add(deleteData);
			}
		}
		
		// ユニットテーブルを更新
		asset = Resources.Load(basePath + "/user_units") as TextAsset;
		if (asset != null && !String.IsNullOrEmpty(asset.text))
		{
			split = asset.text.Split('\n');
			for (int i=0;i<split.Length;i++)
			{
				// データに１行以上なければ処理を抜ける
				if (string.IsNullOrEmpty(split[i])){
					// スプリット中に空データがある場合処理を抜ける。
					continue;
				}
				String[] lineParts = split[i].Split('(');
				String[] rowValues = lineParts[1].Split(',');
				long userUnitId = long.Parse(rowValues[0]);
				long element = userUnitId / 1000 ;
				if ( element != (int)DRData.DRDataManager.Instance.UserManager.Player.LeaderUnit.Element &&
				     element != 4
				     ) {
					continue;
				}
				// INSERT文をDELETE文に変更する
				string deleteData = DRUtility.Data.TutorialDeleteSQLFormat(split[i]);
				// Unit rows use the same filter as party rows and go straight to UnitManager.
				DRData.DRDataManager.Instance.UnitManager.ReplacePlayerUnitRecord(deleteData);
			}
		}

		// ユーザー新規登録
		DRData.DRDataDictionary<string, string> nameColumns = new DRData.DRDataDictionary<string, string>();
		nameColumns.Add("name", playerName.ToString());
		// Writes back the name and secret type captured before the tables were cleared.
		playerManager.UpdateRecord("users", DRData.DRDataUserManager.PlayerID, nameColumns);
		DRData.DRDataDictionary<string, string> secretTypeColumns = new DRData.DRDataDictionary<string, string>();
		secretTypeColumns.Add("secret_type", secretType.ToString());
		playerManager.UpdateRecord("users", DRData.DRDataUserManager.PlayerID, secretTypeColumns);
		
		// ゴールドの変動
		DRData.DRDataDictionary<string, string> dict = new DRData.DRDataDictionary<string, string>();
		// 進化時の費用を引く
		int cost = DRData.DRDataManager.Instance.ParameterManager.UnitParameters.EvolutionCostDict.DRGetValue(DRTemporaryGameData.EvolutionData.EvolutionUnitData.Rank);
		// The cost is looked up by the evolving unit's Rank. For example, 5000 gold and a cost of
		// 1200 store 3800.
		int gold = DRData.DRDataManager.Instance.EconomyManager.Gold - cost;
		dict.Add("gold_amount",gold.ToString());
		DRData.DRDataManager.Instance.EconomyManager.UpdateData("users", DRData.DRDataUserManager.PlayerID,dict);
		// 所持数の変動
		DRData.DRDataDictionary<string, string> unitAmountColumns = new DRData.DRDataDictionary<string, string>();
		// The stored unit amount is the owned unit count minus 2, so 10 entries in
		// PlayerUnitOwnedDict store 8.
		int count =  DRData.DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Count - 2;
		unitAmountColumns.Add("unit_amount", count.ToString());
		DRData.DRDataManager.Instance.UserManager.UpdateRecord("users", DRData.DRDataUserManager.PlayerID, unitAmountColumns);

		DRData.DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();

		// On this path the leader unit is what the caller receives as the evolved unit.
		var baseUnit = DRData.DRDataManager.Instance.UnitManager.GetPlayerUnitOwned(DRData.DRDataManager.Instance.UserManager.Player.LeaderUnit.ID);

		//編成削除
		DRData.DRDataManager.Instance.UnitManager.UpdateParties(null, deleteList.ToArray(), null, true);
		
		((DRNetworkEvent<DRData.DRDataPlayerUnitInstance>)EventData).OnSuccess(baseUnit);
		
		// Called with all flags false because no request was made, and only after the caller's
		// event has run.
		OnSuccess(false, false, false);
	}
}
