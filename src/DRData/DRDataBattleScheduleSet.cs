/*
 * Builds battle schedule sets from the battle_schedules table, one set per wave. Rows are grouped
 * by wave_id, and each group's row ids become the set's schedule IDs. The set's own ID is the wave
 * ID, which is the key DRDataWave.LinkDataReferences passes to GetBattleScheduleSet. Schedule
 * objects are resolved later by LinkDataReferences, which the inherited ScheduleList getter calls
 * on first access. Exceptions in either loader are caught and dropped, leaving partial or null
 * results.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Text;

namespace DRData
{
    // バトルスケジュールセットのデータ
    public class DRDataBattleScheduleSet : DRDataScheduleSet<DRDataBattleSchedule>
    {
        // データベースから情報を読みだすためのSQL(INSERT以外)
        static private readonly string SELECT_ALL = "SELECT id , wave_id FROM battle_schedules ";

        // コンストラクタ
        public DRDataBattleScheduleSet( long id, List<long> scheduleIDList ) : base( id )
        {
            // Only IDs are kept here. The base constructor runs first and calls InitializeFromDB,
            // which does nothing in this class.
            _scheduleIDList = scheduleIDList;
        }
        
        // DBから情報を取得して初期化
        public override void InitializeFromDB( ) {
        }

        // 関連するデータの参照を保持（生成後1回だけ呼んでください）
        public override void LinkDataReferences( )
        {
            // The list is rebuilt on each call, in _scheduleIDList order. Each ID is looked up as
            // a battle schedule, that is, one of the battle_schedule_id groups built by
            // DRDataBattleSchedule.LoadFromDB.
            _scheduleList = new List<DRDataBattleSchedule>();
            var questManager = DRDataManager.Instance.QuestManager;
            for( int i = 0; i < _scheduleIDList.Count; ++i ) 
            {
                _scheduleList.Add( questManager.GetBattleSchedule( _scheduleIDList[i] ) );
            }
        }

        // データベースから全ての情報を読みだす（情報管理側から呼び出し）
        public static void LoadFromDB( ref DRDataDictionary<long, DRDataBattleScheduleSet> battleScheduleSetDict )
        {
            DRDatabaseManager dbManager = DRDatabaseManager.Instance;

            // IDで仕分け
            DRDataDictionary<long, List<long>> scheduleIDListDict = new DRDataDictionary<long, List<long>>();

            try {
                using( SqliteDataReader reader = dbManager.ExecuteQuery( SELECT_ALL ) ) {
                    if(reader.HasRows) {

                        while(reader.Read()) {

                            long id = reader.GetInt64(0);
                            long waveId = reader.GetInt64(1);


                            // A null lookup marks the first row seen for this wave. For example,
                            // rows (id 5, wave 100) and (6, 100) end as 100 → [5, 6].
                            List<long> scheduleIDList = scheduleIDListDict.DRGetValue( waveId, false );
                            if( scheduleIDList == null )
                            {
                                scheduleIDList = new List<long>();
                                scheduleIDListDict.Add( waveId, scheduleIDList );
                            }
                            scheduleIDList.Add(id);

                        }
                    }
                }
            } catch( Exception ex ) { Exception e = ex; }

            // バトルスケジュールインスタンスを作成してセット
            foreach( var keyValue in scheduleIDListDict )
            {
                // The key is the wave ID, so one set exists for each wave that has schedule rows.
                // A wave with no rows gets no set.
                DRDataBattleScheduleSet battleScheduleSet = new DRDataBattleScheduleSet( keyValue.Key, keyValue.Value );
                battleScheduleSetDict.Add( battleScheduleSet.ID, battleScheduleSet );
            }
        }

        // データベースから情報を読みだす（情報管理側から呼び出し）
        public static DRDataBattleScheduleSet LoadFromDB( long waveID )
        {
            DRDatabaseManager dbManager = DRDatabaseManager.Instance;
            DRDataBattleScheduleSet battleScheduleSet = null;

            try {

                // コマンド作成
                StringBuilder commandBuilder = new StringBuilder( SELECT_ALL );
                // The query filters by wave. The result is null when the wave has no schedule rows
                // or the query fails.
                commandBuilder.AppendFormat( " WHERE wave_id={0} ", waveID );
                
                // データベース使用開始
                using ( SqliteDataReader reader = dbManager.ExecuteQuery( commandBuilder.ToString() ) )
                {
                    if( reader.HasRows )
                    {
                        List<long> scheduleIDList = new List<long>();

                        while(reader.Read()) 
                        {
                            scheduleIDList.Add( reader.GetInt64(0) );
                        }

                        // バトルスケジュールセットインスタンスを作成
                        battleScheduleSet = new DRDataBattleScheduleSet( waveID, scheduleIDList );

                    }
                }
            } catch( Exception ex ) { Exception e = ex; }

            return battleScheduleSet;
        }
    }
}
