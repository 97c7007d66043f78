using UnityEngine;
using System;

namespace DRData
{
    /// <summary>
    /// 時間指定条件を表すデータクラスの抽象
    /// </summary>
    public abstract class DRDataTimeCondition
    {
        /// <summary>
        /// 区間の境界タイプ
        /// </summary>
        public enum EPeriodBoundaryType
        {
            Start,
            End,
        }

        /// <summary>
        /// 渡した日時が、この条件を満たしているかを取得
        /// </summary>
        /// <param name="queryTime">対象日時</param>
        /// <returns>条件を満たしてるならtrue</returns>
        public abstract bool IsConditionMet(System.DateTime queryTime);

        /// <summary>
        /// この条件を満たしてる間の時刻範囲の境界を取得する
        /// </summary>
        /// <param name="queryTime">対象日時。この日時が条件を満たしてる範囲での境界日時を返す</param>
        /// <param name="boundaryType">境界のタイプ</param>
        /// <returns>境界時刻</returns>
        public abstract DateTime? GetPeriodBoundary(DateTime queryTime, EPeriodBoundaryType boundaryType);

        /// <summary>
        /// プロパティ等全てをストリング化したものを取得
        /// </summary>
        /// <returns>ストリング</returns>
        public abstract override string ToString();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="type">条件タイプ</param>
		public DRDataTimeCondition(ETimeConditionType type)
        {
            // Type lets callers identify the subclass without a type test.
            Type = type;
        }

        public ETimeConditionType Type { get; protected set; }
    }
}
