/*
 * Loads one rebirth entry by id, with its optional name and its start and end times as a date
 * range, and answers whether a given time falls in that range. Columns are read by name rather
 * than by position, and LinkDataReferences has nothing to resolve.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
    public class DRDataRebirthsTable : ADRDatabaseInitializedData
    {
        public DRDataRebirthsTable(long id) : base(id)
        {
            InitializeFromDB();
        }

		/// <summary>
		/// 転生名
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// 開催期間を保有する
		/// 開催期間であっても遊べないレベルの可能性もある
		/// </summary>
		public DRDataTimeConditionDateRange DateRange { get; private set; }

		public bool IsActive(DateTime checkTime)
		{
			// When no row was found DateRange stays null, so the entry is inactive at every time.
			bool result = false;

			if (DateRange != null)
			{
				result = DateRange.IsConditionMet(checkTime);
			}

			return result;
		}

        public override void InitializeFromDB()
        {
            var manager = DRDatabaseManager.Instance;

            try
            {
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append("SELECT name, start_at, end_at FROM rebirths WHERE id = ");
                CommandStatementBuilder.Append(ID);
                SqliteDataReader reader = manager.ExecuteQuery(CommandStatementBuilder.ToString());
                if (reader.HasRows == true)
                {
                    reader.Read();

					// nameカラムはnull許容
					Name = reader.IsDBNull(reader.GetOrdinal("name")) == true 
						? string.Empty : reader["name"].ToString();

					// Both times are read as text through ToString on the column value before
					// StringToDateTime parses them.
					DateTime timeStart = DRUtility.Data.StringToDateTime(reader["start_at"].ToString());
					DateTime timeEnd = DRUtility.Data.StringToDateTime(reader["end_at"].ToString());

					DateRange = new DRDataTimeConditionDateRange(timeStart, timeEnd);
                }
                else
                {
                }
                reader.Dispose();
            }
            catch (Exception)
            {
            }
        }

        public override void LinkDataReferences()
        {
        }
    }
}
