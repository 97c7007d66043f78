/*
 * Enhances a unit by consuming material units. After the tutorial, Init sends the target and
 * material IDs unless master data needs an update. On success, Success writes the new gold and
 * unit totals, replaces the unit and its equipment, deletes the consumed materials and returns the
 * unit with the server's status in a Result. During the tutorial, TutorialGrown rebuilds units
 * from bundled text, charges the cost locally and returns the leader unit with status Good,
 * without sending a request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WebApi;

/// <summary>
/// 強化したときのクラス
/// </summary>
public class DRPutUnitsGrownNetworkCtrl : DRNetworkCtrl {
	/// <summary>
	/// 結果格納クラス
	/// </summary>
	public class Result
	{
		/// <summary>
		/// Unit is looked up after every local update has been applied; Status is the server's
		/// value, or Good on the tutorial path.
		/// </summary>
		public DRData.DRDataPlayerUnitInstance Unit { get; set; }
		public DRConstant.EGrownStatus Status { get; set; }
	}

	long UnitID;
	List<long> ElementUnitIDList;

	WWWTemplete.Enhance template = new WWWTemplete.Enhance();

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="unitId">強化対象ユニットのユニットID</param>
	/// <param name="elementUnitIdList">強化用ユニットのユニットID</param>
	public void Init(
		long unitId
		, List<long> elementUnitIdList
		, DRNetworkEvent<Result> eventData
		) {

		UnitID = unitId;
		ElementUnitIDList = elementUnitIdList;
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
			TutorialGrown();
			// 初めてユニットが強化された実績解除
			DRGpgsUtility.Inst.UnlockAchievement(DRConstant.GpgsAchievementId.UnitGrownFirstTime);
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
		return template.GetWWW(UnitID, ElementUnitIDList);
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
		if (json != null && json.isOk<PutEnhance>())
		{
			SuccessEvent += Success;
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
	private void Success() {
		var data = json as WebApi.PutEnhance;
		long userId = DRData.DRDataManager.Instance.UserManager.Player.ID;

		DRData.DRDataDictionary<string, string> dict = new DRData.DRDataDictionary<string, string>();
		dict.Add("gold_amount", data.gold_amount.ToString());
		dict.Add("unit_amount", data.unit_amount.ToString());
		// The server's new totals replace the users row before any unit changes, and
		// ResetCurrencyParameters then refreshes the currency data.
		DRData.DRDataManager.Instance.UserManager.UpdateRecord("users", userId, dict);
		DRData.DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();

		var unitManager			= DRData.DRDataManager.Instance.UnitManager;
		var equipmentManager	= DRData.DRDataManager.Instance.EquipmentManager;

		unitManager.ReplacePlayerUnitRecord(data.user_units);
		// The ID is read from the first CSV field of the replaced unit record and is used at the
		// end to look that unit up.
		long id = DRUtility.Data.GetIDFromCsv(data.user_units);

		if (data.user_equipments != null)
		{
			// Reached only when user_equipments is not null; a missing list leaves equipment
			// unchanged.
			foreach (var equipment in data.user_equipments)
			{
				equipmentManager.ReplaceUserEquipments(equipment, true);
			}
		}

		// consumed_user_unit_id is iterated without a null check, so the response must include it.
		foreach (var consumedUnitId in data.consumed_user_unit_id)
		{
			unitManager.DeletePlayerUnits(consumedUnitId);
		}

		Result result = new Result();
		result.Unit = unitManager.GetPlayerUnitOwned(id);
		// The integer is cast straight to EGrownStatus, and a value that matches no member still
		// casts without an error.
		result.Status = (DRConstant.EGrownStatus)data.status;

		((DRNetworkEvent<Result>)EventData).OnSuccess(result);
	}
	
	/// <summary>
	/// チュートリアル強化
	/// </summary>
	private void TutorialGrown() {
		// Resource folder that holds the text files for this tutorial step; unlike the evolution
		// step, no party file is read.
		string basePath = "Database/TutorialDatas/3";
		TextAsset asset = null;
		string[] split = null;
		string playerName = null;
		// ユーザー情報格納
		DRData.DRDataUserManager playerManager = DRData.DRDataManager.Instance.UserManager;
		if (playerManager != null) {
			// 名前格納
			playerName = playerManager.Player.Name;
		}
		
		// Name and secret type are captured before the tables are cleared and are written back
		// below.
		int secretType = 0;
		if (playerManager != null) {
			// シークレット格納
			secretType = playerManager.Player.SecretType;
		}
		
		// unitテーブルの削除
		DRDatabaseManager dbMng = DRDatabaseManager.Instance;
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
				string[] lineParts = split[i].Split('(');
				// The text after the first '(' up to the next comma is the user unit ID. A
				// non-blank line with no '(' or with a non-numeric ID throws.
				string[] rowValues = lineParts[1].Split(',');
				long userUnitId = long.Parse(rowValues[0]);
				// Integer division, so ID 3001 gives 3. A row is kept only if this result equals
				// the leader unit's Element or equals 4.
				long element = userUnitId / 1000 ;
				if ( element != (int)DRData.DRDataManager.Instance.UserManager.Player.LeaderUnit.Element &&
				     element != 4
				     ) {
					continue;
				}
				// INSERT文をDELETE文に変更する
				string deleteData = DRUtility.Data.TutorialDeleteSQLFormat(split[i]);
				// Each kept, converted row goes straight to UnitManager.
				DRData.DRDataManager.Instance.UnitManager.ReplacePlayerUnitRecord(deleteData);
			}
		}
		
		// ユーザー新規登録
		DRData.DRDataDictionary<string, string> nameColumns = new DRData.DRDataDictionary<string, string>();
		nameColumns.Add("name", playerName.ToString());
		playerManager.UpdateRecord("users", DRData.DRDataUserManager.PlayerID, nameColumns);
		DRData.DRDataDictionary<string, string> secretTypeColumns = new DRData.DRDataDictionary<string, string>();
		secretTypeColumns.Add("secret_type", secretType.ToString());
		playerManager.UpdateRecord("users", DRData.DRDataUserManager.PlayerID, secretTypeColumns);
		
		// ゴールドの変動
		DRData.DRDataDictionary<string, string> dict = new DRData.DRDataDictionary<string, string>();
		// 合成時の費用を引く
		int gold = DRData.DRDataManager.Instance.EconomyManager.Gold - DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.CombineGoldTable.ValueDict.DRGetValue(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel);
		// The cost comes from the base unit's CombineGoldTable at the base unit's level. For
		// example, 3000 gold and a cost of 500 store 2500.
		dict.Add("gold_amount",gold.ToString());
		DRData.DRDataManager.Instance.EconomyManager.UpdateData("users", DRData.DRDataUserManager.PlayerID,dict);
		// 所持数の変動
		DRData.DRDataDictionary<string, string> unitAmountColumns = new DRData.DRDataDictionary<string, string>();
		// The stored unit amount is the owned unit count minus 3, so 12 entries store 9.
		int count =  DRData.DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Count - 3;
		unitAmountColumns.Add("unit_amount", count.ToString());
		DRData.DRDataManager.Instance.UserManager.UpdateRecord("users", DRData.DRDataUserManager.PlayerID, unitAmountColumns);
		
		DRData.DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();

		//編成削除
		DRData.DRDataManager.Instance.UnitManager.UpdateParties(null, null, null, true);

		Result result = new Result();
		// On this path the leader unit is the result, with a fixed status of Good.
		result.Unit = DRData.DRDataManager.Instance.UnitManager.GetPlayerUnitOwned(DRData.DRDataManager.Instance.UserManager.Player.LeaderUnit.ID);
		result.Status = DRConstant.EGrownStatus.Good;
		((DRNetworkEvent<Result>)EventData).OnSuccess(result);
		
		// Called with all flags false because no request was made, and only after the caller's
		// event has run.
		OnSuccess(false, false, false);
	}
}
