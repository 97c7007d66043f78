/*
 * Loads every row of the tips table into a dictionary the caller supplies, keyed by tip id, with
 * one DRDataTip built per row. All data comes from that static loader, so the instance hooks for
 * database initialization and reference linking do nothing.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
    /// <summary>
    /// Tipクラス
    /// </summary>
    public class DRDataTip : ADRDatabaseInitializedData
    {
        public DRDataTip(long id, string description)
            : base(id)
        {
            this.Description = description;
        }

        /// <summary>
        /// Tips.
        /// </summary>
        public string Description { get; protected set; }

        /// <summary>
        /// Initializes the data from DB.
        /// </summary>
        public override void InitializeFromDB()
        {
        }

        /// <summary>
        /// Links the data references.
        /// </summary>
        public override void LinkDataReferences()
        {
        }

        /// <summary>
        /// Reads the id and description columns in SELECT order, which the GetInt64(0) and
        /// GetString(1) calls depend on. Any exception ends the loop silently, and entries already
        /// added stay in the dictionary.
        /// </summary>
        public static void LoadFromDB(ref DRDataDictionary<long, DRDataTip> tipDict)
        {
            var dbManager = DRDatabaseManager.Instance;

            try
            {
                using (var reader = dbManager.ExecuteQuery("SELECT id " +
                                                          ", description " +
                                                          "FROM tips"))
                {
                    if (reader.HasRows == true)
                    {
                        while (reader.Read() == true)
                        {
                            var id = reader.GetInt64(0);
                            var description = reader.GetString(1);

                            var tip = new DRDataTip(id, description);

                            tipDict.Add(tip.ID, tip);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
