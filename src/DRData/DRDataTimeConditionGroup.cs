/*
 * Models one row of time_conditions: an optional user group plus up to four time restrictions
 * (clock range, date range, weekdays, months). LoadFromDB reads every row, builds each restriction
 * only from its non-null columns and stores the group by ID. IsConditionMet requires every present
 * restriction to hold at a given time, and GetPeriodBoundary narrows the current period to the
 * span they share. InitializeFromDB and LinkDataReferences do nothing, so the constructor's
 * arguments are the whole state.
 */
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;
using System;
using System.Data;
namespace DRData {

    public class DRDataTimeConditionGroup : ADRDatabaseInitializedData {


        public DRDataTimeConditionGroup(long id, int? userGroup,
            DRDataTimeConditionClockRange clockRange,
            DRDataTimeConditionDateRange dateRange,
            DRDataTimeConditionDayOfWeek dayOfWeek,
            DRDataTimeConditionMonthOfYear monthOfYear) : base(id) {
            UserGroup = userGroup;
            ClockRange = clockRange;
            DateRange = dateRange;
            DayOfWeek = dayOfWeek;
            MonthOfYear = monthOfYear;
        }

        public DRDataTimeConditionClockRange ClockRange { get; private set; }
        public DRDataTimeConditionDateRange DateRange { get; private set; }
        public DRDataTimeConditionDayOfWeek DayOfWeek { get; private set; }
        public DRDataTimeConditionMonthOfYear MonthOfYear { get; private set; }
        public int? UserGroup { get; private set; }

