/*
 * Loads the options master table into DRDataOption records that hold only an id and a name. Each
 * row of one query becomes a record added to the caller's dictionary. Any exception is swallowed,
 * so rows read before a failure stay in the dictionary.
 */
using System;
using System.Text;

using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataOption : ADRDatabaseInitializedData
	{
		public DRDataOption(long id, string name) : base(id)
		{
			Name = name;
		}
		
		/// <summary>
		/// Name
		/// </summary>
		/// <value>The name.</value>
		public string Name
		{
			get;
			protected set;
		}

		/// <summary>
		/// Records are built completely from the query row, so reloading or linking a single record
		/// has nothing to do.
		/// </summary>
		public override void InitializeFromDB()
		{
		}

		public override void LinkDataReferences ()
		{
		}

		public static void LoadFromDB(ref DRDataDictionary<long, DRDataOption> optionDict)
		{
			// DBマネージャ取得
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
			
			try
			{
				// 一個もデータが登録されていない場合もあるので、NULLチェックする必要がある
				using (SqliteDataReader sqliteDataReader = databaseManager.ExecuteQuery("SELECT id, name FROM options"))
				{
					if (sqliteDataReader.HasRows)
					{
						while (sqliteDataReader.Read()) 
						{
							int dbColumnIndex = 0;
							// Columns are read by position, so the order must stay as in the
							// SELECT: id first, then name.
							long id = sqliteDataReader.GetInt64(dbColumnIndex);
							++dbColumnIndex;
							string name = sqliteDataReader.GetString(dbColumnIndex);
							++dbColumnIndex;

							DRDataOption dataOption = new DRDataOption(id, name);
							
							optionDict.Add(dataOption.ID, dataOption);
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
