/*
 * Holds the local player's view of users, friends, pending friend requests and assist candidates,
 * mirrored from the SQLite tables users, user_friends and user_friend_requests, plus a friend read
 * list kept in PlayerPrefs under "AccessedFriendIDs". InitializeFromDB loads the rows, and
 * LinkDataReferences then links every object and derives OtherPlayerDict, the assist users and the
 * yell flags from them. PostInitialization trims the read list against the loaded friends. The
 * ReplaceRecord, UpdateRecord and DeleteRecord paths write to the database and then patch the
 * in-memory collections to match. PlayerID and the yell ID array are static, so every instance
 * shares them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRData
{
    /// <summary>
    /// ユーザーデータ管理クラス
    /// </summary>
    public class DRDataUserManager : IDRDatabaseInitialized, IDRDatabaseInitializedManager
    {
        /// <summary>
        /// 既読のフレンドリクエストのユーザーのIDリスト
        /// </summary>
        private List<long> _accessedFriendIDs = new List<long>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DRDataUserManager()
        {
            // With communication disabled the player id is fixed to 1; otherwise PlayerID keeps
            // what SetPlayerID last stored, and because it is static that value is shared.
            if (!SysGame.CommunicationEnabled)
            {
                PlayerID = 1;
            }

            // ディクショナリを初期化しておく
            AllPlayerDict = new DRDataDictionary<long, DRDataPlayer>();
            // All collections exist from construction, so the Clear calls in the loaders and the
            // lookups work even before any database load.
            OtherPlayerDict = new DRDataDictionary<long, DRDataPlayer>();
            FriendDict = new DRDataDictionary<long, DRDataFriend>();
            FriendRequestIncomingList = new List<DRDataFriendRequest>();
            FriendRequestOutgoingList = new List<DRDataFriendRequest>();
            AssistUserDict = new DRDataDictionary<long, DRAssistUser>();
        }

        /// <summary>
        /// 自分のIDとデータのプロパティ
        /// </summary>
        public static long PlayerID
        {
            // Every query in this class that selects the player's own rows concatenates this
            // value, so it has to be set before InitializeFromDB runs.
            get;
            private set;
        }

        /// <summary>
        /// 自分のプロパティ
        /// </summary>
        public DRDataPlayer Player
        {
            get;
            private set;
        }

        /// <summary>
        /// ユーザーグループのプロパティ
        /// </summary>
        public static int MyUserGroup
        {
            get;
            set;
        }

        /// <summary>
        /// 全ユーザー辞書のプロパティ
        /// </summary>
        public DRDataDictionary<long, DRDataPlayer> AllPlayerDict
        {
            get;
            private set;
        }

        /// <summary>
        /// 未フレンドの他ユーザー辞書のプロパティ。LinkDataReferenceで設定
        /// </summary>
        public DRDataDictionary<long, DRDataPlayer> OtherPlayerDict
        {
            // Holds users other than the player who are not keys of FriendDict. LinkDataReferences
            // rebuilds it, and ReplaceOtherPlayerRecord, DeleteFriendRecord and
            // DeleteUserFriendRequest adjust it afterwards.
            get;
            private set;
        }

        /// <summary>
        /// フレンド辞書のプロパティ
        /// </summary>
        public DRDataDictionary<long, DRDataFriend> FriendDict
        {
            // Keyed by the friend's user id (friend_user_id), while each DRDataFriend is built
            // from its user_friends row id, so GetFriend takes a user id.
            get;
            private set;
        }

        /// <summary>
        /// フレンドリクエストリストのプロパティ
        /// </summary>
        public List<DRDataFriendRequest> FriendRequestIncomingList
        {
            // Filled by InitializeFromDBFriendRequestsSend with pending request rows whose user_id
            // equals PlayerID, and by InsertUserFriendRequest when a request reports IsMyRequest.
            get;
            private set;
        }

        /// <summary>
        /// 申請中フレンドリクエストリストのプロパティ
        /// </summary>
        public List<DRDataFriendRequest> FriendRequestOutgoingList
        {
            // Filled by InitializeFromDBFriendRequestsRecv with pending request rows whose user_id
            // differs from PlayerID, and by InsertUserFriendRequest for requests that are not the
            // player's own.
            get;
            private set;
        }


        /// <summary>
        /// 自分が設定したフレンド上限のプロパティ
        /// </summary>
        public int FriendCountMyMax
        {
            get;
            private set;
        }

        /// <summary>
        /// サーバ上限のフレンド上限のプロパティ
        /// </summary>
        public int FriendCountServerMax
        {
            get
            {
                // Read from the parameter manager on every access rather than stored here, so it
                // always reflects the current user parameters.
                return DRDataManager.Instance.ParameterManager.UserParameters.FriendCountServerMax;
            }
        }

        /// <summary>
        /// 自分が保留にしたフレンド登録・現在フレンド状態の人数のプロパティ
        /// </summary>
        public int FriendPendingCount
        {
            get;
            private set;
        }

        /// <summary>
        /// アシスト辞書
        /// </summary>
        public DRDataDictionary<long, DRAssistUser> AssistUserDict
        {
            get;
            private set;
        }

        /// <summary>
        /// 叫びを送信した相手のIDが入っているプロパティ（フレンド専用！）
        /// </summary>
        public static long[] YellTransmittedUserIDs
        {
            // Stays null until SetAlreadyTransmittedYellUserIDs is called; UpdateYellInformation
            // checks for that before reading it.
            get;
            private set;
        }

        /// <summary>
        /// フレンドが既読のフレンドリクエストか判定するメソッド
        /// </summary>
        /// <param name="friend">フレンド</param>
        /// <returns>未読ならtrue</returns>
        public bool GetFriendIsNew(DRDataFriend friend)
        {
            // A friend counts as new exactly when its ID is absent from the read list, so an empty
            // list makes every friend new.
            return !_accessedFriendIDs.Contains(friend.ID);
        }

        /// <summary>
        /// フレンドリクエストを既読か未読にセットする
        /// </summary>
        /// <param name="friend">フレンド</param>
        /// <param name="isNew">新規リクエストフラグ</param>
        public void SetFriendIsNew(DRDataFriend friend, bool isNew)
        {
            // setの対象となるユーザーのIDを取得
            long friendID = friend.ID;
            // The read branch removes before adding so each ID appears at most once; both branches
            // save the whole list under "AccessedFriendIDs" on every call.
            if (isNew)
            {
                // 新規フレンドの場合
                _accessedFriendIDs.Remove(friendID);
            }
            else
            {
                // 既読フレンドの場合
                _accessedFriendIDs.Remove(friendID);
                _accessedFriendIDs.Add(friendID);
            }
            DRUtility.Data.PlayerPrefsWriteIDList(_accessedFriendIDs, "AccessedFriendIDs");
        }

        /// <summary>
        /// 全員を未読にする
        /// </summary>
        public void ResetFriendIsNew()
        {
            // Clearing and saving the empty list makes GetFriendIsNew return true for every
            // friend.
            _accessedFriendIDs.Clear();
            DRUtility.Data.PlayerPrefsWriteIDList(_accessedFriendIDs, "AccessedFriendIDs");
        }

        /// <summary>
        /// 既読IDリストから、不要になったデータを削除する
        /// </summary>
        public void TrimPlayerUnitOwnedIsNew()
        {
            // まず、フレンドに存在していない既読データを抜き出す
            List<long> removeFirstList = new List<long>();
            // Only IDs that are keys of FriendDict survive. Example: read list [5, 9] with
            // FriendDict keys {9} leaves [9], which is then saved.
            foreach (long id in _accessedFriendIDs)
            {
                if (FriendDict.ContainsKey(id) == false)
                {
                    removeFirstList.Add(id);
                }
            }

            // 抜き出したリストのIDを削除する（Listから削除する時にForeachはできないため）
            foreach (long id in removeFirstList)
            {
                _accessedFriendIDs.Remove(id);
            }
            DRUtility.Data.PlayerPrefsWriteIDList(_accessedFriendIDs, "AccessedFriendIDs");
        }

        /// <summary>
        /// 初期化のスレッドセーフではない処理
        /// </summary>
        public void InitializeFromNonThreadSafe()
        {
            // Replaces the in-memory read list with the stored one, discarding any changes made in
            // memory before this call.
            _accessedFriendIDs = DRUtility.Data.PlayerPrefsReadIDList("AccessedFriendIDs");
        }

        /// <summary>
        /// DBからの初期化後Managerに対する後処理
        /// </summary>
        public void PostInitialization()
        {
            // フレンドデータ読み込み後に、古い既読データを削除する
            TrimPlayerUnitOwnedIsNew();
        }

        /// <summary>
        /// データベースから初期化
        /// </summary>
        public void InitializeFromDB()
        {
            // 順番注意！！　同じデータを別の初期化に使うことがあるため、
            // 変更があった場合には他への影響に十分に気を付けること！
            InitializeFromDBAllPlayer();
            // Each loader clears its own collection first, so running InitializeFromDB again
            // replaces the data instead of appending to it.
            InitializeFromDBFriends();
            InitializeFromDBFriendRequestsSend();
            InitializeFromDBFriendRequestsRecv();
        }

        /// <summary>
        /// 全ユーザーの初期化
        /// </summary>
        private void InitializeFromDBAllPlayer()
        {
            // 全ユーザーデータ Clear
            AllPlayerDict.Clear();

            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            List<long> userIDs = new List<long>();

            // Any exception in the queries or in player construction is swallowed, leaving
            // AllPlayerDict with the players added before the throw.
            try
            {
                Mono.Data.Sqlite.SqliteDataReader reader;

                // usersデータ
                reader = databaseManager.ExecuteQuery("SELECT id FROM users");
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        userIDs.Add(reader.GetInt64(0));
                    }
                }

                // The ids are gathered and the reader is disposed before any DRDataPlayer is
                // created, so construction runs with no reader from this method open.
                reader.Dispose();

                for (int i = 0; i < userIDs.Count; ++i)
                {
                    long userId = userIDs[i];
                    DRDataPlayer newPlayer = new DRDataPlayer(userId);
                    AllPlayerDict.Add(userId, newPlayer);
                }

                //自分のFriend制限数を取得
                reader = databaseManager.ExecuteQuery("SELECT max_friend_amount, friend_pending_amount FROM users WHERE id = " + PlayerID);
                // Only the player's own row is read; if PlayerID has no row, FriendCountMyMax and
                // FriendPendingCount keep their previous values.
                if (reader.HasRows)
                {
                    reader.Read();
                    // Values are converted through their string form, so a NULL column gives an
                    // empty string and Convert.ToInt32 throws, which the catch below then absorbs.
                    FriendCountMyMax = Convert.ToInt32(reader["max_friend_amount"].ToString());
                    FriendPendingCount = Convert.ToInt32(reader["friend_pending_amount"].ToString());
                }
                reader.Dispose();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// フレンドの初期化
        /// </summary>
        private void InitializeFromDBFriends()
        {
            // フレンドデータ Clear
            FriendDict.Clear();

            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            List<long> userFriendIDs = new List<long>();
            // Two lists filled side by side, so index i pairs a user_friends row id with that
            // friend's user id.
            List<long> userFriendUserIDs = new List<long>();
            try
            {
                Mono.Data.Sqlite.SqliteDataReader reader;

                // user_friendsデータ
                reader = databaseManager.ExecuteQuery("SELECT id, friend_user_id " +
                    "from user_friends WHERE user_id = " + PlayerID);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        userFriendIDs.Add(reader.GetInt64(0));
                        userFriendUserIDs.Add(reader.GetInt64(1));
                    }
                }

                reader.Dispose();

                for (int i = 0; i < userFriendIDs.Count; ++i)
                {
                    long userFriendId = userFriendIDs[i];
                    long friendUserId = userFriendUserIDs[i];
                    DRDataFriend newFriend = new DRDataFriend(userFriendId);
                    // The friend's user id is the key and the row id builds the object, which lets
                    // lookups by user id work elsewhere.
                    FriendDict.Add(friendUserId, newFriend);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// フレンドリクエスト（送った分）の初期化
        /// </summary>
        private void InitializeFromDBFriendRequestsSend()
        {
            // フレンドリクエストデータ Clear
            FriendRequestIncomingList.Clear();

            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            List<long> userFriendRequestsIDs = new List<long>();
            try
            {
                Mono.Data.Sqlite.SqliteDataReader reader;

                // user_friend_requestsデータ
                string command = string.Format("SELECT id FROM user_friend_requests WHERE user_id = {0}" +
                    " AND status = {1}", PlayerID, (int)EFriendRequestState.Pending);
                // The status filter keeps only pending requests, and user_id = PlayerID restricts
                // the result to rows owned by the player.
                reader = databaseManager.ExecuteQuery(command);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        userFriendRequestsIDs.Add(reader.GetInt64(0));
                    }
                }

                reader.Dispose();

                for (int i = 0; i < userFriendRequestsIDs.Count; ++i)
                {
                    long userFriendRequestsId = userFriendRequestsIDs[i];
                    DRDataFriendRequest newFriendRequest = new DRDataFriendRequest(userFriendRequestsId);
                    // Each request is constructed here but linked only in LinkDataReferences or
                    // ResetFriendRequestsSend, so its references are not usable until then.
                    FriendRequestIncomingList.Add(newFriendRequest);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// フレンドリクエスト（送られた分）の初期化
        /// </summary>
        private void InitializeFromDBFriendRequestsRecv()
        {
            // フレンドリクエストデータ Clear
            FriendRequestOutgoingList.Clear();

            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            List<long> userFriendRequestsIDs = new List<long>();
            try
            {
                Mono.Data.Sqlite.SqliteDataReader reader;

                // user_friend_requestsデータ
                string command = string.Format("SELECT id FROM user_friend_requests WHERE user_id != {0}" +
                    " AND status = {1}", PlayerID, (int)EFriendRequestState.Pending);
                // This is the complement of the Send query, with the same pending filter but
                // user_id != PlayerID, so together the two lists cover every pending row.
                reader = databaseManager.ExecuteQuery(command);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        userFriendRequestsIDs.Add(reader.GetInt64(0));
                    }
                }

                reader.Dispose();

                for (int i = 0; i < userFriendRequestsIDs.Count; ++i)
                {
                    long userFriendRequestsId = userFriendRequestsIDs[i];
                    DRDataFriendRequest newFriendRequest = new DRDataFriendRequest(userFriendRequestsId);
                    FriendRequestOutgoingList.Add(newFriendRequest);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 参照の関連付け
        /// </summary>
        public void LinkDataReferences()
        {
            // Player is looked up first; it is null when PlayerID is not a key of AllPlayerDict.
            Player = GetPlayer(PlayerID);

            // 全てのユーザーに対して、参照を関連付ける。
            // ここに参照情報が必要なデータは書かないこと！
            foreach (DRDataPlayer iPlayer in AllPlayerDict.Values)
            {
                // Players are linked before friends and requests, following the comment above that
                // keeps reference-dependent work out of this loop.
                iPlayer.LinkDataReferences();
            }

            foreach (DRDataFriend iFriend in FriendDict.Values)
            {
                iFriend.LinkDataReferences();
            }

            foreach (DRDataFriendRequest iFriendRequest in FriendRequestIncomingList)
            {
                iFriendRequest.LinkDataReferences();
            }

            foreach (DRDataFriendRequest iFriendRequest in FriendRequestOutgoingList)
            {
                iFriendRequest.LinkDataReferences();
            }

            // 上記の参照リンクが必要なデータ処理
            OtherPlayerDict.Clear();

            // Derived after FriendDict is loaded. Example: AllPlayerDict {1, 2, 3}, PlayerID 1,
            // FriendDict keys {2} gives OtherPlayerDict {3}.
            foreach (DRDataPlayer iPlayer in AllPlayerDict.Values)
            {
                long iUserID = iPlayer.ID;
                if ((iUserID != PlayerID) && (FriendDict.ContainsKey(iUserID) == false))
                {
                    OtherPlayerDict.Add(iUserID, iPlayer);
                }
            }

            // アシスト情報をセットする
            SetAssistUser(DRTemporaryGameData.NormalBattleAssists.FriendIDDict, DRTemporaryGameData.NormalBattleAssists.OtherIDDict);
            // The temporary assist ID dictionaries are consumed here and emptied, so the next
            // LinkDataReferences only sees entries added after this call.
            DRTemporaryGameData.NormalBattleAssists.FriendIDDict.Clear();
            DRTemporaryGameData.NormalBattleAssists.OtherIDDict.Clear();

            // 叫びの同送済みのデータのセット
            UpdateYellInformation();
        }

        /// <summary>
        /// フレンド数をDBから再取得
        /// </summary>
        public void ResetFriendMyMax()
        {
            // Refreshes only FriendCountMyMax; FriendPendingCount is read only in
            // InitializeFromDBAllPlayer.
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            try
            {
                Mono.Data.Sqlite.SqliteDataReader reader;

                //自分のFriend制限数を取得
                reader = databaseManager.ExecuteQuery("SELECT max_friend_amount FROM users WHERE id = " + PlayerID);
                if (reader.HasRows)
                {
                    reader.Read();
                    FriendCountMyMax = Convert.ToInt32(reader["max_friend_amount"].ToString());
                }

                reader.Dispose();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Send FriendRequest再設定（データ定期更新用）
        /// </summary>
        public void ResetFriendRequestsSend(List<string> UserFriendRequests)
        {
            // Deletes every request row whose user_id is PlayerID, then inserts the given CSV
            // rows, so that side of the table holds exactly the supplied list.
            string deleteTable = "DELETE FROM user_friend_requests WHERE user_id = " + PlayerID;

            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            databaseManager.ExecuteNonQuery(deleteTable);

            // 送信FriendRequestリスト Clear
            FriendRequestIncomingList.Clear();

            foreach (string iUserFriendRequests in UserFriendRequests)
            {
                DRDatabaseManager.Instance.InsertRecord(
                    "user_friend_requests", iUserFriendRequests, true);
            }

            // DB読み直し
            InitializeFromDBFriendRequestsSend();
            // Only the reloaded list is relinked; the other request list and the player
            // dictionaries are left as they were.
            foreach (DRDataFriendRequest iFriendRequest in FriendRequestIncomingList)
            {
                iFriendRequest.LinkDataReferences();
            }
        }

        /// <summary>
        /// Recv FriendRequest再設定（データ定期更新用）
        /// </summary>
        public void ResetFriendRequestsRecv(List<string> UserFriendRequests)
        {
            // Mirror of ResetFriendRequestsSend for the rows whose user_id is not PlayerID.
            string deleteTable = "DELETE FROM user_friend_requests WHERE user_id != " + PlayerID;

            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            databaseManager.ExecuteNonQuery(deleteTable);

            // 受信FriendRequestリスト Clear
            FriendRequestOutgoingList.Clear();

            foreach (string iUserFriendRequests in UserFriendRequests)
            {
                DRDatabaseManager.Instance.InsertRecord(
                    "user_friend_requests", iUserFriendRequests, true);
            }

            // DB読み直し
            InitializeFromDBFriendRequestsRecv();
            foreach (DRDataFriendRequest iFriendRequest in FriendRequestOutgoingList)
            {
                iFriendRequest.LinkDataReferences();
            }
        }

        /// <summary>
        /// ユーザーIDから全てのユーザー情報を取得する
        /// </summary>
        /// <param name="id">ユーザーID</param>
        /// <returns>ユーザーデータ。ない場合はnull</returns>
        public DRDataPlayer GetPlayer(long id, bool logWarning = true)
        {
            // logWarning is passed through to the lookup; ReplaceFriendRecord and
            // ReplaceOtherPlayerRecord pass false because a missing player is an expected case
            // there.
            return AllPlayerDict.DRGetValue(id, logWarning);
        }

        /// <summary>
        /// ユーザーIDから未使用の他ユーザーのユーザー情報を取得する
        /// </summary>
        /// <param name="id">ユーザーID</param>
        /// <returns>ユーザーデータ。ない場合はnull</returns>
        public DRDataPlayer GetOtherPlayer(long id)
        {
            return OtherPlayerDict.DRGetValue(id, true);
        }

        /// <summary>
        /// ユーザーIDから、フレンドのユーザー情報を取得する
        /// </summary>
        /// <param name="id">ユーザーID</param>
        /// <returns>ユーザーデータ。ない場合はnull</returns>
        public DRDataFriend GetFriend(long id)
        {
            return FriendDict.DRGetValue(id, true);
        }

        /// <summary>
        /// 自分のIDを設定する
        /// </summary>
        /// <param name="id">自分のID</param>
        public static void SetPlayerID(long id)
        {
            // The new id is stored before the comparison. Example: stored 42 and new 57 deletes
            // the listed prefs and quest params and then saves 57; with no stored key, only the
            // save happens.
            PlayerID = id;

            // IDが違っていれば古いデータを削除
            if (DRPlayerPrefs.HasKey("PlayerID"))
            {
                long oldId = DRUtility.Data.PlayerPrefsReadLong("PlayerID");
                if (oldId != PlayerID)
                {
                    DeletePlayerPrefs();
                    DRNetworkUtility.Quest.DeleteQuestParams();
                }
            }

            DRUtility.Data.PlayerPrefsWriteLong("PlayerID", PlayerID);
        }

        /// <summary>
        /// 必要になったPlayerPrefsを削除する
        /// </summary>
        private static void DeletePlayerPrefs()
        {
            // 前回のバトルフォーメーション
            DRPlayerPrefs.DeleteKey("BattleItemFormation");

            // 前回のアイテム使用履歴
            DRPlayerPrefs.DeleteKey("BattleItemUseHistory");

            // ビデオ録画
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.VideoCapturingSettingSaveKey);
            // Only the keys named in this method are deleted; any other PlayerPrefs entry is left
            // as it is.
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.VideoCapturingActivationSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.LobiVideoTitleSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.LobiVideoMetaDataSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.LobiVideoQuestIDSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.LobiSortieRecEnableSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.LobiSortieMicEnableSaveKey);

            // 毎日レアガチャ用データ
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.LastEventStartSplashDateSaveKey);
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.LastRareGachaCheckDateSaveKey);

            // 交換所の新規項目
            DRPlayerPrefs.DeleteKey(DRCommonUIUtility.LastExchangeRewardCheckDateSaveKey);

             // 既読達成条件IDリスト
            DRPlayerPrefs.DeleteKey("AcccessedConditionMissionIDs");
        }

        /// <summary>
        /// 叫びを送った相手のユーザーIDの配列を設定する
        /// </summary>
        public static void SetAlreadyTransmittedYellUserIDs(long[] ids)
        {
            // Only the static array is replaced; friends' IsYellTransmited flags change only when
            // UpdateYellInformation runs.
            YellTransmittedUserIDs = ids;
        }

        /// <summary>
        /// 叫びデータを削除し、フレンドの叫び送信済み情報をクリアする
        /// </summary>
        public void ClearYellInformation()
        {
            // An empty array instead of null lets UpdateYellInformation clear every flag without
            // logging the null warning.
            SetAlreadyTransmittedYellUserIDs(new long[] { });
            UpdateYellInformation();
        }

        /// <summary>
        /// 叫び送信済み情報をフレンドに書き込む
        /// </summary>
        public void UpdateYellInformation()
        {
            // 全フレンドに対して初期化
            foreach (DRDataFriend iFriend in FriendDict.Values)
            {
                // Every flag is reset first, so friends missing from the array end up false.
                iFriend.IsYellTransmited = false;
            }

            // With no array, all friends stay false after the reset and a warning is logged.
            if (YellTransmittedUserIDs == null)
            {
                UnityEngine.Debug.LogWarning("YellTransmittedUserIDs is null.");
                return;
            }

            foreach (long id in YellTransmittedUserIDs)
            {
                // IDs that are not keys of FriendDict give null and are skipped.
                DRDataFriend friend = GetFriend(id);
                if (friend != null)
                {
                    // 叫びアシスト送信済み情報をフレンドに対して登録
                    friend.IsYellTransmited = true;
                }
            }
        }

        /// <summary>
        /// フレンドアシストユーザーとその他アシストユーザー情報をセットする
        /// </summary>
        /// <param name="friendUserIDDict">key：resistance　value：ユーザーIDリスト</param>
        /// <param name="otherUserIDDict">key：resistance　value：ユーザーIDリスト</param>
        public void SetAssistUser(DRDataDictionary<bool, List<long>> friendUserIDDict, DRDataDictionary<bool, List<long>> otherUserIDDict)
        {
            // Rebuilt from scratch on each call. Key false adds with the second argument true and
            // key true adds with false; example: friend dict {false: [7], true: [8]} gives 7 →
            // (friend 7, true) and 8 → (friend 8, false).
            AssistUserDict.Clear();

            if (friendUserIDDict != null)
            {
                // 全逆召喚フレンドアシストの追加
                List<long> anti_uids = friendUserIDDict.DRGetValue(false, true);
                if (anti_uids != null)
                {
                    foreach (long anti_uid in anti_uids)
                    {
                        DRDataFriend friend = GetFriend(anti_uid);
                        if (friend != null)
                        {
                            AssistUserDict.Add(anti_uid, new DRAssistUser(friend, true));
                        }
                    }
                }

                // 全召喚フレンドアシストの追加
                List<long> uids = friendUserIDDict.DRGetValue(true, true);
                if (uids != null)
                {
                    foreach (long uid in uids)
                    {
                        DRDataFriend friend = GetFriend(uid);
                        if (friend != null)
                        {
                            AssistUserDict.Add(uid, new DRAssistUser(friend, false));
                        }
                    }
                }
            }

            if (otherUserIDDict != null)
            {
                // 他逆召喚アシストの追加
                List<long> anti_uids = otherUserIDDict.DRGetValue(false, true);
                if (anti_uids != null)
                {
                    foreach (long anti_uid in anti_uids)
                    {
                        // Other assists come from OtherPlayerDict, so an id that is a friend or
                        // unknown there is skipped in this part.
                        DRDataPlayer player = GetOtherPlayer(anti_uid);
                        if (player != null)
                        {
                            AssistUserDict.Add(anti_uid, new DRAssistUser(player, true));
                        }
                    }
                }

                // 他召喚アシストの追加
                List<long> uids = otherUserIDDict.DRGetValue(true, true);
                if (uids != null)
                {
                    foreach (long uid in uids)
                    {
                        DRDataPlayer player = GetOtherPlayer(uid);
                        if (player != null)
                        {
                            AssistUserDict.Add(uid, new DRAssistUser(player, false));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 情報の更新処理を行う
        /// </summary>
        public void UpdateActiveFriends()
        {
        }

        /// <summary>
        /// テーブルデータの置換（送信データ用）
        /// </summary>
        /// <param name="tableName">テーブル名</param>
        /// <param name="data">データ</param>
        public void ReplaceRecord(string tableName, string data)
        {
            // "users" rows are ignored here; ReplacePlayerRecord, ReplaceFriendRecord and
            // ReplaceOtherPlayerRecord handle them.
            if (tableName.Equals("users"))
            {
                return;
            }

            // The id is read from the CSV before the replace, and only user_friend_requests also
            // updates memory; other tables change only in the database.
            long id = DRUtility.Data.GetIDFromCsv(data);
            DRDatabaseManager.Instance.ReplaceRecord(tableName, data);

            // DBの更新にあわせてマネージャの配列等も更新
            switch (tableName)
            {
                case "user_friend_requests":
                    InsertUserFriendRequest(id);
                    break;
            }
        }

        /// <summary>
        /// フレンドリクエストリストをアップデートする
        /// </summary>
        /// <param name="id">データID</param>
        private void InsertUserFriendRequest(long id)
        {
            // Built from the row just written and linked at once, so IsMyRequest and Player can be
            // read.
            DRDataFriendRequest newFriendRequest = new DRDataFriendRequest(id);
            newFriendRequest.LinkDataReferences();
            if (newFriendRequest.IsMyRequest)
            {
                // Removing an entry with the same id first keeps a replaced request from appearing
                // twice.
                DRDataFriendRequest foundFriendRequest = FriendRequestIncomingList.Find(v => v.ID == id);
                if (foundFriendRequest != null)
                {
                    FriendRequestIncomingList.Remove(foundFriendRequest);
                }

                long iPlayerID = newFriendRequest.Player.ID;
                // After that removal, a match here is another request to the same player under a
                // different id; DeleteUserFriendRequest drops it and also removes that player from
                // OtherPlayerDict and AllPlayerDict.
                DRDataFriendRequest sendFriendRequest = FriendRequestIncomingList.Find(v => v.Player.ID == iPlayerID);
                if (sendFriendRequest != null)
                {
                    DeleteUserFriendRequest(sendFriendRequest.ID);
                }

                FriendRequestIncomingList.Add(newFriendRequest);
            }
            else
            {
                // Requests from others only get the same-id replacement; several requests from one
                // player can coexist in this list.
                DRDataFriendRequest foundFriendRequest = FriendRequestOutgoingList.Find(v => v.ID == id);
                if (foundFriendRequest != null)
                {
                    FriendRequestOutgoingList.Remove(foundFriendRequest);
                }
                FriendRequestOutgoingList.Add(newFriendRequest);
            }
        }

        /// <summary>
        /// テーブルデータの置換
        /// </summary>
        /// <param name="data">選んだデータ</param>
        public void ReplacePlayerRecord(string data)
        {
            long id = DRUtility.Data.GetIDFromCsv(data);
            // Records for other users are ignored; a failed database replace also leaves Player
            // untouched.
            if (PlayerID != id)
            {
                return;
            }

            bool result = DRDatabaseManager.Instance.ReplaceRecord("users", data);
            if (!result)
            {
                return;
            }

            // Player is reloaded in place, so code holding this object sees the new values.
            Player.InitializeFromDB();
            Player.LinkDataReferences();
        }

        /// <summary>
        /// テーブルデータの置換（フレンド申請用）
        /// </summary>
        /// <param name="users">ユーザーデータ</param>
        /// <param name="user_friends">フレンドデータ</param>
        public void ReplaceFriendRecord(string users, string user_friends)
        {
            // The user_friends row id builds a new DRDataFriend, while the users row id is the key
            // in AllPlayerDict and FriendDict.
            long id = DRUtility.Data.GetIDFromCsv(user_friends);  
            DRDatabaseManager.Instance.ReplaceRecord("user_friends", user_friends);

            long user_id = DRUtility.Data.GetIDFromCsv(users);
            // Only this replace's result is checked; a failure here leaves both dictionaries and
            // the request list unchanged.
            bool result = DRDatabaseManager.Instance.ReplaceRecord("users", users);
            if (!result)
            {
                return;
            }

            // The false argument turns off the lookup warning, since a user not yet in
            // AllPlayerDict is expected here.
            DRDataPlayer allPlayer = GetPlayer(user_id, false);
            if (allPlayer != null)
            {
                // 更新
                allPlayer.InitializeFromDB();
                allPlayer.LinkDataReferences();
            }
            else
            {
                // 新規作成
                allPlayer = new DRDataPlayer(user_id);
                allPlayer.LinkDataReferences();
                AllPlayerDict.Add(user_id, allPlayer);
            }

            // An existing friend is reloaded in place; otherwise a new one built from the
            // user_friends row id is linked and added.
            DRDataFriend friend = FriendDict.DRGetValue(user_id, true);
            if (friend != null)
            {
                // 更新
                friend.InitializeFromDB();
                friend.LinkDataReferences();
            }
            else
            {
                // 新規作成
                friend = new DRDataFriend(id);
                friend.LinkDataReferences();
                FriendDict.Add(user_id, friend);
            }

            // Once the user is a friend, the player's own request to them is removed;
            // DeleteUserFriendRequest drops them from AllPlayerDict, so they are added back.
            DRDataFriendRequest foundFriend = FriendRequestIncomingList.Find(v => v.Player.ID == user_id);
            if (foundFriend != null)
            {
                DeleteUserFriendRequest(foundFriend.ID);
                // allPlayer is the object updated or created above, so the same instance goes back
                // into AllPlayerDict after the delete removed it.
                if (AllPlayerDict.ContainsKey(user_id) == false)
                {
                    AllPlayerDict.Add(user_id, allPlayer);
                }
            }
        }

        /// <summary>
        /// テーブルデータの置換（その他申請用：表示専用）
        /// </summary>
        /// <param name="data">選んだデータ</param>
        public void ReplaceOtherPlayerRecord(string data)
        {
            // An existing player is reloaded in place and its dictionary membership is left alone;
            // a new one is added to both AllPlayerDict and OtherPlayerDict.
            bool result = DRDatabaseManager.Instance.ReplaceRecord("users", data);
            if (!result)
            {
                return;
            }

            long users_id = DRUtility.Data.GetIDFromCsv(data);

            DRDataPlayer allPlayer = GetPlayer(users_id, false);
            if (allPlayer != null)
            {
                // 更新
                allPlayer.InitializeFromDB();
                allPlayer.LinkDataReferences();
            }
            else
            {
                // 新規作成
                DRDataPlayer newPlayer = new DRDataPlayer(users_id);
                newPlayer.LinkDataReferences();

                AllPlayerDict.Add(users_id, newPlayer);
                OtherPlayerDict.Add(users_id, newPlayer);
            }
        }

        /// <summary>
        /// テーブルデータの更新
        /// </summary>
        /// <param name="tableName">テーブル名</param>
        /// <param name="id">データID</param>
        /// <param name="data">データ</param>
        public void UpdateRecord(string tableName, long id, DRDataDictionary<string, string> data)
        {
            // Memory is patched only when the database update succeeded.
            bool result = DRDatabaseManager.Instance.UpdateRecord(tableName, id, data);
            if (!result)
            {
                return;
            }

            // DBの更新にあわせてマネージャの配列等も更新
            switch (tableName)
            {
                case "users":
                    UpdateUser(id, data);
                    break;

                case "user_friends":
                    UpdateUserFriend(id, data);
                    break;
            }
        }

        /// <summary>
        /// ユーザーテーブルをアップデートする
        /// </summary>
        /// <param name="id">データID</param>
        private void UpdateUser(long id, DRDataDictionary<string, string> data)
        {
            // Own id uses Player, any other id tries OtherPlayerDict and then the friend's Player;
            // an id found in none of them changes nothing in memory.
            DRDataPlayer player = (id == PlayerID) ? Player : GetOtherPlayer(id);
            if(player == null)
            {
                DRDataFriend foundFriend = GetFriend(id);
                if(foundFriend != null)
                {
                    player = foundFriend.Player;
                }
            }

            if(player != null)
            {
                player.InitializeFromDB();
                player.LinkDataReferences();
                // max_friend_amount is applied only for the player's own row and only when present
                // and non-empty; example: "30" sets FriendCountMyMax to 30.
                string s = data.DRGetValue("max_friend_amount", false);
                //自分のデータなら 知り合い上限値の更新
                if (id == PlayerID && !String.IsNullOrEmpty(s))
                {
                    FriendCountMyMax = Convert.ToInt32(s);
                }
            }
        }

        /// <summary>
        /// フレンドテーブルをアップデートする
        /// </summary>
        /// <param name="id">データID</param>
        private void UpdateUserFriend(long id, DRDataDictionary<string, string> data)
        {
            // FriendDict is keyed by user id but the match is on friend.ID, so all values are
            // scanned.
            foreach (DRDataFriend friend in FriendDict.Values)
            {
                if (friend.ID == id)
                {
                    friend.InitializeFromDB();
                    friend.LinkDataReferences();
                }
            }
        }

        /// <summary>
        /// テーブルデータの削除
        /// </summary>
        /// <param name="tableName">テーブル名</param>
        /// <param name="id">データID</param>
        public void DeleteRecord(string tableName, long id)
        {
            bool result = DRDatabaseManager.Instance.DeleteRecord(tableName, id);
            if (!result)
            {
                return;
            }

            // DBの更新にあわせてマネージャの配列等も更新
            switch (tableName)
            {
                // Deleting a user_friends row changes only the database here; DeleteFriendRecord
                // moves the user in memory by user id.
                case "user_friends":
                    break;

                case "user_friend_requests":
                    DeleteUserFriendRequest(id);
                    break;
            }
        }

        /// <summary>
        /// フレンドリストを更新する
        /// </summary>
        /// <param name="user_id">データID</param>
        public void DeleteFriendRecord(long user_id)
        {
            // Touches no database table; the former friend moves into OtherPlayerDict unless
            // already there.
            DRDataFriend friendData = GetFriend(user_id);
            if (friendData != null)
            {
                DRDataPlayer playerData = friendData.Player;
                FriendDict.Remove(user_id);

                if(OtherPlayerDict.ContainsKey(user_id) == false)
                {
                    OtherPlayerDict.Add(user_id, playerData);
                }
            }
        }

        /// <summary>
        /// フレンドリクエストリストを更新する
        /// </summary>
        /// <param name="id">データID</param>
        private void DeleteUserFriendRequest(long id)
        {
            // The id is searched in both request lists, and the request's player is removed from
            // OtherPlayerDict and AllPlayerDict along with it.
            DRDataFriendRequest deleteData = FriendRequestIncomingList.Find(item => item.ID == id);
            if (deleteData != null)
            {
                FriendRequestIncomingList.Remove(deleteData);
                OtherPlayerDict.Remove(deleteData.Player.ID);
                AllPlayerDict.Remove(deleteData.Player.ID);
            }

            deleteData = FriendRequestOutgoingList.Find(item => item.ID == id);
            if (deleteData != null)
            {
                FriendRequestOutgoingList.Remove(deleteData);
                OtherPlayerDict.Remove(deleteData.Player.ID);
                AllPlayerDict.Remove(deleteData.Player.ID);
            }
        }
        #region Tutorial
        /// <summary>
        /// データベースから初期化
        /// </summary>
        public void TutorialInitializeFromDB()
        {
            // Only users and the player's friend limits are loaded; friends and requests are not
            // reloaded on this path.
            InitializeFromDBAllPlayer();
        }

        /// <summary>
        /// 参照の関連付け
        /// </summary>
        public void TutorialLinkDataReferences()
        {
            Player = GetPlayer(PlayerID);

            // 全てのユーザーに対して、参照を関連付ける。
            // ここに参照情報が必要なデータは書かないこと！
            foreach (DRDataPlayer iPlayer in AllPlayerDict.Values)
            {
                iPlayer.LinkDataReferences();
            }

            // 上記の参照リンクが必要なデータ処理
            OtherPlayerDict.Clear();

            foreach (DRDataPlayer iPlayer in AllPlayerDict.Values)
            {
                long iUserID = iPlayer.ID;
                // FriendDict is not reloaded on this path, so the friends it already holds, none
                // after construction alone, decide who is left out of OtherPlayerDict.
                if ((iUserID != PlayerID) && (FriendDict.ContainsKey(iUserID) == false))
                {
                    OtherPlayerDict.Add(iUserID, iPlayer);
                }
            }
        }
        #endregion
    }
}
