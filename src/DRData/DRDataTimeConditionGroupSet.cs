/*
 * Models one set from time_condition_sets: a list of time condition group IDs whose groups are
 * combined with OR. LoadFromDB collects the IDs per set_id and builds each set. The groups
 * themselves are resolved from the misc manager in LinkDataReferences, or lazily on first use of
 * TimeConditionGroupList. IsConditionMet holds when any group holds, and GetPeriodBoundary widens
 * the period to the earliest start or latest end among the groups that hold at the query time.
 */
using System.Collections.Generic;
using Mono.Data.Sqlite;
using System;
using System.Data;
namespace DRData {
    public class DRDataTimeConditionGroupSet : ADRDatabaseInitializedData {
        public DRDataTimeConditionGroupSet(long id, List<long> timeConditionIDList) : base(id) {
            _timeConditionIDList = timeConditionIDList;
        }

        public List<DRDataTimeConditionGroup> TimeConditionGroupList {
            get {
                // Links on first access, so callers need not call LinkDataReferences first; later
                // accesses return the same list.
                if (_timeConditionGroupList == null) {
                    LinkDataReferences();
                }
                return _timeConditionGroupList;
            }

        }
        public bool IsConditionMet(DateTime checkTime) {
            // A set with no groups is never met.
            bool isConditionGroupValid = false;
            foreach (DRDataTimeConditionGroup conditionGroup in TimeConditionGroupList) {
                if (conditionGroup.IsConditionMet(checkTime)) {
                    isConditionGroupValid = true;
                    break;
                }
            }
            return isConditionGroupValid;
        }

        public DateTime? GetPeriodBoundary(DateTime queryTime, DRDataTimeCondition.EPeriodBoundaryType boundary) {
            DateTime? extremum = null;
            // Groups whose condition fails at queryTime return null and are skipped. Example for
            // Start: groups starting three hours and one hour before queryTime give the
            // three-hours-before value; ties keep the first group.
            foreach (DRDataTimeConditionGroup conditionGroup in TimeConditionGroupList) {
                DateTime? boundaryInfo = conditionGroup.GetPeriodBoundary(queryTime, boundary);
                if (boundaryInfo != null) {
                    if (extremum != null) {
                        if (boundary == DRDataTimeCondition.EPeriodBoundaryType.Start
                            && boundaryInfo != null
                            && extremum != null
                            && boundaryInfo.Value >= extremum.Value) {
                            continue;
                        }
                        if (boundary == DRDataTimeCondition.EPeriodBoundaryType.End && boundaryInfo != null
                            && extremum != null
                            && boundaryInfo.Value <= extremum.Value) {
                            continue;
                        }

                    }
                    extremum = boundaryInfo;
                }
            }
            return extremum;
        }

        public override void InitializeFromDB() {

        }

        public override void LinkDataReferences() {
            DRDataMiscManager miscManager = DRDataManager.Instance.MiscManager;
            // Builds a new list on each call, filled in the order of the IDs with whatever the
            // manager returns for each.
            _timeConditionGroupList = new List<DRDataTimeConditionGroup>();
            for (int i = 0; i < _timeConditionIDList.Count; i++) {
                _timeConditionGroupList.Add(miscManager.GetTimeConditionGroup(_timeConditionIDList[i]));
            }
        }

        public static void LoadFromDB(ref DRDataDictionary<long, DRDataTimeConditionGroupSet> timeConditionGroupSetDict) {
            DRDatabaseManager dbManager = DRDatabaseManager.Instance;
            DRDataDictionary<long, List<long>> targetSetIDList = new DRDataDictionary<long, List<long>>();

            try {

                using (SqliteDataReader reader = dbManager.ExecuteQuery("SELECT set_id, time_condition_id" +
                    " FROM time_condition_sets" +
                    " ORDER BY time_condition_id")) {
                    if (reader.HasRows) {
                        while (reader.Read()) {
                            long setID = reader.GetInt64(0);
                            long timeConditionID = reader.GetInt64(1);
                            // The first row of a set creates and registers its list; later rows
                            // append to it.
                            List<long> timeConditionIDList = targetSetIDList.DRGetValue(setID, false);
                            if (timeConditionIDList == null) {
                                timeConditionIDList = new List<long>();
                                targetSetIDList.Add(setID, timeConditionIDList);
                            }
                            timeConditionIDList.Add(timeConditionID);
                        }
                    }
                }

            }
            catch (Exception) {
            }
            // Runs outside the try, so sets gathered before a failing row are still built and
            // added.
            foreach (KeyValuePair<long, List<long>> pair in targetSetIDList) {
                DRDataTimeConditionGroupSet timeConditionGroupSet = new DRDataTimeConditionGroupSet(pair.Key, pair.Value);
                timeConditionGroupSetDict.Add(timeConditionGroupSet.ID, timeConditionGroupSet);
            }
        }


        private List<DRDataTimeConditionGroup> _timeConditionGroupList;
        private List<long> _timeConditionIDList;

    }
}
