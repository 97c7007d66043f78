/*
 * Caches quest-related master and player-status tables from the local SQLite database in keyed
 * dictionaries and answers lookups and filtered lists over them for the rest of the game.
 * InitializeFromDB clears and reloads every dictionary, and LinkDataReferences must run after it
 * so that each loaded record can resolve its references to records in the other dictionaries. When
 * DRDataManager.PreloadData is false, the wave and battle-schedule dictionaries stay empty and
 * their getters read the database on each call instead. Server responses go through UpdateRecord
 * and ReplaceData, which write to the database first and then reload and relink only the cached
 * objects for the affected table. Per-event and per-special-group "already viewed" marks are kept
 * in two string dictionaries that InitializeFromNonThreadSafe loads from PlayerPrefs and every
 * setter writes back in full.
 */
using System;
using System.Collections.Generic;
using System.Data;
using UnityEngine;
using Mono.Data.Sqlite;

namespace DRData
{
    /// <summary>
    /// Implements both database-initialization interfaces; the tutorial loader reaches this object
    /// through DRDataManager.Instance.QuestManager.
    /// </summary>
    public class DRDataQuestManager : IDRDatabaseInitialized, IDRDatabaseInitializedManager
    {
        /// <summary>
        /// Quest categories keyed by ID; InitializeFromDBQuestCategory clears it and passes it by
        /// ref to DRDataQuestCategory.LoadFromDB, so the property always reads whatever dictionary
        /// the field holds after loading.
        /// </summary>
        private DRDataDictionary<Int64, DRDataQuestCategory> _questCategoryDict = new DRDataDictionary<Int64, DRDataQuestCategory>();
        public DRDataDictionary<Int64, DRDataQuestCategory> QuestCategoryDict { get { return this._questCategoryDict; } }
        /// <summary>
        /// Quest groups keyed by ID; this field is public as well as exposed through
        /// QuestGroupDict, and both read the same field, so callers see the same dictionary either
        /// way.
        /// </summary>
        public DRDataDictionary<Int64, DRDataQuestGroup> _questGroupDict = new DRDataDictionary<Int64, DRDataQuestGroup>();
        public DRDataDictionary<Int64, DRDataQuestGroup> QuestGroupDict { get { return this._questGroupDict; } }
        /// <summary>
        /// Group status records keyed by the user_quest_groups ID, the same key
        /// ResetQuestGroupStatus uses to find or add an entry.
        /// </summary>
        private DRDataDictionary<Int64, DRDataQuestGroupStatus> _questGroupStatusDict = new DRDataDictionary<Int64, DRDataQuestGroupStatus>();
	
        /// <summary>
        /// Quest master records keyed by quest ID; UpdatePlayerCurrentQuest and
        /// ResetQuestRewardConditionStatus resolve quests here.
        /// </summary>
        private DRDataDictionary<Int64, DRDataQuest> _questDict = new DRDataDictionary<Int64, DRDataQuest>();
	
        /// <summary>
        /// Player quest status records keyed by the user_quests ID; ResetQuestStatus adds a new
        /// entry when a replaced row has no cached status yet.
        /// </summary>
        private DRDataDictionary<Int64, DRDataQuestStatus> _questStatusDict = new DRDataDictionary<long, DRDataQuestStatus>();
	
        /// <summary>
        /// Quest events keyed by ID; the viewed marks in _accessedQuestEvents use the string form
        /// of these IDs as their keys.
        /// </summary>
        private DRDataDictionary<Int64, DRDataQuestEvent> _questEventDict = new DRDataDictionary<Int64, DRDataQuestEvent>();
        public DRDataDictionary<Int64, DRDataQuestEvent> QuestEventDict { get { return this._questEventDict; } }
	
        /// <summary>
        /// Special point tables, looked up quietly and relinked whenever
        /// ResetQuestGroupSpecialPoint refreshes the points for the same ID.
        /// </summary>
        private DRDataDictionary<Int64, DRDataQuestGroupSpecialPointTable> _questGroupSpecialPointTableDict = new DRDataDictionary<long, DRDataQuestGroupSpecialPointTable>();
        /// <summary>
        /// Special point progress, keyed by the ID ReplaceData takes from the second CSV field;
        /// UpdateRecord and ResetQuestGroupSpecialPoint reload entries here in place.
        /// </summary>
        private DRDataDictionary<Int64, DRDataQuestGroupSpecialPoints> _questGroupSpecialPointsDict = new DRDataDictionary<long, DRDataQuestGroupSpecialPoints>();
        /// <summary>
        /// Special clear conditions keyed by ID, served by GetQuestSpecialClearCondition.
        /// </summary>
        private DRDataDictionary<Int64, DRDataQuestClearCondition> _questClearConditionDict = new DRDataDictionary<long, DRDataQuestClearCondition>();
	
        /// <summary>
        /// Sortie conditions keyed by ID; loaded by InitializeFromDB but never linked in
        /// LinkDataReferences.
        /// </summary>
        private DRDataDictionary<Int64, DRDataQuestSortieCondition> _questSortieConditionDict = new DRDataDictionary<long, DRDataQuestSortieCondition>();
        /// <summary>
        /// Sortie condition sets; the getter names its parameter quest_id, so lookups here use a
        /// quest ID as the key.
        /// </summary>
        private DRDataDictionary<Int64, DRDataQuestSortieConditionSet> _questSortieConditionSetDict = new DRDataDictionary<long, DRDataQuestSortieConditionSet>();
        /// <summary>
        /// Clear-count rewards; GetQuestClearCountRewardList scans all values of this dictionary
        /// rather than using its key.
        /// </summary>
        private DRDataDictionary<Int64, DRDataQuestClearCountReward> _questClearCountRewardDict = new DRDataDictionary<long, DRDataQuestClearCountReward>();
        /// <summary>
        /// Open conditions keyed by ID, loaded and linked in the full initialization only.
        /// </summary>
        private DRDataDictionary<Int64, DRDataQuestOpenCondition> _questOpenConditionDict = new DRDataDictionary<long, DRDataQuestOpenCondition>();
	
        /// <summary>
        /// Routes keyed by ID; loaded on every InitializeFromDB, but LinkDataReferences links them
        /// only when PreloadData is set.
        /// </summary>
        private DRDataDictionary<Int64, DRDataRoute> _routeDict = new DRDataDictionary<long, DRDataRoute>();
        /// <summary>
        /// Waves; filled only when PreloadData is set, otherwise left empty and GetWave reads the
        /// database on each call.
        /// </summary>
        private DRDataDictionary<Int64, DRDataWave> _waveDict = new DRDataDictionary<long, DRDataWave>();
	
        /// <summary>
        /// This and the next two dictionaries follow the same rule as _waveDict: they are cleared
        /// on every load and filled only when PreloadData is true.
        /// </summary>
        private DRDataDictionary<Int64, DRDataBattleScheduleSet> _battleScheduleSetDict = new DRDataDictionary<long, DRDataBattleScheduleSet>();
        private DRDataDictionary<Int64, DRDataBattleSchedule> _battleScheduleDict = new DRDataDictionary<long, DRDataBattleSchedule>();
        private DRDataDictionary<Int64, DRDataBattleScheduleEntry> _battleScheduleEntryDict = new DRDataDictionary<long, DRDataBattleScheduleEntry>();
        /// <summary>
        /// Battle formations keyed by wave ID; InitializeFromDBBattleFormations only empties it,
        /// and entries are added solely by InitializeFromPutQuestPrepareNetwork.
        /// </summary>
        private DRDataDictionary<Int64, DRDataBattleFormation> _battleFormationDict = new DRDataDictionary<Int64, DRDataBattleFormation>();

