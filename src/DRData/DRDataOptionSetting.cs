/*
 * Wraps one row of user_options: its integer value, owning user id and option id. Each record
 * queries its own row when it is constructed, so LoadFromDB runs one query for the ids plus one
 * more per row. ReplaceOptionSetting in DRDataMiscManager calls InitializeFromDB again to refresh
 * an existing record.
 */
using System;

using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataOptionSetting : ADRDatabaseInitializedData
	{
		public DRDataOptionSetting(long id) : base(id)
		{
			// The row is loaded immediately, so a new record already holds its Value, UserID and
			// option id.
			InitializeFromDB();
		}

		public override void InitializeFromDB()
		{
			// DBマネージャ取得
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
			
			try
			{
				var stringBuilder = CommandStatementBuilder;
				// The builder is reused, so its length is reset before the statement is appended.
				stringBuilder.Length = 0;
				stringBuilder.Append("SELECT value, user_id, option_id ");
				stringBuilder.Append("FROM user_options ");
				stringBuilder.Append("WHERE id = ");
				stringBuilder.Append(ID);
				
				// 一個もデータが登録されていない場合もあるので、NULLチェックする必要がある
				using (SqliteDataReader sqliteDataReader = databaseManager.ExecuteQuery(CommandStatementBuilder.ToString()))
				{
					if (sqliteDataReader.HasRows)
					{
						// Only the first row is read, because the lookup is by id. With no row,
						// Value, UserID and the option id stay 0, so OptionType is UnKnown.
						sqliteDataReader.Read();
						
						Value = sqliteDataReader.GetInt32(0);
						UserID = sqliteDataReader.GetInt64(1);
						_optionID = sqliteDataReader.GetInt64(2);
					}
				}
			}
			catch(Exception)
			{
			}
		}

		public override void LinkDataReferences ()
		{
		}

		public EOptionSettingType OptionType
		{
			get
			{
				// Only option ids 1 and 2 have a type; any other id, including 0 from a missing
				// row, maps to UnKnown.
				switch (_optionID) {
				case 1:
					return EOptionSettingType.PushNotification;
				case 2:
					return EOptionSettingType.GachaWinnerUserName;
				default:
					return EOptionSettingType.UnKnown;
				}
			}
		}
		
		public int Value
		{
			get;
			protected set;
		}

		public long UserID
		{
			get;
			protected set;
		}

		private long _optionID;

		public static void LoadFromDB(ref DRDataDictionary<long, DRDataOptionSetting> optionSettingDict)
		{
			// DBマネージャ取得
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
			
			try
			{
				// 一個もデータが登録されていない場合もあるので、NULLチェックする必要がある
				using (SqliteDataReader sqliteDataReader = databaseManager.ExecuteQuery("SELECT id FROM user_options "))
				{
					if (sqliteDataReader.HasRows)
					{
						while (sqliteDataReader.Read()) 
						{
							// データ生成
							DRDataOptionSetting dataOptionSetting = new DRDataOptionSetting(sqliteDataReader.GetInt64(0));

							optionSettingDict.Add(dataOptionSetting.ID, dataOptionSetting);
						}
					}
					else
					{
					}
				}
			}
			catch(Exception)
			{
			}
		}
	}
}
