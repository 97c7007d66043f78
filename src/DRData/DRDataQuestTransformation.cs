/*
 * Maps ranges of a quest's clear count to a name, loaded from quest_transformations into a
 * dictionary keyed by record ID. A NULL upper bound in the table becomes an open-ended range:
 * IsEndless is set and ClearCountTo is left at 0. Callers must therefore check IsEndless before
 * using the upper bound.
 */
using UnityEngine;
using Mono.Data.Sqlite;

namespace DRData
{
/// <summary>
/// ・クエスト状態変化データ（クリア回数と名前の紐付け）.
/// </summary>
public class DRDataQuestTransformation : ADRDatabaseInitializedData
{

	public DRDataQuestTransformation(long id, long questID, int clearCountFrom, System.Nullable<int> clearCountTo, string name) : base(id)
	{
		this.QuestID = questID;
		this.ClearCountFrom = clearCountFrom;
		this.Name = name;

		// Example: a from of 5 with a NULL to gives IsEndless true and ClearCountTo 0, while 5 to
		// 9 gives IsEndless false and ClearCountTo 9.
		if (clearCountTo == null) {
			this.IsEndless = true;
			this.ClearCountTo = 0;
		}
		else {
			this.IsEndless = false;
			this.ClearCountTo = clearCountTo.Value;
		}
	}

	private static readonly string SELECT_ALL = "SELECT " +
		"id " +
		", quest_id " +
		", clear_count_from " +
		", clear_count_to " +
		", name " +
		"FROM quest_transformations ";

	/// <summary>
	/// クエストID.
	/// </summary>
	public long	QuestID {
		get; private set;
	}

	/// <summary>
	/// 状態変更したクリア回数（回数から）.
	/// </summary>
	public int ClearCountFrom {
		get; private set;
	}

	/// <summary>
	/// 状態変更したクリア回数（回数まで）.
	/// </summary>
	public int ClearCountTo {
		get; private set;
	}

	/// <summary>
	/// 名称.
	/// </summary>
	public string Name {
		get; private set;
	}

	/// <summary>
	/// 回数上限がないかどうか.
	/// </summary>
	public bool IsEndless {
		get; private set;
	}

	public override void InitializeFromDB()
	{
	}

	public override void LinkDataReferences()
	{
		base.LinkDataReferences();
	}

	// ==============================================
	// staticメソッド
	// ==============================================

	// 指定のクエスト状態変化データをDBから読み込む
	public static void LoadFromDB(ref DRDataDictionary<long, DRDataQuestTransformation> transformDict)
	{
		DRDatabaseManager r_dbm = DRDatabaseManager.Instance;

		try {
			// Any exception from the query or from a row ends the load without logging, and
			// transformations already added stay.
			using (SqliteDataReader reader = r_dbm.ExecuteQuery(DRDataQuestTransformation.SELECT_ALL)) {
				if (reader.HasRows) {
					// 取得できればコンテナへ格納していく
					while (reader.Read()) {
						DRDataQuestTransformation transform = DRDataQuestTransformation.CreateInstance(reader);
						transformDict.Add(transform.ID, transform);
					}
				}
			}
		} catch (System.Exception) {
		}
	}

	private static DRDataQuestTransformation CreateInstance(Mono.Data.Sqlite.SqliteDataReader reader)
	{
		int columnIndex = 0;
		// Columns are read in SELECT_ALL order, and the id columns are read as 32-bit values and
		// widened to long.
		long id = reader.GetInt32(columnIndex++);
		long questID = reader.GetInt32(columnIndex++);
		int clearFrom = reader.GetInt32(columnIndex++);
		// The null check reads the column at index columnIndex, and columnIndex moves on only after that.
		System.Nullable<int> clearTo = (reader.IsDBNull(columnIndex) ? null : (System.Nullable<int>)reader.GetInt32(columnIndex));
		columnIndex ++;
		string name = reader.GetString(columnIndex++);

		return new DRDataQuestTransformation(id, questID, clearFrom, clearTo, name);
	}
}

} // namespace