        /// <summary>
        /// Maps a quest event ID string to the period-start string recorded when the event was
        /// marked viewed; it is persisted under "AccessedQuestEventIDs" using ',' and ';' as
        /// separators.
        /// </summary>
        private Dictionary<string, string> _accessedQuestEvents = new Dictionary<string, string>();
        /// <summary>2016/02/10追加：リストビューにて表示済みのスペシャルクエストを保持する辞書</summary>
        private Dictionary<string, string> _accessedSpecialQuestGroups = new Dictionary<string, string>();

        public static string eventName = string.Empty;
        
        /// <summary>
        /// Set only by UpdatePlayerCurrentQuest and only when both the quest and the route resolve;
        /// otherwise it keeps its previous value, which is null until the first successful call.
        /// </summary>
        public DRDataQuestChain PlayerCurrentQuest { get; private set; }

        /// <summary>
        /// プレイヤーの進行中のサブクエストID
        /// 立ち入れないサブクエストIDが記録されている場合がある
        /// </summary>
        public Int64 PlayerSubQuestID { get; private set; }
	
        //列車カテゴリの出撃を行うにはquest_transformationテーブルに登録されている必要がある
        private DRDataDictionary<Int64, DRDataQuestTransformation> _questTransformationDict = new DRDataDictionary<long, DRDataQuestTransformation>();

        //クエストクリア条件報酬
        private DRDataDictionary<Int64, DRDataQuestClearConditionReward> _questConditionRewardDict = new DRDataDictionary<long, DRDataQuestClearConditionReward>();

        /// <summary>
        /// Maps a quest group ID to a fixed page string; it is empty until PostInitialization fills
        /// it, so GetQuestHintsAndTipsPageHash returns string.Empty before that call.
        /// </summary>
        private Dictionary<Int64, string> QuestHintsAndTipsPageDictionary = new Dictionary<Int64, string>();

        /// <summary>デイリークエストの今日クリアしたクエストID一覧</summary>
        public List<Int64> ClearedDailyQuestIDs { get; private set; }
        /// <summary>デイリークエストの今日未クリアのクエストID一覧</summary>
        public List<Int64> NotClearedDailyQuestIDs { get; private set; }
        /// <summary>デイリークエストの今日クリア情報を最後に更新した時間</summary>
        public DateTime LastUpdateDailyQuestStatus { get; private set; }
        
        /// <summary>
        /// Plain keyed lookups like this one use the single-argument DRGetValue; the getters
        /// further down pass false as the second argument, the flag GetQuestClearConditionReward
        /// names logWarning.
        /// </summary>
        public DRDataQuestCategory GetQuestCategory(Int64 id)
        {
            return this._questCategoryDict.DRGetValue(id);
        }

        public DRDataQuestGroup GetQuestGroup(Int64 id)
        {
            return this._questGroupDict.DRGetValue(id);
        }

        public DRDataQuestGroupStatus GetQuestGroupStatus(Int64 id)
        {
            return this._questGroupStatusDict.DRGetValue(id);
        }

        public DRDataQuest GetQuest(Int64 id)
        {
            return this._questDict.DRGetValue(id);
        }
        public DRDataQuestStatus GetQuestStatus(Int64 id)
        {
            return this._questStatusDict.DRGetValue(id);
        }

        public DRDataQuestEvent GetQuestEvent(Int64 id)
        {
            return this._questEventDict.DRGetValue(id);
        }

        /// <summary>
        /// Looked up with the warning flag off; ResetQuestGroupSpecialPoint calls this with the
        /// same ID it uses for the special points and the quest group.
        /// </summary>
        public DRDataQuestGroupSpecialPointTable GetQuestGroupSpecialPointTable(Int64 id)
        {
            return this._questGroupSpecialPointTableDict.DRGetValue(id, false);
        }

        public DRDataQuestGroupSpecialPoints GetQuestGroupSpecialPoints(Int64 id)
        {
            return this._questGroupSpecialPointsDict.DRGetValue(id, false);
        }

        public DRDataQuestClearCondition GetQuestSpecialClearCondition(Int64 id)
        {
            return this._questClearConditionDict.DRGetValue(id);
        }
        
        /// <summary>
        /// Scans every clear-condition reward linearly, keeps those whose QuestID matches, and
        /// returns them in ascending ID order; for example, matching IDs 7, 3 and 5 come back as 3,
        /// 5, 7, and a quest with no rewards yields an empty list rather than null.
        /// </summary>
        public List<DRDataQuestClearConditionReward> GetQuestSpecialClearRewardList(Int64 quest_id)
        {
            List<DRDataQuestClearConditionReward> result = new List<DRDataQuestClearConditionReward>();
            foreach(DRDataQuestClearConditionReward element in this._questConditionRewardDict.Values)
            {
               if(element.QuestID == quest_id)
               {
                   result.Add(element);
               }
            }
            // Ascending by ID: the comparer returns 1 when the first ID is larger and -1
            // otherwise, so two elements with the same ID are never reported as equal.
            result.Sort((DRDataQuestClearConditionReward element1, DRDataQuestClearConditionReward element2) => { return element1.ID > element2.ID ? 1 : -1; } );
            return result;
        }
        
        /// <summary>
        /// Looked up with the warning flag off, so an ID without a sortie condition is expected to
        /// occur.
        /// </summary>
        public DRDataQuestSortieCondition GetQuestSortieCondition(Int64 id)
        {
            return this._questSortieConditionDict.DRGetValue(id, false);
        }


        public DRDataQuestSortieConditionSet GetQuestSortieConditionSet(Int64 quest_id)
        {
            return this._questSortieConditionSetDict.DRGetValue(quest_id, false);
        }
        
        /// <summary>
        /// Collects the clear-count rewards for one quest by scanning all values and orders them by
        /// ascending ClearCount; for example, counts 10, 1 and 5 come back as 1, 5, 10.
        /// </summary>
        public List<DRDataQuestClearCountReward> GetQuestClearCountRewardList(Int64 id)
        {
            List<DRDataQuestClearCountReward> result = new List<DRDataQuestClearCountReward>();
            foreach(DRDataQuestClearCountReward element in this._questClearCountRewardDict.Values)
            {
                if(element.QuestID == id)
                {
                    result.Add(element);
                }
            }
            result.Sort(delegate(DRDataQuestClearCountReward element1, DRDataQuestClearCountReward element2)
                        {
                            // The difference of the two counts serves as the comparison result:
                            // negative puts element1 first, positive puts it after, and zero
                            // treats the two as equal.
                            return element1.ClearCount - element2.ClearCount;
                        });
            return result;
        }
        
        public DRDataQuestOpenCondition GetQuestOpenCondition(Int64 id)
        {
            return this._questOpenConditionDict.DRGetValue(id);
        }
        
        public DRDataRoute GetRoute(Int64 id)
        {
            return this._routeDict.DRGetValue(id);
        }
        
        /// <summary>
        /// With PreloadData the wave comes from the cache filled and linked at startup; without it,
        /// each call builds a new object from the database that this manager neither caches nor
        /// links.
        /// </summary>
        public DRDataWave GetWave(Int64 id)
        {
            return DRDataManager.PreloadData ? this._waveDict.DRGetValue(id) : DRDataWave.LoadFromDB(id);
        }
	
