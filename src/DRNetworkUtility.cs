/*
 * Static helpers grouped by concern around server communication, with most state kept in
 * DRPlayerPrefs keys. Master compares a locally saved master-data timestamp with the server's.
 * User and Data write server payloads into the data managers. Error packs a communication outcome
 * into one integer code, and Transaction measures time elapsed since a saved server time. Quest
 * saves what is needed to resume a quest result, and GetQuestResumeNetworkState checks those keys,
 * the QuestPrepareTime window and whether the quest was cleared in the meantime. Data also wipes
 * cached master data, resource files and the quest resume keys.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using DRData;

public static class DRNetworkUtility {

	public static class Master {

		//サーバ側で更新されていたマスタデータの最終更新日時
		public static DateTime LastServerMasterUpdatedTime = DateTime.MinValue;

		//最後にサーバから取得した(or 全取得した)マスタデータの所得日
		public static DateTime GetLastLocalMasterUpdateTime() {
			
			// A missing key or text that TryParse cannot read both yield DateTime.MinValue, so the
			// local copy then counts as older than any real server time.
			if(!DRPlayerPrefs.HasKey("LastMasterUpdates"))
				return DateTime.MinValue;

			DateTime lastUpdateTime;
			if(!DateTime.TryParse(DRPlayerPrefs.GetString("LastMasterUpdates"), out lastUpdateTime))
				return DateTime.MinValue;

			return lastUpdateTime;
		}

		//ローカルのマスターデータのバージョンチェック
		public static bool IsUpdatedServerMaster() {
			// True only when the server time is strictly later; while LastServerMasterUpdatedTime
			// is still MinValue and nothing is saved, both sides are MinValue and the result is
			// false.
			return GetLastLocalMasterUpdateTime() < LastServerMasterUpdatedTime;
		}

		//ローカルのバージョン情報の保存
		public static void SaveLastLocalMasterUpdateTime(DateTime time) {
			// Stored in a fixed pattern with whole seconds, so sub-second precision is dropped and
			// a later comparison sees the truncated value.
			DRPlayerPrefs.SetString("LastMasterUpdates", time.ToString("yyyy/MM/dd HH:mm:ss"));
			DRPlayerPrefs.Save();
		}
	}

	public static class User {

		public static void ReplaceOtherPlayerData(string user, string unit, string equipment, bool ignoreCurrentHelper = false) {
			// Any exception from parsing or from the managers is caught and logged only in debug
			// builds, so a failure midway leaves the earlier replacements in place and the caller
			// carries on.
			try {
				var userManager = DRDataManager.Instance.UserManager;
				var unitManager = DRDataManager.Instance.UnitManager;
				var equipmentManager = DRDataManager.Instance.EquipmentManager;

				// The ID is taken before any write so it can be compared with the helper currently
				// selected.
				var userId = DRUtility.Data.GetIDFromCsv(user);

				//助っ人選択画面を開いている場合は情報の更新をしない
				if(ignoreCurrentHelper) {
					var helper = DRTemporaryGameData.DRHelperSelectData.SelectPlayerData;
					if(helper != null && helper.ID == userId)
						return;
				}

				//user_equipments, user_unit_records, user_units, users の順で update でなければならない
				if(!string.IsNullOrEmpty(equipment))
					equipmentManager.ReplaceUserEquipments(equipment, isMine: false);
				unitManager.ReplaceOtherPlayerUnitRecord(unit);
				userManager.ReplaceOtherPlayerRecord(user);
			}
			catch(Exception e) {
				if(Debug.isDebugBuild) {
					Debug.LogWarning("Caught Exception : " + e);
				}
			}
		}

		/// <summary>
		/// Friend IDs arrive already split and are only grouped here, not written as records; in
		/// both dictionaries key false holds users whose point is not yet acquired and key true
		/// holds those already acquired.
		/// </summary>
		public static void UpdateAssistUsers(long[] alreadyGotPointFriendIds, long[] notyetGotPointFriendIds, WebApi.Common.NotFriendUser[] others) {

			//フレンドの助っ人可否情報
			var enableAssistUserDictionary = new DRDataDictionary<bool, List<long>>();
			// AddRange copies the arrays into new lists, so the dictionary does not share storage
			// with the arrays passed in.
			var notyetGotPointIds = new List<long>();
			notyetGotPointIds.AddRange(notyetGotPointFriendIds);
			enableAssistUserDictionary.Add(false, notyetGotPointIds);
			var alreadyGotPointIds = new List<long>();
			alreadyGotPointIds.AddRange(alreadyGotPointFriendIds);
			enableAssistUserDictionary.Add(true, alreadyGotPointIds);

			//以下はフレンド以外のユーザーなのでレコード登録する
			var notyetGotPointOtherIds = new List<long>();
			var alreadyGotPointOtherIds = new List<long>();
			foreach(var otherUser in others) {
				// Passing true keeps the helper already chosen on the selection screen from being
				// overwritten; that user's ID is still sorted into a list below.
				ReplaceOtherPlayerData(otherUser.user, otherUser.leader_unit, otherUser.leader_unit_equipment, true);
				// Only an already_acquired_point of exactly 0 counts as not yet acquired; any
				// other value goes to the true list.
				if(otherUser.already_acquired_point == 0)
					notyetGotPointOtherIds.Add(DRUtility.Data.GetIDFromCsv(otherUser.user));
				else
					alreadyGotPointOtherIds.Add(DRUtility.Data.GetIDFromCsv(otherUser.user));
			}
				
			//フレンド以外の助っ人可否情報
			var enableAssistOtherDictionary = new DRDataDictionary<bool, List<long>>();
			enableAssistOtherDictionary.Add(false, notyetGotPointOtherIds);
			enableAssistOtherDictionary.Add(true, alreadyGotPointOtherIds);

			DRDataManager.Instance.UserManager.SetAssistUser(enableAssistUserDictionary, enableAssistOtherDictionary);
		}
	}

	public static class Error {

		public static string GetErrorMessageWithErrorCode(string message, int errorCode) {
			// The localized code line is appended on its own line after the message, with
			// errorCode passed to string.Format.
			return message + "\n" + string.Format(Localization.Get("Communication_Error_Code"), errorCode);
		}

		/// <summary>
		/// Packs a decimal code: category in the ten-thousands, communicationType in the hundreds,
		/// result in the tens, detail in the units; category 1, process 12, result 2 and detail 4
		/// give 11224. The fields stay apart only while process is below 100 and result and detail
		/// are below 10.
		/// </summary>
		public static int GetErrorCode(DRConstant.ECommunicationType communicationType, string connectionErrorMessage, WebApi.HttpResponse json, int detail = 0) {
			//分類
			int category = (int)DRConstant.ECommunicationErrorCodeCategory.Communication;
			//処理
			int process = (int)communicationType;
			//処理結果
			int result = 0;

			//通信エラーかアプリのバグとAPIの実装抜けを調べる
			if(string.IsNullOrEmpty(connectionErrorMessage) && json == null) {
				// With neither an error message nor a response, the request produced nothing at
				// all, and this is classed as Bug.
				result = (int)DRConstant.ECommunicationResultCode.Bug;
			}
			//通信エラーはjsonがnull
			else if(!string.IsNullOrEmpty(connectionErrorMessage)) {
				result = (int)DRConstant.ECommunicationResultCode.ConnectionError;
				//connectionErrorMessage 結果からサーバのエラーコードを取得できるかやってみる
				try {
					// Takes the first run of three digits in the message and keeps its hundreds
					// digit, so a message containing 503 gives detail 5; with no such run the
					// caller's detail is kept.
					var regex = new Regex(@"\d\d\d");
					var matches = regex.Matches(connectionErrorMessage);
					if(matches.Count > 0) {
						detail = int.Parse(matches[0].Value) / 100;

						// Debug builds log every three-digit match, not only the one used.
						if(UnityEngine.Debug.isDebugBuild) {
							foreach(Match match in matches) {
								UnityEngine.Debug.LogWarning("ErrorCode=" + match.Value);
							}
						}
					}
				}
				catch {
					//何もしない
				}
			}
			//jsonがnullじゃなければ code も調べる
			else if(json == null || json.isError()) {
				// Here the message is empty and the both-missing case was handled above, so
				// isError decides between ApiError and Success.
				result = (int)DRConstant.ECommunicationResultCode.ApiError;
			}
			//通信成功
			else {
				result = (int)DRConstant.ECommunicationResultCode.Success;
			}

			return category * 10000 + process * 100 + result * 10 + detail * 1;
		}
	}

	public static class Transaction {

		/// <summary>
		/// Stores DRServerTime.Time as its default ToString text, which
		/// IsOverTimeFromBeforeCommunication reads back with DateTime.TryParse.
		/// </summary>
		public static void SaveCommunicationTime(string prefsKey) {
			DRPlayerPrefs.SetString(prefsKey, DRServerTime.Time.ToString());
			DRPlayerPrefs.Save();
		}

		public static bool IsOverTimeFromBeforeCommunication(string prefsKey) {
			DateTime beforeCommunicationTime;
			// No saved time, or text that cannot be parsed, counts as not expired.
			if(!DateTime.TryParse(DRPlayerPrefs.GetString(prefsKey), out beforeCommunicationTime))
				return false;

			DateTime serverCurrentTime = DRServerTime.Time;

			//比較日時の方が現在時刻より未来だったらtrue扱い
			if(serverCurrentTime < beforeCommunicationTime)
				return true;

			//サーバ時刻が比較日時から24時間経過しているかを調べる(5分マージン)
			TimeSpan overTime = new TimeSpan(23, 55, 0);
			// The comparison is strict: saved at 10:00 and now 09:55 the next day is exactly
			// 23h55m and not over, while 09:56 is over.
			if(serverCurrentTime - beforeCommunicationTime > overTime)
				return true;

			return false;
		}
	}

	public static class Quest {
		#region クエストリザルト引継ぎ用データ
		/// <summary>
		/// GetQuestResumeParametersState reports Resumable only when all eight of these keys exist;
		/// LastQuestAssistUserLeaderEquipmentCsv is outside this list and is neither counted nor
		/// deleted by DeleteQuestParams.
		/// </summary>
		private static readonly string[] ResumeKeys = new string[] {
			"LastQuestClearCount",
			"LastQuestAssistUserCsv",
			"LastQuestAssistUserLeaderCsv",
			"LastQuestQuestId",
			"LastQuestQuestKey",
			"LastQuestUserPartyId",
			"LastQuestRequestSubQuest",
			"LastQuestSpecialSallyId",
		};

		/// <summary>
		/// A missing key or 0 means no key yet; a value from 1 to 9999999 is then drawn and saved
		/// at once, so later calls return the same key until ResetQuestKey.
		/// </summary>
		public static int GetQuestKey() {
			int questKey = (DRPlayerPrefs.HasKey("LastQuestQuestKey")) ? DRPlayerPrefs.GetInt("LastQuestQuestKey") : 0;
			if(questKey == 0) {
				questKey = UnityEngine.Random.Range(1, 10000000);
				DRPlayerPrefs.SetInt("LastQuestQuestKey", questKey);
				DRPlayerPrefs.Save();
			}
			return questKey;
		}

		public static void ResetQuestKey() {
			// Writes 0 instead of deleting, so the key still counts as present for the resume
			// check while GetQuestKey treats it as unset.
			DRPlayerPrefs.SetInt("LastQuestQuestKey", 0);
			DRPlayerPrefs.Save();
		}

		/// <summary>
		/// 通信終了後しばらくやり直し可能なクエスト用のパラメータ
		/// </summary>
		public static void SaveQuestParams(long assistUserId, long assistUserUnitId, long questId, long userPartyId, bool requestSubQuest, long specialSallyId) {
			// A CSV is copied from the local database only when its record is found, so a missing
			// helper leaves LastQuestAssistUserCsv as it was before this call.
			DRData.DRDataPlayer drHelperData = DRData.DRDataManager.Instance.UserManager.GetPlayer(assistUserId, true);
			if(drHelperData != null)
				DRPlayerPrefs.SetString("LastQuestAssistUserCsv", DRDatabaseManager.Instance.SelectRecord("users", assistUserId));
			var drHelperUnit = DRData.DRDataManager.Instance.UnitManager.GetOtherPlayerUnit(assistUserUnitId, true);
			if(drHelperUnit != null) {
				// The leader record is looked up by the unit's own ID, and its equipment CSV is
				// written only when the unit has equipment.
				DRPlayerPrefs.SetString("LastQuestAssistUserLeaderCsv", DRDatabaseManager.Instance.SelectRecord("user_units", drHelperUnit.ID));
				var equipment = drHelperUnit.UserEquipment;
				if(equipment != null)
					DRPlayerPrefs.SetString("LastQuestAssistUserLeaderEquipmentCsv", DRDatabaseManager.Instance.SelectRecord("user_equipments", equipment.ID));
			}
			var drQuest = DRData.DRDataManager.Instance.QuestManager.GetQuest(questId);
			if(drQuest != null) {
				// The clear count at save time is what GetQuestResumeNetworkState later compares
				// against to detect a clear made after saving.
				DRPlayerPrefs.SetInt("LastQuestClearCount", drQuest.ClearCount);
			}
			DRUtility.Data.PlayerPrefsWriteLong("LastQuestQuestId", questId);
			DRUtility.Data.PlayerPrefsWriteLong("LastQuestUserPartyId", userPartyId);
			DRUtility.Data.PlayerPrefsWriteBool("LastQuestRequestSubQuest", requestSubQuest);
			DRUtility.Data.PlayerPrefsWriteLong("LastQuestSpecialSallyId", specialSallyId);
			DRPlayerPrefs.Save();
		}

		/// <summary>
		/// 受信地途中からやり直すバトルで使うのをここに集める
		/// 通常のクエストリザルトへ遷移するパラメータ
		/// </summary>
		public static void LoadQuestParams(ref string assistUserCsv, ref string assistUserLeaderCsv, ref string assistUserEquipmentCsv, ref long questId, ref long userPartyId, ref bool requestSubQuest, ref long specialSallyId) {
			assistUserCsv = DRPlayerPrefs.GetString("LastQuestAssistUserCsv");
			assistUserLeaderCsv = DRPlayerPrefs.GetString("LastQuestAssistUserLeaderCsv");
			// When this key is absent, the caller's ref value is left untouched.
			if(DRPlayerPrefs.HasKey("LastQuestAssistUserLeaderEquipmentCsv"))
				assistUserEquipmentCsv = DRPlayerPrefs.GetString("LastQuestAssistUserLeaderEquipmentCsv");
			questId = DRUtility.Data.PlayerPrefsReadLong("LastQuestQuestId");
			userPartyId = DRUtility.Data.PlayerPrefsReadLong("LastQuestUserPartyId");
			requestSubQuest = DRUtility.Data.PlayerPrefsReadBool("LastQuestRequestSubQuest");
			specialSallyId = DRUtility.Data.PlayerPrefsReadLong("LastQuestSpecialSallyId");
		}

		public static void DeleteQuestParams() {
			// Removing all eight keys makes GetQuestResumeParametersState return None afterwards.
			foreach(string key in ResumeKeys) {
				DRPlayerPrefs.DeleteKey(key);
			}

			//ついでにクエスト後のバトルバックアップデータの削除
			DRBattleResumeManager.Delete();
		}

		/// <summary>
		/// The checks run in order and the first one that fails decides the result: incomplete
		/// keys, the QuestPrepareTime window, a quest ID not found locally, and finally whether the
		/// quest or gate was cleared in the meantime.
		/// </summary>
		public static DRConstant.EQuestResumeState GetQuestResumeNetworkState() {

			//次のクエストへ行く前にやり直しボタンを押すと怖いのでローカルのチェックを行う
			DRConstant.EQuestResumeState paramsState = GetQuestResumeParametersState();
			if(paramsState != DRConstant.EQuestResumeState.Resumable)
				return paramsState;

			if(DRNetworkUtility.Transaction.IsOverTimeFromBeforeCommunication("QuestPrepareTime"))
				return DRConstant.EQuestResumeState.TimeLimit;

			long questId = DRUtility.Data.PlayerPrefsReadLong("LastQuestQuestId");
			var questData = DRDataManager.Instance.QuestManager.GetQuest(questId);
			if(questData == null)
				return DRConstant.EQuestResumeState.BrokenNetworkData;

			if(questData.QuestGroup.Type != EQuestType.Gate) {
				// Negative counts are clamped to 0 on both sides; a saved count of 3 against a
				// current count of 4 means a clear happened after saving, giving Cleared, while
				// equal counts stay Resumable.
				int questClearCount = questData.ClearCount;
				if(questClearCount < 0)
					questClearCount = 0;
				int lastQuestClearCount = DRPlayerPrefs.GetInt("LastQuestClearCount");
				if(lastQuestClearCount < 0)
					lastQuestClearCount = 0;
				if(lastQuestClearCount < questClearCount)
					return DRConstant.EQuestResumeState.Cleared;
			}
			else {
				// Gate quests are judged by the saved party's SortieStatus instead; a missing
				// party or a null status falls through to Resumable.
				long userPartyId = DRUtility.Data.PlayerPrefsReadLong("LastQuestUserPartyId");
				var userParty = DRDataManager.Instance.UnitManager.GetPlayerParty(userPartyId);
				if(userParty != null) {
					if(userParty.SortieStatus != null) {
						//クリア済みで周回する可能性もある
						if(userParty.SortieStatus == ESortieStatus.Clear || userParty.SortieStatus == ESortieStatus.SpecialClear) {
							return DRConstant.EQuestResumeState.GateCleared;
						}
					}
				}
			}
			return DRConstant.EQuestResumeState.Resumable;
		}

		private static DRConstant.EQuestResumeState GetQuestResumeParametersState() {
			// None when no key exists, Resumable when all exist, and BrokenNetworkData for any
			// partial set, so 5 of 8 keys gives BrokenNetworkData.
			var result = DRConstant.EQuestResumeState.None;
			var matchCount = 0;
			foreach(string key in ResumeKeys) {
				if(DRPlayerPrefs.HasKey(key))
					matchCount++;
			}

			if(matchCount > 0) {
				if(matchCount == ResumeKeys.Length) {
					result = DRConstant.EQuestResumeState.Resumable;
				}
				else {
					result = DRConstant.EQuestResumeState.BrokenNetworkData;
				}
			}

			return result;
		}

		#endregion


		#region QuestResult関係局所処理

		/// <summary>
		/// ローカルに保存されたクエストリザルトのために作成されたクエスト履歴IDを保存する
		/// </summary>
		public static void SaveLastQuestHistoryID(long historyId) {
			// Stored apart from ResumeKeys, so DeleteQuestParams leaves it and only
			// RemoveLastQuestHistoryID deletes it.
			DRUtility.Data.PlayerPrefsWriteLong("LastQuestHistoryId", historyId);
		}

		/// <summary>
		/// ローカルに保存されたクエスト履歴IDを消す
		/// </summary>
		public static void RemoveLastQuestHistoryID() {
			DRPlayerPrefs.DeleteKey("LastQuestHistoryId");
		}

		/// <summary>
		/// ローカルに保存されたクエスト履歴IDを取得する
		/// </summary>
		public static long GetLastQuestHistoryID() {
			return DRUtility.Data.PlayerPrefsReadLong("LastQuestHistoryId");
		}

		#endregion
	}

	public static class Data {

		/// <summary>
		/// すべてのキャッシュを削除する
		/// </summary>
		public static void ClearAllCaches() {
			//マスターデータキャッシュを削除
			ClearAllDataCache();

			//リソースデータキャッシュを削除
			ClearAllResourceCache();

			//チュートリアルチェック状態削除.
			ClearAllTutorialCache();

			//アプリを終了してしまうため Quest 周辺のキャッシュも消去しておく
			DRNetworkUtility.Quest.DeleteQuestParams();
			DRBattleResumeManager.Delete();
		}


		/// <summary>
		/// Each of the three steps is skipped when DRDatabaseManager.Instance is null.
		/// </summary>
		public static void ClearAllDataCache() {
			//マスターデータキャッシュを削除
			ClearDatabaseCSV();
			ClearDatabaseMasterDownloadTimes();
			ClearDatabaseTableDefinitions();
		}


		/// <summary>
		/// Runs in order: the manifest first, then the resource folders, then any remaining .zip
		/// files in zip/ and zip_tutorial/.
		/// </summary>
		public static void ClearAllResourceCache() {
			//リソースデータキャッシュを削除
			ClearResourceManifest();
			DeleteAllResourceCache();
			ClearAllCompressCache();
		}

		/// <summary>
		/// リソースデータキャッシュを削除
		/// ClearAllResourceCache()と同じだが、イベント用リソース以外を削除する場合に使用 
		/// </summary>
		public static void DeleteAllResourceCache() {
			// Three folders under SysGame.File.FileContentPath are each removed with their
			// contents, and missing folders are skipped.
			string ZIPS_FOLDER = SysGame.File.FileContentPath + DRResourceConstant.Const.PLATFORM_START_STR_CHECK;
			string ASSET_BUNDLES_FOLDER = SysGame.File.FileContentPath + DRResourceConstant.Const.ZIP_STR;
			string TUTORIAL_ASSET_BUNDLES_FOLDER = SysGame.File.FileContentPath + DRResourceConstant.Const.TUTORIAL_ZIP_STR;

			DeleteDirAndFiles(ZIPS_FOLDER);
			DeleteDirAndFiles(ASSET_BUNDLES_FOLDER);
			DeleteDirAndFiles(TUTORIAL_ASSET_BUNDLES_FOLDER);
		}

		/// <summary>
		/// IO failures are swallowed at each step, so a partial delete can leave files or folders
		/// behind without any error reaching the caller.
		/// </summary>
		static void DeleteDirAndFiles(string path) {
			string[] files = null;
			string[] directories = null;

			//フォルダ以下の情報をチェック
			if(Directory.Exists(path)) {
				try {
					// If listing fails, both arrays stay null, nothing inside is removed, and the
					// final non-recursive Delete then fails silently on a non-empty folder.
					files = Directory.GetFiles(path);
					directories = Directory.GetDirectories(path);
				}
				catch(Exception) { /* 何もしない*/}

				//存在したら削除 
				if(files != null && 0 < files.Length) {
					DeleteFiles(files);
				}
				if(directories != null && 0 < directories.Length) {
					// Subfolders are deleted recursively; the folder itself is deleted last
					// without recursion, which succeeds only once it is empty.
					DeleteDirectories(directories);
				}
				try {
					if(Directory.Exists(path)) {
						Directory.Delete(path);
					}
				}
				catch(Exception) { /* 何もしない*/}
			}
		}

		static void DeleteFiles(string[] paths) {
			for(int i = 0; i < paths.Length; ++i) {
				try {
					if(System.IO.File.Exists(paths[i])) {
						System.IO.File.Delete(paths[i]);
					}
				}
				catch(Exception) { /* 何もしない*/}
			}
		}

		static void DeleteDirectories(string[] paths) {
			for(int i = 0; i < paths.Length; ++i) {
				try {
					if(Directory.Exists(paths[i])) {
						Directory.Delete(paths[i], true);
					}
				}
				catch(Exception) { /* 何もしない*/}
			}
		}


		/// <summary>
		/// チュートリアルチェック状態が残っている場合は初期化
		/// </summary>
		public static void ClearAllTutorialCache() {
			// チュートリアル進捗
			if(DRPlayerPrefs.HasKey("TutorialProgress"))
				DRPlayerPrefs.DeleteKey("TutorialProgress");
		}

		/// <summary>
		/// Manif情報を消去する
		/// </summary>
		public static void ClearResourceManifest() {
			SysGame.Create();
			string filePath = SysGame.File.FileContentPath + "Manif.dat";

			//削除実施
			try {
				if(System.IO.File.Exists(filePath)) {
					System.IO.File.Delete(filePath);
				}
			}
			catch(Exception) { /* 何もしない*/}
			// The in-memory manifest is dropped along with the file, even when deleting the file
			// failed.
			DRTemporaryGameData.ResourceManifestInfo.SavedFileDict = null;
		}

		/// <summary>
		/// 圧縮ファイル
		/// </summary>
		public static void ClearAllCompressCache() {
			try {
				// One try covers both folders, so a failure in zip/, such as the folder not
				// existing, skips zip_tutorial/; only paths containing .zip are deleted.
				string[] folders = new string[] { "zip/", "zip_tutorial/" };
				foreach(string folder in folders) {
					string[] paths = System.IO.Directory.GetFiles(SysGame.File.FileContentPath + folder);
					foreach(string path in paths) {
						if(path.Contains(".zip")) {
							System.IO.File.Delete(path);
						}
					}
				}
			}
			catch(Exception) {
				// 削除できなくても、致命的ではない.
			}
		}

		public static void ClearDatabaseCSV() {
			var manager = DRDatabaseManager.Instance;
			if(manager != null) {
				manager.DeleteDatabaseFiles();
			}
		}

		public static void ClearDatabaseMasterDownloadTimes() {
			var manager = DRDatabaseManager.Instance;
			if(manager != null) {
				manager.ResetMasterDownloadTimes();
			}
		}

		public static void ClearDatabaseTableDefinitions() {
			var manager = DRDatabaseManager.Instance;
			if(manager != null) {
				manager.ResetTableDefinitions();
			}
		}

		/// <summary>
		/// Applies a quest-result response to the data managers: single-record string fields are
		/// skipped when empty, array fields are iterated as given, and the daily clear history is
		/// stamped with the current server time.
		/// </summary>
		public static void UpdateDatabase(WebApi.PutQuestResult api_result) {
			var manager = DRDataManager.Instance;

			if(!string.IsNullOrEmpty(api_result.user))
				manager.UserManager.ReplacePlayerRecord(api_result.user);
			manager.QuestManager.UpdateDailyQuestClearHistory(api_result.cleared_daily_quest_ids, api_result.not_cleared_daily_quest_ids, DRServerTime.Time);
			if(!string.IsNullOrEmpty(api_result.user_quest_group_special_point))
				manager.QuestManager.ReplaceData("user_quest_group_special_points", api_result.user_quest_group_special_point);
			foreach(string item in api_result.user_quest_reward_conditions) {
				manager.QuestManager.ReplaceData("user_quest_reward_conditions", item);
			}
			foreach(string item in api_result.user_quest) {
				manager.QuestManager.ReplaceData("user_quests", item);
			}
			foreach(string item in api_result.user_quest_groups) {
				manager.QuestManager.ReplaceData("user_quest_groups", item);
			}
			foreach(string item in api_result.user_unit_record) {
				manager.UnitManager.ReplaceRecord("user_unit_records", item);
			}
			foreach(string item in api_result.user_units) {
				manager.UnitManager.ReplacePlayerUnitRecord(item);
			}
			foreach(string item in api_result.user_equipment_records) {
				manager.EquipmentManager.ReplaceUserEquipmentRecord(item);
			}
			foreach(string item in api_result.user_equipments) {
				manager.EquipmentManager.ReplaceUserEquipments(item, isMine: true);
			}
			if(!string.IsNullOrEmpty(api_result.user_treasure))
				manager.EconomyManager.ReplaceData("user_treasures", api_result.user_treasure);
			if(!string.IsNullOrEmpty(api_result.user_treasure_group))
				manager.EconomyManager.ReplaceData("user_treasure_groups", api_result.user_treasure_group);
			// Parties are updated only when at least one of the three arrays is non-null and
			// non-empty.
			if((api_result.new_user_parties != null && api_result.new_user_parties.Length > 0) ||
				(api_result.new_user_party_units != null && api_result.new_user_party_units.Length > 0) ||
				(api_result.new_user_support_slot_units != null && api_result.new_user_support_slot_units.Length > 0))
				manager.UnitManager.UpdateParties(api_result.new_user_parties, api_result.new_user_party_units, api_result.new_user_support_slot_units, isClearTable: false);
			foreach(string item in api_result.user_tickets) {
				manager.EconomyManager.ReplaceData("user_tickets", item);
			}
			// Each battle-item table is replaced from its whole array in a single call.
			manager.BattleItemManager.ReplaceRecords("user_battle_items", api_result.user_battle_items);
			manager.BattleItemManager.ReplaceRecords("user_battle_item_materials", api_result.user_battle_item_materials);
			manager.BattleItemManager.ReplaceRecords("user_battle_item_recipes", api_result.user_battle_item_recipes);
		}
	}
}
