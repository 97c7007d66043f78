/*
 * Loads quest master data from the SQLite database into typed records: special clear conditions,
 * the rewards tied to those conditions together with the player's clear counts, clear-count
 * rewards, and time-limited quest events. Each class has a static LoadFromDB that runs a SELECT,
 * builds one object per row by reading columns by position, and adds it to a caller-supplied
 * DRDataDictionary or list. Any exception ends loading silently, and rows added before it stay in
 * the collection. A clear condition parses a JSON object whose numeric-string keys map to
 * restriction flags, limits and allowed element or class lists. Links to other records are held as
 * IDs and looked up through DRDataManager when a property finds its cached field null.
 */
using System.Collections.Generic;
using System;

namespace DRData
{
    /// <summary>
    /// クエストクリア条件データ
    /// </summary>
    public class DRDataQuestClearCondition : ADRDatabaseInitializedData
    {
        /// <summary>コンストラクタ</summary>
        public DRDataQuestClearCondition(long id, string name, string value)
            : base(id)
        {
            // The four lists must exist before InitializeFromDB runs below, because it clears and
            // fills them rather than assigning new ones.
            UnitAllowedElementTypes = new List<EElement>();
            UnitAllowedClassTypes = new List<EClass>();
            LeaderAllowedElementTypes = new List<EElement>();
            LeaderAllowedClassTypes = new List<EClass>();

            Name = name;
            // The raw JSON string is kept in a field so InitializeFromDB, which takes no
            // arguments, can parse it, including on a later call.
            _conditionValue = value;

            // Parsing happens inside the constructor, so a malformed condition string throws out
            // of construction and out of the caller's load loop.
            InitializeFromDB();
        }


        /// <summary>条件の名前</summary>
        public string Name { get; private set; }
        /// <summary>自由編成用.編成可能属性があるか</summary>
        public bool UnitAllowedElementFlag { get { return 0 < UnitAllowedElementTypes.Count; } }
        /// <summary>自由編成用.編成可能属性一覧</summary>
        public List<EElement> UnitAllowedElementTypes { get; private set; }
        /// <summary>自由編成用.編成可能クラスがあるか</summary>
        public bool UnitAllowedClassFlag { get { return 0 < UnitAllowedClassTypes.Count; } }
        /// <summary>自由編成用.編成可能クラス一覧</summary>
        public List<EClass> UnitAllowedClassTypes { get; private set; }
        /// <summary>
        /// スキル禁止フラグ
        /// True の場合このクリア条件を満たすときにスキル禁止になる
        /// </summary>
        public bool NoSkills { get; private set; }
        /// <summary>
        /// ダメージフラグ
        /// True の場合このクリア条件を満たすときに
        /// 味方、敵どちらも 1 以上のダメージを受けなかった場合のみクエストクリア可能になる
        /// </summary>
        public bool NoDamage { get; private set; }
        /// <summary>
        /// 報酬倍率禁止フラグ
        /// True の場合はこのクリア条件を満たすときに報酬倍率が禁止され使用不可になる.
        /// </summary>
        public bool NoGold { get; private set; }
        /// <summary>
        /// クエストのリミットが0以下にならないかどうか
        /// True の場合はこのクリア条件を満たすときに
        /// 味方ドラゴンのリミットが 0以下にならず、クエストをクリアしても失敗扱いになる.
        /// </summary>
        public bool NoDeadline { get; private set; }
        /// <summary>PT消費量制限の有無/// None: 無し</summary>
        public bool NoLimitPTCost { get; private set; }
        /// <summary>PT消費量の上限値  Null の場合上限値は無し</summary>
        public int? LimitPTCost { get; private set; }
        /// <summary>
        /// 重複ユニット禁止フラグ
        /// True の場合はこのクリア条件を満たすときにフレンドを含めた
        /// 出撃ユニットに同名のユニットが複数いた場合クリア失敗扱いになる.
        /// </summary>
        public bool NoDuplicationUnit { get; private set; }
        /// <summary>
        /// コンティニューフラグ
        /// True の場合はこのクリア条件を満たすときにコンティニュー禁止になる
        /// </summary>
        public bool NoContinue { get; private set; }
        /// <summary>
        /// 武器禁止フラグ
        /// True の場合はこのクリア条件を満たすときに武器使用禁止になる
        /// </summary>
        public bool NoBattleItem { get; private set; }
        /// <summary>リーダー 自由編成用 .編成可能属性があるか</summary>
        public bool LeaderAllowedElementFlag { get { return 0 < LeaderAllowedElementTypes.Count; } }
        /// <summary>リーダー 自由編成用 .編成可能属性一覧</summary>
        public List<EElement> LeaderAllowedElementTypes { get; private set; }
        /// <summary>リーダー 自由編成用 .編成可能クラスがあるか</summary>
        public bool LeaderAllowedClassFlag { get { return 0 < LeaderAllowedClassTypes.Count; } }
        /// <summary>リーダー 自由編成用 .編成可能クラス一覧</summary>
        public List<EClass> LeaderAllowedClassTypes { get; private set; }
        /// <summary>リーダーレアリティ制限の有無/// None: 無し</summary>
        public bool NoLimitLeaderRarity { get; private set; }
        /// <summary>リーダーレアリティの上限値  Null の場合上限値は無し</summary>
        public int? LimitLeaderRarity { get; private set; }
        /// <summary>リーダーコスト制限の有無/// None: 無し</summary>
        public bool NoLimitLeaderCost { get; private set; }
        /// <summary>リーダーコストの上限値  Null の場合上限値は無し</summary>
        public int? LimitLeaderCost { get; private set; }


