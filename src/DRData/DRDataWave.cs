/*
 * Defines the common wave data and a factory that builds the matching wave subclass for a row of
 * the waves table. LoadFromDB reads only id and wave_type, then CreateInstance constructs the
 * subclass. Its constructor calls the virtual InitializeFromDB, and each override calls its base
 * first, so one wave is filled by a chain of per-ID queries, from this class down to the concrete
 * type. Battle schedules are linked lazily through BattleScheduleList, and Formation is looked up
 * again on every read.
 */
using System;
using Mono.Data.Sqlite;
using System.Text;
using static DRUtility;

namespace DRData
{
    // ウェーブの基底データ
    public abstract class DRDataWave : ADRDatabaseInitializedData
    {
        // コンストラクタ
        public DRDataWave( long id ) : base( id )
        {
            // InitializeFromDB is virtual, so this runs the most derived override before any
            // subclass constructor body has run. The subclass constructors shown have empty
            // bodies, so the values queried here stay in place.
            InitializeFromDB();
        }


        // Wave情報取得用SQL文
        static private readonly string SELECT_ALL = "SELECT id , wave_type FROM waves ";

        // プロパティ
        public EWaveType Type { get; private set; }
        /// <summary>
        /// This is not cached: each read asks the quest manager again, using _formationID, which
        /// InitializeFromDB sets to the wave's own ID.
        /// </summary>
        public DRDataBattleFormation Formation { get { return DRDataManager.Instance.QuestManager.GetBattleFormation( _formationID ); } }

        // フォーメーション
        private long _formationID;

        // バトルスケジュール
        private DRDataBattleScheduleSet _battleScheduleSet; 
        /// <summary>
        /// The set is linked on first read while it is null. If the quest manager has no set for
        /// this wave ID, the property returns null, and each later read retries the lookup.
        /// </summary>
        public System.Collections.Generic.List<DRDataBattleSchedule> BattleScheduleList { get { if(_battleScheduleSet == null) LinkDataReferences(); return ( _battleScheduleSet == null ) ? null : _battleScheduleSet.ScheduleList; } }
        
        // ウェーブ観点での情報
        public int BGMID { get; private set; }
        public int Experience { get; private set; }
        public float SpeedHorizontal { get; private set; }
        public float SpeedVertical { get; private set; }
        public int DeadlineDamage { get; private set; }
        public int StartRenditionID { get; private set; }
        public string StartRenditionText { get; private set; }
        public int AppearanceRendition { get; private set; }
        public float BattleScheduleInterval { get; private set; }


        // DBから情報を取得して初期化
        public override void InitializeFromDB( ) 
        {
            DRDatabaseManager dbManager = DRDatabaseManager.Instance;

            try {
                // The same builder is used by every override in the InitializeFromDB chain, so it
                // is cleared before each query.
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append( "SELECT wave_type , bgm_id , start_rendition , start_rendition_text , appearance_rendition , " );
                CommandStatementBuilder.Append( "battle_schedule_interval , wave_speed_x , wave_speed_y , exp , dead_line_damage " );
                CommandStatementBuilder.Append( "FROM waves WHERE id = " );
                CommandStatementBuilder.Append( ID );

                using( SqliteDataReader reader = dbManager.ExecuteQuery( CommandStatementBuilder.ToString() ) )
                {
                    // With no row for this ID, every property keeps its default of 0 or null, and
                    // no error is raised.
                    if( reader.HasRows ) {
                        int index = 0;
                        reader.Read();
                        Type                  = (EWaveType)reader.GetInt32( index ); ++index;
                        BGMID                 = reader.GetInt32( index );            ++index;
                        // The rendition columns may be NULL and fall back to 0 or null. The read
                        // order must match the column order of the SELECT above.
                        StartRenditionID      = reader.IsDBNull( index ) ? 0 : reader.GetInt32( index );             ++index;
                        StartRenditionText    = reader.IsDBNull( index ) ? null : reader.GetString( index );           ++index;
                        AppearanceRendition   = reader.IsDBNull( index ) ? 0 : reader.GetInt32( index );   ++index;
                        BattleScheduleInterval= reader.GetInt32( index ).DBIntegerToFloat();; ++index;
                        SpeedHorizontal       = reader.GetInt32( index ).DBIntegerToFloat();;          ++index;
                        SpeedVertical         = reader.GetInt32( index ).DBIntegerToFloat();;         ++index;
                        Experience            = reader.GetInt32( index );            ++index;
                        DeadlineDamage        = reader.GetInt32( index );            ++index;
                    }
                }
            } catch( Exception ex ) { Exception e = ex; }


            // This is set after the try block, even when the query failed or found nothing, so
            // Formation looks up by the wave's own ID in every case.
            _formationID = ID;
        }

