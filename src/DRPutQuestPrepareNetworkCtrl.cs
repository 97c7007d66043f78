/*
 * Prepares a quest on the server and loads the reply into local data before battle. A fresh start
 * enters through the parameter Init. A resume enters through the single-argument Init, which
 * reloads the saved parameters and the helper, sets IsResume, then calls the parameter Init. The
 * path then runs StartPrepare, saving resume data, downloading each distinct unit's texture bundle
 * one at a time, StartCommunication, and Finish, which attaches UpdateData to SuccessEvent. The
 * tutorial sends no request and edits local data only. A static lock field lets one instance run
 * at a time and is released in OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using WebApi;
using static DRConstant;
using DRData;

/// <summary>
/// クエスト準備
/// </summary>
public class DRPutQuestPrepareNetworkCtrl : DRNetworkCtrl
{
	/// <summary>
	/// エラー詳細
	/// </summary>
	private enum EErrorDetail
	{
		/// <summary>
		/// SetErrorCode casts these values to int into errorDetail. The value is set just before
		/// each step, so it names the step that was running. Unknown is the value before any step
		/// starts.
		/// </summary>
		Unknown = -1,			//< 不明
		SaveResumeData,			//< セーブデータ保存
		LoadResumeData,			//< リジュームデータ読込
		EnemyDropSetting,		//< 敵のドロップ判定処理
		UpdateDatabase,			//< データベース更新処理
	}

	//- メンバ変数 ----------------------------------------

	/// <summary>
	/// 	助っ人のユーザーID
	/// </summary>
	private long AssistUserID;
	/// <summary>
	/// 	助っ人のユーザーユニットID
	/// </summary>
	private long AssistUserUnitID;
	/// <summary>
	///	助っ人のベースユニットID
	/// </summary>
	private long AssistBaseUnitID;

	/// <summary>
	/// クエストID
	/// </summary>
	private long QuestID;
	/// <summary>
	/// ユーザー編成パーティーID
	/// </summary>
	private long UserPartyID;
	/// <summary>
	/// バトルアイテムID
	/// </summary>
	private Dictionary<long, int> BattleItemDict;
	/// <summary>
	/// 特殊部隊：出撃クエストの場合の部隊ID
	/// </summary>
	private long SpecialSallyID;
	/// <summary>
	/// サブクエストを受諾する
	/// </summary>
	private bool RequestSubQuest;

	/// <summary>
	/// Set only by the resume Init before it calls the parameter Init. A resume therefore keeps the
	/// stored quest key and takes the resume-specific failure paths.
	/// </summary>
	private bool IsResume;

	/// <summary>
	/// The same instance builds the request in GetWWW and parses the reply in DeserializeJSON.
	/// </summary>
	private WWWTemplete.QuestPrepare template = new WWWTemplete.QuestPrepare();


	/// <summary>
	/// キー情報
	/// ※バトルスタート時のキー取得を試みて排除された組と、失敗時のみリトライをするため流用される可能性がある
	/// </summary>
	private string QuestKey = string.Empty;

	/// <summary>
	/// ダウンロード待ちのユニット
	/// </summary>
	private Queue<DRDataPlayerUnitInstance> WaitDownloadImageUnits;


	//- 変数 ----------------------------------------

	//- サブクラス ----------------------------------------

	//- 関数 ----------------------------------------
	
	private static DRPutQuestPrepareNetworkCtrl CommunicationLockedObj = null;
	
	/// <summary>
	/// パラメータ設定
	/// </summary>
	public void Init(DRNetworkEventQuestResume eventData, long assistUserId, long assistUserUnitId, long assistBaseUnitId, long questId, long userPartyId, bool requestSubQuest, long specialSallyId)
	{
		// While another instance holds the lock, this one cannot take it and stops itself. It just
		// returns instead when it already owns the lock, which happens when this same instance is
		// initialised again.
		if ( GetLock() == false )
		{
			if ( HasLock() == false )
			{
				DRCommunicationManager.StopCommunication(this);
			}
			
			return;
		}

		// パラメータ設定
		this.AssistUserID = assistUserId;
		this.AssistUserUnitID = assistUserUnitId;
		this.AssistBaseUnitID = assistBaseUnitId;
		this.QuestID = questId;
		this.UserPartyID = userPartyId;
		this.SpecialSallyID = specialSallyId;
		this.EventData = eventData;

		this.RequestSubQuest = requestSubQuest;

		// バトルアイテム
		this.BattleItemDict = new Dictionary<long, int>();
		// Null formation slots are skipped. Dictionary.Add throws if two slots hold the same item
		// ID.
		foreach ( DRDataBattleItemManager.FormationItem data in
		          DRDataManager.Instance.BattleItemManager.CurrentFormationItems )
		{
			if ( data != null )
			{
				this.BattleItemDict.Add(data.Item.ID, data.Amount);
			}
		}

		// クエスト開始毎にクエストキーをリセットする
		if (this.IsResume == false) 
		{
			// A resume skips this reset, so GetQuestKey below returns the key that was already
			// stored.
			DRNetworkUtility.Quest.ResetQuestKey ();
		}
		// キー情報
		this.QuestKey = DRNetworkUtility.Quest.GetQuestKey().ToString();

		// リトライ
		ConnectionErrorBehavior = EConnectionErrorBehavior.Retry;

		// ======================================================================= //
		// リクエスト
		StartPrepare();
		// ======================================================================= //
	}

	public void Init( DRNetworkEventQuestResume eventData )
	{
		this.IsResume = true;

		// リトライ
		ConnectionErrorBehavior = EConnectionErrorBehavior.Retry;

		try
		{
			// Any throw inside this try is reported as BrokenNetworkData and stops this
			// communication. That includes the explicit throw below for a missing helper or unit.
			SetErrorCode(EErrorDetail.LoadResumeData);

			string userId = string.Empty;  string unitId = string.Empty;  string assistBaseUnitId = string.Empty;
			long questId = 0;  long userPartyId = 0;  bool requestSubQuest = false;  long specialSallyId = 0;
			// The helper's user and unit come back as strings and are turned into IDs with
			// GetIDFromCsv. The other values pass unchanged to the parameter Init.
			DRNetworkUtility.Quest.LoadQuestParams(ref userId, ref unitId, ref assistBaseUnitId, ref questId, ref userPartyId, ref requestSubQuest, ref specialSallyId);

			DRNetworkUtility.User.ReplaceOtherPlayerData(userId, unitId, assistBaseUnitId, false);

			long uid = DRUtility.Data.GetIDFromCsv(userId);
			long puid = DRUtility.Data.GetIDFromCsv(unitId);

			var userMgr = DRDataManager.Instance.UserManager;

			DRTemporaryGameData.DRHelperSelectData.SelectPlayerData = userMgr.GetPlayer(uid, true);
			DRTemporaryGameData.DRHelperSelectData.SelectPlayerIsFriend = userMgr.FriendDict.ContainsKey(uid);

			var unitMgr = DRDataManager.Instance.UnitManager;
			DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData = unitMgr.GetOtherPlayerUnit(puid, true);

			if (DRTemporaryGameData.DRHelperSelectData.SelectPlayerData == null || DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData == null)
			{
				// Thrown so the catch below reports a resume whose helper player or unit can't be
				// found as broken data.
				throw new System.NullReferenceException("Helper or LeaderUnit is null");
			}

			// The assist base unit ID is taken from the reloaded unit, not from the saved string.
			long assistUnitBaseId = DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData.UnitBase.ID;

			Init(eventData, uid, puid, assistUnitBaseId, questId, userPartyId, requestSubQuest, specialSallyId);
		}
		catch (System.Exception e)
		{
			if (Debug.isDebugBuild)
			{
				Debug.LogWarning("Quest resume failed.\n" + e.ToString());
			}
			eventData.OnFailed(EQuestResumeState.BrokenNetworkData);
			DRCommunicationManager.StopCommunication(this);
		}

	}



	/// <summary>
	/// リトライ
	/// </summary>
	public override void Retry()
	{
		// Success saves this timestamp only on fresh starts. Once too much time has passed, a
		// resume reports TimeLimit, and a fresh start shows a fatal expiry message and stops.
		if ( DRNetworkUtility.Transaction.IsOverTimeFromBeforeCommunication("QuestPrepareTime") )
		{
			// 期限切れ
			if (this.IsResume)
			{
				FailResume(EQuestResumeState.TimeLimit);
			}
			else
			{
				OnFailedFatal( Localization.Get("Communication_Retry_Expire") );
				DRCommunicationManager.StopCommunication(this);
			}
			return;
		}
		
		base.Retry();
		
		// ======================================================================= //
		// リクエスト
		// ======================================================================= //
		StartPrepare();
	}

	private void StartPrepare()
	{
		// Tutorial progress decides between the real server request and the local-only tutorial
		// path.
		if (DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
		{
			StartForMain();
		}
		else
		{
			StartForTutorial();
		}
	}
	
	private void StartForMain()
	{
		
		// No request is sent while master data is updating. Saved resume parameters are deleted
		// unless the resume state is Resumable.
		if (IsMasterDataUpdate)
		{			
			// マスターデータアプデ中はクエストリジュームは削除
			if (DRNetworkUtility.Quest.GetQuestResumeNetworkState() != DRConstant.EQuestResumeState.Resumable)
			{
				DRNetworkUtility.Quest.DeleteQuestParams();
			}
			
			OnFailed(FailMode.MasterUpdate);
		}
		else
		{
			SetErrorCode(EErrorDetail.SaveResumeData);
			// Resume data is saved before any download or request. A failed save ends a resume
			// with BrokenNetworkData and a fresh start with a fatal failure.
			if (!SaveBattleParam())
			{
				if (IsResume)
				{
					FailResume(EQuestResumeState.BrokenNetworkData);
				}
				else
				{
					OnFailed(FailMode.Fatal);
				}
			}
			else
			{
				PrepareUnitImage();
			}
		}
		
	}

	private void StartForTutorial()
	{
		TutorialPutQuestPrepare();

		// No request is sent here and UpdateData is never attached to SuccessEvent, so no server
		// data is applied on this path.
		OnSuccess(false, false, false);
	}

	/// <summary>
	/// ダウンロード待ちのユニットをセットアップ
	/// </summary>
	private void SetWaitDownloadImageUnits()
	{
		WaitDownloadImageUnits = new Queue<DRDataPlayerUnitInstance>();
		List<long> unitBaseIdList = new List<long>();
		
		// [プレイヤーのユニットから皿回しに登場するものを追加]
		List<DRDataPlayerUnitInstance> playerUnits = new List<DRDataPlayerUnitInstance>( DRDataManager.Instance.UnitManager.GetPlayerParty(this.UserPartyID).PlayerUnitList );

		// 助っ人ユニット
		playerUnits.Add(DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData);

		foreach ( DRDataPlayerUnitInstance unit in playerUnits )
		{
			// Deduplicates by base unit ID. For example, two instances of base ID 100 at levels 10
			// and 50 queue only the first one met.
			if (!unitBaseIdList.Contains(unit.UnitBase.ID))
			{
				WaitDownloadImageUnits.Enqueue(unit);
				unitBaseIdList.Add(unit.UnitBase.ID);
			}
		}
		
		StringBuilder unitNames = new StringBuilder();
		foreach ( DRDataPlayerUnitInstance unit in WaitDownloadImageUnits )
		{
			unitNames.Append(unit.Name).Append(",");
		}		
	}
	
	private void PrepareUnitImage()
	{
		// 皿回し表示のユニットをダウンロード待ちに突っ込む
		SetWaitDownloadImageUnits();
		
		DownloadUnitImage();
	}
	
	/// <summary>
	/// ユニット画像をダウンロードする
	/// </summary>
	private void DownloadUnitImage()
	{
		// An empty or unset queue goes straight to Success, which then starts the request.
		if ( WaitDownloadImageUnits == null || WaitDownloadImageUnits.Count == 0 )
		{
			Success();
		}
		else
		{
			DRDataPlayerUnitInstance unit = WaitDownloadImageUnits.Dequeue();
			// Downloads run one at a time because Success is the callback and calls back here
			// while units remain. With three units, the third dequeue empties the queue and the
			// third callback starts the request.
			DRUtility.AsyncDownloadAssetBundle( DRConstant.DetailedAssetBundleType.TexUnitSkill, unit, Success );
		}
	}

	private void Success()
	{
		// The count drops when a unit is dequeued, not when its download ends. The queue is
		// therefore empty only inside the callback of the last download.
		if ( WaitDownloadImageUnits == null || WaitDownloadImageUnits.Count == 0 )
		{
			// Only a fresh start records the request time that Retry later checks, and only a
			// fresh start clears the last history ID.
			if ( IsResume == false )
			{
				// リクエスト成功時間記録
				DRNetworkUtility.Transaction.SaveCommunicationTime("QuestPrepareTime");
				// クエスト結果などでのエラー時はログを作成せず、クエスト準備を行うことによって、ログを復元するため
				// ここで削除を行う
				DRNetworkUtility.Quest.RemoveLastQuestHistoryID();
			}

			StartCommunication();
		}
		else
		{
			DownloadUnitImage();
		}
	}

	/// <summary>
	/// リクエスト作成
	/// </summary>
	protected override WWW GetWWW()
	{
		// QuestKey is sent with the request. It is copied to DRTemporaryGameData only after a
		// successful reply, in UpdateQuestDatas.
		return template.GetWWW(this.AssistUserID, this.AssistUserUnitID,
		                       this.AssistBaseUnitID, this.QuestID, this.UserPartyID, 
		                       this.BattleItemDict, this.SpecialSallyID, this.QuestKey, this.RequestSubQuest);
	}

	/// <summary>
	/// レスポンスデシリアライズ
	/// </summary>
	protected override HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}
	
	/// <summary>
	/// レスポンス成功時の処理
	/// </summary>
	protected override void Finish()
	{	
		// ======================================================================= //
		// レスポンス
		// ======================================================================= //
		if( (json != null) && 
		    json.isOk<PostQuestPrepare>() )
		{
			// 成功
			SuccessEvent += UpdateData;

			// 初回起動時にゴミクエストが残っていた時はリトライできないようにする
			// ※もともとリトライされない形だったため
			var isBreaked = this.IsResume == false;
			OnSuccess(isBreaked, isBreaked, isBreaked);
		}
		else
		{
			// Params are deleted only on a fresh start whose reply arrived but was not OK. A
			// connection error keeps them.
			if (this.IsResume == false && string.IsNullOrEmpty(this.connectionErrorMessage))
			{
				// リトライするとまだ残ったクエストに行くなどの問題が発生するため
				// 通信を中断する場合は削除
				DRNetworkUtility.Quest.DeleteQuestParams();
			}

			OnFailed();
		}
	}
	
	
	/// <summary>
	/// レスポンス成功時の処理
	/// </summary>
	private void UpdateData()
	{		
		// The error code advances before each step, so when an exception reaches the catch,
		// errorDetail names the step that threw.
		SetErrorCode(EErrorDetail.Unknown);
		
		try
		{
			var resp = json as PostQuestPrepare;
		
			// ==================================== //
			// レスポンスのデータを反映
			// ==================================== //
			SetErrorCode(EErrorDetail.UpdateDatabase);
			UpdateQuestDatas( resp );
			
			// ==================================== //
			// 敵のドロップ判定
			// ※まとめて返ってくるようになったため
			// ※戦場での表示に必要最低限なデータをキャッシュしておきます
			// ==================================== //
			SetErrorCode(EErrorDetail.EnemyDropSetting);
			// Runs after UpdateQuestDatas has loaded the wave enemies from the same reply.
			UpdateWaveEnemyDrops( resp );
			
			// クエスト終了時に使用するパラメータを保存しておく
			DRNetworkUtility.Quest.SaveLastQuestHistoryID( resp.user_quest_history_id );

			// ==================================== //
			// 終了
			// ==================================== //
			(this.EventData as DRNetworkEventQuestResume).OnSuccess();

		}
		catch(Exception e)
		{
			if (Debug.isDebugBuild)
			{
				Debug.LogWarning(e);
			}

			if (this.IsResume)
			{
				FailResume(EQuestResumeState.ServerError);
			}
			else
			{
				OnFailed(FailMode.Fatal);
			}
		}
	}
	
	/// <summary>
	/// エラー設定
	/// </summary>
	private void SetErrorCode( EErrorDetail error )
	{
		errorDetail = (int)error;
	}

	private void FailResume(EQuestResumeState state)
	{
		// OnFailed is checked for null first. The communication stops whether or not a callback
		// was set.
		if ((this.EventData as DRNetworkEventQuestResume).OnFailed != null)
		{
			(this.EventData as DRNetworkEventQuestResume).OnFailed(state);
		}
		DRCommunicationManager.StopCommunication(this);
	}
	
	private bool SaveBattleParam()
	{
		try
		{
			// Saves the helper's user and unit IDs but not the base unit ID. The resume Init
			// rebuilds the base unit ID from the reloaded unit.
			DRNetworkUtility.Quest.SaveQuestParams(this.AssistUserID, this.AssistUserUnitID, this.QuestID, this.UserPartyID, this.RequestSubQuest, this.SpecialSallyID);

			if (!this.IsResume)
			{
				// Only a fresh start writes a new battle resume record.
				DRBattleResumeManager.Save(BattleResumeType.New);
			}
		}
		catch(Exception e)
		{
			if (Debug.isDebugBuild)
			{
				Debug.LogError("QuestPrepare failed. \n" + e);
			}
			
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// レスポンスを元にデータを更新
	/// </summary>
	/// <param name="resp"></param>
	private void UpdateQuestDatas( PostQuestPrepare resp )
	{
		var manager = DRDataManager.Instance;
		// 現在のクエスト情報を更新
		manager.QuestManager.UpdatePlayerCurrentQuest(QuestID, resp.quest_route_id);
		// ウエーブに登場する敵を初期化
		manager.QuestManager.InitializeFromPutQuestPrepareNetwork(resp.wave_enemies);

		// その他データ更新
		manager.UnitManager.ReplaceRecord("user_unit_records", resp.user_unit_record);
		manager.QuestManager.ReplaceData("user_quests", resp.user_quest);
		manager.QuestManager.ReplaceData("user_quest_groups", resp.user_quest_group);
		manager.UserManager.ReplacePlayerRecord(resp.user);
		manager.UnitManager.ReplaceRecord("user_parties", resp.user_parties);

		// ※ここでもうサーバと通信は発生しない
		DRTemporaryGameData.Network.QuestKey = this.QuestKey;

		DRNetworkUtility.User.UpdateAssistUsers(resp.already_acquired_point_friend_user_ids,
		                                        resp.not_yet_acquired_point_friend_user_ids,
		                                        resp.not_friend_users);
	}

	/// <summary>
	/// 敵のドロップを戦場シーンにデータを送信
	/// </summary>
	private void UpdateWaveEnemyDrops( PostQuestPrepare resp )
	{
		// For each wave in the reply, every enemy in the local formation gets its unit drop from
		// drop_enemies and its item drop from drop_equipments and drop_items.
		foreach (var dropEnemyGrid in resp.drop_enemy_grid)
		{
			var wave = DRDataManager.Instance.QuestManager.GetBattleFormation(dropEnemyGrid.wave_id);
			
			foreach (var wave_enemy_id in wave.EnemyBattleInfoDict.Keys)
			{
				var enemyInfo = wave.EnemyBattleInfoDict[wave_enemy_id];

				// An enemy not listed in drop_enemies gets no unit drop.
				var enemyInfoDrop = System.Array.Find(dropEnemyGrid.drop_enemies, (e) => e.wave_enemy_id == wave_enemy_id);
				if (enemyInfoDrop != null)
				{
					// どちらのタイプをドロップするか指定可能
					if (enemyInfoDrop.drop == 0)		// ドロップ無し
					{
						enemyInfo.DropUnitType = DREnemyBattleInfo.EDropUnitType.None;
					}
					else	// ドロップ有り
					{
						// A non-zero drop with empty or null doping gives Normal. Any doping text
						// gives Doped.
						if (enemyInfoDrop.doping == null || enemyInfoDrop.doping == string.Empty)	// 現ユニットからランダムに生成
						{
							enemyInfo.DropUnitType = DREnemyBattleInfo.EDropUnitType.Normal;
						}
						else	// ユニットマスターからフルスクラッチ
						{
							enemyInfo.DropUnitType = DREnemyBattleInfo.EDropUnitType.Doped;
						}
					}
				}
				else
				{
					enemyInfo.DropUnitType = DREnemyBattleInfo.EDropUnitType.None;
				}
				
				// アイテムもついでに
				enemyInfo.dropItem = DREnemyBattleInfo.EDropItemType.None;
				
				// FindIndex returns -1 when no entry matches. That fails the range check and
				// leaves dropItem at None.
				int equipIdx = System.Array.FindIndex(dropEnemyGrid.drop_equipments, (item) => item.wave_enemy_id == wave_enemy_id);
				if (0 <= equipIdx && equipIdx < dropEnemyGrid.drop_equipments.Length)
				{
					enemyInfo.dropItem = DREnemyBattleInfo.EDropItemType.Equipment;
					enemyInfo.dropItemID = dropEnemyGrid.drop_equipments[equipIdx].equipment_id;
				}
				
				
				// Items are checked after equipment, so an enemy listed in both ends with the item
				// drop. For example, equipment 5 plus reward set 9 gives Item with ID 9.
				int itemIdx = System.Array.FindIndex(dropEnemyGrid.drop_items, (item) => item.wave_enemy_id == wave_enemy_id);
				if (0 <= itemIdx && itemIdx < dropEnemyGrid.drop_items.Length)
				{
					enemyInfo.dropItem = DREnemyBattleInfo.EDropItemType.Item;
					enemyInfo.dropItemID = dropEnemyGrid.drop_items[itemIdx].reward_set_id;
				}
			}
		}
	}

	/// <summary>
	/// チュートリアルを進める
	/// </summary>
	private void TutorialPutQuestPrepare()
	{
		var mgr = DRDataManager.Instance;

		var tutorialRouteId = mgr.MiscManager.Tutorial.CurrentTutorialQuestRootId;

		// Unit drops are cleared on every wave of the tutorial route only at Progress04.
		if (DRDataManager.Instance.MiscManager.Tutorial.TutorialProgress == ETutorialProgress.Progress04)
		{
			var route = mgr.QuestManager.GetRoute(tutorialRouteId);
			var waveList = route.WaveList;

			foreach (var wave in waveList)
			{
				DRDataBattleFormation battleFormation = DRDataManager.Instance.QuestManager.GetBattleFormation(wave.ID);
				
				foreach (var wave_enemy_id in battleFormation.EnemyBattleInfoDict.Keys)
				{
					battleFormation.EnemyBattleInfoDict[wave_enemy_id].DropUnitType = DREnemyBattleInfo.EDropUnitType.None;
				}
			}
		}

		mgr.UnitManager.ResetMainParty();
		mgr.QuestManager.UpdatePlayerCurrentQuest(mgr.MiscManager.Tutorial.CurrentTutorialQuestId, tutorialRouteId);

		// Tutorial quests keep no resume parameters.
		DRNetworkUtility.Quest.DeleteQuestParams();
	}

	//------------------------------------------------------------
	// ロック
	//------------------------------------------------------------

	protected void OnDestroy() 
	{
		// Only the owner can release the lock, so destroying an instance that was refused leaves
		// the owner's lock in place.
		ReleaseLock();
	}
	
	private bool HasLock()
	{
		return CommunicationLockedObj == this;
	}
	
	private bool GetLock()
	{
		// A lock held by any instance, this one included, refuses a second GetLock. Callers use
		// HasLock to tell the two cases apart.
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
