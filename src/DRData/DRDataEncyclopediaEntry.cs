/*
 * Holds one unit's encyclopedia entry. With the database, the collection status comes from the
 * user's unit record; without it, the status is set to Undiscovered. In both cases
 * LinkDataReferences later looks up the player unit base by the same ID.
 */
using System;
namespace DRData {
    /// <summary>
    /// This class represent a entry in the encyclopedia, which displays all the units.
    /// </summary>
    public class DRDataEncyclopediaEntry : ADRDatabaseInitializedData {
        public DRDataEncyclopediaEntry(long id, bool initializeFromDB) : base(id) {
            if (initializeFromDB) {
                InitializeFromDB();
            } else {
                InitializeWithoutDB();
            }
            // Set after either initializer, so _unitID equals ID on both paths before
            // LinkDataReferences uses it.
            _unitID = id;
        }

        /// <summary>
        /// The PlayerUnit
        /// </summary>
        /// <value>The player unit.</value>
        public DRDataPlayerUnitBase PlayerUnit { get; private set; }

        /// <summary>
        /// The recruiting status
        /// </summary>
        /// <value>The recruiting status.</value>
        public ECollectionStatus CollectionStatus { get; private set; }


        public override void InitializeFromDB() {
            DRDatabaseManager dbManager = DRDatabaseManager.Instance;

            try {
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append("SELECT status FROM user_unit_records WHERE base_unit_id = ");
                CommandStatementBuilder.Append(ID);

                var reader = dbManager.ExecuteQuery(CommandStatementBuilder.ToString());
                // Only the first matching record is read. With no record, or if the query throws,
                // CollectionStatus keeps its default value.
                if (reader.HasRows) {
                    reader.Read();
                    CollectionStatus = (ECollectionStatus)reader.GetInt32(0);
                }
                reader.Dispose();
            }
            catch (Exception) {
            }
        }

        private void InitializeWithoutDB() {
            _unitID = ID;
            CollectionStatus = ECollectionStatus.Undiscovered;
        }

        public override void LinkDataReferences() {
            // PlayerUnit stays null until this runs.
            PlayerUnit = DRDataManager.Instance.UnitManager.GetPlayerUnitBase(_unitID);
        }

        private long _unitID;

    }


}
