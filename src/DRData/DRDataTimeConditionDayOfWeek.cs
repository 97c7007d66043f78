/*
 * A condition met on a set of weekdays held as EDayOfWeek values, which sit one above
 * System.DayOfWeek; for example, Sunday (0) maps to 1. IsConditionMet checks whether the query day
 * is in the list. GetPeriodBoundary walks outward from a matching day through neighbouring enabled
 * days. It returns the midnight where that run of enabled days begins or ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRData
{
    /// <summary>
    /// 時間指定条件を表すデータクラス
    /// </summary>
    public class DRDataTimeConditionDayOfWeek : DRDataTimeCondition
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dayOfWeekList">有効な曜日</param>
        public DRDataTimeConditionDayOfWeek(List<EDayOfWeek> dayOfWeekList) : base(ETimeConditionType.DayOfWeek)
        {
            // The caller's list is kept by reference, so later changes to it change this
            // condition; membership is tested with Contains.
            this.DayOfWeekList = dayOfWeekList;
        }

        /// <summary>
        /// 有効な曜日リスト
        /// </summary>
        public List<EDayOfWeek> DayOfWeekList { get; private set; }

        /// <summary>
        /// 渡した日時が、この条件を満たしているかを取得
        /// </summary>
        /// <param name="dateTime">対象日時</param>
        /// <returns>condition</returns>
        public override bool IsConditionMet(DateTime dateTime)
        {
            return this.IsConditionMet((EDayOfWeek)dateTime.DayOfWeek + 1);
        }

        /// <summary>
        /// 渡した曜日が、この条件を満たしているかを取得
        /// </summary>
        /// <param name="dayOfWeek">対象曜日</param>
        /// <returns>condition</returns>
        public bool IsConditionMet(EDayOfWeek dayOfWeek)
        {
            return this.DayOfWeekList.Contains(dayOfWeek);
        }

        /// <summary>
        /// この条件を満たしてる間の時刻範囲の境界を取得する
        /// </summary>
        /// <param name="queryTime">対象日時。この日時が条件を満たしてる範囲での境界日時を返す</param>
        /// <param name="boundaryType">境界のタイプ</param>
        /// <returns>境界時刻</returns>
        public override DateTime? GetPeriodBoundary(DateTime queryTime, EPeriodBoundaryType boundaryType)
        {
            // boundaryTypeが開始の場合は過去の曜日方向に、終了なら未来の曜日に条件が満たされない時刻が発見できるまで探す。
            int searchDirection = (boundaryType == EPeriodBoundaryType.Start) ? -1 : +1;
            DateTime? boundary = null;

            if (IsConditionMet(queryTime) == true)
            {

                int startDayOfWeek = (int)queryTime.DayOfWeek;
                int searchIndex = 0;

                // searchIndex counts how many consecutive neighbouring days are also enabled,
                // stopping at the first that is not. With all seven days enabled, the loop runs
                // out at 6.
                for (; searchIndex < 6; ++searchIndex)
                {
                    // Adding 7 before the modulo keeps the backward search non-negative. From
                    // Sunday (0), one step back gives (0 - 1 + 7) % 7 = 6, which is Saturday.
                    int searchDayOfWeek = (startDayOfWeek + (searchDirection * (searchIndex + 1)) + 7) % 7;

                    if (this.DayOfWeekList.Contains((EDayOfWeek)(searchDayOfWeek + 1)) == false)
                    {
                        break;
                    }
                }

                boundary = new DateTime(queryTime.Year, queryTime.Month, queryTime.Day);

                // DateTime.AddDaysがfloatだったので、もとめた日付の0時00分を境界とするため、秒数以下は固定値で
                float dayDelta = 0;
                // Take Monday to Friday enabled and a Wednesday query. End finds Thursday and
                // Friday enabled and Saturday not, so searchIndex is 2, the delta is 3.01 days and
                // the result is Saturday 00:00. Start finds Tuesday and Monday, stops at Sunday,
                // and uses a delta of -1.99, giving Monday 00:00.
                if (searchDirection > 0)
                {
                    // 未来日は終了日が0時00分だと手前の取りこぼしが発生するので、それを防ぐ
                    dayDelta = 1.01f + searchIndex;
                }
                else
                {
                    dayDelta = 0.01f - searchIndex;
                }
                boundary = boundary.Value.AddDays(dayDelta);
                // Dropping the time of day removes the 0.01-day offset, about 14 minutes, leaving
                // midnight of the boundary day.
                boundary = new DateTime(boundary.Value.Year, boundary.Value.Month, boundary.Value.Day);
            }

            return boundary;
        }

        /// <summary>
        /// プロパティ等全てをストリング化したものを取得
        /// </summary>
        /// <returns>ストリング</returns>
        public override string ToString()
        {
            // Day names are joined with commas in list order.
            return string.Join(",", this.DayOfWeekList.Select(val => val.ToString()).ToArray());
        }
    }
}
