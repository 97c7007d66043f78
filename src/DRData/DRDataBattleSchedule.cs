/*
 * Builds battle schedules from the battle_schedule_lots table. Each distinct battle_schedule_id
 * becomes one DRDataBattleSchedule, and its entries are the lot rows that carry that ID. Loading
 * stores only the lot IDs. LinkDataReferences later turns them into entry objects through the
 * quest manager, and the EntryList getter from DRDataSchedule calls it on first access while the
 * list is still null. Both LoadFromDB overloads catch and drop any exception, so a failed query
 * gives an empty, partial or null result instead of an error.
 */
using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Text;

namespace DRData
{
    // バトルスケジュールセットのデータ
    public class DRDataBattleSchedule : DRDataSchedule<DRDataBattleScheduleEntry>
    {
        // データベースから情報を読みだすためのSQL(INSERT以外)
        static private readonly string SELECT_ALL = "SELECT id , battle_schedule_id FROM battle_schedule_lots ";

        // コンストラクタ
        public DRDataBattleSchedule( long id, List<long> entryIDList ) : base( id )
        {
            // The base constructor has already run and called the empty InitializeFromDB. The ID
            // list is attached after that and stays unresolved until linking.
            _entryIDList = entryIDList;
        }
        
        // DBから情報を取得して初期化
        public override void InitializeFromDB( )
        {
        }

        // 関連するデータの参照を保持（生成後1回だけ呼んでください）
        public override void LinkDataReferences( )
        {
            // A new list is made on each call, so calling this again rebuilds the list instead of
            // appending to it. Entries keep the order of _entryIDList, and whatever
            // GetBattleScheduleEntry returns is stored as it is.
            _entryList = new List<DRDataBattleScheduleEntry>();
            var questManager = DRDataManager.Instance.QuestManager;
            for( int i = 0; i < _entryIDList.Count; ++i ) 
            {
                _entryList.Add( questManager.GetBattleScheduleEntry( _entryIDList[i] ) );
            }
        }

        // データベースから全ての情報を読みだす（情報管理側から呼び出し）
        public static void LoadFromDB( ref DRDataDictionary<long, DRDataBattleSchedule> battleScheduleDict )
        {
            DRDatabaseManager dbManager = DRDatabaseManager.Instance;

            // IDで仕分け
            DRDataDictionary<long, List<long>> entryIDListDict = new DRDataDictionary<long, List<long>>();

            try {
                using( SqliteDataReader reader = dbManager.ExecuteQuery( SELECT_ALL ) ) {
                    if(reader.HasRows) {

                        while(reader.Read()) {

                            long id = reader.GetInt64(0);
                            long battleScheduleID = reader.GetInt64(1);


                            // Rows are grouped by schedule ID, and a null result means this
                            // schedule ID has not been seen yet. For example, rows (id 10,
                            // schedule 1), (11, 1) and (12, 2) end as 1 → [10, 11] and 2 → [12].
                            List<long> entryIDList = entryIDListDict.DRGetValue( battleScheduleID, false );
                            if( entryIDList == null )
                            {
                                entryIDList = new List<long>();
                                entryIDListDict.Add( battleScheduleID, entryIDList );
                            }
                            entryIDList.Add(id);

                        }
                    }
                }
            } catch( Exception ex ) { Exception e = ex; }

            // バトルスケジュールインスタンスを作成してセット
            foreach( var keyValue in entryIDListDict )
            {
                // The schedule's ID is the battle_schedule_id key, not a lot id. The lot ids
                // become its entry IDs in the order the reader returns them, and that order is
                // left to SQLite because the query has no ORDER BY.
                DRDataBattleSchedule battleSchedule = new DRDataBattleSchedule( keyValue.Key, keyValue.Value );
                battleScheduleDict.Add( battleSchedule.ID, battleSchedule );
            }
        }

        // データベースから情報を読みだす（情報管理側から呼び出し）
        public static DRDataBattleSchedule LoadFromDB( long battleScheduleID )
        {
            DRDatabaseManager dbManager = DRDatabaseManager.Instance;
            DRDataBattleSchedule battleSchedule = null;

            try {

                // コマンド作成
                StringBuilder commandBuilder = new StringBuilder( SELECT_ALL );
                // The query filters on the schedule ID, and column 0 of each row is the lot id.
                // With no rows, battleSchedule stays null, so callers get null for an unknown ID.
                commandBuilder.AppendFormat( " WHERE battle_schedule_id={0} ", battleScheduleID );
                
                // データベース使用開始
                using ( SqliteDataReader reader = dbManager.ExecuteQuery( commandBuilder.ToString() ) )
                {
                    if( reader.HasRows )
                    {
                        List<long> entryIDList = new List<long>();

                        while(reader.Read()) 
                        {
                            entryIDList.Add( reader.GetInt64(0) );
                        }

                        // バトルスケジュールセットインスタンスを作成
                        battleSchedule = new DRDataBattleSchedule( battleScheduleID, entryIDList );

                    }
                }
            } catch( Exception ex ) { Exception e = ex; }

            return battleSchedule;
        }
    }
}
