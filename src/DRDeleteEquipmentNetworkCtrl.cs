/*
 * Sends a list of user equipment IDs for deletion and, on an OK response, updates local player,
 * currency and equipment data before notifying the caller. Init stores the IDs and the event. If
 * master data needs updating it fails at once; otherwise it sends the request. Retry resends the
 * same stored list. Finish routes an OK response to Success through SuccessEvent and any other
 * result to OnFailed.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

/// <summary>装備削除通信</summary>
public class DRDeleteEquipmentNetworkCtrl : DRNetworkCtrl
{
	/// <summary>削除するユーザ装備IDリスト</summary>
	List<long> UserEquipmentIDList;
	/// <summary>通信データ</summary>
	WWWTemplete.EquipmentSale template = new WWWTemplete.EquipmentSale();

	/// <summary>コンストラクタ</summary>
	public DRDeleteEquipmentNetworkCtrl()
	{
	}

	/// <summary>初期化</summary>
	public void Init(List<long> userEquipmentIdList, DRNetworkEventDefault eventData)
	{
		UserEquipmentIDList = userEquipmentIdList;
		EventData = eventData;
		// When master data needs updating, the request is never sent and the failure is reported
		// as MasterUpdate.
		if(IsMasterDataUpdate){
			OnFailed(FailMode.MasterUpdate);
		}else{
			StartCommunication();
		}
	}

	/// <summary>リトライ</summary>
	public override void Retry()
	{
		base.Retry();
		StartCommunication();
	}

	/// <summary>通信データ送信</summary>
	protected override WWW GetWWW()
	{
		return template.GetWWW(UserEquipmentIDList);
	}

	/// <summary>デシリアライズ処理</summary>
	protected override WebApi.HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}
	
	/// <summary>通信成功時処理</summary>
	protected override void Finish()
	{
		if(json != null && json.isOk<WebApi.DeleteSaleEquipment>()){
			SuccessEvent += Success;
			OnSuccess(true, true, true);
		}else{
			OnFailed();
		}
	}

	/// <summary>レコードをアップデートするタイミング</summary>
	private void Success()
	{
		WebApi.DeleteSaleEquipment response = (WebApi.DeleteSaleEquipment)json;
		DRDataUserManager userManager = DRDataManager.Instance.UserManager;
		userManager.ReplacePlayerRecord(response.users);
		DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();
		// Deletes the IDs the server returned, not the list that was sent, so local data follows
		// the server's result.
		foreach(long userEquipmentID in response.user_equipment_ids) {
			DRDataManager.Instance.EquipmentManager.DeleteUserEquipments(userEquipmentID, true);
		}
		
		(EventData as DRNetworkEventDefault).OnSuccess();
	}
}