        /// <summary>コンディション文字列</summary>
        private string _conditionValue;


        /// <summary>
        /// 初期化
        /// </summary>
        public override void InitializeFromDB()
        {
            // The value column holds a JSON object whose keys are the numbers "1" through "14"
            // written as strings, each mapping to one restriction below. The helpers call
            // TryGetValue on the result, so the string must deserialize to an object, not to an
            // array or a scalar.
            Dictionary<string, object> conditionValue = MiniJSON.Json.Deserialize(_conditionValue) as Dictionary<string, object>;
            List<int> allowedTypes = null;

            // 編成指定 属性
            allowedTypes = JsonKeyToIntListValue(conditionValue, "1");
            // Clearing first keeps a repeated call from appending the same types a second time.
            UnitAllowedElementTypes.Clear();
            foreach (int element in allowedTypes)
            {
                UnitAllowedElementTypes.Add((EElement)element);
            }

            // 編成指定 クラス
            allowedTypes = JsonKeyToIntListValue(conditionValue, "2");
            UnitAllowedClassTypes.Clear();
            foreach (int classType in allowedTypes)
            {
                UnitAllowedClassTypes.Add((EClass)classType);
            }

            // Keys "3" to "6" and "8" to "10" are single flags: a string that parses to a nonzero
            // integer gives true, while "0" or a missing key gives false.
            NoSkills = JsonKeyToBoolValue(conditionValue, "3");
            NoDamage = JsonKeyToBoolValue(conditionValue, "4");
            NoGold = JsonKeyToBoolValue(conditionValue, "5");
            NoDeadline = JsonKeyToBoolValue(conditionValue, "6");
            // Key "7" is read twice from the same string. For "7":"30", NoLimitPTCost is true and
            // LimitPTCost is 30. For "7":"0", the flag is false and the limit is 0. With no key,
            // the flag is false and the limit is null.
            NoLimitPTCost = JsonKeyToBoolValue(conditionValue, "7");
            LimitPTCost = JsonKeyToIntValue(conditionValue, "7");
            NoDuplicationUnit = JsonKeyToBoolValue(conditionValue, "8");
            NoContinue = JsonKeyToBoolValue(conditionValue, "9");
            NoBattleItem = JsonKeyToBoolValue(conditionValue, "10");

            // リーダー編成指定 属性
            allowedTypes = JsonKeyToIntListValue(conditionValue, "11");
            LeaderAllowedElementTypes.Clear();
            foreach (int element in allowedTypes)
            {
                LeaderAllowedElementTypes.Add((EElement)element);
            }

            // リーダー編成指定 クラス
            allowedTypes = JsonKeyToIntListValue(conditionValue, "12");
            LeaderAllowedClassTypes.Clear();
            foreach (int classType in allowedTypes)
            {
                LeaderAllowedClassTypes.Add((EClass)classType);
            }

            // Keys "13" and "14" are read twice like key "7": a nonzero string sets both the flag
            // and the limit, so "14":"20" gives NoLimitLeaderCost true and LimitLeaderCost 20.
            NoLimitLeaderRarity = JsonKeyToBoolValue(conditionValue, "13");
            LimitLeaderRarity = JsonKeyToIntValue(conditionValue, "13");
            NoLimitLeaderCost = JsonKeyToBoolValue(conditionValue, "14");
            LimitLeaderCost = JsonKeyToIntValue(conditionValue, "14");
        }

