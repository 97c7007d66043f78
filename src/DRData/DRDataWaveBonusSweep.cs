using Mono.Data.Sqlite;
using static DRUtility;

namespace DRData
{
    // 入手イベントを行うウェーブのデータ
    public class DRDataWaveBonusSweep : DRDataWaveSpecial
    {
        // コンストラクタ
        public DRDataWaveBonusSweep( long id ) : base( id ) { }
    }
}
