/*
 * Holds one row of support_slot_levels: a level with the slot row and column numbers tied to it.
 * LoadFromDB reads every row and adds each one to the caller's dictionary, keyed by ID. There are
 * no references to link, so InitializeFromDB and LinkDataReferences do nothing.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
    public class DRDataSupportSlotLevelUp : ADRDatabaseInitializedData
    {
        public int Level { get; private set; }
        /// <summary>
        /// Row and column numbers are stored as read, with no range check.
        /// </summary>
        public int SlotRowNumber { get; private set; }
        public int SlotColumnNumber { get; private set; }

        public DRDataSupportSlotLevelUp(long id, int level, int slotRow, int slotColumn)
            : base(id)
        {
            Level = level;
            SlotRowNumber = slotRow;
            SlotColumnNumber = slotColumn;
        }

        public override void InitializeFromDB()
        {
        }

        public override void LinkDataReferences()
        {
        }

        public static void LoadFromDB(ref DRDataDictionary<long, DRDataSupportSlotLevelUp> dataDict)
        {
            DRDatabaseManager ddm = DRDatabaseManager.Instance;

            try
            {
                using (SqliteDataReader reader = ddm.ExecuteQuery("SELECT id , level , slot_row_number , slot_column_number FROM support_slot_levels"))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // Columns are read by position in SELECT order: id, level,
                            // slot_row_number, slot_column_number.
                            int index = 0;
                            long id = reader.GetInt64(index++);
                            int level = reader.GetInt32(index++);
                            int slotRow = reader.GetInt32(index++);
                            int slotColumn = reader.GetInt32(index++);

                            DRDataSupportSlotLevelUp dsLevelUp = new DRDataSupportSlotLevelUp(id, level, slotRow, slotColumn);
                            // Keyed by row ID rather than by level, unlike the levels loader.
                            dataDict.Add(dsLevelUp.ID, dsLevelUp);
                        }
                    }
                    else
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
