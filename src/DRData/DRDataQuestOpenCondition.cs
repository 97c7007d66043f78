/*
 * Records that a quest needs another quest cleared a given number of times, and bulk-loads every
 * such record from quest_open_conditions into a dictionary keyed by record ID. IsCleared resolves
 * the referenced quest through the quest manager on first use and compares that quest's clear
 * count with the required one.
 */
using UnityEngine;
using Mono.Data.Sqlite;

namespace DRData
{
/// <summary>
/// ・クエスト開放条件データ.
/// 本クラスは、どのクエストがどのクエストに対して条件を持つかのデータであり、
/// クエストの開放判定を行うクラスではありません。
/// </summary>
public class DRDataQuestOpenCondition : ADRDatabaseInitializedData
{
	private DRDataQuest	_quest;

	public DRDataQuestOpenCondition(long id, long questID, int clearCount) : base(id)
	{
		this.QuestID = questID;
		this.ClearCount = clearCount;
	}

	// 条件クエストID.
	public long QuestID {
		get; private set;
	}

	// クリア回数.
	public int ClearCount {
		get; private set;
	}

	// 消化しているか？
	public bool IsCleared {
		get {
			if (_quest == null) this.LinkDataReferences();
			// Example: a required ClearCount of 3 with the quest cleared 3 times gives true, and
			// cleared twice gives false.
			return (_quest.ClearCount >= this.ClearCount);
		}
	}

	public override void InitializeFromDB()
	{
	}

	public override void LinkDataReferences()
	{
		_quest = DRDataManager.Instance.QuestManager.GetQuest(this.QuestID);
	}


	// ==============================================
	// staticメソッド
	// ==============================================

	/// <summary>
	/// ・クエスト開放条件をDBからロードする.
	/// </summary>
	public static void LoadFromDB(ref DRDataDictionary<long, DRDataQuestOpenCondition> openConditionDict)
	{
		DRDatabaseManager r_dbm = DRDatabaseManager.Instance;

		try {
			// 実行クエリの生成
			string query = "SELECT " +
				"id " +
				", quest_id " +
				", clear_count " +
				"FROM quest_open_conditions ";

			using (SqliteDataReader reader = r_dbm.ExecuteQuery(query)) {
				if (reader.HasRows) {
					// 取得できればコンテナへ格納していく
					while (reader.Read()) {
						// columnIndex:ロード条件クエリの順番
						int columnIndex = 0;
						long ID = reader.GetInt64(columnIndex++);
						long quest_id = reader.GetInt64(columnIndex++);
						int clear_count = reader.GetInt32(columnIndex++);

						DRDataQuestOpenCondition instance = new DRDataQuestOpenCondition(ID, quest_id, clear_count);
						openConditionDict.Add(instance.ID, instance);
					}
				}
			}
		} catch (System.Exception e) {
			// Any exception stops the load and is logged, and rows added before it stay in the
			// dictionary.
			Debug.LogException(e);
		}
	}
}

} // namespace
