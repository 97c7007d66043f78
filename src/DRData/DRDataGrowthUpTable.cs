/*
 * Loads level-to-value growth tables from a database table whose name and type column are chosen
 * by the caller. LoadFromDB first reads the distinct (name, type) pairs and then creates one
 * DRDataGrowthUpTable per pair. Each constructor runs its own query for the level and value rows
 * whose type column equals its ID. The result is one level-keyed dictionary per type, added to the
 * caller's dictionary under the type ID.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace DRData
{
    public class DRDataGrowthUpTable : ADRDatabaseInitializedData
    {
        public string Name { get; private set; }
        public DRDataDictionary<int, int> ValueDict { get; private set; }

        private string _tableName;
        private string _typeColumn;

        public DRDataGrowthUpTable(string tableName, string typeColumn, long id, string name)
            : base(id)
        {
            Name = name;
            ValueDict = new DRDataDictionary<int, int>();
            _tableName = tableName;
            _typeColumn = typeColumn;
            InitializeFromDB();
        }

        /// <summary>
        /// Wraps a name in double quotes and doubles any quote inside it, which is the SQLite form
        /// for identifiers. A null name becomes an empty quoted identifier. Example: my"tab becomes
        /// "my""tab".
        /// </summary>
        static string QuoteIdentifier(string identifier)
        {
            return "\"" + (identifier ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }

        public override void InitializeFromDB()
        {
            // Cleared so that re-running the load replaces the earlier levels instead of adding to
            // them.
            ValueDict.Clear();

            var ddm = DRDatabaseManager.Instance;
            try
            {
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append("SELECT level, value FROM ");
                CommandStatementBuilder.Append(QuoteIdentifier(_tableName));
                CommandStatementBuilder.Append(" WHERE ");
                CommandStatementBuilder.Append(QuoteIdentifier(_typeColumn));
                CommandStatementBuilder.Append(" = ");
                // The ID is a number appended directly, and only the two names go through quoting.
                CommandStatementBuilder.Append(ID);
                using (SqliteDataReader reader = ddm.ExecuteQuery(CommandStatementBuilder.ToString()))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // fields
                            int level = Convert.ToInt32(reader["level"].ToString());
                            int value = Convert.ToInt32(reader["value"].ToString());
                            ValueDict.Add(level, value);
                        }
                    }
                    else
                    {
                        // no hit
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// リンクするデータ参照
        /// </summary>
        public override void LinkDataReferences()
        {
            base.LinkDataReferences();
        }

        public static void LoadFromDB(ref DRDataDictionary<int, DRDataGrowthUpTable> growthUpTableDict, string tableName, string typeColumn)
        {
            var ddm = DRDatabaseManager.Instance;

            // The pairs are buffered in two parallel lists, where index i of one matches index i
            // of the other. Tables are built only after the reader is disposed, so each
            // constructor's query runs with this reader already closed.
            List<string> growthUpNameList = new List<string>();
            List<int> growthUpTableIdList = new List<int>();

            try
            {
                using (SqliteDataReader reader = ddm.ExecuteQuery(string.Format("SELECT DISTINCT name, {0} FROM {1}", QuoteIdentifier(typeColumn), QuoteIdentifier(tableName))))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            int index = 0;
                            growthUpNameList.Add(reader.GetString(index));
                            ++index;

                            growthUpTableIdList.Add(reader.GetInt32(index));
                            ++index;
                        }
                    }
                    else
                    {
                    }
                }

                // Growth Up Tableの作成
                for (int i = 0; i < growthUpTableIdList.Count; i++)
                {
                    string name = growthUpNameList[i];
                    int id = growthUpTableIdList[i];

                    // ひとつのGrowthUpTableを作る
                    DRDataGrowthUpTable growthUp = new DRDataGrowthUpTable(tableName, typeColumn, id, name);
                    growthUpTableDict.Add(id, growthUp);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