        /// <summary>
        /// Jsonキーに対する値(bool)を取得する
        /// </summary>
        /// <param name="jsonDict">取り出しに使うJsonのDictionary</param>
        /// <param name="jsonKey">Json辞書に格納されているキー値</param>
        /// <returns>値(bool)</returns>
        private bool JsonKeyToBoolValue(Dictionary<string, object> jsonDict, string jsonKey)
        {
            // The default of false covers both a missing key and a value that is not a JSON
            // string.
            bool value = false;

            object rawValue = null;
            if (jsonDict.TryGetValue(jsonKey, out rawValue) == true)
            {
                // Only string values are read. MiniJSON returns numbers and booleans as non-string
                // types, so a JSON number or boolean under the key is treated as if the key were
                // absent.
                string str = rawValue as string;
                if (str != null)
                {
                    // Any nonzero integer, negatives included, counts as true; text that int.Parse
                    // rejects throws.
                    value = (int.Parse(str) == 0) ? false : true;
                }
            }

            return value;
        }

        /// <summary>
        /// Jsonキーに対する値(int)を取得する
        /// </summary>
        /// <param name="jsonDict">取り出しに使うJsonのDictionary</param>
        /// <param name="jsonKey">Json辞書に格納されているキー値</param>
        /// <returns>値(int)</returns>
        private int? JsonKeyToIntValue(Dictionary<string, object> jsonDict, string jsonKey)
        {
            // Null lets callers tell "no limit given" apart from a stated limit of 0.
            int? value = null;

            object rawValue = null;
            if (jsonDict.TryGetValue(jsonKey, out rawValue) == true)
            {
                string str = rawValue as string;
                if (str != null)
                {
                    value = int.Parse(str);
                }
            }

            return value;
        }

