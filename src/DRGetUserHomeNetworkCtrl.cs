/*
 * Loads the player's whole account state from the server when moving to the home screen, and
 * rebuilds the local user database and temporary game data from it. Init resets the temporary game
 * data, sets connection errors to retry and starts the request; GetWWW and DeserializeJSON hand
 * request building and parsing to the GetUser template. Finish checks the parsed response and, on
 * success, attaches Success to SuccessEvent before calling OnSuccess. Success runs
 * UpdateUserDatas, which first clears and refills the user tables in one transaction through
 * LoadUserDatabaseDataRecords and then fills assist, schedule and bonus data. The caller's
 * OnSuccess is called last, so its listeners read data that is already updated.
 */
using UnityEngine;
using WebApi;

/// <summary>
///  ホーム画面に遷移する際のクラス
/// </summary>
public class DRGetUserHomeNetworkCtrl : DRNetworkCtrl {
	/// <summary>
	/// One request builder and response parser, reused for every attempt, retries included.
	/// </summary>
	WWWTemplete.GetUser template = new WWWTemplete.GetUser();
	
	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(DRNetworkEventDefault eventData, bool checkMasterUpdate = false) {
		// 一時ゲームデータのリセット
		DRTemporaryGameData.Reset();
		// Stored before StartCommunication so the response handlers can reach the caller's
		// callback.
		EventData = eventData;

		// A connection error leads to this request being retried instead of failing outright.
		ConnectionErrorBehavior = EConnectionErrorBehavior.Retry;

		StartCommunication();
	}
	
	/// <summary>
	/// リトライ
	/// </summary>
	public override void Retry() {
		// The base reset runs first, then the same request is sent again from the unchanged
		// template.
		base.Retry();
		StartCommunication();
	}

	/// <summary>
	/// WWWを取得します
	/// </summary>
	protected override WWW GetWWW() {
		return template.GetWWW();
	}

	/// <summary>
	/// JSONのデシリアライズ
	/// </summary>
	protected override WebApi.HttpResponse DeserializeJSON(WWW www) {
		return template.DeserializeJSON(www);
	}