        /// <summary>
        /// This and the next two getters follow the same PreloadData rule as GetWave.
        /// </summary>
        public DRDataBattleScheduleSet GetBattleScheduleSet(Int64 id)
        {
            return DRDataManager.PreloadData ? this._battleScheduleSetDict.DRGetValue(id) : DRDataBattleScheduleSet.LoadFromDB(id);
        }
        public DRDataBattleSchedule GetBattleSchedule(Int64 id)
        {
            return DRDataManager.PreloadData ? this._battleScheduleDict.DRGetValue(id) : DRDataBattleSchedule.LoadFromDB(id);
        }
        public DRDataBattleScheduleEntry GetBattleScheduleEntry(Int64 id)
        {
            return DRDataManager.PreloadData ? this._battleScheduleEntryDict.DRGetValue(id) : DRDataBattleScheduleEntry.LoadFromDB(id);
        }
        /// <summary>
        /// Formations come only from the cache filled by InitializeFromPutQuestPrepareNetwork;
        /// UpdateEnemiesParameters runs on each call before the formation is returned.
        /// </summary>
        public DRDataBattleFormation GetBattleFormation(Int64 id)
        {
            DRDataBattleFormation formation = this._battleFormationDict.DRGetValue(id);
            formation.UpdateEnemiesParameters();
            return formation;
        }
	
        /// <summary>
        /// 引数で指定したクエストイベントが表示済み／未表示か
        /// </summary>
        public bool GetQuestEventIsNew(DRDataQuestEvent questEvent)
        {
            // An event counts as new unless its stored mark equals the start of its current
            // period, computed at server time. For example, a mark saved during one period stops
            // matching once the next period begins with a different start, so the event reads as
            // new again. An event with no time-condition set, or no start boundary, uses the empty
            // string, so once marked it stays viewed.
            string id = questEvent.ID.ToString();
            string timeConditionGroupSetStart = string.Empty;
            if(questEvent.TimeConditionGroupSet != null)
            {
                DateTime? start = questEvent.TimeConditionGroupSet.GetPeriodBoundary(DRServerTime.Time, DRDataTimeCondition.EPeriodBoundaryType.Start);
                if(start.HasValue)
                    timeConditionGroupSetStart = DRUtility.Data.DateTimeToString(start.Value);
            }
            var isNew = true;
            var old = default(string);
            if(this._accessedQuestEvents.TryGetValue(id, out old) &&
               old == timeConditionGroupSetStart)
                isNew = false;
            return isNew;
        }

        /// <summary>
        /// 引数で指定したクエストイベントを表示した表示済みにする
        /// </summary>
        public void SetQuestEventIsNew(DRDataQuestEvent questEvent, bool isNew)
        {
            // Passing true deletes the mark so the event reads as new; passing false stores the
            // current period start, computed exactly as in GetQuestEventIsNew so that the two
            // values compare equal afterwards.
            if(isNew)
                this._accessedQuestEvents.Remove(questEvent.ID.ToString());
            else
            {
                string id = questEvent.ID.ToString();
                string timeConditionGroupSetStart = string.Empty;
                if(questEvent.TimeConditionGroupSet != null)
                {
                    DateTime? start = questEvent.TimeConditionGroupSet.GetPeriodBoundary(DRServerTime.Time, DRDataTimeCondition.EPeriodBoundaryType.Start);
                    if(start.HasValue)
                        timeConditionGroupSetStart = DRUtility.Data.DateTimeToString(start.Value);
                }
                // Remove runs before Add because Dictionary.Add throws on an existing key;
                // together the two calls overwrite any earlier mark for this event.
                this._accessedQuestEvents.Remove(id);
                this._accessedQuestEvents.Add(id, timeConditionGroupSetStart);
            }
            // The whole dictionary is rewritten to PlayerPrefs on every call, whichever branch
            // ran.
            DRUtility.Data.PlayerPrefsWriteDictionary(this._accessedQuestEvents, ',', ';', "AccessedQuestEventIDs");
        }

        /// <summary>
        /// 一緒に配信するクエスト・クエストイベントは未表示にしたい（一括表示マーカー表示を見せるため）
        /// </summary>
        public void ResetQuestEventIsNew()
        {
            // Clearing every mark makes every event read as new until it is marked again; the
            // empty dictionary is persisted immediately.
            this._accessedQuestEvents.Clear();
            DRUtility.Data.PlayerPrefsWriteDictionary(this._accessedQuestEvents, ',', ';', "AccessedQuestEventIDs");

        }

        /// <summary>
        /// 2016/02/10追加：引数で指定したスペシャルクエストが表示済みか未表示かを返します。
        /// </summary>
        /// <param name="specialQuestGroup">引数で指定したスペシャルクエスト</param>
        /// <returns>表示済みならtrue、未表示ならfalseを返します</returns>
        public bool GetSpecialQuestGroupViewed(DRDataQuestGroup specialQuestGroup)
        {
            // Mirrors GetQuestEventIsNew with the opposite polarity: it returns true only when the
            // stored period start for this group equals the current one, so a group seen during an
            // earlier period reads as not viewed.
            string id = specialQuestGroup.ID.ToString();
            string timeConditionGroupSetStart = string.Empty;
            if(specialQuestGroup.TimeConditionGroupSet != null)
            {
                DateTime? start = specialQuestGroup.TimeConditionGroupSet.GetPeriodBoundary(DRServerTime.Time, DRDataTimeCondition.EPeriodBoundaryType.Start);
                if(start.HasValue)
                    timeConditionGroupSetStart = DRUtility.Data.DateTimeToString(start.Value);
            }
            var isViewed = false;
            var old = default(string);
            if(this._accessedSpecialQuestGroups.TryGetValue(id, out old) &&
               old == timeConditionGroupSetStart)
                isViewed = true;
            return isViewed;
        }

        /// <summary>
        /// 2016/02/10追加：引数で指定したスペシャルクエストを表示した表示済みにします。
        /// </summary>
        /// <param name="specialQuestGroup">引数で指定したスペシャルクエスト</param>
        /// <param name="viewed">表示済みならtrue、未表示ならfalseを指定します</param>
        public void SetSpecialQuestGroupViewed(DRDataQuestGroup specialQuestGroup, bool viewed)
        {
            // Passing false deletes the mark; passing true stores the current period start after
            // removing any old entry, and the result is persisted under its own PlayerPrefs key,
            // separate from the event marks.
            if(!viewed)
                this._accessedSpecialQuestGroups.Remove(specialQuestGroup.ID.ToString());
            else
            {
                string id = specialQuestGroup.ID.ToString();
                string timeConditionGroupSetStart = string.Empty;
                if(specialQuestGroup.TimeConditionGroupSet != null)
                {
                    DateTime? start = specialQuestGroup.TimeConditionGroupSet.GetPeriodBoundary(DRServerTime.Time, DRDataTimeCondition.EPeriodBoundaryType.Start);
                    if(start.HasValue)
                        timeConditionGroupSetStart = DRUtility.Data.DateTimeToString(start.Value);
                }
                this._accessedSpecialQuestGroups.Remove(id);
                this._accessedSpecialQuestGroups.Add(id, timeConditionGroupSetStart);
            }
            DRUtility.Data.PlayerPrefsWriteDictionary(this._accessedSpecialQuestGroups, ',', ';', "AccessedSpecialQuestGroupIDs");
        }

        /// <summary>
        /// 2016/02/10追加：スペシャルクエストが全て未表示にします。
        /// </summary>
        public void ResetSpecialQuestGroupViewed()
        {
            // Clears every special-group mark and persists the empty dictionary, so every group
            // reads as not viewed.
            this._accessedSpecialQuestGroups.Clear();
            DRUtility.Data.PlayerPrefsWriteDictionary(this._accessedSpecialQuestGroups, ',', ';', "AccessedSpecialQuestGroupIDs");

        }

