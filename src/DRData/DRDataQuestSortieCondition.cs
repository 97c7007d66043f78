/*
 * Describes one sortie restriction for a quest and tests a party against it. Each condition is
 * loaded from quest_sortie_conditions, and its element and class flag strings become bool arrays.
 * IsMetCondition counts the units that pass the role filters and the AND or OR flag test. It
 * succeeds when that count reaches Number.
 */
using UnityEngine;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace DRData
{
/// <summary>
/// ・クエスト出撃限定条件.
/// </summary>
public class DRDataQuestSortieCondition : ADRDatabaseInitializedData
{
	// PlayerUnitをクエスト出撃の条件用に取得してくる
	public struct Unit
	{
		public bool	IsLeader;
		public bool	IsHelper;
		public EElement	Element;
		public EClass	Class;

		public Unit(bool isLeader, bool isHelper, EElement e, EClass c)
		{
			IsLeader = isLeader;
			IsHelper = isHelper;
			Element = e;
			Class = c;
		}
	}

	public bool	IncludeLeader;		// リーダーを含む場合はtrue
	public bool	IncludeHelper;		// ヘルパーを含む場合はtrue
	public bool	IncludeOthers;		// リーダーとヘルパー以外を含む場合はtrue
	public bool[]	Elements;		// 指定属性を含むか？
	public bool[]	Classes;		// 指定クラスを含むか？
	public EConditionType	Type;	// AND条件かOR条件か？
	public int	Number;				// 合致する人数

	public DRDataQuestSortieCondition(long id, bool includeLeader, bool includeHelper, bool includeOthers, string elementFlagString, string classFlagString, EConditionType type, int number) : base(id)
	{
		IncludeLeader = includeLeader;
		IncludeHelper = includeHelper;
		IncludeOthers = includeOthers;
		Elements = DRUtility.Data.BoolListStringToArray(elementFlagString);
		Classes = DRUtility.Data.BoolListStringToArray(classFlagString);
		Type = type;
		Number = number;

		this.InitializeFromDB();
	}

	private static readonly string SELECT_ALL = "SELECT " +
		"id " +
		", include_leader " +
		", include_helper " +
		", include_other " +
		", target_trademark " +
		", target_class " +
		", target_and_or " +
		", target_number " +
		"FROM quest_sortie_conditions ";

	public override void InitializeFromDB()
	{
	}

	public override void LinkDataReferences()
	{
		base.LinkDataReferences();
	}

	public bool IsMetCondition(List<Unit> units)
	{
		int meetCount = 0;

		for (int i = 0; i < units.Count; i++) {
			Unit unit = units[i];

			// Role filters skip a unit when any role it has is excluded, and a unit that is
			// neither leader nor helper counts as other. A unit that is both leader and helper is
			// skipped if either of those roles is excluded.
			if (!this.IncludeLeader && unit.IsLeader) continue;
			if (!this.IncludeHelper && unit.IsHelper) continue;
			if (!this.IncludeOthers
				&& !unit.IsLeader
				&& !unit.IsHelper) continue;

			// Enum values are one-based against the flag arrays: an element with value 1 reads
			// Elements[0], and value 3 reads Elements[2].
			bool targetAttr = this.Elements[(int)unit.Element - 1];
			bool targetClass = this.Classes[(int)unit.Class - 1];

			bool isMeet = false;
			// A Type that is neither And nor Or leaves isMeet false, so no unit counts toward the
			// total.
			switch (this.Type) {
			case EConditionType.And:
				isMeet = (targetAttr && targetClass);
				break;
			case EConditionType.Or:
				isMeet = (targetAttr || targetClass);
				break;
			}

			if (isMeet) meetCount++;
		}
		// Example: a Number of 2 with three counted matches gives true, and a Number of 0 is met
		// even by an empty list.
		return (this.Number <= meetCount);
	}

	// ==============================================
	// staticメソッド
	// ==============================================

	/// <summary>
	/// クエスト出撃条件リストをDBから読み込む
	/// </summary>
	public static void LoadFromDB(ref DRDataDictionary<long, DRDataQuestSortieCondition> conditionDict)
	{
		DRDatabaseManager r_dbm = DRDatabaseManager.Instance;

		try {
			using (SqliteDataReader reader = r_dbm.ExecuteQuery(SELECT_ALL)) {
				if (reader.HasRows) {
					while (reader.Read()) {

						// The column indexes follow SELECT_ALL, so the reading order must match
						// that query.
						int columnIndex = 0;

						long ID = reader.GetInt64(columnIndex++);
							// The flag columns are stored as integers and are turned into bools
							// with DBIntegerToBool.
							bool includeLeader = DRUtility.Data.DBIntegerToBool(reader.GetInt32(columnIndex++));
							bool includeHelper = DRUtility.Data.DBIntegerToBool(reader.GetInt32(columnIndex++));
							bool includeOthers = DRUtility.Data.DBIntegerToBool(reader.GetInt32(columnIndex++));
							string elementFlagString = reader.GetString(columnIndex++);
							string classFlagString = reader.GetString(columnIndex++);
							EConditionType type = (EConditionType)reader.GetInt32(columnIndex++);
							int number = reader.GetInt32(columnIndex++);

						DRDataQuestSortieCondition condition = new DRDataQuestSortieCondition(ID, includeLeader, includeHelper, includeOthers, elementFlagString, classFlagString, type, number);
						conditionDict.Add(condition.ID, condition);
					}
				}
			}
		} catch (System.Exception) {
		}
	}

}

} // namespace
