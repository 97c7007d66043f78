/*
 * Shared flow for sending a gacha draw and applying its results. A static lock lets only one
 * instance proceed at a time. Init takes the lock, then StartCheckServerState fetches server
 * state. Whether that succeeds or fails, OnFinishGetServerState saves the "GachaTime" timestamp
 * and sends the draw. Success copies units, equipment, presents, player, tickets, records and user
 * gachas from the response into local data and hands the new items to the caller. Retry gives up
 * with a fatal error once too much time has passed since "GachaTime".
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

public abstract class DRPostGachaResultNetworkCtrlBase : DRNetworkCtrl
{
	/// <summary>ガチャID</summary>
	protected long GachaID;
	
	protected void Init(long gachaId, DRNetworkEventBase eventData)
	{
		// If another instance holds the lock, this one is stopped and nothing is sent. If this
		// instance already holds it, Init just returns without stopping.
		if (!GetLock()){
			if (!HasLock()){
				DRCommunicationManager.StopCommunication(this);
			}
							
			// 他のがちゃの結果が表示されている
			return;
		}
		GachaID = gachaId;
		EventData = eventData;
		// Set before any request is sent, so connection errors on the draw use the Retry
		// behaviour.
		ConnectionErrorBehavior = EConnectionErrorBehavior.Retry;
		StartCheckServerState();
	}
	
	public override void Retry()
	{
		// Once the time saved under "GachaTime" is judged over the limit by
		// IsOverTimeFromBeforeCommunication, Retry shows a fatal error and stops this
		// communication instead of resending.
		if (DRNetworkUtility.Transaction.IsOverTimeFromBeforeCommunication("GachaTime")){
			OnFailedFatal(Localization.Get("Communication_Retry_Expire"));
			DRCommunicationManager.StopCommunication(this);
			return;
		}
		base.Retry();
		StartCheckServerState();
	}
	
	protected void OnDestroy()
	{
		// Frees the static lock when this object is destroyed, so the next gacha request can
		// start. ReleaseLock does nothing if another instance holds the lock.
		ReleaseLock();
	}
	
	/// <summary>このインスタンスがロックを獲得しているか</summary>
	private bool HasLock(){
		return LockedGachaNetworkCtrl == this;
	}
	/// <summary>ロックを獲得する</summary>
	private bool GetLock()
	{
		if (LockedGachaNetworkCtrl != null){
			return false;
		}
		LockedGachaNetworkCtrl = this;
		
		return true;
	}
	/// <summary>ロック解放</summary>
	private bool ReleaseLock()
	{
		if (LockedGachaNetworkCtrl != this){
			return false;
		}
		LockedGachaNetworkCtrl = null;
		
		return true;
	}
	
	/// <summary>現在の送信中のガチャの通信を捨てているか判別する為の変数</summary>
	private static DRPostGachaResultNetworkCtrlBase LockedGachaNetworkCtrl = null;
	
	/// <summary>ガチャ通信の前にステータスのチェック</summary>
	protected void StartCheckServerState()
	{
		// When communication is disabled, no request is sent; the caller gets a result holding
		// only the owned unit with ID 1.
		if (SysGame.CommunicationEnabled){
			var checkServerStateNetwork = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetServerState, IgnoreCommunincationWaitPopUp, true) as DRGetServerStateNetworkCtrl;
			DRNetworkEventFailed stateEventData = new DRNetworkEventFailed();
			// The same handler runs on success and on failure, so the draw is sent even when the
			// server-state request fails.
			stateEventData.OnSuccess = OnFinishGetServerState;
			stateEventData.OnFailed = OnFinishGetServerState;
			
			checkServerStateNetwork.Init(stateEventData);
		}else{
			DRPostGachaResultNetworkData resultData = new DRPostGachaResultNetworkData();
			List<DRData.DRDataPlayerUnitInstance> units = new List<DRData.DRDataPlayerUnitInstance>();
			units.Add(DRDataManager.Instance.UnitManager.GetPlayerUnitOwned(1, true));
			resultData.Units = units;
			
			(EventData as DRNetworkEvent<DRPostGachaResultNetworkData>).OnSuccess(resultData);
			OnSuccess(true, true, true);
		}
	}
	
	/// <summary>ステータスが取得できたので</summary>
	void OnFinishGetServerState()
	{
		// The master-update stop applies only after the tutorial is finished; during the tutorial
		// the draw is sent regardless.
		if(IsMasterDataUpdate && DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial){
			OnFailed(FailMode.MasterUpdate);
		}else{
			// Saved just before each send, including sends from Retry, so the Retry time limit
			// counts from the most recent attempt.
			DRNetworkUtility.Transaction.SaveCommunicationTime("GachaTime");
			StartCommunication();
		}
	}
	
	/// <summary>通信成功時処理</summary>
	protected override void Finish()
	{
		// Both free and paid responses are read as PostGachaFreeResult.
		if(json != null && json.isOk<WebApi.PostGachaFreeResult>()){
			SuccessEvent += Success;
			OnSuccess(true, true, true);
		}else{
			// Failed is attached to FailedEvent so subclass overrides run as part of failure
			// handling; the base version is empty.
			FailedEvent += Failed;
			OnFailed();
		}
	}
	
	/// <summary>成功時</summary>
	protected virtual void Success()
	{
		WebApi.PostGachaFreeResult resp = (WebApi.PostGachaFreeResult)json;
		
		DRPostGachaResultNetworkData resultData = new DRPostGachaResultNetworkData();
		UpdateDatabase(ref resultData, resp);
		
		(EventData as DRNetworkEvent<DRPostGachaResultNetworkData>).OnSuccess(resultData);
	}
	
	/// <summary>失敗時処理</summary>
	protected virtual void Failed()
	{
	}
	
	/// <summary>データベースのアップデート</summary>
	protected void UpdateDatabase(ref DRPostGachaResultNetworkData resultData, WebApi.PostGachaFreeResult resp)
	{
		// A null result skips all local updates, including the currency reset.
		if (resultData == null){
			return;
		}
		
		// Equipment, units and presents fill the result returned to the caller; player, ticket,
		// record and user-gacha data are only written locally.
		resultData.Equipments = UpdateEquipments(resp.user_equipments);
		resultData.Units = UpdateUnits(resp.user_units);
		resultData.Presents = UpdatePresents(resp.user_presents);
		UpdatePlayer(resp.users, resp.user_tickets);
		UpdateEquipmentRecords(resp.user_equipment_records);
		UpdateUnitRecords(resp.user_unit_records);
		UpdateUserGachas(resp.user_gachas);
		
		DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();
	}
	
	/// <summary>プレイヤー情報のアップデート</summary>
	protected void UpdatePlayer(string users, string user_tickets)
	{
		DRDataManager.Instance.UserManager.ReplacePlayerRecord(users);
		
		DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();
		DRDataManager.Instance.EconomyManager.ReplaceData("user_tickets", user_tickets);
		
	}
	
	/// <summary>ユニット情報のアップデート</summary>
	protected List<DRData.DRDataPlayerUnitInstance> UpdateUnits(params string[] user_units)
	{
		List<DRData.DRDataPlayerUnitInstance> resultList = new List<DRData.DRDataPlayerUnitInstance>();
		// Null or empty input returns an empty list rather than null, so callers can iterate the
		// result directly.
		if(user_units == null || user_units.Length == 0){
			return resultList;
		}
		
		foreach(string unit in user_units){
			DRDataManager.Instance.UnitManager.ReplacePlayerUnitRecord(unit);
			// Each unit string is stored first, then the stored unit is read back by its ID, so
			// the result holds the local instance.
			long id = DRUtility.Data.GetIDFromCsv(unit);
			resultList.Add(DRDataManager.Instance.UnitManager.GetPlayerUnitOwned(id, true));
		}
		
		return resultList;
	}
	/// <summary>ユニット情報履歴のアップデート</summary>
	protected void UpdateUnitRecords(params string[] user_unit_records)
	{
		if(user_unit_records == null){
			return;
		}
		
		foreach(string unitRecord in user_unit_records){
			DRDataManager.Instance.UnitManager.ReplaceRecord("user_unit_records", unitRecord);
		}
	}
	
	/// <summary>装備情報のアップデート</summary>
	protected List<DRData.DRDataUserEquipment> UpdateEquipments(params string[] user_equipments)
	{
		List<DRData.DRDataUserEquipment> resultList = new List<DRData.DRDataUserEquipment>();
		if(user_equipments == null || user_equipments.Length == 0){
			return resultList;
		}
		
		foreach(string equipment in user_equipments){
			DRDataManager.Instance.EquipmentManager.ReplaceUserEquipments(equipment, true);
			long id = DRUtility.Data.GetIDFromCsv(equipment);
			DRData.DRDataUserEquipment uEquip = DRDataManager.Instance.EquipmentManager.GetMyUserEquipment(id, false);
			// Only equipment in the OFF state goes into the result; other states still update
			// local data.
			if(uEquip.EquipmentState == DRData.EEquipmentState.OFF){
				resultList.Add(DRDataManager.Instance.EquipmentManager.GetMyUserEquipment(id, false));
			}
		}
		
		return resultList;
	}
	/// <summary>装備情報履歴のアップデート</summary>
	protected void UpdateEquipmentRecords(params string[] user_equipment_records)
	{
		if(user_equipment_records == null){
			return;
		}
		
		foreach(string equipmentRecord in user_equipment_records){
			DRDataManager.Instance.EquipmentManager.ReplaceUserEquipmentRecord(equipmentRecord);
		}
	}
	/// <summary>ユーザーガチャ情報の更新</summary>
	protected void UpdateUserGachas(string user_gachas)
	{
		// A null string leaves user gacha data unchanged.
		if(user_gachas == null){
			return;
		}
		DRDataManager.Instance.EconomyManager.ReplaceData("user_gachas", user_gachas);
	}
	
	/// <summary>プレゼント情報の更新</summary>
	protected List<DRData.DRDataPresent> UpdatePresents(params string[] user_presents)
	{
		List<DRData.DRDataPresent> resultList = new List<DRData.DRDataPresent>();
		if(user_presents == null || user_presents.Length == 0){
			return resultList;
		}
		
		var economyManager = DRData.DRDataManager.Instance.EconomyManager;
		foreach(var present in user_presents){
			economyManager.ReplaceData("user_presents", present);
			long id = DRUtility.Data.GetIDFromCsv(present);
			resultList.Add(economyManager.GetPresent(id, true));
		}
		// The present count grows by the number of presents received; for example, 3 strings add
		// 3.
		DRTemporaryGameData.Network.PresentCount += user_presents.Length;
		
		return resultList;
	}
}
