using Mono.Data.Sqlite;
using static DRUtility;

namespace DRData
{
    // レアモンスター出現イベントを行うウェーブのデータ
    public class DRDataWaveBonusRareMonster : DRDataWaveSpecial
    {
        // コンストラクタ
        public DRDataWaveBonusRareMonster( long id ) : base( id ) { }
    }
}
