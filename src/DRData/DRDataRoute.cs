/*
 * Holds a quest route: its grade, gold cap, wave list and gold reward. LoadFromDB first reads the
 * quest_routes_waves link table into lists of wave IDs per route, then reads quest_routes and
 * hands each route its list. Waves and the gold reward are resolved lazily: WaveList and GainGold
 * call LinkDataReferences while their field is null. That call rebuilds the wave list from the
 * quest manager and searches the reward set for a gold item.
 */
using UnityEngine;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace DRData
{
/// <summary>
/// ・クエストルートデータ.
/// </summary>
public class DRDataRoute : ADRDatabaseInitializedData
{

	public DRDataRoute(long id, int grade, int goldMax, System.Nullable<long> gainGoldID, List<long> waveIDs) : base(id)
	{
		this.Grade = grade;
		this.GoldMax = goldMax;
		_gainGoldID = gainGoldID;
		_waveIDs = waveIDs;
	}

	/// <summary>
	/// ルートに含まれるWave一覧.
	/// </summary>
	public List<DRDataWave> WaveList {
		get {
			// Linking rebuilds both the wave list and the gold reward, not only the wave list.
			if (_waveList == null) LinkDataReferences();
			return _waveList;
		}
	}

	/// <summary>
	/// グレード.
	/// </summary>
	public int Grade {
		get; private set;
	}

	/// <summary>
	/// ゴールド量の上限.
	/// </summary>
	public int GoldMax {
		get; private set;
	}

	/// <summary>
	/// Waveの数.
	/// </summary>
	public int WaveCount {
		// This counts the stored IDs, so it needs no linking.
		get { return _waveIDs.Count; }
	}


	/// <summary>
	/// クリア報酬のお金.
	/// </summary>
	public DRRewardItem GainGold {
		get {
			// This stays null when the route has no reward set or the set holds no gold item, so
			// each read then links again.
			if (_gainGold == null) LinkDataReferences();
			return _gainGold;
		}
	}
    public DRRewardItem _gainGold;


	private System.Nullable<long>	_gainGoldID;
	private List<DRDataWave>	_waveList;
	private List<long>	_waveIDs;


	public override void InitializeFromDB()
	{
	}

	public override void LinkDataReferences()
	{
		_waveList = new List<DRDataWave>();
		DRDataQuestManager qm = DRDataManager.Instance.QuestManager;

		for (int i = 0; i < _waveIDs.Count; i++) {
			// Waves keep the order of _waveIDs, which is the row order of the link table.
			_waveList.Add(qm.GetWave(_waveIDs[i]));
		}

		if (_gainGoldID != null) {
			DRDataEconomyManager eco = DRDataManager.Instance.EconomyManager;
			DRDataRewardSet rewardSet = eco.GetRewardSet(_gainGoldID.Value);

			// This takes the first reward item whose item type is Gold, and rewards that are not
			// items are skipped.
			foreach (DRReward reward in rewardSet.RewardList) {
				if (!(reward is DRRewardItem)) continue;

				DRRewardItem ri = reward as DRRewardItem;
				if (ri.Item.Type == EItemType.Gold) {
					_gainGold = ri;
					break;
				}
			}
		}
	}

	// ==============================================
	// staticメソッド
	// ==============================================

	// 指定のクエストルートデータをDBから読み込む
	public static void LoadFromDB(ref DRDataDictionary<long, DRDataRoute> routeDict)
	{
		DRDatabaseManager r_dbm = DRDatabaseManager.Instance;

		DRDataDictionary<long, List<long>> routeWaveIDDict = new DRDataDictionary<long, List<long>>();
		// Wave IDs must be gathered before the routes are built, because each constructor takes
		// its own list.
		DRDataRoute.LoadWaveCountFromDB(ref routeWaveIDDict);

		try {
			// 実行クエリの生成
			string query = "SELECT " +
				"id " +
				", grade " +
				", gold_amount_limit " +
				", reward_set_id " +
				"FROM quest_routes ";

			using (SqliteDataReader reader = r_dbm.ExecuteQuery(query)) {
				if (reader.HasRows) {
					// 取得できればコンテナへ格納していく
					while (reader.Read()) {
						// columnIndex:ロード条件クエリの順番
						int columnIndex = 0;

						long ID = reader.GetInt64(columnIndex);
						columnIndex++;
						int grade = reader.GetInt32(columnIndex);
						columnIndex++;
						int goldMax = reader.GetInt32(columnIndex);
						columnIndex++;
						// A NULL reward_set_id becomes null, which means the route has no gold
						// reward.
						System.Nullable<long> gainGoldID = (reader.IsDBNull(columnIndex) ? null : (System.Nullable<long>)reader.GetInt64(columnIndex));
						columnIndex++;

						List<long> waves = routeWaveIDDict.DRGetValue(ID, true);

						DRDataRoute instance = new DRDataRoute(ID, grade, goldMax, gainGoldID, waves);
						routeDict.Add(instance.ID, instance);
					}
				}
			}
		} catch (System.Exception) {
		}
	}

	/// <summary>
	/// ・クエストルートデータに該当する、waveIDリストをDBから読み込む.
	/// </summary>
	private static void LoadWaveCountFromDB(ref DRDataDictionary<long, List<long>> waveIDDict)
	{
		DRDatabaseManager r_dbm = DRDatabaseManager.Instance;

		try {
			// 実行クエリの生成
			string query = "SELECT quest_route_id , wave_id FROM quest_routes_waves ";

			using (SqliteDataReader reader = r_dbm.ExecuteQuery(query)) {
				if (reader.HasRows) {
					// 取得できればコンテナへ格納していく
					while (reader.Read()) {
						// columnIndex:ロード条件クエリの順番
						int columnIndex = 0;

						long route_id = reader.GetInt64(columnIndex);
						columnIndex++;
						long wave_id = reader.GetInt64(columnIndex);
						columnIndex++;

						// Rows are grouped by route: the first row for a route creates and
						// registers its list, and later rows append to it. Example: the rows
						// (1,10), (1,11) and (2,20) give route 1 the list [10, 11] and route 2 the
						// list [20].
						List<long> waveList = waveIDDict.DRGetValue(route_id, false);
						if (waveList == null) {
							waveList = new List<long>();
							waveIDDict.Add(route_id, waveList);
						}

						waveList.Add(wave_id);
					}
				}
			}
		} catch (System.Exception) {
		}
	}

}

} // namespace
