/*
 * Sends a finished quest's result to the server and applies the reply. Both Init overloads build
 * the request JSON up front from drops, used battle items and an action log. The overload taking
 * DRNetworkEventDefault uses the gate template, and GetWWW, DeserializeJSON and the handler casts
 * all branch on that event type. InitCommon takes a static lock, then PrepareCommunication records
 * the start time. It then either checks server state before StartCommunication or, in the
 * tutorial, applies the result locally. Finish attaches the update handler that matches a normal
 * or a gate reply to SuccessEvent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using static DRConstant;
using DRData;
using WebApi;

/// <summary>
/// clear(終結)
/// </summary>
public class DRPutQuestResultNetworkCtrl : DRNetworkCtrl
{
	public enum ResultType
	{
		Clear = 0,

		Lose ,

		GiveUp,
	}

	//- メンバ変数 ----------------------------------------
	private List<long>  NotHaveUnitIDs = new List<long>();

	/// <summary>
	/// GetDropInfo clears and refills this list and the unit list, and both are passed to
	/// ReflectQuestResult.
	/// </summary>
	private List<long>  NotHaveEquipmentIDs = new List<long>();

	private long 		QuestID;
	private int 		DropGold;
	private List<DRData.DRDataBattleItemManager.FormationItem>  UsedItems;
	/// <summary>
	/// Built once in Init and sent unchanged by every retry.
	/// </summary>
	private JSONObject  RequestJson;
	/// <summary>
	/// Set only while the tutorial is unfinished and read by UpdateTutorialQuestResult.
	/// </summary>
	private List<long>  TutorialDropUnitEnemyIds;

	//- 変数 ----------------------------------------
	private WWWTemplete.QuestResult NormalQuestResultTemplate = new WWWTemplete.QuestResult();
	private WWWTemplete.QuestPartyPossession GateQuestResultTemplate = new WWWTemplete.QuestPartyPossession();

	//- サブクラス ----------------------------------------

	//- プロパティ  ----------------------------------------

	//- 関数 ----------------------------------------
	
	private static DRPutQuestResultNetworkCtrl CommunicationLockedObj = null;
	
	/// <summary>
	/// パラメータ設定
	/// </summary>
	public void Init(
		long 			questId					,	///< クエストID
		int				goldAmount				,
		long?			clearRecord				,	
		long[]			achievementIDs			,
		ResultType		result					,	
		List<DRBattleDropData.GetBattleDropInfo> dropInfoList,
		List<DRData.DRDataBattleItemManager.FormationItem>  usedItems,
		DRNetworkEvent<DRPutQuestResultNetworkData>	eventData	)
	{
		// リトライ
		ConnectionErrorBehavior	= EConnectionErrorBehavior.Retry;
		
		// パラメータ設定
		this.QuestID	= questId;
		this.DropGold   = goldAmount;
		EventData		= eventData;
		this.UsedItems = usedItems;

		// リジューム削除
		if (result != ResultType.Clear)
		{
			// Any result other than Clear deletes resume parameters here. A Clear keeps them until
			// UpdateQuestResultData applies the server reply.
			DRNetworkUtility.Quest.DeleteQuestParams();
		}
		// アクションログ
		var actionLog       = GetActionLog(result);
		// Sent as 1 for Clear and as 0 for Lose or GiveUp.
		bool isCompleteQuest = (result == ResultType.Clear) ? true : false;
		
		List<long> dropUnitEnemies = new List<long>();
		List<long> dropEquipmentEnemies = new List<long>();
		List<long> dropItemEnemies = new List<long>();
		GetDropInfo(ref dropUnitEnemies, ref dropEquipmentEnemies, ref dropItemEnemies, dropInfoList);
		
		var useBattleItemDict = GetUseBattleItemDict();
		// GetLastQuestHistoryID returns the history ID that the prepare step saved from its reply.
		RequestJson = this.NormalQuestResultTemplate.SerializeJson(questId, goldAmount, clearRecord, 
			dropUnitEnemies, dropEquipmentEnemies, dropItemEnemies, achievementIDs, 
			isCompleteQuest ? 1 : 0, DRNetworkUtility.Quest.GetLastQuestHistoryID(),
			useBattleItemDict, actionLog.GetActionLog(), false);

		if (!DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
		{
			this.TutorialDropUnitEnemyIds = dropUnitEnemies;
		}

		// ======================================================================= //
		// リクエスト
		InitCommon();
		// ======================================================================= //
	}

	/// <summary>
	/// パラメータ設定(門番用)
	/// </summary>
	public void Init(
		long 			questId					,	///< クエストID
		int				goldAmount				,
		long?			clearRecord				,	
		long[]			achievementIDs			,
		ResultType		result					,	
		List<DRBattleDropData.GetBattleDropInfo> dropInfoList,
		List<DRData.DRDataBattleItemManager.FormationItem>  usedItems,
		DRNetworkEventDefault	eventData	)
	{
		// リトライ
		ConnectionErrorBehavior	= EConnectionErrorBehavior.Retry;
		
		// パラメータ設定
		this.QuestID    = questId;
		this.DropGold   = goldAmount;
		EventData		= eventData;
		this.UsedItems = usedItems;
		
		// リジューム削除
		if (result != ResultType.Clear)
		{
			DRNetworkUtility.Quest.DeleteQuestParams();
		}
		// アクションログ
		var actionLog       = GetActionLog(result);
		bool isCompleteQuest = (result == ResultType.Clear) ? true : false;

		List<long> dropUnitEnemies = new List<long>();
		List<long> dropEquipmentEnemies = new List<long>();
		List<long> dropItemEnemies = new List<long>();
		GetDropInfo(ref dropUnitEnemies, ref dropEquipmentEnemies, ref dropItemEnemies, dropInfoList);

		var useBattleItemDict = GetUseBattleItemDict();
		RequestJson = this.GateQuestResultTemplate.SerializeJson(questId, goldAmount, clearRecord,
			dropUnitEnemies, dropEquipmentEnemies, dropItemEnemies, achievementIDs, 
			isCompleteQuest ? 1 : 0, DRNetworkUtility.Quest.GetLastQuestHistoryID(),
			useBattleItemDict, actionLog.GetActionLog(), false);

		// ======================================================================= //
		// リクエスト
		InitCommon();
		// ======================================================================= //
	}
	
	// 通信前の必要初期化終了後の共通パラメータ設定
	private void InitCommon()
	{	
		// If another instance holds the lock, this one stops itself, and the request JSON built
		// above is never sent.
		if ( TryGetLock() == false )
		{
			return;
		}

		PrepareCommunication();
	}

	private RequestActionLog GetActionLog(ResultType result)
	{
		// GiveUp is logged the same way as Clear. Only Lose gets the game over log.
		return (result == ResultType.Clear || result == ResultType.GiveUp) ? 
				DRTemporaryGameData.DRActionLogData.CreateGameClearActionLog() : 
				DRTemporaryGameData.DRActionLogData.CreateGameOverActionLog();
	}

	private List<Dictionary<string, object>> GetUseBattleItemDict()
	{
		// バトルアイテムの数を送る
		var useBattleItemDict = new List<Dictionary<string, object>>();
		// UsedItems must be non-null, and only its null slots are skipped. Each remaining slot
		// becomes one dictionary with "id" and "amount".
		foreach (DRData.DRDataBattleItemManager.FormationItem item in this.UsedItems)
		{
			// 使われていないバトルアイテムスロットはnullで来る
			if (item == null) continue;
			
			var itemdic = new Dictionary<string, object>();
			itemdic.Add("id", item.Item.ID);
			itemdic.Add("amount", item.Amount);
			useBattleItemDict.Add(itemdic);
		}

		return useBattleItemDict;
	}

	private void GetDropInfo(ref List<long> dropUnitEnemies, ref List<long> dropEquipmentEnemies, ref List<long> dropItemEnemies, List<DRBattleDropData.GetBattleDropInfo> dropInfoList)
	{
		DRDataUnitManager unitMgr = DRDataManager.Instance.UnitManager;
		DRDataEquipmentManager equipMgr = DRDataManager.Instance.EquipmentManager;

		NotHaveUnitIDs.Clear();
		NotHaveEquipmentIDs.Clear();
		
		// Each drop record adds its enemy ID to one list, so an enemy's ID appears once per
		// record.
		foreach (DRBattleDropData.GetBattleDropInfo info in dropInfoList)
		{
			switch (info.Type)
			{
			case DRBattleDropData.GetBattleDropInfo.BattleDropType.Unit:
				dropUnitEnemies.Add(info.EnemyId);
				var unitId = info.DropUnit.UnitData.UnitBase.ID;
				// A unit ID is recorded once, and only if its encyclopedia entry is not Owned.
				if (!NotHaveUnitIDs.Contains(unitId) && unitMgr.GetEncyclopediaEntry(unitId).CollectionStatus != ECollectionStatus.Owned)
				{
					NotHaveUnitIDs.Add(unitId);
				}
				break;
			case DRBattleDropData.GetBattleDropInfo.BattleDropType.Equipment:
				dropEquipmentEnemies.Add(info.EnemyId);
				// An equipment ID is recorded once, when CheckUserEquipmentRecords returns true
				// for it.
				if (!NotHaveEquipmentIDs.Contains(info.DropEquipment.ID) && equipMgr.CheckUserEquipmentRecords(info.DropEquipment.ID))
				{
					NotHaveEquipmentIDs.Add(info.DropEquipment.ID);
				}
				break;
			case DRBattleDropData.GetBattleDropInfo.BattleDropType.Item:
				dropItemEnemies.Add(info.EnemyId);
				break;
			}
		}
	}

	/// <summary>
	/// リトライ
	/// </summary>
	public override void Retry()
	{
		// QuestResultTime is saved on every PrepareCommunication, so expiry is measured from the
		// latest attempt.
		if ( DRNetworkUtility.Transaction.IsOverTimeFromBeforeCommunication("QuestResultTime") )
		{
			// 期限切れ
			OnFailedFatal( Localization.Get("Communication_Retry_Expire") );
			DRCommunicationManager.StopCommunication(this);
			return;
		}
		
		base.Retry();
		
		PrepareCommunication();
	}
	
	private void PrepareCommunication()
	{
		// 通信開始時間保持
		DRNetworkUtility.Transaction.SaveCommunicationTime("QuestResultTime");
		
		var manager = DRDataManager.Instance.MiscManager;
		
		// エラーならば、クエスト履歴が残ってしまうため、クエスト結果は必ずやる
		if (manager.Tutorial.IsFinishedTutorial)
		{
			// チュートリアルが終わっている場合はサーバチェックから
			CheckServerState();
		}
		else
		{
			// チュートリアルが終わってなければ、直接送信する
			// チュートリアルはエラー扱いにしてはだめ
			UpdateTutorialQuestResult();
		}
	}
	
	private void CheckServerState()
	{
		// 「getServerState」
		var req = DRCommunicationManager.StartCommunication(ECommunicationType.GetServerState,
			IgnoreCommunincationWaitPopUp, true)
				as DRGetServerStateNetworkCtrl;
		
		// Success and failure both continue to StartCommunication, so a failed server-state check
		// does not stop the result from being sent.
		var eventData = new DRNetworkEventFailed();
		eventData.OnSuccess =  OnSuccessCheckServerState;
		eventData.OnFailed  =  OnSuccessCheckServerState;
		
		req.Init(eventData);
	}

	private void OnSuccessCheckServerState()
	{
		StartCommunication();
	}
	
	/// <summary>
	/// リクエスト作成
	/// </summary>
	protected override WWW GetWWW()
	{
		// The event type is the only record of which Init ran, so it chooses the template for both
		// the request and the reply.
		if (EventData is DRNetworkEventDefault)
		{
			return this.GateQuestResultTemplate.GetWWW(RequestJson);
		}

		return this.NormalQuestResultTemplate.GetWWW(RequestJson);
	}

	/// <summary>
	/// レスポンスデシリアライズ
	/// </summary>
	protected override HttpResponse DeserializeJSON(WWW www)
	{
		if (EventData is DRNetworkEventDefault)
		{
			return this.GateQuestResultTemplate.DeserializeJSON(www);
		}

		return this.NormalQuestResultTemplate.DeserializeJSON(www);
	}
	
	/// <summary>
	/// レスポンス成功時の処理
	/// </summary>
	protected override void Finish()
	{
		
		// ======================================================================= //
		// レスポンス
		// ======================================================================= //
		if( json != null )
		{
			// A normal reply and a gate reply are told apart by which response type reports OK.
			if ( json.isOk<PutQuestResult>() )
			{
				// 成功
				SuccessEvent += UpdateQuestResultData;
				
				OnSuccess(true, true, true);
			}
			else if ( json.isOk<PostQuestPartyPossession>() )
			{
				SuccessEvent += UpdatePossessionData;
				
				OnSuccess(true, true, true);
			}
			else if ( ErrorEquals(ErrorCode.AE_OL) )
			{
				// 一応
				OnFailed(FailMode.Fatal);
			}
			else
			{
				// Other server errors, like a missing reply below, take the default OnFailed.
				OnFailed();
			}
			
		}
		else
		{
			OnFailed();
		}
	}
	
	
	/// <summary>
	/// クエスト結果受信時の処理
	/// </summary>
	private void UpdateQuestResultData()
	{
		// バトルアイテムを消す前に処分する
		DRNetworkUtility.Quest.DeleteQuestParams();

		var resp = json as PutQuestResult;

		// 受け取ったデータを反映する
		DRPutQuestResultNetworkData questResult =
		DRCommunicationDataManager.Instance.ReflectQuestResult(resp,
		                                   this.DropGold, this.QuestID, this.UsedItems, NotHaveUnitIDs, NotHaveEquipmentIDs);
		
     	/* 戦場でバトルアイテムを使用していなければこの呼び出しは無視される */
		DRDataManager.Instance.BattleItemManager.ConsumeUseItemFromFormation();
		
		// The callback is optional here, while the tutorial path calls it without a null check.
		if ((EventData as DRNetworkEvent<DRPutQuestResultNetworkData>).OnSuccess != null)
		{
			(EventData as DRNetworkEvent<DRPutQuestResultNetworkData>).OnSuccess(questResult);
		}
	}
	
	private void UpdateTutorialQuestResult()
	{
		DRPutQuestResultNetworkData result = null;

		// Uses only local values and the tutorial drop enemy IDs, because this path has no server
		// reply.
		result = DRCommunicationDataManager.Instance.ReflectQuestResultForTutorial(DropGold, QuestID, this.TutorialDropUnitEnemyIds);

		// チュートリアルが途中で終わった場合などでは助っ人はネットワークから設定されないため
		// ここで設定する
		DRCommunicationDataManager.Instance.SetupTutorialAssistantUser();

		(EventData as DRNetworkEvent<DRPutQuestResultNetworkData>).OnSuccess(result);
		OnSuccess(false, false, false);
	}
	
	/// <summary>
	/// 門番結果受信時の処理
	/// </summary>
	private void UpdatePossessionData()
	{
		// バトルアイテムを消す前に処分する
		DRNetworkUtility.Quest.DeleteQuestParams();
		
		// Unlike the normal result, the gate list is applied on every reply, retries included.
		var resp = json as PostQuestPartyPossession;

		// 受け取ったデータを反映する
		// 門番はリトライされた時、リストで二度返ってきて、前回取得していた場合は更新出来ないためここで更新しない
		// (PutQuestResultはユニット・アイテムを受け取れた状況（最初の一回）のみ更新を行い
		// 門番は取得の有無に関わらず毎回返ってくるリストの更新を行うため）
		// ※返ってくるリストの履歴番号が同じなので判別が出来ない
		DRCommunicationDataManager.Instance.ReflectQuestResultForGate(resp);
		
		if ((EventData as DRNetworkEventDefault).OnSuccess != null)
		{
			(EventData as DRNetworkEventDefault).OnSuccess();
		}
	}

	//------------------------------------------------------------
	// ロック
	//------------------------------------------------------------

	protected void OnDestroy() 
	{
		ReleaseLock();
	}

	private bool TryGetLock()
	{
		// Returns false without stopping when this instance already owns the lock, for example
		// when Init runs twice on it.
		if ( GetLock() == false )
		{
			if ( HasLock() == false )
			{
				DRCommunicationManager.StopCommunication(this);
			}

			
			return false;
		}

		return true;
	}

	private bool HasLock()
	{
		return CommunicationLockedObj == this;
	}
	
	private bool GetLock()
	{
		if ( CommunicationLockedObj != null )
		{
			return false;
		}
		
		CommunicationLockedObj = this;
		
		return true;
	}
	
	private bool ReleaseLock()
	{
		if ( CommunicationLockedObj != this )
		{
			return false;
		}

		CommunicationLockedObj = null;
		
		return true;
	}
}
