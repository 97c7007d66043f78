/*
 * Holds one composition event row: a date range plus up to three optional multipliers, from which
 * the constructor derives an event type. LoadFromDB reads every row of composition_events and
 * builds the date range from start_at and end_at. It turns each nullable correction column into a
 * nullable float and adds one instance per row to the caller's dictionary. All state is set in the
 * constructor, so the per-instance database and link hooks have nothing to do.
 */
using System;
using static DRUtility;


namespace DRData
{
    /// <summary>
    /// 合成イベントデータ
    /// </summary>
    public class DRDataCompositionEvent : ADRDatabaseInitializedData
    {
        #region Instance Property

        /// <summary>
        /// 期間
        /// </summary>
        public DRDataTimeConditionDateRange DateRange { get; protected set; }

        /// <summary>
        /// スキル強化成功時のパラメーター加算率
        /// </summary>
        public float? SkillUpSuccessMultiplier { get; protected set; }

        /// <summary>
        /// 大成功時の加算率
        /// </summary>
        public float? GreatSuccessMultiplier { get; protected set; }

        /// <summary>
        /// 超成功時の加算率
        /// </summary>
        public float? SuperSuccessMultiplier { get; protected set; }

        /// <summary>
        /// Set only by InitializeEventType during construction, so a later change to a multiplier
        /// through the protected setters does not update it.
        /// </summary>
        public ECompositionEventType EventType { get; private set; }

        #endregion

        #region Constructor

        public DRDataCompositionEvent(long id, DRDataTimeConditionDateRange dateRange, float? skillUp, float? greatSuccess, float? superSuccess)
            : base(id)
        {
            this.DateRange = dateRange;
            this.SkillUpSuccessMultiplier = skillUp;
            this.GreatSuccessMultiplier = greatSuccess;
            this.SuperSuccessMultiplier = superSuccess;
            // Must run after the three multipliers are assigned, since the type is chosen from
            // them.
            InitializeEventType();
        }

        private void InitializeEventType()
        {
            this.EventType = ECompositionEventType.None;
            // A skill-up multiplier wins over the other two: skillUp 1.2 with greatSuccess 1.5
            // still gives SkillLevel. With skillUp null and either of the others set, for example
            // superSuccess 2.0, the type is Experience. With all three null it stays None.
            if( SkillUpSuccessMultiplier != null )
            {
                this.EventType = ECompositionEventType.SkillLevel;
            }
            else if (GreatSuccessMultiplier != null || SuperSuccessMultiplier != null)
            {
                this.EventType = ECompositionEventType.Experience;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// DBから初期化
        /// </summary>
        public override void InitializeFromDB()
        {
        }

        /// <summary>
        /// リンク
        /// </summary>
        public override void LinkDataReferences()
        {
        }
        #endregion

        #region Static Methods

        public static void LoadFromDB(ref DRDataDictionary<long, DRDataCompositionEvent> compEventDict)
        {
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

            try
            {
                using (Mono.Data.Sqlite.SqliteDataReader reader = databaseManager.ExecuteQuery("SELECT id , start_at , end_at, correction , great_correction , super_correction FROM composition_events"))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // Columns are read by position in the order of the SELECT list, so
                            // index advances once per column; reordering the query means
                            // reordering these reads.
                            int index = 0;
                            long id = reader.GetInt64(index); index++;
                            DateTime startAt = Data.StringToDateTime(reader.GetString(index)); index++;
                            DateTime endAt = Data.StringToDateTime(reader.GetString(index)); index++;
                            // A NULL column becomes a null multiplier rather than zero, which is
                            // what lets InitializeEventType tell an absent multiplier from a
                            // present one.
                            float? correction = reader.IsDBNull(index) ? (float?)null : Data.DBIntegerToFloat(reader.GetInt32(index)); index++;
                            float? greatCorrection = reader.IsDBNull(index) ? (float?)null : Data.DBIntegerToFloat(reader.GetInt32(index)); index++;
                            float? superCorrection = reader.IsDBNull(index) ? (float?)null : Data.DBIntegerToFloat(reader.GetInt32(index)); index++;
                            
                            DRDataTimeConditionDateRange dateRange = new DRDataTimeConditionDateRange(startAt, endAt);

                            DRDataCompositionEvent comEvent = new DRDataCompositionEvent(id, dateRange, correction, greatCorrection, superCorrection);
                            // If any read or insert throws, the catch below ends the loop, and
                            // rows added before that stay in the dictionary.
                            compEventDict.Add(comEvent.ID, comEvent);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