        // 関連するデータの参照を保持（生成後1回だけ呼んでください）
        public override void LinkDataReferences( )
        {
            var manager = DRDataManager.Instance;
            // The schedule set is keyed by wave ID, which matches how
            // DRDataBattleScheduleSet.LoadFromDB groups rows by wave_id.
            _battleScheduleSet = manager.QuestManager.GetBattleScheduleSet( ID );
        }

        // データベースから全ての情報を読みだす（情報管理側から呼び出し）
        public static void LoadFromDB( ref DRDataDictionary<long, DRDataWave> waveDict )
        {
            DRDatabaseManager dbManager = DRDatabaseManager.Instance;

            try {
                using( SqliteDataReader reader = dbManager.ExecuteQuery( SELECT_ALL ) ) {
                    if(reader.HasRows) {

                        while(reader.Read()) {

                            // タイプで分岐
                            long id = reader.GetInt64(0);
                            // Only the type is needed here. Constructing the subclass runs its own
                            // queries for the remaining columns, so loading the table issues
                            // several queries per wave.
                            EWaveType type = (EWaveType)reader.GetInt32(1);
                            DRDataWave wave = CreateInstance( id, type );
                            // A type that CreateInstance does not handle gives null; that row
                            // is skipped.
                            if( wave == null ) {
                                continue;
                            }
                            waveDict.Add( wave.ID, wave );
                        }
                    }
                }
            } catch( Exception ex ) { Exception e = ex; }
        }

        // データベースから情報を読みだす（情報管理側から呼び出し）
        public static DRDataWave LoadFromDB( long id )
        {
            DRDatabaseManager dbManager = DRDatabaseManager.Instance;
            DRDataWave wave = null;

            try {

                // コマンド作成
                StringBuilder commandBuilder = new StringBuilder( SELECT_ALL );
                commandBuilder.AppendFormat( " WHERE id={0} ", id );
                
                // データベース使用開始
                using ( SqliteDataReader reader = dbManager.ExecuteQuery( commandBuilder.ToString() ) )
                {
                    if( reader.HasRows )
                    {
                        reader.Read();
                        // Column 1 is wave_type. The id parameter is reused instead of reading
                        // column 0.
                        EWaveType type = (EWaveType)reader.GetInt32(1);
                        wave = CreateInstance( id, type );
                    }
                }
            } catch( Exception ex ) { Exception e = ex; }

            return wave;
        }

        // タイプからインスタンスを作る
        static private DRDataWave CreateInstance( long id, EWaveType type )
        {
            // This stays null for any wave type not listed below. The bulk loader skips such rows
            // and the single loader returns null.
            DRDataWave instance = null;

            switch( type )
            {
            case EWaveType.BonusRareMonster: instance = new DRDataWaveBonusRareMonster( id ); break;
            case EWaveType.BonusSweep:       instance = new DRDataWaveBonusSweep( id ); break;
            case EWaveType.Boss:             instance = new DRDataWaveBoss( id ); break;
            case EWaveType.Elite:            instance = new DRDataWaveElite( id ); break;
            case EWaveType.Legion:           instance = new DRDataWaveLegion( id ); break;
            }

            return instance;
        }
    }
}