        /// <summary>
        /// Jsonキーに対する値(Int配列)を取得する
        /// </summary>
        /// <param name="jsonDict">取り出しに使うJsonのDictionary</param>
        /// <param name="jsonKey">Json辞書に格納されているキー値</param>
        /// <returns>値(int配列)</returns>
        private List<int> JsonKeyToIntListValue(Dictionary<string, object> jsonDict, string jsonKey)
        {
            // A new list is returned on every call, so a missing key yields an empty list rather
            // than null, and the foreach loops in InitializeFromDB need no null check.
            List<int> value = new List<int>();

            object rawValue = null;
            if (jsonDict.TryGetValue(jsonKey, out rawValue) == true)
            {
                string str = rawValue as string;
                if (str != null)
                {
                    // The pieces are parsed and kept in order, duplicates included. A piece that
                    // int.Parse rejects throws, and no list is returned.
                    string[] strArray = str.Split(',');
                    foreach (string s in strArray)
                    {
                        value.Add(int.Parse(s));
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// 他のデータ参照を初期化する
        /// </summary>
        public override void LinkDataReferences()
        {
        }

        /// <summary>
        /// データベースからクエストクリア条件を読み込む
        /// </summary>
        public static void LoadFromDB(ref DRDataDictionary<long, DRDataQuestClearCondition> conditionDict)
        {
            DRDatabaseManager db = DRDatabaseManager.Instance;

            // Columns are read by position below, so the order id, name, value in this SELECT must
            // match the GetInt64 and GetString calls.
            const string QUERY = "SELECT id , name , value FROM quest_reward_conditions ";

            // Any exception, whether from the reader or from parsing a condition's JSON, is caught
            // here and ends loading without a report. Conditions added before it stay in the
            // dictionary, and later rows are not read.
            try
            {
                // The using block disposes the reader even when a row's construction throws
                // partway through.
                using (Mono.Data.Sqlite.SqliteDataReader reader = db.ExecuteQuery(QUERY))
                {
                    if (reader.HasRows == true)
                    {
                        while (reader.Read() == true)
                        {
                            // Incrementing i after each read walks columns 0, 1 and 2 in SELECT
                            // order.
                            int i = 0;
                            long id = reader.GetInt64(i++);
                            string name = reader.GetString(i++);
                            string value = reader.GetString(i++);

                            DRDataQuestClearCondition condition = new DRDataQuestClearCondition(id, name, value);
                            // The entry is keyed by condition.ID, which comes from the id passed
                            // to the base constructor.
                            conditionDict.Add(condition.ID, condition);
                        }
                    }
                    else
                    {
                        // レコード存在しない
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// クリア条件報酬データ
    /// </summary>
    public class DRDataQuestClearConditionReward : ADRDatabaseInitializedData
    {
        /// <summary>全件取得用SELECT文</summary>
        private static readonly string SELECT_ALL = "SELECT id , quest_id , quest_reward_condition_id , reward_set_id FROM quest_special_clear_rewards ";

        /// <summary>クリア回数取得用SELECT文</summary>
        private static readonly string SELECT_ALL_CLEAR_COUNT = "SELECT quest_id , quest_reward_condition_id , count FROM user_quest_reward_conditions ";


        /// <summary>コンストラクタ</summary>
        public DRDataQuestClearConditionReward(long id, long questID, long conditionID, long rewardSetID, int? clearCount)
            : base(id)
        {
            // Only IDs are stored here; Condition and RewardSet turn them into objects when first
            // read.
            QuestID = questID;
            _questRewardConditionID = conditionID;
            _rewardSetID = rewardSetID;
            // Null means no clear-count row was found for this quest and condition pair, and
            // Status treats it the same as a count of 0.
            _clearCount = clearCount;
        }


        /// <summary>クエストID</summary>
        public long QuestID { get; private set; }
        /// <summary>クエスト条件報酬の状態</summary>
        public DRDataQuest.ESpecialClearConditionStatus Status
        {
            get
            {
                // A count of null or 0 gives Active, and any other value gives Cleared; for
                // example, a stored count of 2 gives Cleared.
                return _clearCount == null || _clearCount == 0
                    ? DRDataQuest.ESpecialClearConditionStatus.Active
                    : DRDataQuest.ESpecialClearConditionStatus.Cleared;
            }
        }        
        /// <summary>クリア条件</summary>
        public DRDataQuestClearCondition Condition
        {
            get
            {
                // When the field is null, the linked objects are looked up. If the lookup itself
                // returns null, it is repeated on every later access.
                if (_condition == null)
                {
                    // LinkDataReferences fills both _condition and _rewardSet, so the first read
                    // of either property resolves both.
                    LinkDataReferences();
                }
                return _condition;
            }
        }
        /// <summary>報酬設定</summary>
        public DRDataRewardSet RewardSet
        {
            get
            {
                if (_rewardSet == null)
                {
                    LinkDataReferences();
                }
                return _rewardSet;
            }
        }


        /// <summary>クエストクリア報酬条件</summary>
        private DRDataQuestClearCondition _condition;
        /// <summary>報酬セット</summary>
        private DRDataRewardSet _rewardSet;

        /// <summary>クエストクリア報酬条件ID</summary>
        private long _questRewardConditionID;
        /// <summary>報酬セットID</summary>
        private long _rewardSetID;
        /// <summary>
        /// Clear count for this quest and condition, set by the constructor or replaced by
        /// InitializeFromDB.
        /// </summary>
        private int? _clearCount;


        /// <summary>
        /// 初期化
        /// </summary>
        public override void InitializeFromDB()
        {
            // Replaces the count with the result of a fresh single-pair query, so a count recorded
            // since loading is picked up. If that query finds no row or fails, the count becomes
            // null and Status reads Active.
            _clearCount = LoadQuestConditionClearCountFromDB(QuestID, _questRewardConditionID);
        }

        /// <summary>
        /// 他のデータ参照を初期化する
        /// </summary>
        public override void LinkDataReferences()
        {
            base.LinkDataReferences();

            // The condition ID is resolved through the quest manager, and the reward set ID
            // through the economy manager.
            _condition = DRDataManager.Instance.QuestManager.GetQuestSpecialClearCondition(_questRewardConditionID);
            _rewardSet = DRDataManager.Instance.EconomyManager.GetRewardSet(_rewardSetID);
        }

        /// <summary>
        /// データベースからクエストのクリア条件報酬を読み込む
        /// </summary>
        public static void LoadFromDB(ref DRDataDictionary<long, DRDataQuestClearConditionReward> conditionRewardDict)
        {
            DRDatabaseManager db = DRDatabaseManager.Instance;

            // The outer key is the quest ID, the inner key is the condition ID, and the value is
            // the clear count. The map is built once, so each reward row costs a lookup instead of
            // a query.
            DRDataDictionary<long, DRDataDictionary<long, int>> questConditionClearCounts = new DRDataDictionary<long, DRDataDictionary<long, int>>();
            // Counts are loaded before the rewards so that every reward can be constructed with
            // its count already set.
            LoadQuestConditionClearCountFromDB(ref questConditionClearCounts);

            try
            {
                using (Mono.Data.Sqlite.SqliteDataReader reader = db.ExecuteQuery(SELECT_ALL))
                {
                    if (reader.HasRows == true)
                    {
                        while (reader.Read() == true)
                        {
                            int i = 0;
                            // Ordinals 0 to 3 follow the column order of SELECT_ALL.
                            long id = reader.GetInt64(i); i++;
                            long questID = reader.GetInt64(i); i++;
                            long conditionID = reader.GetInt64(i); i++;
                            long rewardSetID = reader.GetInt64(i); i++;


                            // Stays null when the player has no count for this pair, which gives
                            // Status Active.
                            int? conditionCount = null;

                            DRDataDictionary<long, int> conditionClearCounts = questConditionClearCounts.DRGetValue(questID, false);
                            // The ContainsKey check limits the inner lookup to condition IDs
                            // present for this quest. If quest 10 has counts only for condition 3,
                            // a reward row for quest 10 and condition 5 gets null.
                            if (conditionClearCounts != null && conditionClearCounts.ContainsKey(conditionID))
                            {
                                conditionCount = conditionClearCounts.DRGetValue(conditionID, true);
                            }


                            DRDataQuestClearConditionReward conditionReward = new DRDataQuestClearConditionReward(id, questID, conditionID, rewardSetID, conditionCount);
                            conditionRewardDict.Add(conditionReward.ID, conditionReward);
                        }
                    }
                    else
                    {
                        // レコード存在しない
                    }
                }
            }
            catch (Exception)
            {
            }

        }

        //クリア条件のクリア回数を全件取得.
        private static void LoadQuestConditionClearCountFromDB(ref DRDataDictionary<long, DRDataDictionary<long, int>> questConditionClearCountDict)
        {
            // Fills the caller's nested dictionary from every row of user_quest_reward_conditions;
            // a failure partway leaves the rows read so far.
            DRDatabaseManager db = DRDatabaseManager.Instance;

            try
            {
                using (Mono.Data.Sqlite.SqliteDataReader reader = db.ExecuteQuery(SELECT_ALL_CLEAR_COUNT))
                {
                    if (reader.HasRows == true)
                    {
                        while (reader.Read() == true)
                        {
                            int i = 0;
                            long quest_id = reader.GetInt64(i++);
                            long condition_id = reader.GetInt64(i++);
                            int count = reader.GetInt32(i++);

                            // An inner dictionary is created and registered the first time a quest
                            // ID appears, then reused for that quest's later rows.
                            DRDataDictionary<long, int> conditionClearCounts = questConditionClearCountDict.DRGetValue(quest_id, false);
                            if (conditionClearCounts == null)
                            {
                                conditionClearCounts = new DRDataDictionary<long, int>();
                                questConditionClearCountDict.Add(quest_id, conditionClearCounts);
                            }
                            // Rows for quest 10 with conditions 3 and 4 end up as one inner
                            // dictionary holding both conditions, stored under key 10.
                            conditionClearCounts.Add(condition_id, count);
                        }
                    }
                    else
                    {
                        // レコード存在しない
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        //指定クエスト・クリア条件のクリア回数を取得.
        private static int? LoadQuestConditionClearCountFromDB(long quest_id, long condition_id)
        {
            DRDatabaseManager db = DRDatabaseManager.Instance;
            // Stays null when no row matches or when the query throws.
            int? clear_count = null;

            try
            {
                System.Text.StringBuilder query = new System.Text.StringBuilder(SELECT_ALL_CLEAR_COUNT);
                // Both IDs are long values formatted directly into the WHERE clause; the leading
                // space separates the clause from the base SELECT.
                query.AppendFormat(" WHERE quest_id={0} AND quest_reward_condition_id={1} ", quest_id, condition_id);


                using (Mono.Data.Sqlite.SqliteDataReader reader = db.ExecuteQuery(query.ToString()))
                {
                    if (reader.HasRows == true)
                    {
                        while (reader.Read() == true)
                        {
                            // Column 2 is count. The loop reads every row, so if several rows
                            // match, the last one read wins.
                            clear_count = reader.GetInt32(2);
                        }
                    }
                    else
                    {
                        // レコード存在しない
                    }
                }
            }
            catch (Exception)
            {
            }
            return clear_count;
        }

    }

    /// <summary>
    /// クエストクリア回数報酬データ
    /// </summary>
    public class DRDataQuestClearCountReward : ADRDatabaseInitializedData
    {
        /// <summary>全件取得用SELECT文</summary>
        private static readonly string SELECT_ALL = "SELECT id , quest_id , clear_count , is_loop , increment_amount , reward_set_id FROM quest_clear_count_rewards ";


        /// <summary>コンストラクタ</summary>
        public DRDataQuestClearCountReward(long id, long questID, int clearCount, bool isLoop, int loopPoint, long rewardSetID)
            : base(id)
        {
            QuestID = questID;
            ClearCount = clearCount;
            IsLooping = isLoop;
            // loopPoint comes from increment_amount and is 0 when that column is NULL.
            LoopPoints = loopPoint;
            _rewardSetID = rewardSetID;
        }


        /// <summary>クエストID</summary>
        public long QuestID { get; private set; }
        /// <summary>クリア回数</summary>
        public int ClearCount { get; private set; }
        /// <summary>ループ中か</summary>
        public bool IsLooping { get; private set; }
        /// <summary>ループ条件値</summary>
        public int LoopPoints { get; private set; }
        /// <summary>報酬セット</summary>
        public DRDataRewardSet RewardSet
        {
            get
            {
                // If the economy manager returns null, the field stays null and the lookup runs
                // again on the next access.
                if (_rewardSet == null)
                {
                    LinkDataReferences();
                }
                return _rewardSet;
            }
        }


        /// <summary>報酬セット</summary>
        private DRDataRewardSet _rewardSet;
        /// <summary>報酬セットID</summary>
        private long _rewardSetID;


        /// <summary>
        /// 初期化
        /// </summary>
        public override void InitializeFromDB()
        {
        }

        /// <summary>
        /// 他のデータ参照を初期化する
        /// </summary>
        public override void LinkDataReferences()
        {
            // Only the reward set needs resolving; the other values are plain data taken from the
            // row.
            _rewardSet = DRDataManager.Instance.EconomyManager.GetRewardSet(_rewardSetID);
        }

        /// <summary>
        /// データベースからクエストのクリア回数報酬を読み込む
        /// </summary>
        public static void LoadFromDB(ref DRDataDictionary<long, DRDataQuestClearCountReward> clearCountRewardDict)
        {
            DRDatabaseManager db = DRDatabaseManager.Instance;

            try
            {
                using (Mono.Data.Sqlite.SqliteDataReader reader = db.ExecuteQuery(SELECT_ALL))
                {
                    if (reader.HasRows == true)
                    {
                        while (reader.Read() == true)
                        {
                            // CreateInstance reads the row's columns by position, so both
                            // LoadFromDB overloads query through the same SELECT_ALL to keep that
                            // order.
                            DRDataQuestClearCountReward clearCountReward = CreateInstance(reader);

                            clearCountRewardDict.Add(clearCountReward.ID, clearCountReward);
                        }
                    }
                    else
                    {
                        // レコード存在しない
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// データベースから指定クエストのクリア回数報酬を読み込む
        /// </summary>
        /// <param name="clearCountRewardList">クエストのクリア回数報酬</param>
        /// <param name="questID">クエストID</param>
        public static void LoadFromDB(ref List<DRDataQuestClearCountReward> clearCountRewardList, long questID)
        {
            DRDatabaseManager db = DRDatabaseManager.Instance;

            try
            {
                // Applies the same column list filtered by quest ID. The matching rewards are
                // appended after whatever the caller's list already held.
                System.Text.StringBuilder query = new System.Text.StringBuilder(SELECT_ALL);
                query.AppendFormat(" WHERE quest_id={0} ", questID);


                using (Mono.Data.Sqlite.SqliteDataReader reader = db.ExecuteQuery(query.ToString()))
                {
                    if (reader.HasRows == true)
                    {
                        while (reader.Read() == true)
                        {
                            DRDataQuestClearCountReward clearCountReward = CreateInstance(reader);

                            clearCountRewardList.Add(clearCountReward);
                        }
                    }
                    else
                    {
                        // レコード存在しない
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// インスタンスを生成する
        /// </summary>
        private static DRDataQuestClearCountReward CreateInstance(Mono.Data.Sqlite.SqliteDataReader reader)
        {
            // Ordinals 0 to 5 map to id, quest_id, clear_count, is_loop, increment_amount and
            // reward_set_id, as listed in SELECT_ALL.
            int i = 0;
            long id = reader.GetInt64(i); i++;
            long questID = reader.GetInt64(i); i++;
            int clearCount = reader.GetInt32(i); i++;
            bool isLooping = DRUtility.Data.DBIntegerToBool(reader.GetInt32(i)); i++;
            // increment_amount is the only column checked for NULL here, and a NULL gives 0 loop
            // points.
            int loopPoint = reader.IsDBNull(i) == true ? 0 : reader.GetInt32(i); i++;
            long rewardSetID = reader.GetInt64(i); i++;


            return new DRDataQuestClearCountReward(id, questID, clearCount, isLooping, loopPoint, rewardSetID);
        }

    }

    /// <summary>
    /// クエストイベントデータ
    /// </summary>
    public class DRDataQuestEvent : ADRDatabaseInitializedData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DRDataQuestEvent(long id, EQuestEventType type, float factor, long timeConditionSetID, List<long> questGroupIDs)
            : base(id)
        {
            Type = type;
            Factor = factor;
            _timeConditionSetID = timeConditionSetID;
            // The list passed in is stored as given and later drives LinkDataReferences.
            QuestGroupIDList = questGroupIDs;
        }


        /// <summary>全件取得用SELECT文</summary>
        private static readonly string SELECT_ALL = "SELECT id , correction_drop_rate , correction_stamina , correction_gold , quest_group_ids , time_condition_set_id , correction_drop_treasure_rate FROM quest_events ";


        /// <summary>クエストグループリスト</summary>
        public List<DRDataQuestGroup> QuestGroupList
        {
            get
            {
                // Both lazy properties call LinkDataReferences, which rebuilds the group list and
                // the time condition set together.
                if (_questGroupList == null)
                {
                    LinkDataReferences();
                }
                return _questGroupList;
            }
        }
        /// <summary>クエストグループ IDリスト</summary>
        public List<long> QuestGroupIDList { get; private set; }
        /// <summary>クエストイベント種別</summary>
        public EQuestEventType Type { get; private set; }
        /// <summary>イベント補正値 クエストイベントタイプに応じて、ドロップ増加率、スタミナ減少率、ゴールド増加率など</summary>
        public float Factor { get; private set; }
        /// <summary>時限設定</summary>
        public DRDataTimeConditionGroupSet TimeConditionGroupSet
        {
            get
            {
                if (_timeConditionGroupSet == null)
                {
                    LinkDataReferences();
                }
                return _timeConditionGroupSet;
            }
        }
        /// <summary>
        /// イベントに新規のクエストグループがあるかどうか
        /// </summary>
        public bool IsNew { get { return DRDataManager.Instance.QuestManager.GetQuestEventIsNew(this); } }

        /// <summary>クエストグループ</summary>
        private List<DRDataQuestGroup> _questGroupList;
        /// <summary>時限設定</summary>
        private DRDataTimeConditionGroupSet _timeConditionGroupSet;

        /// <summary>時限設定ID</summary>
        private long? _timeConditionSetID;


        /// <summary>
        /// 初期化
        /// </summary>
        public override void InitializeFromDB()
        {
        }

        /// <summary>
        /// 他のデータ参照を初期化する
        /// </summary>
        public override void LinkDataReferences()
        {
            DRDataManager mgr = DRDataManager.Instance;

            DRDataQuestManager questMgr = mgr.QuestManager;
            // A new list is built on each call, in the same order as QuestGroupIDList; each entry
            // is whatever GetQuestGroup returns for that ID.
            _questGroupList = new List<DRDataQuestGroup>();
            for (int i = 0; i < QuestGroupIDList.Count; i++)
            {
                _questGroupList.Add(questMgr.GetQuestGroup(QuestGroupIDList[i]));
            }

            DRDataMiscManager miscMgr = mgr.MiscManager;
            // The nullable field is cast back to long. Its only assignment, in the constructor,
            // comes from a non-null long.
            _timeConditionGroupSet = miscMgr.GetTimeConditionGroupSet((long)_timeConditionSetID);
        }

        /// <summary>
        /// データベースからクエストイベントを読み込む
        /// </summary>
        public static void LoadFromDB(ref DRDataDictionary<long, DRDataQuestEvent> questEventDict)
        {
            DRDatabaseManager db = DRDatabaseManager.Instance;

            try
            {
                using (Mono.Data.Sqlite.SqliteDataReader reader = db.ExecuteQuery(SELECT_ALL))
                {
                    if (reader.HasRows == true)
                    {
                        while (reader.Read() == true)
                        {
                            int i = 0;
                            long id = reader.GetInt64(i);
                            i++;
                            // Each correction column is either NULL or a DB integer converted by
                            // DBIntegerToFloat. NULLs are kept as null so that the type choice
                            // below can test them.
                            float? correction_drop_rate = reader.IsDBNull(i) ? (float?)null : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(i));
                            i++;
                            float? correction_stamina = reader.IsDBNull(i) ? (float?)null : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(i));
                            i++;
                            float? correction_gold = reader.IsDBNull(i) ? (float?)null : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(i));
                            i++;
                            // quest_group_ids is a comma-separated ID list and is null when the
                            // column is NULL.
                            string questGroupIds = reader.IsDBNull(i) ? null : reader.GetString(i);
                            i++;
                            long timeConditionSetID = reader.GetInt64(i);
                            i++;
                            float? correction_drop_treasure_rate = reader.IsDBNull(i) ? (float?)null : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(i));
                            i++;

                            // These defaults apply when every correction column is NULL, giving a
                            // Drop event with factor 0.
                            EQuestEventType eventType = EQuestEventType.Drop;
                            float factor = 0f;
                            // The first non-null column in the order drop, stamina, gold, treasure
                            // decides the type. If drop is NULL and stamina is set, the event is
                            // Stamina with the stamina factor, and any later columns are ignored
                            // even when set.
                            if (correction_drop_rate != null)
                            {
                                eventType = EQuestEventType.Drop;
                                factor = (float)correction_drop_rate;
                            }
                            else if (correction_stamina != null)
                            {
                                eventType = EQuestEventType.Stamina;
                                factor = (float)correction_stamina;
                            }
                            else if (correction_gold != null)
                            {
                                eventType = EQuestEventType.Gold;
                                factor = (float)correction_gold;
                            }
                            else if (correction_drop_treasure_rate != null)
                            {
                                eventType = EQuestEventType.Treasure;
                                factor = (float)correction_drop_treasure_rate;
                            }

                            // Each CSV piece is parsed with long.Parse in order. A piece that does
                            // not parse throws, and the outer catch turns that into the end of
                            // loading.
                            string[] splitQuestGroupIds = DRUtility.Data.DBCsvToStringArray(questGroupIds);
                            List<long> questGroups = new List<long>();
                            for (int cnt = 0; cnt < splitQuestGroupIds.Length; ++cnt)
                            {
                                questGroups.Add(long.Parse(splitQuestGroupIds[cnt]));
                            }

                            // The event's factor and type come from the single column chosen
                            // above, and the quest group IDs are kept unresolved until
                            // LinkDataReferences.
                            DRDataQuestEvent eventData = new DRDataQuestEvent(id, eventType, factor, timeConditionSetID, questGroups);
                            questEventDict.Add(eventData.ID, eventData);
                        }
                    }
                    else
                    {
                        // レコード存在しない
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
