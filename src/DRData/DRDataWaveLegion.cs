/*
 * Reinforcement wave data. On top of the fever skill and helper wave from DRDataWaveBasic, it
 * reads the horizontal and vertical speeds of the support units. InitializeFromDB runs the base
 * chain first and then its own query on the same wave row.
 */
using System;
using Mono.Data.Sqlite;
using static DRUtility;

namespace DRData
{
    // 援軍の出現イベントを行うウェーブのデータ
    public class DRDataWaveLegion : DRDataWaveBasic
    {
        // コンストラクタ
        public DRDataWaveLegion( long id ) : base( id ) { }

        // Legion観点での情報
        public float SupportSpeedHorizontal { get; private set; }
        public float SupportSpeedVertical { get; private set; }


        // DBから情報を取得して初期化
        public override void InitializeFromDB( ) 
        {
            base.InitializeFromDB();

            DRDatabaseManager dbManager = DRDatabaseManager.Instance;

            try {
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append( "SELECT reinforcement_speed_x , reinforcement_speed_y FROM waves WHERE id = " );
                CommandStatementBuilder.Append( ID );

                SqliteDataReader reader = dbManager.ExecuteQuery( CommandStatementBuilder.ToString() );
                if( reader.HasRows ) {
                    int index = 0;
                    reader.Read();
                    // A NULL speed column or a missing row leaves the speed at 0. Values that are
                    // not NULL go through the same DBIntegerToFloat conversion as the base wave
                    // speeds.
                    SupportSpeedHorizontal = reader.IsDBNull( index ) ? 0 : reader.GetInt32( index ).DBIntegerToFloat(); ++index;
                    SupportSpeedVertical   = reader.IsDBNull( index ) ? 0 : reader.GetInt32( index ).DBIntegerToFloat(); ++index;
                }
                reader.Dispose();
            } catch( Exception ex ) { Exception e = ex; }
        }
    }
}
