using Mono.Data.Sqlite;
using static DRUtility;

namespace DRData
{
    // エリートモンスター出現イベントを行うウェーブのデータ
    public class DRDataWaveElite : DRDataWaveBasic
    {
        // コンストラクタ
        public DRDataWaveElite( long id ) : base( id ) { }
    }
}
