/*
 * Holds one row of battle_schedule_lots as a schedule entry: its line (RowNumber), its enemy count
 * (UnitCount) and an optional priority enemy unit ID. CreateInstance maps a reader row to an
 * instance and is shared by both LoadFromDB overloads, so its column order must match SELECT_ALL.
 * The priority unit is resolved lazily: PriorityUnit calls LinkDataReferences, and that fetches
 * the unit from the unit manager only when an ID is present.
 */
using Mono.Data.Sqlite;
using System;
using System.Text;

namespace DRData
{
    // バトルスケジュールエントリーデータ
    public class DRDataBattleScheduleEntry : ADRDatabaseInitializedData
    {
		private DRDataEnemyUnit _priorityUnit = null;
		/// <summary>
		/// This is null when unit_priority is NULL. In that case PriorityUnit stays null and never
		/// triggers linking.
		/// </summary>
		private long? _priorityUnitID = null;

        // バトルスケジュールエントリーデータをSELECTするためのSQL文
        static private readonly string SELECT_ALL = "SELECT id , line , enemy_count , unit_priority FROM battle_schedule_lots ";


        // プロパティ
        public int RowNumber { get; private set; }
        public int UnitCount { get; private set; }
		public DRDataEnemyUnit PriorityUnit {
			get {
				// Linking is retried on every read while the ID is set but no unit has been found.
				// An ID with no matching unit therefore costs a manager lookup on each access.
				if(_priorityUnit == null && _priorityUnitID != null ) { LinkDataReferences(); }
				return _priorityUnit;
			}
		}


        // コンストラクタ
        public DRDataBattleScheduleEntry( long id, int rowNumber, int unitCount, long? priorityUnitID ) : base(id) 
        {
            RowNumber = rowNumber;
            UnitCount = unitCount;
            _priorityUnitID = priorityUnitID;
        }

        // DBから情報を取得して初期化
        public override void InitializeFromDB( ) {
        }

        // 関連するデータの参照を保持（生成後1回だけ呼んでください）
        public override void LinkDataReferences( )
        {
            DRDataManager manager = DRDataManager.Instance;
			if( _priorityUnitID != null ) { _priorityUnit = manager.UnitManager.GetEnemyUnit( (long)_priorityUnitID ); }
        }

        // データベースから全ての情報を読みだす（情報管理側から呼び出し）
        public static void LoadFromDB( ref DRDataDictionary<long, DRDataBattleScheduleEntry> battleScheduleEntryDict )
        {
            DRDatabaseManager dbManager = DRDatabaseManager.Instance;

            try {
                using( SqliteDataReader reader = dbManager.ExecuteQuery( SELECT_ALL ) ) {
                    if(reader.HasRows) {

                        while(reader.Read()) {

                            DRDataBattleScheduleEntry battleScheduleEntry = CreateInstance( reader );
                            battleScheduleEntryDict.Add( battleScheduleEntry.ID, battleScheduleEntry );
                        }
                    }
                }
            } catch( Exception ex ) { Exception e = ex; }
        }

        // データベースから情報を読みだす（情報管理側から呼び出し）
        public static DRDataBattleScheduleEntry LoadFromDB( long id )
        {
            DRDatabaseManager dbManager = DRDatabaseManager.Instance;
            DRDataBattleScheduleEntry battleScheduleEntry = null;

            try {

                // コマンド作成
                StringBuilder commandBuilder = new StringBuilder( SELECT_ALL );
                commandBuilder.AppendFormat( " WHERE id={0} ", id );
                
                // データベース使用開始
                using ( SqliteDataReader reader = dbManager.ExecuteQuery( commandBuilder.ToString() ) )
                {
                    if( reader.HasRows )
                    {
                        // Only the first row is read, and any further rows are ignored.
                        reader.Read();
                        battleScheduleEntry = CreateInstance( reader );
                    }
                }
            } catch( Exception ex ) { Exception e = ex; }

            return battleScheduleEntry;
        }

        // インスタンスを作る
        static private DRDataBattleScheduleEntry CreateInstance( SqliteDataReader reader )
        {
            int idx = 0;

            long id = reader.GetInt64(idx); ++idx;
            int row = reader.GetInt32(idx); ++idx;
            int unitCount = reader.GetInt32(idx); ++idx;
			// The index order follows SELECT_ALL: id, line, enemy_count, unit_priority. A NULL
			// unit_priority becomes a null ID rather than 0, which keeps "no priority unit"
			// distinct from unit ID 0.
			long? priorityUnitID = reader.IsDBNull(idx) ? (long?)null : reader.GetInt64(idx); ++idx;

			return new DRDataBattleScheduleEntry( id, row, unitCount, priorityUnitID );
        }
    }
}
