/*
 * Base data for a schedule entry, with a row number and a unit count that subclasses set. Both the
 * initialize step and the link step are empty here.
 */
using Mono.Data.Sqlite;

namespace DRData
{
    // スケジュールエントリーの基底データ
    public class DRDataScheduleEntry : ADRDatabaseInitializedData
    {
        // プロパティ
        public int RowNumber { get; protected set; }
        public int UnitCount { get; protected set; }

        // コンストラクタ
        public DRDataScheduleEntry( long id ) : base( id ) { InitializeFromDB(); }
        
        // DBから情報を取得して初期化
        public override void InitializeFromDB( ) {
        }

        // 関連するデータの参照を保持（生成後1回だけ呼んでください）
        public override void LinkDataReferences( )
        {
        }
    }
}
