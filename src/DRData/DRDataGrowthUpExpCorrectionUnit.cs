/*
 * Loads the stat-up experience correction that the unit with this object's ID grants to each
 * target unit, then turns the target IDs into unit objects. The constructor runs InitializeFromDB,
 * which fills a private dictionary keyed by raw target unit ID. LinkDataReferences later builds
 * the public UnitCorrectionDict from it, keyed by the unit base objects that the unit manager
 * returns.
 */
using System;
using Mono.Data.Sqlite;
using DRU = DRUtility;

namespace DRData
{
    /// <summary>
    /// 能力UP経験値補正ユニットクラス。
    /// </summary>
    public class DRDataGrowthUpExpCorrectionUnit : ADRDatabaseInitializedData
    {
        /// <summary>
        /// ユニットごとの補正値辞書。
        /// </summary>
        public DRDataDictionary<DRDataPlayerUnitBase, float> UnitCorrectionDict;

        /// <summary>
        /// Maps raw target unit ID to correction value; it is rebuilt on every InitializeFromDB and
        /// read only by LinkDataReferences.
        /// </summary>
        private DRDataDictionary<long, float> _unitCorrectionDict;

        /// <summary>
        /// 能力UP経験値補正ユニットクラスのデフォルトコンストラクタ。
        /// </summary>
        public DRDataGrowthUpExpCorrectionUnit(long id) : base(id)
        {
            InitializeFromDB();
        }

        public override void InitializeFromDB()
        {
            _unitCorrectionDict = new DRDataDictionary<long, float>();
            DRDatabaseManager db = DRDatabaseManager.Instance;

            SqliteDataReader reader = null;
            try
            {
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append("SELECT target_unit_id , correction FROM growth_up_exp_correction_units WHERE unit_id = ");
                CommandStatementBuilder.Append(ID);

                reader = db.ExecuteQuery(CommandStatementBuilder.ToString());

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // core.
                        long targetUnitID = reader.GetInt64(0);
                        // A NULL correction counts as 0f; otherwise the stored integer is
                        // converted by DBIntegerToFloat.
                        float correctionValue = (reader.IsDBNull(1)) ? 0f : DRU.Data.DBIntegerToFloat(reader.GetInt32(1));

                        _unitCorrectionDict.Add(targetUnitID, correctionValue);
                    }
                }
            }
            catch (Exception)
            {
            }
            // The reader is disposed after the try/catch, so it is released whether the loop
            // finished or an exception was swallowed after the query returned.
            if (reader != null)
            {
                reader.Dispose();
            }
        }
        public override void LinkDataReferences()
        {
            UnitCorrectionDict = new DRDataDictionary<DRDataPlayerUnitBase, float>();
            DRDataUnitManager unitManager = DRDataManager.Instance.UnitManager;

            foreach (long targetUnitID in _unitCorrectionDict.Keys)
            {
                DRDataPlayerUnitBase targetUnitBase = unitManager.GetPlayerUnitBase(targetUnitID);

                // Target IDs the unit manager cannot resolve are dropped, so UnitCorrectionDict
                // can hold fewer entries than were read.
                if (targetUnitBase != null)
                {
                    UnitCorrectionDict.Add(targetUnitBase , _unitCorrectionDict[targetUnitID]);
                }
            }
        }
    }
}
