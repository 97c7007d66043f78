/*
 * Checks whether a date's month is in a list of months, and finds the edges of the run of listed
 * months around a date across the year end; a date in an unlisted month gets null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRData {
    public class DRDataTimeConditionMonthOfYear : DRDataTimeCondition {
        public DRDataTimeConditionMonthOfYear(List<int> monthList) : base(ETimeConditionType.MonthOfYear) {
            MonthList = monthList;
        }

        public List<int> MonthList { get; private set; }

        public override bool IsConditionMet(DateTime dateTime) {

            return IsConditionMet(dateTime.Month);
        }

        public bool IsConditionMet(int month) {
            return MonthList.Contains(month);
        }

        public override DateTime? GetPeriodBoundary(DateTime queryTime, DRDataTimeCondition.EPeriodBoundaryType boundaryType) {
            int searchDirection = (boundaryType == DRDataTimeCondition.EPeriodBoundaryType.Start) ? -1 : 1;

            DateTime? extremum = null;
            if (IsConditionMet(queryTime)) {
                int currentMonth = queryTime.Month;

                //find the nearest month on the boundary.
                int searchMonth;
                int i;
                // i ends as the count of listed months next to the current one in that direction,
                // or 11 when all are listed.
                for (i = 0; i < 11; i++) {
                    // Wraps the year: December plus one gives 1, January minus one gives 0, read
                    // as 12.
                    searchMonth = (currentMonth + (searchDirection * (i + 1)) + 12) % 12;
                    if (searchMonth == 0) {
                        searchMonth = 12;
                    }
                    if (!MonthList.Contains(searchMonth)) {
                        break;
                    }
                }
                extremum = new DateTime(queryTime.Year, queryTime.Month, 1);
                int delta = 0;
                // Start is the first day of the run's first month, the end the first day after it:
                // {3,4,5} and April 10 give March 1 and June 1.
                if (searchDirection > 0) {
                    delta = (1 + i);
                } else {
                    delta = -i;
                }
                extremum = extremum.Value.AddMonths(delta);
            }
            return extremum;

        }

        public override string ToString() {
            return string.Join(",",
                MonthList.Select(val => val.ToString()).ToArray());
        }
    }


}
