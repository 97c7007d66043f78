/*
 * Confirms a sortie party's result with the server for a given feedback type and turns the
 * response into DRPutQuestResultNetworkData for the caller. Init reads the quest ID from the
 * party's sortie quest before sending. On success, UpdateData first snapshots the prior state and
 * collects reward IDs the player does not yet have. It then deletes the consumed possessions,
 * applies the returned data, and reloads units and currency. Finally it queues quest tip URLs,
 * snapshots the new state and attaches the rewards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DRData;
using WebApi;

/// <summary>
/// ユーザーパーティ確定情報登録を行うためのクラス
/// </summary>
public class DRPutUserPartyPossessionNetworkCtrl : DRNetworkCtrl
{
	/// <summary>
	/// パーティーIDの入力条件
	/// </summary>
	private long PartyID;

	/// <summary>
	/// クエストID
	/// </summary>
	private long QuestID;

	/// <summary>
	/// フィードバック通信の種類
	/// </summary>
	private EFeedbackType FeedbackType;

	/// <summary>
	/// WWWのテンプレート
	/// </summary>
	private WWWTemplete.UserPartyPossession template = new WWWTemplete.UserPartyPossession();

	/// <summary>
	/// 持っていないユニットIDリスト
	/// </summary>
	private List<long> NotHaveUnitIDs = new List<long>();

	/// <summary>
	/// 持っていない武器IDリスト
	/// </summary>
	private List<long> NotHaveEquipmentIDs = new List<long>();

	/// <summary>
	/// 通信を開始する
	/// </summary>
	/// <param name='partyId'>パーティーId</param>
	/// <param name='feedbackType'>フィードバック通信の種類</param>
	/// <param name='eventData'>イベント</param>
	public void Init(long partyId, EFeedbackType feedbackType, DRNetworkEvent<DRPutQuestResultNetworkData> eventData)
	{
		this.PartyID = partyId;
		this.FeedbackType = feedbackType;
		// The quest ID is captured at Init, before the response replaces the party record.
		this.QuestID = DRData.DRDataManager.Instance.UnitManager.GetPlayerParty(this.PartyID).SortieQuest.ID;
		EventData = eventData;

		StartCommunication();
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
		// The feedback type is sent as its integer value: Complete 0, ForceByGold 1, ForceByStone
		// 2.
		return template.GetWWW(PartyID, (int)FeedbackType, IsRetry);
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
		if (json != null && json.isOk<PutUserPartyPossession>())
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
	/// 通信に成功
	/// </summary>
	private void Success()
	{
		//　データを更新する
		DRPutQuestResultNetworkData questData = UpdateData();
		
		// A caller without an OnSuccess handler is skipped, but the data updates above have
		// already been applied.
		if ((EventData as DRNetworkEvent<DRPutQuestResultNetworkData>).OnSuccess != null)
			(EventData as DRNetworkEvent<DRPutQuestResultNetworkData>).OnSuccess(questData);
	}

	/// <summary>
	/// データ更新
	/// </summary>
	/// <returns>クエストリザルトデータ</returns>
	private DRPutQuestResultNetworkData UpdateData()
	{
		PutUserPartyPossession data = json as PutUserPartyPossession;

		// クエストリザルトデータを生成
		DRPutQuestResultNetworkData questData = new DRPutQuestResultNetworkData(QuestID);

		//　以前の情報をセット
		questData.SetBeforeData(PartyID);
		
		// 未所持ユニット、武器のIDセットを作成
		SetNotHaveUnitAndEquipmentIDs(data.user_party_possession_ids);
		
		// user_party_possessions削除
		var economyManager = DRData.DRDataManager.Instance.EconomyManager;
		// SetNotHaveUnitAndEquipmentIDs has to run before these deletes, because it looks up each
		// possession through GetPartyPossession.
		for (int i = 0; i < data.user_party_possession_ids.Length; i++)
		{
			economyManager.DeleteData ("user_party_possessions", data.user_party_possession_ids [i]);
		}

		// user_parties変更
		DRData.DRDataManager.Instance.UnitManager.ReplaceRecord("user_parties", data.user_parties);
		
		// 取得したデータをDB反映
		DRNetworkUtility.Data.UpdateDatabase(data);
		
		// 交友関係数Max値をリセット
		DRData.DRDataManager.Instance.UserManager.ResetFriendMyMax();
		
		// 自分パーティユニットリストを取得
		DRData.DRDataManager.Instance.UnitManager.InitializeFromDBUser();
		// 通貨情報リセット
		DRData.DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();
		
		// クエストチップのURLリスト取得
		DRTemporaryGameData.BattleClearResultData.QuestTipsUrlQueue.Clear();
		// The queue is cleared above, then refilled with one URL per tip ID in response order.
		// Zero IDs leave it empty.
		for (int i = 0; i < data.quest_tip_ids.Length; ++i)
		{
			DRData.DRDataQuestTip tip = DRData.DRDataManager.Instance.QuestManager.GetQuestTip(data.quest_tip_ids[i]);
			DRTemporaryGameData.BattleClearResultData.QuestTipsUrlQueue.Enqueue(tip.URL);
		}

		//　以降の情報をセット
		questData.SetAfterData();

		// 報酬情報をセット
		questData.SetRewardInfo(data, NotHaveUnitIDs, NotHaveEquipmentIDs, null);

		// The before and after snapshots frame every database change made in between.
		return questData;
	}

	/// <summary>
	/// 未所持のユニットと武器のリストをセットする
	/// </summary>
	/// <param name='possessionIDs'>所持品ID配列</param>
	private void SetNotHaveUnitAndEquipmentIDs(long[] possessionIDs)
	{
		DRData.DRDataEconomyManager economyManager = DRData.DRDataManager.Instance.EconomyManager;

		// 所持品に報酬があるかチェック
		for (int i = 0; i < possessionIDs.Length; i++)
		{
			// 所持品を取得
			var possession = economyManager.GetPartyPossession(possessionIDs[i]);

			// Each possession yields at most one unit ID or one equipment ID. Other reward types
			// yield neither and are skipped.
			long? unitId = null;
			long? equipmentId = null;

			// ユニット報酬来ていたら
			if (possession.Reward.Type == ERewardType.DopedUnit)
			{
				// DopedUnit and Unit rewards both contribute the unit's ID.
				var rewardUnit = possession.Reward as DRRewardDopedUnit;
				unitId = rewardUnit.Unit.ID;
			}
			else if (possession.Reward.Type == ERewardType.Unit)
			{
				// ユニット報酬来ていたら
				var rewardUnit = possession.Reward as DRRewardUnit;
				unitId = rewardUnit.Unit.ID;
			}
			// 武器報酬来ていたら
			else if (possession.Reward.Type == ERewardType.Equipment)
			{
				var rewardEquipment = possession.Reward as DRRewardEquipment;
				equipmentId = rewardEquipment.Equipment.ID;
			}

			// ユニットリストに含まれていなくて未所持だったらリストに加える
			if (unitId != null &&
			    !NotHaveUnitIDs.Contains(unitId.Value) &&
			    DRData.DRDataManager.Instance.UnitManager.GetEncyclopediaEntry(unitId.Value).CollectionStatus != DRData.ECollectionStatus.Owned)
			{
				// An ID is added only if it is not already listed and the encyclopedia does not
				// show it as Owned. Repeats across possessions collapse to one entry.
				NotHaveUnitIDs.Add(unitId.Value);
			}
			// 武器リストに含まれていなくて未所持だったらリストに加える
			if (equipmentId != null &&
			    !NotHaveEquipmentIDs.Contains(equipmentId.Value) &&
			    DRData.DRDataManager.Instance.EquipmentManager.CheckUserEquipmentRecords(equipmentId.Value))
			{
				// An equipment ID is added only if it is not already listed and
				// CheckUserEquipmentRecords returns true for it.
				NotHaveEquipmentIDs.Add(equipmentId.Value);
			}
		}
	}
	/// <summary>
	/// フィードバック通信の種類
	/// </summary>
	public enum EFeedbackType
	{
		/// <summary>
		/// These values are sent as integers by GetWWW, so their order matters.
		/// </summary>
		Complete = 0,	// 完了（石消費無し）
		ForceByGold,	// 強制完了(金消費)
		ForceByStone,	// 強制完了(石消費)
	}
}
