using Mono.Data.Sqlite;
using DRUtility;

namespace DRData
{
    // レアモンスター出現イベントを行うウェーブのデータ
    public class DRDataWaveBonusRareMonster : DRDataWaveSpecial
    {
        // コンストラクタ
        public DRDataWaveBonusRareMonster( long id ) : base( id ) { }
    }
}
