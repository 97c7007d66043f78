/*
 * Groups the sortie conditions attached to one quest and decides whether a party may sortie.
 * IsMetCondition turns player units into the role-tagged form that DRDataQuestSortieCondition
 * expects, then requires every referenced condition to pass. Sets are loaded from
 * quest_sortie_condition_sets, each with a comma-separated list of condition IDs, and are stored
 * keyed by quest ID rather than by set ID.
 */
using UnityEngine;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace DRData
{
/// <summary>
/// クエスト出撃条件セットデータ.
/// </summary>
public class DRDataQuestSortieConditionSet : ADRDatabaseInitializedData
{
		
	#region 内部変数
	
	/// <summary>
	/// These are the IDs of the conditions to check, and they are resolved through the quest
	/// manager each time IsMetCondition runs.
	/// </summary>
	private long[] _conditionIDs;
	
	#endregion  // 内部変数

	public DRDataQuestSortieConditionSet(long id, long quest_id, string description, long[] conditionIDs) : base(id)
	{
		this.QuestID = quest_id;
		this.Description = description;
		_conditionIDs = conditionIDs;
		this.InitializeFromDB();
	}

	/// <summary> クエストID. </summary>
	public long QuestID {
		get; private set;
	}

	/// <summary> 出撃条件の説明文. </summary>
	public string Description {
		get; private set;
	}

	public override void InitializeFromDB()
	{
	}

	public override void LinkDataReferences()
	{
		base.LinkDataReferences();
	}

	public bool IsMetCondition(List<DRDataPlayerUnitInstance> units)
	{
		// When the quest parameters turn this check off, every party passes.
		if (!DRDataManager.Instance.ParameterManager.QuestParameters.DoSortieConditionCheck)
		{
			return true;
		}

		List<DRDataQuestSortieCondition.Unit> formattedUnits = new List<DRDataQuestSortieCondition.Unit>();

		for (int i = 0; i < units.Count; i++) {
			// Position decides the role: the first unit is leader and the last is helper, so a
			// single-unit list makes that unit both.
			bool isLeader = (i == 0);
			bool isHelper = (i == (units.Count - 1));	// 最後の一枚がヘルパーとして扱われる
			EElement element = units[i].Element;
			EClass unitClass = units[i].Class;

			DRDataQuestSortieCondition.Unit unit = new DRDataQuestSortieCondition.Unit(isLeader, isHelper, element, unitClass);
			formattedUnits.Add(unit);
		}

		// The loop stops at the first failing condition, and an empty ID array passes.
		for (int i = 0; i < _conditionIDs.Length; i++) {
			DRDataQuestSortieCondition condition = DRDataManager.Instance.QuestManager.GetQuestSortieCondition(_conditionIDs[i]);
			if (!condition.IsMetCondition(formattedUnits)) {
                return false; 
            }
		}

		return true;
	}

	// ==============================================
	// staticメソッド
	// ==============================================

	// クエスト出撃条件セットデータをすべてDBから読み込む
	public static void LoadFromDB(ref DRDataDictionary<long, DRDataQuestSortieConditionSet> conditionSetDict)
	{
		DRDatabaseManager r_dbm = DRDatabaseManager.Instance;

		try {
			// 実行クエリの生成
			string query = "SELECT " +
				"id " +
				", quest_id " +
				", description " +
				", condition_ids " +
				"FROM quest_sortie_condition_sets ";

			using (SqliteDataReader reader = r_dbm.ExecuteQuery(query)) {
				if (reader.HasRows) {
					// 取得できればコンテナへ格納していく
					while (reader.Read()) {
						int columnIndex = 0;

						// Any exception ends the load silently, and sets already added stay.
						long instance_id = reader.GetInt64(columnIndex++);
						long quest_id = reader.GetInt64(columnIndex++);
						string description = reader.GetString(columnIndex++);
						long[] conditionIDs = DRUtility.Data.StringCSVToLongArray(reader.GetString(columnIndex++));

						DRDataQuestSortieConditionSet instance = new DRDataQuestSortieConditionSet(instance_id, quest_id, description, conditionIDs);

						// The dictionary is keyed by QuestID, so lookups go by quest and not by
						// the set's own id.
						conditionSetDict.Add(instance.QuestID, instance);
					}
				}
			}
		} catch (System.Exception) {
		}
	}
}

} // namespace
