/*
 * A condition met by any moment in a fixed calendar span, from StartDate inclusive up to EndDate
 * exclusive. IsConditionMet tests that half-open interval. GetPeriodBoundary returns the stored
 * start or end unchanged when the query falls inside it, or null when it does not.
 */
using UnityEngine;
using System;

namespace DRData
{
    /// <summary>
    /// 日時による時刻条件を表すデータクラス
    /// </summary>
    public class DRDataTimeConditionDateRange : DRDataTimeCondition
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="startTime">開始時刻</param>
        /// <param name="endTime">終了時刻</param>
        public DRDataTimeConditionDateRange(DateTime startTime, DateTime endTime) : base(ETimeConditionType.DateRange)
        {
            this.StartDate = startTime;
            this.EndDate = endTime;
        }

        /// <summary>
        /// 開始時刻
        /// </summary>
        public DateTime StartDate { get; private set; }

        /// <summary>
        /// 終了時刻
        /// </summary>
        public DateTime EndDate { get; private set; }

        /// <summary>
        /// ユーザが当たるイベント用
        /// 渡された時間が、この条件を満たしているかを取得
        /// </summary>
        /// <param name="dateTime">対象時刻</param>
        /// <returns>condition</returns>
        public override bool IsConditionMet(System.DateTime dateTime)
        {
            // For a span from the 1st 10:00 to the 8th 10:00, a query at 09:59 on the 8th passes
            // and 10:00 on the 8th fails.
            return (dateTime >= this.StartDate) && (dateTime < this.EndDate);
        }

        /// <summary>
        /// この条件を満たしてる間の時刻範囲の境界を取得する
        /// </summary>
        /// <param name="queryTime">対象日時。この日時が条件を満たしてる範囲での境界日時を返す</param>
        /// <param name="boundaryType">境界のタイプ</param>
        /// <returns>境界時刻</returns>
        public override DateTime? GetPeriodBoundary(DateTime queryTime, EPeriodBoundaryType boundaryType)
        {
            DateTime? boundary = null;

            if (IsConditionMet(queryTime) == true)
            {
                // The span has one fixed start and one fixed end, so no date arithmetic is needed
                // and the boundary is the stored value itself.
                boundary = (boundaryType == EPeriodBoundaryType.Start) ? StartDate : EndDate;
            }
            return boundary;
        }

        /// <summary>
        /// プロパティ等全てをストリング化したものを取得
        /// </summary>
        /// <returns>ストリング</returns>
        public override string ToString()
        {
            // Both ends are formatted through DRUtility.Data.DateTimeToString and joined with a
            // tilde.
            return string.Format("{0}~{1}", DRUtility.Data.DateTimeToString(this.StartDate), DRUtility.Data.DateTimeToString(this.EndDate));
        }
    }
}