        /// <summary>
        /// HACK：開放フラグはEQuestStatus.Unavailableで判定している
        /// </summary>
        public List<DRDataQuestCategory> GetActiveMainQuestCategoryList()
        {
            // Keeps categories of type Main that are not Unavailable and are available at server
            // time. The result follows dictionary enumeration order, since no sort is applied, and
            // is empty rather than null when nothing matches.
            List<DRDataQuestCategory> list = new List<DRDataQuestCategory>();
            DateTime date = DRServerTime.Time;
            foreach (DRDataQuestCategory questCategory in this.QuestCategoryDict.Values)
            {
                if (questCategory.Type == EQuestType.Main
                    && questCategory.Status != EQuestStatus.Unavailable
                    && questCategory.IsAvailable(date))
                {
                    list.Add(questCategory);
                }
            }
            return list;
        }
	
        /// <summary>
        /// 開放済みのスペシャルカテゴリリストを返す
        /// </summary>
        public List<DRDataQuestCategory> GetActiveSpecialQuestCategoryList()
        {
            // Same filter as the main-category list but for type Special, again without sorting.
            List<DRDataQuestCategory> list = new List<DRDataQuestCategory>();
            DateTime date = DRServerTime.Time;
            foreach (DRDataQuestCategory questCategory in this.QuestCategoryDict.Values)
            {
                if (questCategory.Type == EQuestType.Special
                    && questCategory.Status != EQuestStatus.Unavailable
                    && questCategory.IsAvailable(date))
                {
                    list.Add(questCategory);
                }
            }
            return list;
        }
	
        /// <summary>
        /// 開放済みのゲートカテゴリリストを返す
        /// </summary>
        public List<DRDataQuestCategory> GetActiveGateQuestCategoryList()
        {
            // Same filter for type Gate categories.
            List<DRDataQuestCategory> list = new List<DRDataQuestCategory>();
            DateTime date = DRServerTime.Time;
            foreach (DRDataQuestCategory questCategory in this.QuestCategoryDict.Values)
            {
                if (questCategory.Type == EQuestType.Gate
                    && questCategory.Status != EQuestStatus.Unavailable
                    && questCategory.IsAvailable(date))
                {
                    list.Add(questCategory);
                }
            }
            return list;
        }

        /// <summary>
        /// Scans every quest group instead of one category's children, keeping Main groups that are
        /// not Unavailable and are available now.
        /// </summary>
        public List<DRDataQuestGroup> GetActiveMainQuestGroupList()
        {
            List<DRDataQuestGroup> list = new List<DRDataQuestGroup>();
            DateTime date = DRServerTime.Time;
            foreach (DRDataQuestGroup questGroup in this.QuestGroupDict.Values)
            {
                if (questGroup.Type == EQuestType.Main
                    && questGroup.Status != EQuestStatus.Unavailable
                    && questGroup.IsAvailable(date))
                {
                    list.Add(questGroup);
                }
            }
            return list;
        }

        /// <summary>
        /// Filters the category's FullQuestGroupList by status and availability only, without
        /// checking group type, and keeps the list order; both the main and gate variants below
        /// delegate here.
        /// </summary>
        public List<DRDataQuestGroup> GetActiveQuestGroupList(Int64 questCategoryID)
        {
            DRDataQuestCategory cat = this.GetQuestCategory(questCategoryID);
            List<DRDataQuestGroup> childAll = cat.FullQuestGroupList;
            List<DRDataQuestGroup> child = new List<DRDataQuestGroup>();
            DateTime date = DRServerTime.Time;
            for (Int32 i = 0; i < childAll.Count; ++i)
            {
                if (childAll[i].Status != EQuestStatus.Unavailable
                    && childAll[i].IsAvailable(date))
                {
                    child.Add(childAll[i]);
                }
            }
            return child;
        }

        public List<DRDataQuestGroup> GetActiveMainQuestGroupList(Int64 questCategoryID)
        {
            return this.GetActiveQuestGroupList(questCategoryID);
        }

        /// <summary>
        /// Special groups are filtered like the other lists but then sorted by OrderNumber and, on
        /// a tie, by ID, both ascending; for example, (order 2, id 9), (order 1, id 8), (order 1,
        /// id 4) become id 4, id 8, id 9.
        /// </summary>
        public List<DRDataQuestGroup> GetActiveSpecialQuestGroupList()
        {
            List<DRDataQuestGroup> list = new List<DRDataQuestGroup>();
            DateTime date = DRServerTime.Time;
            foreach (DRDataQuestGroup questGroup in this.QuestGroupDict.Values)
            {
                if (questGroup.Type == EQuestType.Special
                    && questGroup.Status != EQuestStatus.Unavailable
                    && questGroup.IsAvailable(date))
                {
                    list.Add(questGroup);
                }
            }
            list.Sort(delegate(DRDataQuestGroup x, DRDataQuestGroup y) {
                if (x.OrderNumber != y.OrderNumber)
                {
                    return x.OrderNumber > y.OrderNumber ? 1 : -1;
                }
                if (x.ID != y.ID)
                {
                    return x.ID > y.ID ? 1 : -1;
                }
                return 0;
            });
            return list;
        }
	
        public List<DRDataQuestGroup> GetActiveGateQuestGroupList(Int64 questCategoryID)
        {
            return this.GetActiveQuestGroupList(questCategoryID);
        }
        
        /// <summary>
        /// Unlike the other getters, this one lets the caller choose whether a missing ID is looked
        /// up with the warning flag on.
        /// </summary>
        public DRDataQuestClearConditionReward GetQuestClearConditionReward(Int64 id, bool logWarning)
        {
            return this._questConditionRewardDict.DRGetValue(id, logWarning);
        }

        public DRDataQuestTransformation GetQuestTransformation(Int64 id)
        {
            return this._questTransformationDict.DRGetValue(id);
        }
	
        //デイリークエストスケジュールを取得する
        public DRScheduledQuest GetTodayGuerrillaSchedule()
        {
            // Builds a new DRScheduledQuest with the same fixed argument on every call; nothing is
            // cached.
            return new DRScheduledQuest(3001);
        }

        /// <summary>
        /// Tips are not cached: each call loads the record from the database and links it before
        /// returning.
        /// </summary>
        public DRDataQuestTip GetQuestTip(Int64 id)
        {
            DRDataQuestTip container = DRDataQuestTip.LoadFromDB(id);
            container.LinkDataReferences();
            return container;
        }

        /// <summary>
        /// Returns string.Empty for group IDs that have no entry, so callers can test the result
        /// for emptiness instead of handling a missing key.
        /// </summary>
        public string GetQuestHintsAndTipsPageHash(Int64 questGroupID)
        {
            if (!QuestHintsAndTipsPageDictionary.ContainsKey(questGroupID))
            {
                return string.Empty;
            }
            return QuestHintsAndTipsPageDictionary[questGroupID];
        }