	/// <summary>
	/// 終了
	/// </summary>
	protected override void Finish() {
		// Only a non-null response that is a successful GetUser takes the success path; a null
		// json and an error response both end in OnFailed.
		if (json != null && json.isOk<GetUser>())
		{
			SuccessEvent += Success;
			OnSuccess(true, false, true);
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
		// json holds the response built by DeserializeJSON, and Finish has already confirmed it is
		// a GetUser.
		var data = json as GetUser;
		// ---------------
		// データの初期化
		// ---------------
		UpdateUserDatas(data);
		
		// 横持ちしているデータの更新
		DRTemporaryGameData.BonusData.GotLoginBoardBonus = data.login_board_bonus_receive;
		// These bonus flags and assist counts are kept only in DRTemporaryGameData and are not
		// written to any database table.
		DRTemporaryGameData.BonusData.GotLoginTotalBonus = data.login_total_bonus_receive;
		DRTemporaryGameData.BonusData.AssistFriendCount = data.assist_count_friend_only;
		DRTemporaryGameData.BonusData.AssistOtherCount = data.assist_count_without_friend;
		
		// ---------------
		// 正常なら結果を渡す
		// ---------------
		(EventData as DRNetworkEventDefault).OnSuccess();
	}

	/// <summary>
	/// ユーザデータの更新
	/// </summary>
	/// <param name="data">更新に使用するHTTP Response</param>
	private void UpdateUserDatas(GetUser data) {
		// The player ID is the first comma-separated field of the user CSV string: a user string
		// that begins "12345," gives 12345. long.Parse throws if that field is not a whole number.
		DRData.DRDataUserManager.SetPlayerID(long.Parse(data.user.Split(',')[0]));
		
		// 配信済み叫び一覧の更新
		DRData.DRDataUserManager.SetAlreadyTransmittedYellUserIDs(data.already_transmitted_yell_user_ids);
		
		// Clears and refills the user tables. It must run before the non-friend inserts below,
		// because clearing users, user_units and user_equipments would otherwise wipe those rows.
		LoadUserDatabaseDataRecords(data);
		
		// Portalのお知らせ作成用のデータ更新
		DRTemporaryGameData.DataSystem.quest_sub_schedules = data.quest_sub_schedules;
		DRTemporaryGameData.DataSystem.special_sally_menus = data.special_sally_menus;
		
		DRTemporaryGameData.DataSystem.InvitedFlag = data.invited_flag;
		DRTemporaryGameData.DataSystem.UserGroup = data.user_group;
		DRTemporaryGameData.DataSystem.TotalLoginCount = data.total_login_count;

		// 朝ミッションデータ更新
		DRTemporaryGameData.DataSystem.cleared_daily_quest_ids = data.cleared_daily_quest_ids;
		DRTemporaryGameData.DataSystem.not_cleared_daily_quest_ids = data.not_cleared_daily_quest_ids;
		
		// アシスト用データの更新
		DRTemporaryGameData.NormalBattleAssists.FriendIDDict.Clear();
		// After the clear, a key is added only when its array is present: true holds friends that
		// already gave points and false holds those that have not. A null array leaves its key
		// absent, so readers cannot assume both keys exist.
		if ( data.already_acquired_point_friend_user_ids != null ) {
			// Copied into a new List, so the dictionary holds its own list rather than the
			// response array.
			var acquiredPointFriendIDs = new System.Collections.Generic.List<long>( data.already_acquired_point_friend_user_ids );
			DRTemporaryGameData.NormalBattleAssists.FriendIDDict.Add( true, acquiredPointFriendIDs );	
		}
		if ( data.not_yet_acquired_point_friend_user_ids != null ) {
			var notAcquiredPointFriendIDs = new System.Collections.Generic.List<long>( data.not_yet_acquired_point_friend_user_ids );
			DRTemporaryGameData.NormalBattleAssists.FriendIDDict.Add( false, notAcquiredPointFriendIDs );			
		}

		var acquiredPointUserIDs = new System.Collections.Generic.List<long>();
		var notAcquiredPointUserIDs = new System.Collections.Generic.List<long>();
		// Each non-friend user gets its user, leader unit and leader equipment rows inserted, and
		// its ID is sorted by assist point. These inserts run after LoadUserDatabaseDataRecords
		// has committed its transaction.
		if ( data.not_friend_users != null ) {
			foreach( var item in data.not_friend_users ){
				// ---------------
				// 非フレンド登録
				// ---------------
				DRDatabaseManager.Instance.InsertRecord( "users", item.user, true );
				DRDatabaseManager.Instance.InsertRecord( "user_units", item.leader_unit, true );
				DRDatabaseManager.Instance.InsertRecord( "user_equipments", item.leader_unit_equipment, true );	
				
				// ---------------
				// アシストデータ
				// ---------------
				// already_acquired_pointが0の場合は、アシスト未参加
				if ( item.already_acquired_point == 0 ) {
					// Only a value of exactly 0 counts as not acquired; any other value, negative
					// included, goes to the acquired list. The ID comes from the user CSV through
					// GetIDFromCsv.
					notAcquiredPointUserIDs.Add( DRUtility.Data.GetIDFromCsv( item.user ) );
				} else {
					acquiredPointUserIDs.Add( DRUtility.Data.GetIDFromCsv( item.user ) );
				}
			}
		}
		// Unlike FriendIDDict, this dictionary is replaced and both keys are always added. They
		// can hold empty lists when not_friend_users is null or empty.
		DRTemporaryGameData.NormalBattleAssists.OtherIDDict = new DRData.DRDataDictionary<bool, System.Collections.Generic.List<long>>();
		DRTemporaryGameData.NormalBattleAssists.OtherIDDict.Add( false, notAcquiredPointUserIDs );			
		DRTemporaryGameData.NormalBattleAssists.OtherIDDict.Add( true, acquiredPointUserIDs );
		
		// 有償ガチャを引くまで時間がないかチェックする為、日時情報を保存
		if ( data.last_drew_free_gacha_at.HasValue ) {
			// Saved only when the server sends a time. When last_drew_free_gacha_at is null, the
			// value stored earlier under this preference key stays in place.
			DRPlayerPrefs.SetString("TimeServiceGachaExecDate", DRUtility.Data.DateTimeToString(data.last_drew_free_gacha_at.Value));
			DRPlayerPrefs.Save();
		}
	}

	/// <summary>
	/// ユーザーデータベースデータの読み込み
	/// </summary>
	/// <param name="data"></param>
	private void LoadUserDatabaseDataRecords(GetUser data) {
		// Every clear and insert below runs between TransactionBegin and TransactionCommit, so the
		// tables are rebuilt as one batch.
		DRDatabaseManager dbMng = DRDatabaseManager.Instance;
		dbMng.TransactionBegin();
		
		// テーブルの削除
		string[] tableList = {
			"users", "user_units", "user_equipments"
			, "user_friends", "user_friend_requests", "user_presents", "user_options"
			, "user_parties", "user_party_possessions", "user_party_units"
			, "user_quests", "user_quest_groups", "user_login_board_bonuses", "user_login_total_bonuses"
			, "user_tickets", "user_unit_records", "user_gachas", "user_invites", "user_tutorials"
			, "user_hospitality_gifts", "user_items"
			, "user_treasure_groups", "user_quest_group_special_points", "user_quest_reward_conditions", "user_treasures", "user_support_slot_units"
			, "user_battle_items", "user_battle_item_materials", "user_battle_item_recipes"
			, "user_fragment_soul_exchange_rewards", "user_ring_exchange_rewards"
			, "user_shop_item_set_bonuses"
		};
		// Each listed table is emptied first, so rows that are missing from this response do not
		// remain from an earlier load.
		foreach (string table in tableList) {
			dbMng.ClearTable(table);
		}
		
		// Userテーブル
		dbMng.InsertRecord("users", data.user, true);

		// テーブル登録
		InsertRecords("user_units", data.user_units);
		InsertRecords("user_equipments", data.user_equipments);
		
		// 受信中のフレンドリクエスト
		foreach (var request in data.user_friend_requests.requesting)
		{
			// A received request brings the requester's user, leader unit and leader equipment
			// rows into the same users, user_units and user_equipments tables that hold the
			// player's own rows.
			dbMng.InsertRecord("user_friend_requests", request.user_friend_request, true);
			dbMng.InsertRecord("users", request.user, true);
			dbMng.InsertRecord("user_units", request.leader_unit, true);
			dbMng.InsertRecord("user_equipments", request.leader_unit_equipment, true);
		}

		// フレンド業務
		// 業務にフレンドのデータがなかった場合には通さない(初回起動時想定.)
		if(data.hasFriend)
		{
			// data.friends and its lists are read only when hasFriend is true.
			foreach (var friend in data.friends.user_friends)
			{
				// フレンド
				dbMng.InsertRecord("user_friends", friend.user_friend, true);
				dbMng.InsertRecord("users", friend.user, true);
				// 持っている可能性のあるファミリアユニットも入れる
				foreach (var leaderUnit in friend.leader_units)
				{
					// Every unit in leader_units is inserted, not just one.
					dbMng.InsertRecord("user_units", leaderUnit, true);
				}
			}

			// 送信中のフレンドリクエスト
			foreach (var request in data.friends.pending_user_friend_requests)
			{
				dbMng.InsertRecord("user_friend_requests", request.user_friend_request, true);
				dbMng.InsertRecord("users", request.user, true);
				dbMng.InsertRecord("user_units", request.leader_unit, true);
				dbMng.InsertRecord("user_equipments", request.leader_unit_equipment, true);
			}
		}

		// 叫び個数、プレゼント個数
		DRTemporaryGameData.Network.YellCount = data.yell_items_count;
		// These counts go to temporary network data, not to any table.
		DRTemporaryGameData.Network.PresentCount = data.user_presents_count;
		DRTemporaryGameData.Network.SerialCodeCount = data.user_collabo_serial_codes_count;

		// テーブル登録
		InsertRecords("user_options", data.user_options);
		InsertRecords("user_parties", data.user_parties);
		InsertRecords("user_party_possessions", data.user_party_possessions);
		InsertRecords("user_party_units", data.user_party_units);
		InsertRecords("user_quests", data.user_quests);
		InsertRecords("user_quest_groups", data.user_quest_groups);
		InsertRecords("user_login_board_bonuses", data.user_login_board_bonuses);
		InsertRecords("user_login_total_bonuses", data.user_login_total_bonuses);
		InsertRecords("user_tickets", data.user_tickets);		
		InsertRecords("user_shop_item_set_bonuses", data.user_shop_item_set_bonuses);		
		InsertRecords("user_unit_records", data.user_unit_records);
		InsertRecords("user_equipment_records", data.user_equipment_records);
		InsertRecords("user_gachas", data.user_gachas);
		InsertRecords("user_invites", data.user_invites);
		// user_tutorial is a single record rather than an array, so it goes straight to
		// InsertRecord.
		dbMng.InsertRecord("user_tutorials", data.user_tutorial, true);
		InsertRecords("user_items", data.user_items);
		InsertRecords("user_quest_group_special_points", data.user_quest_group_special_points);
		InsertRecords("user_quest_reward_conditions", data.user_quest_reward_conditions);
		InsertRecords("user_treasure_groups", data.user_treasure_groups);
		InsertRecords("user_treasures", data.user_treasures);
		InsertRecords("user_support_slot_units", data.user_support_slot_units);
		
		// 戦闘アイテム
		InsertRecords("user_battle_items", data.user_battle_items);
		InsertRecords("user_battle_item_materials", data.user_battle_item_materials);
		InsertRecords("user_battle_item_recipes", data.user_battle_item_recipes);

		// フラグメント交換報酬とリング交換報酬の取得履歴
		InsertRecords("user_fragment_soul_exchange_rewards", data.user_fragment_soul_exchange_rewards);
		InsertRecords("user_ring_exchange_rewards", data.user_ring_exchange_rewards);

		// Committed after the last insert. The assist and preference updates in UpdateUserDatas
		// run after this point, outside the transaction.
		dbMng.TransactionCommit();
	}
	
	/// <summary>
	/// レコード情報を指定先テーブルに登録する
	/// </summary>
	/// <param name="tableName"></param>
	/// <param name="records"></param>
	private void InsertRecords(string tableName, string[] records) {
		// records must not be null, because reading Length on null throws NullReferenceException.
		// An empty array inserts nothing, and each record is passed as is with the flag true.
		DRDatabaseManager dbMng = DRDatabaseManager.Instance;
		
		for (int i = 0; i < records.Length; i++) {
			dbMng.InsertRecord(tableName, records[i], true);
		}
	}
}
