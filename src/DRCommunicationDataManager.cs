/*
 * Applies server responses and bundled tutorial data to the local database and the game's data
 * managers, and builds the before-and-after snapshot that the result screens read.
 * ReflectQuestResult records the user state, writes the response into the database, saves and
 * consumes the used battle items, fills the quest-tip URL queue, reloads the friend, unit and
 * currency data, then records the state again with the rewards. ReflectQuestResultForTutorial
 * follows the same before-and-after pattern, but it replays text resources that are chosen by
 * tutorial progress instead of using a response. ReflectQuestResultForGate applies the party,
 * possession and item data and refills the tip queue, but returns nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// デザイナーズコミュニケーションから受けたレスポンスの内容を、ゲーム内の各データに反映するためのさらにインタームデータを管理するクラス
/// </summary>
public class DRCommunicationDataManager
{
	// チュートリアル終了のごほうびゴールド
	private const int TutorialGoldReward = 100;

	#region Method(Game Start)

	/// <summary>
	///  コンストラクタ
	/// </summary>
	public DRCommunicationDataManager()
	{
	}

	// このクラスのインスタンス
	private static DRCommunicationDataManager instance = new DRCommunicationDataManager();

	/// <summary>
	/// このクラスのインスタンスの取得
	/// </summary>
	public static DRCommunicationDataManager Instance
	{
		// The shared instance is created by the static field initializer when the class is first
		// used. The constructor is public, so separate instances can also be made; the class has
		// no instance state for them to differ in.
		get { return DRCommunicationDataManager.instance; }
	}

	#endregion

	#region Method(Response)

	/// <summary>
	/// 出撃（結果報告通信）のレスポンスの適用
	/// </summary>
	/// <param name="putQuestResult"></param>
	/// <param name="dropGold"></param>
	/// <param name="questID"></param>
	/// <returns>結果報告前後のユーザー情報</returns>
	public DRPutQuestResultNetworkData ReflectQuestResult( WebApi.PutQuestResult putQuestResult, int dropGold, long questID, List<DRData.DRDataBattleItemManager.FormationItem> usedItem,
		List<long> notHaveUnitIDs, List<long> notHaveEquipmentIDs )
	{
		// SetBeforeData must run before UpdateDatabase changes any records. Otherwise the "before"
		// snapshot would already contain the quest's results, and the result screen would show no
		// difference.
		DRPutQuestResultNetworkData result = new DRPutQuestResultNetworkData( questID );

		// クエスト結果報告前のユーザー情報を格納します.
		result.SetBeforeData( dropGold );

		// データベースに反映する.
		DRNetworkUtility.Data.UpdateDatabase( putQuestResult );

		// 各マネージャで取得した、DB上反映されていないデータを反映する
        DRData.DRDataManager.Instance.BattleItemManager.SaveUsedItems(usedItem);
        // These run after the database update, so the item changes made locally are applied on top
        // of the server's records rather than being overwritten by them.
        DRData.DRDataManager.Instance.BattleItemManager.ConsumeUseItemFromFormation();

		//頭から数えて、やらしいですが、気にしない！
		DRTemporaryGameData.BattleClearResultData.QuestTipsUrlQueue.Clear();
		// The queue is cleared first and then filled in the order of quest_tip_ids, so readers
		// dequeue the URLs in the order the server sent the ids. A response with no ids leaves the
		// queue empty.
		for( int i=0; i < putQuestResult.quest_tip_ids.Length; i++ )
		{
			DRData.DRDataQuestTip model = DRData.DRDataManager.Instance.QuestManager.GetQuestTip( putQuestResult.quest_tip_ids[i] );
			DRTemporaryGameData.BattleClearResultData.QuestTipsUrlQueue.Enqueue( model.URL );
		}
		
		// フレンド最大申請数の設定
		DRData.DRDataManager.Instance.UserManager.ResetFriendMyMax();

		// ユーザーユニット情報を再取得する
		DRData.DRDataManager.Instance.UnitManager.InitializeFromDBUser();

		// 通貨情報を再取得する
		DRData.DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();

		// クエスト結果報告後のユーザー情報を格納します.
		result.SetAfterData();

		// 報酬情報をセットアップする.
		result.SetRewardInfo( putQuestResult, notHaveUnitIDs, notHaveEquipmentIDs, DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Route.GainGold );

		// The reward gold comes from the current quest's route, read after the reloads above. The
		// returned object carries both snapshots and the rewards.
		return result;
	}


	/// <summary>
	/// 出撃（結果報告通信）のレスポンスの適用 チュートリアル用
	/// </summary>
	/// <param name="dropGold"></param>
	/// <param name="questID"></param>
	/// <returns>結果報告前後のユーザー情報</returns>
	public DRPutQuestResultNetworkData ReflectQuestResultForTutorial( int dropGold, long questID, List<long> tutorialDropUnitEnemyIds )
	{
		// No response is involved here, because every change is made from local resources. The
		// gold passed to SetBeforeData is the same dropGold that is added to the stored gold
		// further down.
		DRPutQuestResultNetworkData result = new DRPutQuestResultNetworkData( questID );

		// クエスト結果報告前のユーザー情報を格納します.
		result.SetBeforeData( dropGold );

		//チュートリアルの成果をここで登録
		//チュートリアル用csv 読み込み ＆ 反映
		string pathHead = string.Empty;
		// Progress01 to Progress04 each choose their own resource folder. Any other progress
		// leaves pathHead empty, so the loads below look up names such as "/users" with no folder.
		switch( DRData.DRDataManager.Instance.MiscManager.Tutorial.TutorialProgress ){
		case DRData.ETutorialProgress.Progress01: pathHead = "Database/TutorialDatas/Result1"; break;
		case DRData.ETutorialProgress.Progress02: pathHead = "Database/TutorialDatas/Result2"; break;
		case DRData.ETutorialProgress.Progress03: pathHead = "Database/TutorialDatas/Result3"; break;
		case DRData.ETutorialProgress.Progress04: pathHead = "Database/TutorialDatas/Result4"; break;
		}

		TextAsset textAsset = null;
		string[] values = null;
		string sqlstr = null;

		DRData.DRDataManager dataManager = DRData.DRDataManager.Instance;
		DRDatabaseManager database = DRDatabaseManager.Instance;
		string playerName = null;
		// The name, element and secret type are read before the users rows are replaced, so they
		// can be written back afterwards. If UserManager is null they stay null and 0.
		if( dataManager.UserManager != null ) playerName = dataManager.UserManager.Player.Name;
		int element = 0;
		if( dataManager.UserManager != null ) element = (int)dataManager.UserManager.Player.Element;
		int secret = 0;
		if( dataManager.UserManager != null ) secret = dataManager.UserManager.Player.SecretType;

		//テーブル初期化
		database.ClearTable( "user_quests" );
		database.ClearTable( "user_quest_groups" );
		database.ClearTable( "user_treasure_groups" );
		database.ClearTable( "user_treasures" );

		//ユーザー
		textAsset = Resources.Load( pathHead + "/users" ) as TextAsset;
		if( textAsset != null && !string.IsNullOrEmpty( textAsset.text ) )
		{
			// Each resource is split into lines, and each line is converted with
			// TutorialDeleteSQLFormat and applied as one row. Empty lines, such as the one after a
			// trailing newline, are skipped.
			values = textAsset.text.Split( '\n' );
			foreach( string valstr in values )
			{
				if( string.IsNullOrEmpty( valstr ) ) continue;
				sqlstr = DRUtility.Data.TutorialDeleteSQLFormat( valstr );
				dataManager.UserManager.ReplacePlayerRecord( sqlstr );
			}
		}

		//user_quest_group_special_points
		textAsset = Resources.Load( pathHead + "/user_quest_group_special_points" ) as TextAsset;
		if( textAsset != null && !string.IsNullOrEmpty( textAsset.text ) )
		{
			// Unlike the other resources, this file is converted and applied as one whole text and
			// is not split into lines.
			sqlstr = DRUtility.Data.TutorialDeleteSQLFormat( textAsset.text );
			dataManager.QuestManager.ReplaceData( "user_quest_group_special_points", sqlstr );
		}


		//クエストグループ
		textAsset = Resources.Load( pathHead + "/user_quest_groups" ) as TextAsset;
		if( textAsset != null && !string.IsNullOrEmpty( textAsset.text ) )
		{
			values = textAsset.text.Split( '\n' );
			foreach( string valstr in values )
			{
				if( string.IsNullOrEmpty( valstr ) ) continue;
				sqlstr = DRUtility.Data.TutorialDeleteSQLFormat( valstr );
				dataManager.QuestManager.ReplaceData( "user_quest_groups", sqlstr );
			}
		}

		//クエスト
		textAsset = Resources.Load( pathHead + "/user_quests" ) as TextAsset;
		if( textAsset != null && !string.IsNullOrEmpty( textAsset.text ) )
		{
			values = textAsset.text.Split( '\n' );
			foreach( string valstr in values )
			{
				if( string.IsNullOrEmpty( valstr ) ) continue;
				sqlstr = DRUtility.Data.TutorialDeleteSQLFormat( valstr );
				dataManager.QuestManager.ReplaceData( "user_quests", sqlstr );
			}
		}

		//ユニット図鑑
		textAsset = Resources.Load( pathHead + "/user_unit_records" ) as TextAsset;
		if( textAsset != null && !string.IsNullOrEmpty( textAsset.text ) )
		{
			values = textAsset.text.Split( '\n' );
			foreach( string valstr in values )
			{
				if( string.IsNullOrEmpty( valstr ) ) continue;
				sqlstr = DRUtility.Data.TutorialDeleteSQLFormat( valstr );
				dataManager.UnitManager.ReplaceRecord( "user_unit_records", sqlstr );
			}
		}

		//所持ユニット
		textAsset = Resources.Load( pathHead + "/user_units" ) as TextAsset;
		if( textAsset != null && !string.IsNullOrEmpty( textAsset.text ) )
		{
			values = textAsset.text.Split( '\n' );
			foreach( string valstr in values )
			{
				if( string.IsNullOrEmpty( valstr ) ) continue;

				// Worked example: for a line containing "(2005,...", the text after the first '('
				// splits into fields whose first is "2005", and 2005 / 1000 = 2. The row is kept
				// only if the leader unit's element is 2 or the quotient is 4; otherwise it is
				// skipped. A line without '(' or with a non-numeric first field throws.
				string[] lineParts = valstr.Split( '(' );
				string[] rowValues = lineParts[ 1 ].Split( ',' );
				long masterId = long.Parse(  rowValues[ 0 ] );
				if( masterId / 1000 != (int)dataManager.UserManager.Player.LeaderUnit.Element && masterId / 1000 != 4 )
					continue;

				sqlstr = DRUtility.Data.TutorialDeleteSQLFormat( valstr );
				dataManager.UnitManager.ReplacePlayerUnitRecord( sqlstr );
			}
		}

		//ユーザーの値をエクセルから更新
		DRData.DRDataDictionary<string, string> valuesUsers = new DRData.DRDataDictionary<string, string>();
		// This restores the values saved before the replay, writing the element into the
		// "trademark" column, because the users rows from the resource have replaced the player's
		// own.
		valuesUsers.Add( "name", playerName.ToString() );
		valuesUsers.Add( "trademark", element.ToString() );
		valuesUsers.Add( "secret_type", secret.ToString() );
		dataManager.UserManager.UpdateRecord( "users", DRData.DRDataUserManager.PlayerID, valuesUsers );



		//チュートリアル終了のごほうびゴールド
		int goldAmount = result.BeforeUserInfo.Gold + dropGold;
		DRData.ETutorialProgress currentProgress = dataManager.MiscManager.Tutorial.TutorialProgress;
		if(	currentProgress == DRData.ETutorialProgress.Progress01 || currentProgress == DRData.ETutorialProgress.Progress02 ||
			currentProgress == DRData.ETutorialProgress.Progress03 || currentProgress == DRData.ETutorialProgress.Progress04 )
		{
			goldAmount += TutorialGoldReward;
		}

		//ユーザーの値をエクセルから更新
		DRData.DRDataDictionary<string, string> valuesEco = new DRData.DRDataDictionary<string, string>();
		valuesEco.Add( "gold_amount", goldAmount.ToString() );
		dataManager.EconomyManager.UpdateData( "users", DRData.DRDataUserManager.PlayerID, valuesEco );


		// Only at Progress04 are two extra rows written, each with the secret type inserted into
		// its formatted string.
		if( dataManager.MiscManager.Tutorial.TutorialProgress == DRData.ETutorialProgress.Progress04 )
		{
			//最終進捗だけ剣ゲットさせたる
			string updateStr = string.Format( "1,1,10010{0}01,1", secret );
			dataManager.EconomyManager.ReplaceData( "user_treasures", updateStr );
			updateStr = string.Format( "1,1,1000010{0},1", secret );
			dataManager.EconomyManager.ReplaceData( "user_treasure_groups", updateStr );
		}

		// クエスト情報クラスの初期化
		dataManager.QuestManager.TutorialInitializeFromDB();
		dataManager.QuestManager.TutorialLinkDataReferences();

		//// ここから結果画面用の処理

		// フレンド最大申請数の設定
		DRData.DRDataManager.Instance.UserManager.ResetFriendMyMax();

		// ユーザーユニット情報を再取得する
		DRData.DRDataManager.Instance.UnitManager.InitializeFromDBUser();

		// 通貨情報を再取得する
		DRData.DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();

		// クエスト結果報告後のユーザー情報を格納します.
		result.SetAfterData();

		// 報酬情報をセットアップする.
		result.SetRewardInfo( null, new List<long>(), new List<long>(), DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Route.GainGold );

		// チュートリアル専用のドロップ情報をセットアップする.
		result.SetDropInfoForTutorial( tutorialDropUnitEnemyIds );

		return result;
	}


	/// <summary>
	/// Gives the tutorial a fixed assist list through SetAssistUser, built from constants with no
	/// response data.
	/// </summary>
	public void SetupTutorialAssistantUser()
	{
		DRData.DRDataUserManager dataMng = DRData.DRDataManager.Instance.UserManager;

		// Dictionary keyed by true and false: other-player id 2 is under true, and both friend
		// lists are empty.
		DRData.DRDataDictionary<bool, List<long>> assistOther = new DRData.DRDataDictionary<bool, List<long>>();
		List<long> dummyOtherId = new List<long>();
		dummyOtherId.Add( 2 );
		assistOther.Add( true, dummyOtherId );
		assistOther.Add( false, new List<long>() );

		DRData.DRDataDictionary<bool, List<long>> assistFriend = new DRData.DRDataDictionary<bool, List<long>>();
		assistFriend.Add( true, new List<long>() );
		assistFriend.Add( false, new List<long>() );

		dataMng.SetAssistUser( assistFriend, assistOther );
	}

	/// <summary>
	/// Applies the gate response: possessions and parties are replaced one row string at a time,
	/// and battle items are replaced as one batch. Formation items are consumed after the batch so
	/// that they apply to the new records. The tip queue is refilled as in ReflectQuestResult. No
	/// snapshots are taken, and the unit and currency data are not reloaded here.
	/// </summary>
	public void ReflectQuestResultForGate( WebApi.PostQuestPartyPossession response )
	{
		// ユーザ所持パーティ設備情報を適用する
		foreach( string valuesString in response.user_party_possessions )
		{
			DRData.DRDataManager.Instance.EconomyManager.ReplaceData( "user_party_possessions", valuesString );
		}

		// ユーザ所持パーティ情報を適用する
		foreach( string valuesString in response.user_parties )
		{
			DRData.DRDataManager.Instance.UnitManager.ReplaceRecord( "user_parties", valuesString );
		}

		// ユーザ所持アイテム情報を適用する
		DRData.DRDataManager.Instance.BattleItemManager.ReplaceRecords( "user_battle_items", response.user_battle_items );
		DRData.DRDataManager.Instance.BattleItemManager.ConsumeUseItemFromFormation();

		//頭から数えて、やらしいですが、気にしない！
		DRTemporaryGameData.BattleClearResultData.QuestTipsUrlQueue.Clear();
		for( int i = 0; i < response.quest_tip_ids.Length; i++ )
		{
			DRData.DRDataQuestTip model = DRData.DRDataManager.Instance.QuestManager.GetQuestTip( response.quest_tip_ids[ i ] );
			DRTemporaryGameData.BattleClearResultData.QuestTipsUrlQueue.Enqueue( model.URL );
		}
	}

	#endregion

}