        /************************************************
 *    Initialize From DB
 *************************************************/
        public void InitializeFromDB()
        {
            // The loaders only clear and fill dictionaries, so their order here does not resolve
            // references; LinkDataReferences has to be called afterwards for that.
            this.InitializeFromDBQuestCategory();
            this.InitializeFromDBQuestGroups();
            this.InitializeFromDBQuests();
            this.InitializeFromDBQuestClearConditions();
            this.InitializeFromDBQuestClearCountRewards();
            this.InitializeFromDBQuestClearConditionRewards();
            this.InitializeFromDBQuestSortieConditions();
            this.InitializeFromDBQuestSortieConditionSets();
            this.InitializeFromDBQuestGroupStatuses();
            this.InitializeFromDBQuestStatuses();
            this.InitializeFromDBQuestEvents();
            this.InitializeFromDBQuestGroupSpecialPointTables();
            this.InitializeFromDBQuestGroupSpecialPoints();
            this.InitializeFromDBRoutes();
            this.InitializeFromDBQuestOpenConditions();
            this.InitializeFromDBWave();
            this.InitializeFromDBBattleScheduleSets();
            this.InitializeFromDBBattleSchedules();
            this.InitializeFromDBBattleScheduleEntries();
            if (DRDataManager.PreloadData)
            {
                this.InitializeFromDBBattleFormations();
            }
		
            // InitializeFromDBBattleFormations only clears the cache, so the formation dictionary
            // is empty after this step until InitializeFromPutQuestPrepareNetwork adds formations
            // again.
            this.InitializeFromDBBattleFormations();
            this.InitializeFromDBQuestTransformation();

            // Seeds the daily clear history from the temporary game data; null arrays become empty
            // lists and a missing update time becomes the current server time.
            this.UpdateDailyQuestClearHistory(DRTemporaryGameData.DataSystem.cleared_daily_quest_ids,
                                              DRTemporaryGameData.DataSystem.not_cleared_daily_quest_ids,
                                              DRTemporaryGameData.DataSystem.daily_quest_history_update_time);
        }

        /// <summary>
        /// non threadセーフな情報を読み込む
        /// </summary>
        public void InitializeFromNonThreadSafe()
        {
            // Replaces both dictionaries with what PlayerPrefs holds under the keys the setters
            // write. Until this runs, the Get methods see only the empty dictionaries created with
            // the fields.
            this._accessedQuestEvents = DRUtility.Data.PlayerPrefsReadDictionary(',', ';', "AccessedQuestEventIDs");
            this._accessedSpecialQuestGroups = DRUtility.Data.PlayerPrefsReadDictionary(',', ';', "AccessedSpecialQuestGroupIDs");
        }

        /// <summary>
        /// Must run after InitializeFromDB so that each record can resolve references into
        /// dictionaries that are already filled. The route, wave, battle-schedule and formation
        /// dictionaries are linked only under PreloadData, because otherwise waves and schedules
        /// are loaded on demand and never cached here.
        /// </summary>
        public void LinkDataReferences()
        {
            foreach(DRDataQuestCategory category in this._questCategoryDict.Values)
            {
                category.LinkDataReferences();
            }

            foreach(DRDataQuestGroup group in this._questGroupDict.Values)
            {
                group.LinkDataReferences();
            }
			
            foreach(DRDataQuest quest in this._questDict.Values)
            {
                quest.LinkDataReferences();
            }
            foreach(DRDataQuestClearCondition condition in this._questClearConditionDict.Values)
            {
                condition.LinkDataReferences();
            }
            foreach(DRDataQuestClearCountReward reward in this._questClearCountRewardDict.Values)
            {
                reward.LinkDataReferences();
            }
            foreach(DRDataQuestClearConditionReward reward in this._questConditionRewardDict.Values)
            {
                reward.LinkDataReferences();
            }
			
            foreach(DRDataQuestGroupStatus group in this._questGroupStatusDict.Values)
            {
                group.LinkDataReferences();
            }

            foreach(DRDataQuestStatus status in this._questStatusDict.Values)
            {
                status.LinkDataReferences();
            }
            foreach (DRDataQuestEvent element in this._questEventDict.Values)
            {
                element.LinkDataReferences();
            }
            foreach(DRDataQuestOpenCondition container in this._questOpenConditionDict.Values)
            {
                container.LinkDataReferences();
            }
            foreach(DRDataQuestTransformation transformation in this._questTransformationDict.Values)
            {
                transformation.LinkDataReferences();
            }
            foreach(DRDataQuestGroupSpecialPointTable specialPointTable in this._questGroupSpecialPointTableDict.Values)
            {
                specialPointTable.LinkDataReferences();
            }
            foreach(DRDataQuestGroupSpecialPoints specialPoints in this._questGroupSpecialPointsDict.Values)
            {
                specialPoints.LinkDataReferences();
            }
            if(DRDataManager.PreloadData)
            {
                foreach(DRDataRoute container in this._routeDict.Values)
                {
                    container.LinkDataReferences();
                }
                foreach(DRDataWave container in this._waveDict.Values)
                {
                    container.LinkDataReferences();
                }
                foreach(DRDataBattleScheduleSet container in this._battleScheduleSetDict.Values)
                {
                    container.LinkDataReferences();
                }
                foreach(DRDataBattleSchedule container in this._battleScheduleDict.Values)
                {
                    container.LinkDataReferences();
                }
                foreach(DRDataBattleScheduleEntry container in this._battleScheduleEntryDict.Values)
                {
                    container.LinkDataReferences();
                }
                foreach(DRDataBattleFormation formation in this._battleFormationDict.Values)
                {
                    formation.LinkDataReferences();
                }
            }
        }

        public void PostInitialization()
        {
            // A new dictionary is created first, so repeated calls rebuild the map instead of
            // throwing on duplicate Add keys. The keys are quest group IDs and the values are
            // fixed strings returned unchanged by GetQuestHintsAndTipsPageHash.
            QuestHintsAndTipsPageDictionary = new Dictionary<long, string>();
            QuestHintsAndTipsPageDictionary.Add(1002, "afc4a607d40edbe7c51853ac3af0910f");
            QuestHintsAndTipsPageDictionary.Add(1003, "c1b5c36b1c35b074572fe4ba17642621");
            QuestHintsAndTipsPageDictionary.Add(1004, "e1517fe03c671e7f9f36566fd443b063");
            QuestHintsAndTipsPageDictionary.Add(1005, "cf3178f8e9c065bcc57b494d31160ce3");
            QuestHintsAndTipsPageDictionary.Add(1006, "d72048837ad33009efc0d07a223a6d1c");
            QuestHintsAndTipsPageDictionary.Add(1007, "22de72c8a8f0a748f079d81cd959a17e");
            QuestHintsAndTipsPageDictionary.Add(1008, "4f7e6c155153677b5a82f87dc920a980");

            //** 2015/08/27 イベントヒントページを追加
            QuestHintsAndTipsPageDictionary.Add(1010, "87cd5b4ddc4b3ef98c0cd5ba69c2ba62");
            QuestHintsAndTipsPageDictionary.Add(1011, "5a590e24c1ffe33963e43ed26e6100a1");
            QuestHintsAndTipsPageDictionary.Add(1012, "fc0c6421ac571489730c05a35eb5577b");
            QuestHintsAndTipsPageDictionary.Add(1013, "6831ad242e3ede28934f154e384da013");
            QuestHintsAndTipsPageDictionary.Add(1014, "61c0ee4abb04e7cc922065c7187fdce8");
            QuestHintsAndTipsPageDictionary.Add(1015, "b07cc09e5fbae5b7325dbebb5998f176");

            QuestHintsAndTipsPageDictionary.Add(1017, "947cf382502f5c5a3805755a297b77ba");
            QuestHintsAndTipsPageDictionary.Add(1018, "16e891250a4e140feb359bf6bb1e6518");
            QuestHintsAndTipsPageDictionary.Add(1019, "b5c2887d12141064fbe1c520001d5ec4");
            QuestHintsAndTipsPageDictionary.Add(1020, "8b920717c4f5e0cb9974828bec4d3ba4");
            QuestHintsAndTipsPageDictionary.Add(1021, "c4070a7dc4395e1a6b9e1bc42d1b4b05");
            QuestHintsAndTipsPageDictionary.Add(1022, "57c1b30232a11e804765ec4880e09b21");

            QuestHintsAndTipsPageDictionary.Add(1024, "44b4235af123881779e78b27161847b4");
            QuestHintsAndTipsPageDictionary.Add(1025, "145e7e74cbd6d680efc04850f18ee4d7");
            QuestHintsAndTipsPageDictionary.Add(1026, "107c51a8a0c42342fb390f5b81e21dbf");
            QuestHintsAndTipsPageDictionary.Add(1027, "529fd39ebb95d604711d1eb1b06fb50b");
            QuestHintsAndTipsPageDictionary.Add(1028, "3f029519f3f898fe1f134b1cb2aab4d5");
            QuestHintsAndTipsPageDictionary.Add(1029, "a064525befe9a9718803506568a098c6");

            QuestHintsAndTipsPageDictionary.Add(3008, "107a6cb2a2668d32f2eee54f69e2ea52");
            QuestHintsAndTipsPageDictionary.Add(3009, "6d628c7129c40f967b4dfe0d044e594d");
            QuestHintsAndTipsPageDictionary.Add(3010, "05aeebfc70b7b47fbf47c542e78e4c76");
            QuestHintsAndTipsPageDictionary.Add(3011, "2c78a24fbf11b0724b38914163870974");
            QuestHintsAndTipsPageDictionary.Add(3012, "cf1ba640b7e9dffa67977890dba864fe");

            QuestHintsAndTipsPageDictionary.Add(3000, "3dd1432be67f2021e1018673718b88c9");
            QuestHintsAndTipsPageDictionary.Add(3001, "cdf52592dc2e1d041b32929daa2bcad4");
        }

