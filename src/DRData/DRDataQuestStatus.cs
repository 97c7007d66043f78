/*
 * Holds the player's progress on one quest, read from user_quests by record ID, and derives
 * display states from it. LoadFromDB first collects the player's record IDs, then builds each
 * status, and each constructor runs its own query. LinkDataReferences must run afterwards: it
 * resolves the quest, works out special clearance, and sets the daily status from the quest
 * manager's daily ID lists. The DailyStatus getter may later reset that status when the day
 * changes.
 */
using UnityEngine;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using System.Linq;

namespace DRData
{
public class DRDataQuestStatus : ADRDatabaseInitializedData
{
	private EQuestDailyStatus _dailyStatus;
	/// <summary>
	/// The best clear time is stored as ticks, and it is null when the column is NULL.
	/// </summary>
	private System.Nullable<long>	_bestRecord;
	private bool	_isNew = false;

	// 特別クリア済なら true
	private bool	_isSpecialCleared;

	private long	_questID = -1;
	
	public DRDataQuestStatus(long id) : base(id)
	{
		this.InitializeFromDB();
	}

	public EQuestStatus Status {
		get {
			EQuestStatus status = EQuestStatus.NotCleared;

			// Priority runs New, then SpecialCleared, then Cleared, then NotCleared, so a new
			// quest reports New even if its special conditions are cleared.
			if (_isNew) {
				status = EQuestStatus.New;
			}
			else if (_isSpecialCleared) {
				status = EQuestStatus.SpecialCleared;
			}
			else if (this.ClearCount > 0) {
				status = EQuestStatus.Cleared;
			}

			return status;
		}
	}
	
	public int	ClearCount {
		get; private set;
	}

	/// <summary>
	/// 最短クリアタイム.
	/// </summary>
	public System.Nullable<System.TimeSpan> BestRecord {
		get {
			// TimeSpan(long) takes ticks, so a stored 10,000,000 becomes one second.
			return (_bestRecord == null ? null : (System.Nullable<System.TimeSpan>)new System.TimeSpan(_bestRecord.Value));
		}
	}

	public DRDataQuest	Quest {
		get; private set;
	}

	public EQuestDailyStatus DailyStatus {
		get {
			if (_dailyStatus == EQuestDailyStatus.Cleared) {
				// 日付が変わっていた場合は未クリア扱い
				DRDataQuestManager qm = DRDataManager.Instance.QuestManager;

				// This compares the last daily update with the server date. A last update on day
				// 100 while today is day 101 resets a Cleared status to NotCleared, and the year
				// comparison catches the day-of-year wraparound.
				if (qm.LastUpdateDailyQuestStatus.DayOfYear < DRServerTime.Time.Date.DayOfYear
				|| qm.LastUpdateDailyQuestStatus.Year < DRServerTime.Time.Date.Year) {
					_dailyStatus = EQuestDailyStatus.NotCleared;
				}
			}

			return _dailyStatus;
		}
	}

	public override void InitializeFromDB()
	{
		DRDatabaseManager r_dbm = DRDatabaseManager.Instance;

		try {
			// 実行クエリの生成
			this.CommandStatementBuilder.Length = 0;
			// The shared builder is emptied first so that an earlier statement does not prefix
			// this one.
			this.CommandStatementBuilder.Append("SELECT quest_id , clear_count , best_record FROM user_quests WHERE id = ");
			this.CommandStatementBuilder.Append(this.ID);

			using (SqliteDataReader reader = r_dbm.ExecuteQuery(this.CommandStatementBuilder.ToString())) {
				if (reader.HasRows) {
					int columnIndex = 0;

					reader.Read();
					_questID = reader.GetInt64(columnIndex);
					columnIndex ++;
					ClearCount = reader.GetInt32(columnIndex);
					columnIndex++;
					_bestRecord = (reader.IsDBNull(columnIndex) ? null : (System.Nullable<long>)reader.GetInt64(columnIndex));
					columnIndex++;

				}
			}
		} catch (System.Exception) {
		}

		// A negative stored clear count marks the quest as new, and the clear count is then
		// reported as zero.
		if (this.ClearCount < 0) {
			_isNew = true;
			this.ClearCount = 0;
		}
		else {
			_isNew = false;
		}
	}

	public override void LinkDataReferences()
	{
        this.Quest = DRDataManager.Instance.QuestManager.GetQuest(_questID);

		// 特別クリアしているかどうかを調べる.
		_isSpecialCleared = (this.Quest == null
			|| this.Quest.SpecialClearConditionRewardList == null
			|| this.Quest.SpecialClearConditionRewardList.Count == 0)
			? false : this.Quest.SpecialClearConditionRewardList.TrueForAll(x => x.Status == DRDataQuest.ESpecialClearConditionStatus.Cleared);

		this.UpdateDailyStatus();
	}

	/// <summary>
	/// デイリークエストのステータス更新.
	/// </summary>
	public void UpdateDailyStatus()
	{
		// Non-daily quests stay NotDaily. A daily quest defaults to Finished unless its ID is in
		// the cleared or the not-cleared list, and the cleared list is checked first.
		_dailyStatus = EQuestDailyStatus.NotDaily;
		if (this.Quest != null && this.Quest.IsDaily) {
			_dailyStatus = EQuestDailyStatus.Finished;

			// デイリークエストに存在するか？
			DRDataQuestManager qm = DRDataManager.Instance.QuestManager;
			if (qm.ClearedDailyQuestIDs != null && qm.ClearedDailyQuestIDs.Contains(this.Quest.ID)) {
				_dailyStatus = EQuestDailyStatus.Cleared;
			}
			else if (qm.NotClearedDailyQuestIDs != null && qm.NotClearedDailyQuestIDs.Contains(this.Quest.ID)) {
				_dailyStatus = EQuestDailyStatus.NotCleared;
			}
		}
	}


	// ==============================================
	// staticメソッド
	// ==============================================

	// 指定のクエストステータス管理データをDBから読み込む
	public static void LoadFromDB(ref DRDataDictionary<long, DRDataQuestStatus> questStatusDict)
	{
		DRDatabaseManager r_dbm = DRDatabaseManager.Instance;

		// IDだけ先に取得しておく
		List<long> idList = new List<long>();
		try {
			long playerID = DRDataUserManager.PlayerID;

			// 実行クエリの生成
			string query = "SELECT id FROM user_quests WHERE user_id = " + playerID;

			using (SqliteDataReader reader = r_dbm.ExecuteQuery(query)) {
				if (reader.HasRows) {
					while (reader.Read()) {
						idList.Add(reader.GetInt64(0));
					}
				}
			}
		} catch (System.Exception) {
		}

		foreach (long id in idList) {
			questStatusDict.Add(id, new DRDataQuestStatus(id));
		}
	}

}

} // namespace
