/*
 * Claims a list of presents, refusing while master data is being updated. On success it mirrors
 * the server's changes into local tables and hands the notice and the claimed rewards back as a
 * Result. UpdatePresentBox reads each claimed present's reward before deleting it, then replaces
 * the remaining unread presents and yell items. It applies the returned units, equipment, items,
 * tickets, battle items and user record, then reloads units and currency.
 */
using System.Collections.Generic;
using DRData;
using WebApi;
using UnityEngine;

/// <summary>
/// プレゼント受け取り情報登録を行うためのクラス
/// </summary>
public class DRPutUserPresentReceiveNetworkCtrl : DRNetworkCtrl
{
	/// <summary>
	/// ユーザプレゼントIDリスト
	/// </summary>
	private List<long> IDList;

	/// <summary>
	/// WWWのテンプレート
	/// </summary>
	private WWWTemplete.UserPresentReceived template = new WWWTemplete.UserPresentReceived();

	/// <summary>
	/// 初期化
    /// </summary>
	/// <param name="idList">ユーザプレゼントIDリスト</param>
	/// <param name="eventData">イベント</param>
	public void Init(List<long> idList, DRNetworkEvent<Result> eventData)
	{
		IDList = idList;
		EventData = eventData;
		if (IsMasterDataUpdate)
		{
			// マスターデータ更新中はプレゼント受取できないため、エラー
			OnFailed(FailMode.MasterUpdate);
		}
		else
		{
			StartCommunication();
		}
	}

	/// <summary>
	/// 再通信する
	/// </summary>
	public override void Retry()
	{
		base.Retry();	
		StartCommunication();
	}

	/// <summary>
	/// WWW取得
	/// </summary>
	/// <returns>WWW</returns>
	protected override WWW GetWWW()
	{
		return template.GetWWW(IDList);
	}

	/// <summary>
	/// JSON逆シリアライズ
	/// </summary>
	/// <param name="www">WWW</param>
    /// <returns>JSON</returns>
	protected override HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}

	/// <summary>
    /// 終了処理
    /// </summary>
    protected override void Finish()
    {
		if (json != null && json.isOk<PutUserPresentReceived>())
		{
			SuccessEvent += UpdatePresentBox;
			OnSuccess(true, true, true);
		}
		else
		{
			OnFailed();
		}
    }

	/// <summary>
	/// プレゼントボックスの内容を更新する
	/// </summary>
	private void UpdatePresentBox()
	{
		PutUserPresentReceived data = json as PutUserPresentReceived;

		var economyManager = DRDataManager.Instance.EconomyManager;
		var unitManager = DRDataManager.Instance.UnitManager;
		var userManager = DRDataManager.Instance.UserManager;
		var equipmentManager = DRDataManager.Instance.EquipmentManager;
		var battleItemManager = DRDataManager.Instance.BattleItemManager;

		var rewardList = new List<DRReward>();
		foreach (long id in data.received_user_present_ids)
		{
			// データを削除する。
			var present = economyManager.GetPresent(id, true);
			if (present != null)
			{
				// The reward is read before the delete below. A present missing locally adds no
				// reward, but its delete is still issued.
				rewardList.Add(present.Reward);
			}
			economyManager.DeleteData("user_presents", id);
		}

		// 削除されてない　未読(更新する)
		foreach (var unread in data.unrecognized_user_presents)
		{
			economyManager.ReplaceData ("user_presents", unread);
		}
		// The count is the number of unread presents returned. For example, if five remain,
		// PresentCount becomes 5.
		DRTemporaryGameData.Network.PresentCount = data.unrecognized_user_presents.Length;

		// 未読の通知を更新する
		foreach (var yell in data.unrecognized_yell_items)
		{
			// Yell items are stored in the user_presents table as well.
			economyManager.ReplaceData ("user_presents", yell);
		}
		DRTemporaryGameData.Network.YellCount = data.unrecognized_yell_items.Length;

		foreach (var unit in data.user_units)
		{
			unitManager.ReplacePlayerUnitRecord(unit);
		}

		foreach (var unit in data.user_unit_records)
		{
			unitManager.ReplaceRecord("user_unit_records", unit);
		}

		foreach (var equipment in data.user_equipments)
		{
			equipmentManager.ReplaceUserEquipments(equipment, true);
		}

		foreach (var item in data.user_items)
		{
			economyManager.ReplaceData("user_items", item);
		}

		foreach (var ticket in data.user_tickets)
		{
			economyManager.ReplaceData("user_tickets", ticket);
		}

		// Battle item data is replaced one whole table at a time rather than row by row.
		battleItemManager.ReplaceRecords("user_battle_items", data.user_battle_items);
		battleItemManager.ReplaceRecords("user_battle_item_materials", data.user_battle_item_materials);
		battleItemManager.ReplaceRecords("user_battle_item_recipes", data.user_battle_item_recipes);

		userManager.ReplacePlayerRecord(data.user);

		// ユニットリストを更新
		DRData.DRDataManager.Instance.UnitManager.InitializeFromDBUser();

		// 通貨情報リセット
		DRData.DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();

		(EventData as DRNetworkEvent<Result>).OnSuccess(new Result(data.notice, rewardList));
	}

	/// <summary>
	/// Holds the server notice and the rewards read from the claimed presents. Both are set only
	/// through the constructor.
	/// </summary>
	public class Result
	{
		public Result(string alert, List<DRReward> rewards)
		{
			this.Alert = alert;
			this.Rewards = rewards;
		}
		
		public string Alert
		{
			get;
			private set;
		}

		public List<DRReward> Rewards
		{
			get;
			private set;
		}
	}
}