        /// <summary>
        /// 現プレイヤーのクエスト進行状各を更新
        /// </summary>
        /// <param name="questId">
        /// A <see cref="Int64"/>
        /// </param>
        /// <param name="routeId">
        /// A <see cref="Int64"/>
        /// </param>
        public void UpdatePlayerCurrentQuest(Int64 questId, Int64 routeId)
        {
            // A quiet lookup; an unknown quest, or a route ID not among the quest's routes,
            // returns early and leaves PlayerCurrentQuest unchanged.
            DRDataQuest quest = this._questDict.DRGetValue(questId, false);
            if(quest == null)
            {
                return;
            }
            
            DRDataQuestGroup group = quest.QuestGroup;
            DRDataRoute route = null;
            // Checks every route without breaking out of the loop, so if RouteList held the same
            // ID twice the later match would be the one kept.
            foreach(DRDataRoute r in quest.RouteList)
            {
                if(routeId == r.ID)
                {
                    route = r;
                }
            }
            if(route == null)
            {
                return ;
            }
            this.PlayerCurrentQuest = new DRDataQuestChain(group, quest, route);

        }

        /// <summary>
        /// サーバーレスポンス更新
        /// </summary>
        /// <param name="tableName">テーブル名</param>
        /// <param name="id">更新対象レコードID</param>
        /// <param name="data">更新値カラム=更新値</param>
        public void UpdateRecord(string tableName, Int64 id, DRDataDictionary<string, string> data)
        {
            // A null or empty table name, or no column data, is ignored. Otherwise the row is
            // written to the database first; among the tables, only the special-points table is
            // then reloaded into memory, and cached objects for other tables keep their old
            // values.
            if(string.IsNullOrEmpty(tableName) || null == data || data.Count == 0)
            {
                return;
            }
            DRDatabaseManager.Instance.UpdateRecord(tableName, id, data);
            switch(tableName)
            {
            case "user_quest_group_special_points":
                // Uses the indexer on an existing entry, reloading that object from the database
                // and relinking it in place, so references other records already hold stay valid.
                this._questGroupSpecialPointsDict[id].InitializeFromDB();
                this._questGroupSpecialPointsDict[id].LinkDataReferences();
                break;
            }
        }
        

        public void ReplaceData(string tableName, string csv)
        {
            // Replaces one database row from CSV and then refreshes the matching cached object.
            // The ID normally comes from GetIDFromCsv, but for special points it is the second CSV
            // field with single quotes removed; for example, "'42'" becomes 42. Tables without a
            // case are changed only in the database.
            if(string.IsNullOrEmpty(tableName) || string.IsNullOrEmpty(csv))
            {
                return;
            }
            
            DRDatabaseManager.Instance.ReplaceRecord(tableName, csv);
            Int64 id = DRUtility.Data.GetIDFromCsv(csv);
            switch(tableName)
            {
            case "user_quests":
                ResetQuestStatus(id);
                break;
            case "user_quest_groups":
                ResetQuestGroupStatus(id);
                break;
            case "user_quest_group_special_points":
                string quotedId =DRUtility.Data.GetParamFromCsv(csv, 1);
                id = Int64.Parse(quotedId.Replace("'", string.Empty));
                ResetQuestGroupSpecialPoint(id);
                break;
            case "user_quest_reward_conditions":
                ResetQuestRewardConditionStatus(id);
                break;
            default:
                break;
            };
        }

        /// <summary>
        /// Tutorial subset: it loads categories, groups, quests, statuses, events and clear data,
        /// and takes formations from the bundled resource instead of the database. Routes, waves,
        /// sortie and schedule tables stay as they were.
        /// </summary>
        public void TutorialInitializeFromDB()
        {
            this.InitializeFromDBQuestCategory();
            this.InitializeFromDBQuestGroups();
            this.InitializeFromDBQuestGroupStatuses();
            this.InitializeFromDBQuests();
            this.InitializeFromDBQuestStatuses();
            this.InitializeFromDBQuestEvents();
            this.InitializeFromDBQuestClearConditions();
            this.InitializeFromDBQuestClearCountRewards();
            this.InitializeFromDBBattleFormationsForTutorial();
        }

        /// <summary>
        /// Links only the dictionaries TutorialInitializeFromDB loads; call it after that method,
        /// in the same way LinkDataReferences follows InitializeFromDB.
        /// </summary>
        public void TutorialLinkDataReferences()
        {
            foreach(DRDataQuestCategory category in this.QuestCategoryDict.Values)
            {
                category.LinkDataReferences();
            }

            foreach(DRDataQuestGroup group in this.QuestGroupDict.Values)
            {
                group.LinkDataReferences();
            }
			
            foreach(DRDataQuestGroupStatus group in this._questGroupStatusDict.Values)
            {
                group.LinkDataReferences();
            }

            foreach(DRDataQuest quest in this._questDict.Values)
            {
                quest.LinkDataReferences();
            }
			
            foreach(DRDataQuestStatus status in this._questStatusDict.Values)
            {
                status.LinkDataReferences();
            }
            foreach (DRDataQuestEvent element in this.QuestEventDict.Values)
            {
                element.LinkDataReferences();
            }
            foreach(DRDataQuestClearCondition condition in this._questClearConditionDict.Values)
            {
                condition.LinkDataReferences();
            }
            foreach(DRDataQuestClearCountReward reward in this._questClearCountRewardDict.Values)
            {
                reward.LinkDataReferences();
            }
        }
	
        /************************************************
 * Initialize QuestCategory.
 *************************************************/
        private void InitializeFromDBQuestCategory()
        {
            // This and the similar loaders below clear first so that a reload replaces records
            // rather than adding to them, then pass the field by ref so LoadFromDB may fill it or
            // swap it.
            this._questCategoryDict.Clear();
            DRDataQuestCategory.LoadFromDB(ref this._questCategoryDict);
        }
    
        /************************************************
* Initialize QuestGroup.
*************************************************/
        private void InitializeFromDBQuestGroups()
        {
            this._questGroupDict.Clear();
            DRDataQuestGroup.LoadFromDB(ref this._questGroupDict);
        }

        /************************************************
* Initialize QuestGroupStatus.
*************************************************/
        private void InitializeFromDBQuestGroupStatuses()
        {
            this._questGroupStatusDict.Clear();
            DRDataQuestGroupStatus.LoadFromDB(ref this._questGroupStatusDict);
        }

