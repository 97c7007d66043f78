/*
 * Base for the event wave types, such as DRDataWaveBoss. It adds the fill-up enemy count, read
 * from fill_reinforcement_amount. Its InitializeFromDB runs the common wave query first, then
 * reads this one column for the same ID.
 */
using Mono.Data.Sqlite;

namespace DRData
{
    // イベントウェーブの基底クラス
    public abstract class DRDataWaveSpecial : DRDataWave
    {
        // コンストラクタ
        public DRDataWaveSpecial( long id ) : base( id ) { }

        // プロパティ
        public int FillUpEnemyCount { get; private set; }


        // DBから情報を取得して初期化
        public override void InitializeFromDB( ) 
        {
            base.InitializeFromDB();

            DRDatabaseManager dbManager = DRDatabaseManager.Instance;

            try {
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append( "SELECT fill_reinforcement_amount FROM waves WHERE id = " );
                CommandStatementBuilder.Append( ID );

                SqliteDataReader reader = dbManager.ExecuteQuery( CommandStatementBuilder.ToString() );
                if( reader.HasRows ) {
                    int index = 0;
                    reader.Read();
                    // If no row exists, the count stays at 0.
                    FillUpEnemyCount = reader.GetInt32( index ); ++index;
                }
                reader.Dispose();
            } catch( System.Exception ex ) { System.Exception e = ex; }
        }
    }
}
