/*
 * Represents one doping_units row by its ID. The constructor immediately queries the row's
 * unit_id, and LinkDataReferences later turns that ID into a player unit object through the unit
 * manager, so linking must follow construction.
 */
using System;
using static DRUtility;

namespace DRData
{
    /// <summary>
    /// ドーピング履歴データ
    /// </summary>
    public class DRDataDopedUnit : ADRDatabaseInitializedData
    {
        #region InstanceProperty
        /// <summary>
        /// ドーピング対象ユニット
        /// </summary>
        public DRDataPlayerUnitBase Unit{ get; protected set;}

        #endregion

        #region Conctructor
        public DRDataDopedUnit( long id)
            : base(id)
        {
            // Loading happens in the constructor, so each instance costs one query and the row
            // must already exist.
            this.InitializeFromDB();
        }

        #endregion
        #region Methods

        /// <summary>
        /// Initialize this instance from db.
        /// </summary>
        public override void InitializeFromDB()
        {
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

            try
            {
                this.CommandStatementBuilder.Length = 0;
                this.CommandStatementBuilder.Append("SELECT unit_id FROM doping_units WHERE id = ");
                this.CommandStatementBuilder.Append(this.ID);

                using (Mono.Data.Sqlite.SqliteDataReader reader = databaseManager.ExecuteQuery(this.CommandStatementBuilder.ToString()))
                {
                    if (reader.HasRows)
                    {
                        reader.Read();
                        // Only the first row is read; if no row matches, _unitID keeps its default
                        // 0.
                        this._unitID = reader.GetInt64(0);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// LinkDataReferences
        /// </summary>
        public override void LinkDataReferences()
        {
            DRDataManager dataManager = DRDataManager.Instance;
            // Resolved from the ID stored by InitializeFromDB; if that query found nothing, the
            // lookup uses ID 0.
            this.Unit = dataManager.UnitManager.GetPlayerUnitBase(this._unitID);
        }

        private long _unitID;
        #endregion
    }
}
