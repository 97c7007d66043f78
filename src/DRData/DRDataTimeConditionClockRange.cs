using UnityEngine;
using System;

namespace DRData
{
    /// <summary>
    /// 時計ベースの時刻による条件を表現するデータクラス
    /// </summary>
    public class DRDataTimeConditionClockRange : DRDataTimeCondition
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="startTime">開始時刻</param>
        /// <param name="endTime">終了時刻</param>
        public DRDataTimeConditionClockRange(TimeSpan startTime, TimeSpan endTime) : base(ETimeConditionType.ClockRange)
        {
            this.StartTime = startTime;
            this.EndTime = endTime;
        }

        /// <summary>
        /// 開始時刻
        /// </summary>
        public TimeSpan StartTime { get; private set; }

        /// <summary>
        /// 終了時刻
        /// </summary>
        public TimeSpan EndTime { get; private set; }

        /// <summary>
        /// 渡した日時が、この条件を満たしているかを取得
        /// </summary>
        /// <param name="dateTime">対象日時</param>
        /// <returns>condition</returns>
        public override bool IsConditionMet(System.DateTime dateTime)
        {
            // Fractions of a second are dropped, so 10:00:00.9 counts as 10:00:00.
            var clockTime = new TimeSpan(dateTime.Hour, dateTime.Minute, dateTime.Second);
            return this.IsConditionMet(clockTime);
        }

        /// <summary>
        /// 渡した時計時間が、この条件を満たしているかを取得
        /// </summary>
        /// <param name="clockTime">対象時刻</param>
        /// <returns>condition</returns>
        public bool IsConditionMet(TimeSpan clockTime)
        {
            bool ret = false;

            // The start is inclusive and the end exclusive. With 23:00 to 2:00 the range wraps, so
            // 1:00 matches and 2:00 does not. When the start equals the end, the wrapped branch
            // matches every time.
            if (this.StartTime <= this.EndTime)
            {
                // 時刻設定が当日範囲内で収まる場合。
                ret = ((this.StartTime <= clockTime) && (this.EndTime > clockTime));
            }
            else
            {
                // 日をまたぐ設定。（23:00～2:00 等。終了時刻に0:00を指定している場合もこちらで収まる）
                ret = ((clockTime >= this.StartTime) || (clockTime < this.EndTime));
            }
            return ret;
        }

        /// <summary>
        /// 同じ条件かどうか
        /// </summary>
        /// <param name="input">比較対象</param>
        /// <returns>同じ条件ならtrue</returns>
        public bool IsConditionEquals(DRDataTimeConditionClockRange input)
        {
            return this.StartTime.Equals(input.StartTime) && this.EndTime.Equals(input.EndTime);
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
                TimeSpan targetTime = (boundaryType == EPeriodBoundaryType.Start) ? this.StartTime : this.EndTime;

                boundary = new DateTime(queryTime.Year, queryTime.Month, queryTime.Day);
                // For a wrapped range the boundaries depend on which side of midnight the query
                // falls. For 23:00 to 2:00 queried at 1:00 on the 5th, this gives 2:00 on the 5th,
                // and the start gives 23:00 on the 4th.
                if (EndTime <= StartTime)
                {
                    var clockTime = new TimeSpan(queryTime.Hour, queryTime.Minute, queryTime.Second);
                    if ((boundaryType == EPeriodBoundaryType.End) && (clockTime >= EndTime))
                    {
                        // 日をまたぐ設定で対象時刻が日付変更前の場合は、翌日の終了時刻を指すとする
                        boundary = boundary.Value.AddDays(1);
                    }
                    else if ((boundaryType == EPeriodBoundaryType.Start) && (clockTime < EndTime))
                    {
                        boundary = boundary.Value.AddDays(-1);
                    }
                }
                boundary = new DateTime(boundary.Value.Year, boundary.Value.Month, boundary.Value.Day, targetTime.Hours, targetTime.Minutes, targetTime.Seconds);
            }
            return boundary;
        }

        /// <summary>
        /// プロパティ等全てをストリング化したものを取得
        /// </summary>
        /// <returns>ストリング</returns>
        public override string ToString()
        {
            return string.Format("{0}~{1}", this.StartTime, this.EndTime);
        }

        public string StartTimeToString(string format)
        {
            // DateTime(0) is used as a zero date so the span can be formatted as a time of day;
            // spans of a day or more would roll over into the date.
            return new DateTime(0).Add(this.StartTime).ToString(format);
        }

        public string EndTimeToString(string format)
        {
            return new DateTime(0).Add(this.EndTime).ToString(format);
        }
    }
}
