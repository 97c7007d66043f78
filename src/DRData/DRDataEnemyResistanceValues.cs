/*
 * Reads one enemy_resistance_values row and turns its integer value into a float rate plus a
 * compatibility class, with 1000 as the neutral point: above it is Advantage and below it is
 * Disadvantage. A null value is treated as 1000, and a kind of 0 resets the rate to neutral.
 */
using System;
using Mono.Data.Sqlite;
namespace DRData {
    public class DRDataEnemyResistanceValues : ADRDatabaseInitializedData {
        /// <summary>
        /// Gets the Kind.
        /// </summary>
        /// <value>The Kind.</value>
        public int Kind {
            get; private set;
        }

        public float ResistanceRate {
            get; private set;
        }

        public ECompatibilityType ResistanceCompatibility {
            get; private set;
        }

        public DRDataEnemyResistanceValues(long id) : base(id) {
            InitializeFromDB();
        }

        public override void InitializeFromDB() {
            DRDatabaseManager dbManager = DRDatabaseManager.Instance;
            try {
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append("SELECT kind , value ");
                CommandStatementBuilder.Append("FROM enemy_resistance_values WHERE id=");
                CommandStatementBuilder.Append(ID);
                var reader = dbManager.ExecuteQuery(CommandStatementBuilder.ToString());

                // With no row, Kind, the rate and the compatibility keep their defaults.
                if (reader.HasRows) {
                    int iter = 0;
                    reader.Read();
                    Kind = reader.IsDBNull(iter) ? 0 : reader.GetInt32(iter);
                    iter++;
                    _resistance = reader.IsDBNull(iter) ? 1000 : reader.GetInt32(iter);
                    iter++;
                    if (_resistance > 1000) {
                        ResistanceCompatibility = ECompatibilityType.Advantage;
                    } else if (_resistance < 1000) {
                        ResistanceCompatibility = ECompatibilityType.Disadvantage;
                    } else {
                        ResistanceCompatibility = ECompatibilityType.Normal;
                    }
                    // The reset touches only the rate. A row with kind 0 and value 1500 keeps
                    // ResistanceCompatibility as Advantage, while ResistanceRate becomes the
                    // converted 1000.
                    if (Kind == 0 || ResistanceCompatibility == ECompatibilityType.Normal) {
                        _resistance = 1000;
                    }
                    ResistanceRate = DRUtility.Data.DBIntegerToFloat(_resistance);
                }
                reader.Dispose();
            }
            catch (Exception) {
            }
        }

        public override void LinkDataReferences() {

        }

        /// <summary>
        /// Raw integer value after the neutral reset; it is used only to compute ResistanceRate.
        /// </summary>
        private int _resistance;

    }
}
