/*
 * Represents a quest tip that holds just an ID and a URL, loaded from quest_tips. The table can be
 * read whole into a dictionary keyed by tip ID or fetched one row at a time. Both paths build
 * instances through CreateInstance, so its column order must match SELECT_ALL.
 */
using UnityEngine;
using Mono.Data.Sqlite;

namespace DRData
{
/// <summary>
/// クエストTips（基幹部分）.
/// </summary>
public class DRDataQuestTip : ADRDatabaseInitializedData
{

	public DRDataQuestTip(long id, string url) : base(id)
	{
		this.URL = url;
	}

	private static readonly string SELECT_ALL = "SELECT " +
		"id " +
		", url " +
		"FROM quest_tips ";

	/// <summary>
	/// URL.
	/// </summary>
	public string URL {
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

	/// <summary>
	/// クエストTipsをDBから全件読み込む.
	/// </summary>
	public static void LoadFromDB(ref DRDataDictionary<long, DRDataQuestTip> questTipsDict)
	{
		DRDatabaseManager r_dbm = DRDatabaseManager.Instance;

		try {
			using (SqliteDataReader reader = r_dbm.ExecuteQuery(DRDataQuestTip.SELECT_ALL)) {
				if (reader.HasRows) {
					while (reader.Read()) {
						// Any exception ends the load silently, and tips added so far are kept.
						DRDataQuestTip questTip = DRDataQuestTip.CreateInstance(reader);
						questTipsDict.Add(questTip.ID, questTip);
					}
				}
			}
		} catch (System.Exception) {
		}
	}

	/// <summary>
	/// クエストTipsDBをDBから取得する.
	/// </summary>
	public static DRDataQuestTip LoadFromDB(long id)
	{
		DRDatabaseManager r_dbm = DRDatabaseManager.Instance;
		DRDataQuestTip dataQuestTip = null;

		try {
			// 実行クエリの生成
			System.Text.StringBuilder cmd = new System.Text.StringBuilder(DRDataQuestTip.SELECT_ALL);
			// Only the first row of the filtered result is read.
			cmd.AppendFormat(" WHERE id={0} ", id);

			using (SqliteDataReader reader = r_dbm.ExecuteQuery(cmd.ToString())) {
				if (reader.HasRows) {
					// 本来Readは1件の筈
					reader.Read();
					dataQuestTip = DRDataQuestTip.CreateInstance(reader);
				}
			}
		} catch (System.Exception) {
		}

		// This is null when no row matches or when any exception occurs.
		return dataQuestTip;
	}

	/// <summary>
	/// 指定リーダを元にクエストTipsデータのインスタンスを生成する.
	/// </summary>
	private static DRDataQuestTip CreateInstance(Mono.Data.Sqlite.SqliteDataReader reader)
	{
		int columnIndex = 0;
		// The reads take id and then url, matching the column order of SELECT_ALL.
		long id = reader.GetInt64(columnIndex++);
		string url = reader.GetString(columnIndex++);

        return new DRDataQuestTip(id, url);
	}
}

} // namespace