        /************************************************
* Initialize Quest.
*************************************************/
        private void InitializeFromDBQuests()
        {
            this._questDict.Clear();
            DRDataQuest.LoadFromDB(ref this._questDict);
        }

        /************************************************
* Initialize QuestStatus.
*************************************************/
        private void InitializeFromDBQuestStatuses()
        {
            this._questStatusDict.Clear();
            DRDataQuestStatus.LoadFromDB(ref this._questStatusDict);
        }

        /************************************************
* Initialize QuestEvent.
*************************************************/
        private void InitializeFromDBQuestEvents()
        {
            this._questEventDict.Clear();
            DRDataQuestEvent.LoadFromDB(ref this._questEventDict);
        }

        /************************************************
* Initialize _questGroupSpecialPointTableDict.
*************************************************/
        private void InitializeFromDBQuestGroupSpecialPointTables()
        {
            this._questGroupSpecialPointTableDict.Clear();
            DRDataQuestGroupSpecialPointTable.LoadFromDB(ref this._questGroupSpecialPointTableDict);
        }
    
        /************************************************
* Initialize _questGroupSpecialPointsDict.
*************************************************/
        private void InitializeFromDBQuestGroupSpecialPoints()
        {
            this._questGroupSpecialPointsDict.Clear();
            DRDataQuestGroupSpecialPoints.LoadFromDB(ref this._questGroupSpecialPointsDict);
        }

        /************************************************
* Initialize _questClearConditionDict.
*************************************************/
        private void InitializeFromDBQuestClearConditions()
        {
            this._questClearConditionDict.Clear();
            DRDataQuestClearCondition.LoadFromDB(ref this._questClearConditionDict);
        }
    
        /************************************************
* Initialize _questSortieConditionDict.
*************************************************/
        private void InitializeFromDBQuestSortieConditions()
        {
            this._questSortieConditionDict.Clear();
            DRDataQuestSortieCondition.LoadFromDB(ref this._questSortieConditionDict);
        }


        /************************************************
* Initialize _questSortieConditionSetDict.
*************************************************/
        private void InitializeFromDBQuestSortieConditionSets()
        {
            this._questSortieConditionSetDict.Clear();
            DRDataQuestSortieConditionSet.LoadFromDB(ref this._questSortieConditionSetDict);
        }
    
        /************************************************
* Initialize _questClearCountRewardDict.
*************************************************/
        private void InitializeFromDBQuestClearCountRewards()
        {
            this._questClearCountRewardDict.Clear();
            DRDataQuestClearCountReward.LoadFromDB(ref this._questClearCountRewardDict);
        }

        /************************************************
* Initialize _questOpenConditionDict.
*************************************************/
        private void InitializeFromDBQuestOpenConditions()
        {
            this._questOpenConditionDict.Clear();
            DRDataQuestOpenCondition.LoadFromDB(ref this._questOpenConditionDict);
        }

        /************************************************
* Initialize _routeDict.
*************************************************/
        private void InitializeFromDBRoutes()
        {
            this._routeDict.Clear();
            DRDataRoute.LoadFromDB(ref this._routeDict);
        }
	
        /************************************************
* Initialize _waveDict.
*************************************************/
        private void InitializeFromDBWave()
        {
            // Cleared on every load but refilled only under PreloadData, which leaves it empty
            // when GetWave is reading the database directly.
            this._waveDict.Clear();
            if(DRDataManager.PreloadData)
            {
                DRDataWave.LoadFromDB(ref this._waveDict);
            }
        }
        /************************************************
* Initialize _battleScheduleSetDict.
*************************************************/
        private void InitializeFromDBBattleScheduleSets()
        {
            // Same rule as waves: the dictionary is emptied on each load and filled only when
            // PreloadData is set.
            this._battleScheduleSetDict.Clear();
            if(DRDataManager.PreloadData)
            {
                DRDataBattleScheduleSet.LoadFromDB(ref this._battleScheduleSetDict);
            }
        }

        /************************************************
* Initialize _battleScheduleDict.
*************************************************/
        private void InitializeFromDBBattleSchedules()
        {
            // Same clear-then-conditional-load rule for battle schedules.
            this._battleScheduleDict.Clear();
            if(DRDataManager.PreloadData)
            {
                DRDataBattleSchedule.LoadFromDB(ref this._battleScheduleDict);
            }
        }

        /************************************************
* Initialize _battleScheduleEntryDict.
*************************************************/
        private void InitializeFromDBBattleScheduleEntries()
        {
            // Same clear-then-conditional-load rule for schedule entries.
            this._battleScheduleEntryDict.Clear();
            if(DRDataManager.PreloadData)
            {
                DRDataBattleScheduleEntry.LoadFromDB(ref this._battleScheduleEntryDict);
            }
        }

	
        /************************************************
* Initialize _battleFormationDict.
*************************************************/
        private void InitializeFromDBBattleFormations()
        {
            // Only empties the cache; formations are added again through
            // InitializeFromPutQuestPrepareNetwork.
            this._battleFormationDict.Clear();
        }

        /************************************************
        * ライブラリー編成情報（敵出現情報）
        *************************************************/
        /// <summary>
        /// ライブラリー編成情報読み込み
        /// </summary>
        private void InitializeFromDBBattleFormationsForTutorial()
        {
            String result = string.Empty;
            try
            {
                // Resolves the resource path Database/TutorialDatas/wave_enemies/wave_enemies. If
                // the asset is missing, the cast yields null and ToString throws, which the empty
                // catch absorbs, leaving result empty.
                TextAsset t = Resources.Load("Database/TutorialDatas/" + WAVE_ENEMIES + "/" + WAVE_ENEMIES) as TextAsset;
                result = t.ToString();
            }
            catch (System.Exception)
            {
            }

            // With an empty result the table and the formation cache are left untouched; otherwise
            // the text is handed to the same loader the prepare network response uses.
            if (string.Empty != result)
            {
                DRDataManager data_manager = DRDataManager.Instance;
                data_manager.QuestManager.InitializeFromPutQuestPrepareNetwork(result);
            }
        }

        /************************************************
        * ライブラリー編成情報（敵出現情報）。migrationでのダウンロードが生ぬるくて怖いので、起動時のPrepareから
        * テーブルを置き換えて持つようにする。
        *************************************************/
        /// <summary>ライブラリー編成情報（敵出現情報）のテーブル名</summary>
        private const String WAVE_ENEMIES = "wave_enemies";
        /// <summary>
        /// Replaces the whole wave_enemies table with the given records inside one transaction,
        /// then creates one formation per distinct wave_id found there. Formations already in the
        /// cache are kept, so calling this again only adds new wave IDs.
        /// </summary>
        public void InitializeFromPutQuestPrepareNetwork(String tableRecords)
        {
            DRDatabaseManager db_manager = DRDatabaseManager.Instance;
            db_manager.TransactionBegin();
            db_manager.ClearTable(WAVE_ENEMIES);
            db_manager.InsertRecordWithColumnName(WAVE_ENEMIES, tableRecords);
            db_manager.TransactionCommit();
            List<Int64> wave_ids = new List<Int64>();

            //wave_enemisのwave_idを抽出（ユニーク値）
            try
            {
                // A failure in the query or while reading ends the extraction silently; whatever
                // IDs were read before the failure are still used below.
                SqliteDataReader reader =
                    db_manager.ExecuteQuery("SELECT DISTINCT wave_id FROM " + WAVE_ENEMIES);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        wave_ids.Add(reader.GetInt64(0));
                    }
                }
                // Dispose runs only when no exception occurred before it, since it sits inside the
                // try block.
                reader.Dispose();
            }
            catch (Exception)
            {
            }

