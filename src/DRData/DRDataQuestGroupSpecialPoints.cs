/*
 * Holds one player's current points and already-rewarded points for a single quest group, read
 * from user_quest_group_special_points; the object's ID is the quest group ID. The constructor
 * queries at once, and LoadFromDB builds one object per row. DRDataQuestGroupSpecialPointTable
 * links these records and compares them against its reward thresholds.
 */
using System;
using Mono.Data.Sqlite;
using static DRUtility;
using UnityEngine;

namespace DRData
{
    /// <summary>
    /// クエストグループごとの特殊ポイント情報を扱う
    /// </summary>
    public class DRDataQuestGroupSpecialPoints : ADRDatabaseInitializedData
    {
        /// <summary>
        /// クエストグループIDから特殊ポイント情報を取る
        /// </summary>
        /// <param name="questGroupID">クエストグループID</param>
        public DRDataQuestGroupSpecialPoints( long questGroupID )
            : base(questGroupID)
        {
            // Loading happens during construction, so Points and RewardedPoints can be read
            // straight away.
            InitializeFromDB();
        }

        /// <summary>
        /// 現在ポイント
        /// </summary>
        public int Points { get; private set; }

        /// <summary>
        /// 報酬受け取り済みポイント
        /// </summary>
        public int RewardedPoints { get; private set; }

        /// <summary>
        /// DBから特殊ポイント情報だけある状態にする
        /// </summary>
        public override void InitializeFromDB()
        {
            var dbManager = DRDatabaseManager.Instance;

            try
            {
                // If several rows match, the loop leaves the last row's values; with no rows, both
                // stay 0. Exceptions are caught and dropped.
                using ( var reader = dbManager.ExecuteQuery( "SELECT point , rewarded_point FROM user_quest_group_special_points WHERE quest_group_id = " + this.ID ) )
                {
                    if ( reader.HasRows )
                    {
                        while ( reader.Read() )
                        {
                            this.Points = reader.GetInt32( 0 );
                            this.RewardedPoints = reader.GetInt32( 1 );
                        }
                    }
                }
            }
            catch ( Exception )
            {
            }
        }

        /// <summary>
        /// データの参照を貼る
        /// </summary>
        public override void LinkDataReferences()
        {
            base.LinkDataReferences();
        }

        /// <summary>
        /// 特殊ポイント情報辞書を作る
        /// </summary>
        /// <param name="specialPointDict">特殊ポイント情報辞書</param>
        public static void LoadFromDB( ref DRDataDictionary<long,DRDataQuestGroupSpecialPoints> specialPointDict )
        {
            var dbManager = DRDatabaseManager.Instance;
            try
            {
                // One query lists the group IDs. Each new object then issues its own query for its
                // values while this reader is still open.
                using ( var reader = dbManager.ExecuteQuery( "SELECT quest_group_id FROM user_quest_group_special_points " ) )
                {
                    if ( reader.HasRows )
                    {
                        while ( reader.Read() )
                        {
                            int i = 0;
                            long questGroupID = reader.GetInt64( i ); ++i;
                            DRDataQuestGroupSpecialPoints specialPoints = new DRDataQuestGroupSpecialPoints( questGroupID );
                            specialPointDict.Add( questGroupID, specialPoints );
                        }
                    }
                }
            }
            catch ( Exception )
            {
            }
        }
    }
}
