/*
 * Holds a named reward set and its rewards, loaded either eagerly or on first use. When
 * DRDataManager.PreloadData is false the constructor skips the database. The first read of Name or
 * RewardList then calls PostInitialize, which queries the set and its rewards and then links them
 * into DRReward objects. Rewards wait as three parallel raw lists, in reward id order, until
 * LinkDataReferences builds RewardList from them.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using UnityEngine;

namespace DRData
{
	public class DRDataRewardSet : ADRDatabaseInitializedData
	{
		public DRDataRewardSet(long id)
			: base(id)
		{
			_rewardList = new List<DRReward>();

			// テーブル容量チューンナップ対策
			// 事前読み込みフラグによってRewardの初期化であるInitializeFromDBまでの
			// ロード対象にせず、必要となった各Warmだけがロードする方式を
			// とることによって大幅なデータ時获物削減を実現する。
			if (DRDataManager.PreloadData == true)
			{
				InitializeFromDB();
			}
			else
			{
				// While this is false, the first read of Name or RewardList triggers the load.
				_initialized = false;
			}
		}

		protected bool _initialized;

		protected void PostInitialize()
		{
			InitializeFromDB();
			// Linking must come after loading, since LinkDataReferences returns early while
			// _initialized is false.
			LinkDataReferences();
		}
		
		public string Name {
			get {
				if (!_initialized) {
					PostInitialize();
				}
				
				return _name;
			}
		}
		public List<DRReward> RewardList {
			get {
				if (!_initialized) {
					PostInitialize();
				}
				
				return _rewardList;
			}
		}
		
		private string _name;
		private List<DRReward> _rewardList;

		private List<ERewardType> _rewardTypeList = new List<ERewardType>();
		private List<long> _rewardIDList = new List<long>();
		private List<int> _rewardAmountList = new List<int>();

		public override void InitializeFromDB()
		{
			var manager = DRDatabaseManager.Instance;

			_rewardTypeList.Clear();
			_rewardIDList.Clear();
			_rewardAmountList.Clear();

			try
			{
				// リワードセットの名称
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT name FROM reward_sets WHERE id = ");
				CommandStatementBuilder.Append(ID);
				SqliteDataReader reader = manager.ExecuteQuery(CommandStatementBuilder.ToString());
				if (reader.HasRows == true)
				{
					reader.Read();

					_name = reader.GetString(0);
				}
				else
				{
					Debug.LogWarning(String.Format("could not load RewardSet data from database for dbid=[{0}]", ID));
				}
				reader.Dispose();

				reader = manager.ExecuteQuery("SELECT parent_type , parent_id , amount FROM rewards WHERE reward_set_id = " + ID + " ORDER BY id");
				if (reader.HasRows == true)
				{
					while (reader.Read())
					{
						int col = 0;
						// -----parent_type
						_rewardTypeList.Add((ERewardType)reader.GetInt32(col));
						col++;
						// -----parent_id
						_rewardIDList.Add(reader.GetInt64(col));
						col++;
						// -----amount
						_rewardAmountList.Add(reader.GetInt32(col));
						col++;
					}
				}
				reader.Dispose();
			}
			catch (Exception)
			{
			}

			// Set even when a query throws, so the accessors do not retry a failed load.
			_initialized = true;
		}

		public override void LinkDataReferences()
		{
			if (_initialized == false)
			{
				return;
			}

			DRDataManager manager = DRDataManager.Instance;

			DRDataEconomyManager dataEconomyManager = manager.EconomyManager;

			// ロード少減対象としているDRReward
			// 確定のタイミングで必要な形で分離して取得する
			_rewardList.Clear();
			for (int i = 0; i < _rewardTypeList.Count; ++i)
			{
				// Index i of the three raw lists together describes one reward row.
				DRReward reward = dataEconomyManager.GenerateReward(_rewardTypeList[i], _rewardIDList[i], _rewardAmountList[i]);
				_rewardList.Add(reward);
			}

		}
	}
}