            foreach (Int64 wave_id in wave_ids)
            {
                // The ContainsKey check makes repeated calls safe: Add would throw if an existing
                // wave ID were added again.
                if (!this._battleFormationDict.ContainsKey(wave_id))
                {
                    this._battleFormationDict.Add(wave_id, new DRDataBattleFormation(wave_id));
                }
            }
        }

        /************************************************
* Initialize _questTransformationDict.
*************************************************/
        private void InitializeFromDBQuestTransformation()
        {
            this._questTransformationDict.Clear();
            DRDataQuestTransformation.LoadFromDB(ref this._questTransformationDict);
        }
	
        /************************************************
* Initialize _questConditionRewardDict.
*************************************************/
        private void InitializeFromDBQuestClearConditionRewards()
        {
            this._questConditionRewardDict.Clear();
            DRDataQuestClearConditionReward.LoadFromDB(ref this._questConditionRewardDict);
        }

        /************************************************
        * ステータス再読み込み
        *************************************************/
        private void ResetQuestStatus(Int64 user_quests_id)
        {
            // An unknown user_quests ID gets a new status built from the database and added to the
            // cache; a known one is reloaded in place. Either way, the owning quest group and
            // quest are then reloaded before either is linked, so each link pass sees the other's
            // fresh data.
            DRDataQuestStatus status = this.GetQuestStatus(user_quests_id);
            if (null == status)
            {
                // user_quests.id, [user_quests_group_id], [quest_id]を指定して更新を掛ける前提
                // クエストグループステータス[配下クエスト系]
                status = new DRDataQuestStatus(user_quests_id);
                // In this branch the status is added to the dictionary before it is linked, the
                // reverse of ResetQuestGroupStatus.
                this._questStatusDict.Add(user_quests_id, status);
                status.LinkDataReferences();
            }
            else
            {
                status.InitializeFromDB();
                status.LinkDataReferences();
            }
            
            // This step and the rest of the method go through status.Quest.QuestGroup, so they
            // depend on the status linking having set Quest.
            status.Quest.QuestGroup.InitializeFromDB();
            status.Quest.InitializeFromDB();
            status.Quest.QuestGroup.LinkDataReferences();
            status.Quest.LinkDataReferences();
        }

        /// <summary>
        /// QuestGroupStatusの再読み込み
        /// </summary>
        /// <param name="user_quest_groups_id">
        /// A <see cref="System.Int64"/>
        /// </param>
        private void ResetQuestGroupStatus(Int64 user_quest_groups_id)
        {
            // Same find-or-create pattern as ResetQuestStatus, but the new status is linked before
            // it is added; the owning group is then reloaded and relinked through QuestGroup,
            // which that linking sets.
            DRDataQuestGroupStatus group_status = this.GetQuestGroupStatus(user_quest_groups_id);
            if(group_status == null)
            {
                group_status = new DRDataQuestGroupStatus(user_quest_groups_id);
                group_status.LinkDataReferences();
                this._questGroupStatusDict.Add(user_quest_groups_id, group_status);
            }
            else
            {
                group_status.InitializeFromDB();
                group_status.LinkDataReferences();

            }
            group_status.QuestGroup.InitializeFromDB();
            group_status.QuestGroup.LinkDataReferences();
        }

        /// <summary>
        /// 「2015/09/11 スペシャルクエストの複数回出撃を行う」状態の読み直し
        /// </summary>
        /// <param name="id">user_quest_group_special_points.id または quest_groups.id</param>
        private void ResetQuestGroupSpecialPoint(Int64 id)
        {
            // The same ID serves to look up the special points, the quest group and the special
            // point table.
            DRDataQuestGroupSpecialPoints quest_group_special_point = this.GetQuestGroupSpecialPoints(id);
            if(null == quest_group_special_point)
            {
                // For a new entry, the group and the table are relinked so they can find the
                // points object just added; for an existing one, only the table is relinked after
                // the points reload in place.
                quest_group_special_point = new DRDataQuestGroupSpecialPoints(id);
                quest_group_special_point.LinkDataReferences();
                this._questGroupSpecialPointsDict.Add(id, quest_group_special_point);
                DRDataQuestGroup quest_group = this.GetQuestGroup(id);
                quest_group.LinkDataReferences();
                DRDataQuestGroupSpecialPointTable quest_group_special_point_table = this.GetQuestGroupSpecialPointTable(id);
                quest_group_special_point_table.LinkDataReferences();
            }
            else
            {
                quest_group_special_point.InitializeFromDB();
                quest_group_special_point.LinkDataReferences();
                DRDataQuestGroupSpecialPointTable quest_group_special_point_table = this.GetQuestGroupSpecialPointTable(id);
                quest_group_special_point_table.LinkDataReferences();
            }
        }

        /// <summary>
        /// クリア条件報酬の状態の読み直し
        /// </summary>
        /// <param name="user_quest_reward_condition_id"></param>
        private void ResetQuestRewardConditionStatus(Int64 user_quest_reward_condition_id)
        {
            DRDatabaseManager db_manager = DRDatabaseManager.Instance;
            DRDataQuest quest = null;
            try
            {
                // The condition ID is an Int64 appended to the SQL text, so the query can contain
                // only the digits of a number. Only the first matching row is read to obtain its
                // quest_id.
                SqliteDataReader reader = db_manager.ExecuteQuery("SELECT quest_id FROM user_quest_reward_conditions WHERE id = " + user_quest_reward_condition_id);
                if(reader.HasRows)
                {
                    reader.Read();
                    Int64 quest_id = reader.GetInt64(0);
                    quest = this.GetQuest(quest_id);
                }
                else
                {
                    // A missing row leaves quest null, so the refresh below is skipped and only
                    // this warning is logged.
                    Debug.LogWarning("Record not found in user_quest_reward_conditions ( ID=" + user_quest_reward_condition_id);
                }
                reader.Dispose();
            }
            catch
            {
            }

            // Every reward on the quest's SpecialClearConditionRewardList is reloaded and
            // relinked, not just the one whose row changed; any exception in the query leaves
            // quest null and nothing is refreshed.
            if(quest != null)
            {
                foreach(DRDataQuestClearConditionReward reward in quest.SpecialClearConditionRewardList)
                {
                    reward.InitializeFromDB();
                    reward.LinkDataReferences();
                }
            }
        }

        /// <summary>
        /// デイリークエストのクリア情報更新
        /// </summary>
        /// <param name="cleared_quest_ids">デイリークエストの今日クリアしたクエストID一覧</param>
        /// <param name="not_cleared_quest_ids">デイリークエストの今日未クリアのクエストID一覧</param>
        /// <param name="lastUpdateHistory">デイリークエストの今日クリア情報を最後に更新した時間</param>
        public void UpdateDailyQuestClearHistory(Int64[] cleared_quest_ids, Int64[] not_cleared_quest_ids, DateTime? lastUpdateHistory)
        {
            // The arrays are copied into new lists, so later changes to the caller's arrays do not
            // affect them; null arrays give empty lists and a missing time falls back to the
            // current server time.
            this.ClearedDailyQuestIDs = cleared_quest_ids != null ? new List<long>(cleared_quest_ids) : new List<long>();
            this.NotClearedDailyQuestIDs = not_cleared_quest_ids != null ? new List<long>(not_cleared_quest_ids) : new List<long>();
            this.LastUpdateDailyQuestStatus = lastUpdateHistory.HasValue ? lastUpdateHistory.Value : DRServerTime.Time;
        }
    }
}
