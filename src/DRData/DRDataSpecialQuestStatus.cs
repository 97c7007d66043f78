/*
 * Reads the player's special quest point for one quest group from user_quest_groups at
 * construction, using the object's ID as the quest group ID.
 */
using UnityEngine;
using Mono.Data.Sqlite;

namespace DRData
{
/// <summary>
/// 特別なクエストステータス管理データ.
/// ユーザー固有のポイントを管理する.
/// </summary>
public class DRDataSpecialQuestStatus : ADRDatabaseInitializedData
{

	public DRDataSpecialQuestStatus(long id) : base(id)
	{
		this.InitializeFromDB();
	}

	public int Point {
		get; private set;
	}

	public override void InitializeFromDB()
	{
		DRDatabaseManager r_dbm = DRDatabaseManager.Instance;

		try {
			// 実行クエリの生成
			this.CommandStatementBuilder.Length = 0;
			this.CommandStatementBuilder.Append("SELECT special_quest_point FROM user_quest_groups WHERE quest_group_id = ");
			this.CommandStatementBuilder.Append(this.ID);
			using (SqliteDataReader reader = r_dbm.ExecuteQuery(this.CommandStatementBuilder.ToString())) {
				if (reader.HasRows) {
					reader.Read();
					// Point stays 0 when no row matches or when the query throws.
					this.Point = reader.GetInt32(0);
				}
			}
		} catch (System.Exception) {
		}
	}

	public override void LinkDataReferences()
	{
	}
}

} // namespace
