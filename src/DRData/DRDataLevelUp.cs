/*
 * Holds one row of the levels table: a level, its experience value and an optional reward set.
 * LoadFromDB adds each row to the caller's dictionary keyed by level rather than by row ID. The
 * reward set is fetched from the economy manager only when RewardSet is first read.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
    public class DRDataLevelUp : ADRDatabaseInitializedData
    {
        public int Level { get; private set; }
        public int Exp { get; private set; }
        /// <summary>
        /// With no reward set ID the getter returns null and never links. With an ID, it links on
        /// each read until the lookup gives a non-null set.
        /// </summary>
        public DRDataRewardSet RewardSet { get { if (_rewardSetID != null && _rewardSet == null) { LinkDataReferences(); } return _rewardSet; } }

        DRDataRewardSet _rewardSet;
        long? _rewardSetID;

        public DRDataLevelUp(long id, int level, int exp, long? rewardSetID)
            : base(id)
        {
            Level = level;
            Exp = exp;
            _rewardSetID = rewardSetID;
        }

        public override void InitializeFromDB()
        {
        }

        public override void LinkDataReferences()
        {
            if (_rewardSetID != null)
            {
                _rewardSet = DRDataManager.Instance.EconomyManager.GetRewardSet((long)_rewardSetID);
            }
        }

        public static void LoadFromDB(ref DRDataDictionary<int, DRDataLevelUp> levelUpDict)
        {
            DRDatabaseManager ddm = DRDatabaseManager.Instance;

            try
            {
                using (SqliteDataReader reader = ddm.ExecuteQuery("SELECT id, level, exp, reward_set_id FROM levels"))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            int index = 0;
                            long id = reader.GetInt64(index);
                            ++index;
                            int level = reader.GetInt32(index);
                            ++index;
                            int exp = reader.GetInt32(index);
                            ++index;
                            // reward_set_id may be NULL. IsDBNull is checked first so that a
                            // missing reward becomes a null ID.
                            long? rewardSetID = reader.IsDBNull(index) ? (long?)null : reader.GetInt64(index);
                            ++index;

                            DRDataLevelUp levelUp = new DRDataLevelUp(id, level, exp, rewardSetID);
                            // Keyed by Level, so lookups go by level number and not by the id
                            // column.
                            levelUpDict.Add(levelUp.Level, levelUp);
                        }
                    }
                    else
                    {
                        // no hit
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