        /// <summary>
        /// A null member means no restriction on that aspect, so a group whose members are all null
        /// is met at any time. The user group check reads the current player's SecretType on each
        /// call.
        /// </summary>
        public bool IsConditionMet(DateTime checkTime) {
            if (UserGroup != null && UserGroup.Value != DRDataManager.Instance.UserManager.Player.SecretType) {
                return false;
            }
            if (ClockRange != null && !ClockRange.IsConditionMet(checkTime)) {
                return false;
            }
            if (DateRange != null && !DateRange.IsConditionMet(checkTime)) {
                return false;
            }
            if (DayOfWeek != null && !DayOfWeek.IsConditionMet(checkTime)) {
                return false;
            }
            if (MonthOfYear != null && !MonthOfYear.IsConditionMet(checkTime)) {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Returns null when queryTime fails this group's conditions. Otherwise it returns the
        /// latest of the restrictions' starts or the earliest of their ends, depending on
        /// boundaryType.
        /// </summary>
        public DateTime? GetPeriodBoundary(DateTime queryTime, DRDataTimeCondition.EPeriodBoundaryType boundaryType) {
            if (!IsConditionMet(queryTime)) {
                return null;
            }
            DateTime? extremum = null;
            List<DateTime?> boundaryInfos = new List<DateTime?>();
            if (DateRange != null) {
                boundaryInfos.Add(DateRange.GetPeriodBoundary(queryTime, boundaryType));
            }
            if (ClockRange != null) {
                boundaryInfos.Add(ClockRange.GetPeriodBoundary(queryTime, boundaryType));
            }
            if (DayOfWeek != null) {
                boundaryInfos.Add(DayOfWeek.GetPeriodBoundary(queryTime, boundaryType));
            }
            if (MonthOfYear != null) {
                boundaryInfos.Add(MonthOfYear.GetPeriodBoundary(queryTime, boundaryType));
            }

            // The first non-null boundary is taken as is, because extremum is still null. Later
            // nulls are skipped, and a value replaces the current one only when it is a later
            // Start or an earlier End; ties keep the earlier entry. Example for Start: a date
            // range starting five days before queryTime and a clock range starting two hours
            // before it give the two-hours-before value. With no restrictions, or only null
            // boundaries, the result is null.
            foreach (DateTime? boundaryInfo in boundaryInfos) {
                if (extremum != null) {
                    bool isLaterStart = boundaryType == DRDataTimeCondition.EPeriodBoundaryType.Start
                        && boundaryInfo != null
                        && extremum != null
                        && boundaryInfo.Value > extremum.Value;
                    bool isEarlierEnd = boundaryType == DRDataTimeCondition.EPeriodBoundaryType.End &&
                        boundaryInfo != null
                        && extremum != null
                        && boundaryInfo.Value < extremum.Value;
                    if (!isLaterStart && !isEarlierEnd) {
                        continue;
                    }
                }
                extremum = boundaryInfo;
            }
            return extremum;


        }
        /// <summary>
        /// Empty because groups get all their data through the constructor, called from LoadFromDB.
        /// </summary>
        public override void InitializeFromDB() {

        }

        public override void LinkDataReferences() {

        }

        /// <summary>
        /// Fills the dictionary with one group per row of time_conditions; the dictionary is only
        /// added to, never cleared.
        /// </summary>
        public static void LoadFromDB(ref DRDataDictionary<long, DRDataTimeConditionGroup> timeConditionGroupDict) {
            DRDatabaseManager dbManager = DRDatabaseManager.Instance;
            long id;
            int? userGroup = null;
            string startTime = null;
            string endTime = null;
            string dayOfWeek = null;
            string monthOfYear = null;
            string startDate = null;
            string endDate = null;

            // Any exception, including a parse failure, ends the loop. Groups added before it
            // remain in the dictionary, and later rows are not read.
            try {

                using (SqliteDataReader reader = dbManager.ExecuteQuery("SELECT id " +
                    ", user_group " +
                    ", start_time , end_time " +
                    ", day_of_week " +
                    ", month " +
                    ", start_at , end_at" +
                    " FROM time_conditions")) {
                    if (reader.HasRows) {
                        while (reader.Read()) {
                            // Each column is reassigned for every row, so a null column never
                            // inherits the previous row's value.
                            int readCount = 0;
                            id = reader.GetInt64(readCount);
                            readCount++;
                            userGroup = reader.IsDBNull(readCount) ? null : (int?)reader.GetInt32(readCount);
                            readCount++;
                            startTime = reader.IsDBNull(readCount) ? null : reader.GetString(readCount);
                            readCount++;
                            endTime = reader.IsDBNull(readCount) ? null : reader.GetString(readCount);
                            readCount++;
                            dayOfWeek = reader.IsDBNull(readCount) ? null : reader.GetString(readCount);
                            readCount++;
                            monthOfYear = reader.IsDBNull(readCount) ? null : reader.GetString(readCount);
                            readCount++;
                            startDate = reader.IsDBNull(readCount) ? null : reader.GetString(readCount);
                            readCount++;
                            endDate = reader.IsDBNull(readCount) ? null : reader.GetString(readCount);
                            readCount++;

                            DRDataTimeConditionClockRange clockRange = null;
                            // A clock range needs both start_time and end_time; if either is null
                            // the group has no clock restriction. The date range below follows the
                            // same rule with start_at and end_at.
                            if (startTime != null && endTime != null) {
                                clockRange = DRUtility.Data.DBStringsToTimeConditionClockRange(startTime, endTime);
                            }
                            DRDataTimeConditionDayOfWeek dayOfWeekData = null;
                            if (dayOfWeek != null) {
                                // The column holds comma-separated integers: "1,5" gives two
                                // weekday values, and a non-number throws.
                                List<EDayOfWeek> dayOfWeekList = dayOfWeek.Split(',')
                                    .Select(x => (EDayOfWeek)int.Parse(x))
                                    .ToList();

                                dayOfWeekData = new DRDataTimeConditionDayOfWeek(dayOfWeekList);
                            }
                            DRDataTimeConditionMonthOfYear monthOfYearData = null;
                            if (monthOfYear != null) {
                                List<int> monthList = monthOfYear.Split(',')
                                    .Select(x => int.Parse(x))
                                    .ToList();
                                monthOfYearData = new DRDataTimeConditionMonthOfYear(monthList);
                            }
                            DRDataTimeConditionDateRange dateRange = null;
                            if (startDate != null && endDate != null) {
                                dateRange = DRUtility.Data.DBStringsToTimeConditionDateRange(startDate, endDate);
                            }
                            DRDataTimeConditionGroup timeConditionGroup = new DRDataTimeConditionGroup(id, userGroup, clockRange, dateRange, dayOfWeekData, monthOfYearData);
                            timeConditionGroupDict.Add(timeConditionGroup.ID, timeConditionGroup);
                        }
                    }
                }

            }
            catch (Exception) {
            }
        }

    }




}
