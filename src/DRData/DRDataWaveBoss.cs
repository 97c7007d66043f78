/*
 * Boss wave data, which adds the servant level to what DRDataWaveSpecial loads. Its
 * InitializeFromDB runs after the whole base chain (the common wave query, then the fill-up count)
 * and issues one more query on the same row.
 */
using System;
using Mono.Data.Sqlite;
using static DRUtility;

namespace DRData
{
    // ボスモンスター出現イベントを行うウェーブのデータ
    /**
     * @class DRDataWaveBossクラス
     * @brief ボスモンスター出現イベントを行うウェーブのデータを定義する
     */
    public class DRDataWaveBoss : DRDataWaveSpecial
    {
        // コンストラクタ
        public DRDataWaveBoss( long id ) : base( id ) { }

        // プロパティ
        public int ServantLevel { get; private set; }

        // DBから情報を取得して初期化
        /**
         * @brief Bossのservant_levelのデータベース情報を参照してデータを定義するメソッド
         */
        public override void InitializeFromDB()
        {
            base.InitializeFromDB();

            DRDatabaseManager dbManager = DRDatabaseManager.Instance;

            try
            {
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append("SELECT servant_level FROM waves WHERE id = ");
                CommandStatementBuilder.Append(ID);

                SqliteDataReader reader = dbManager.ExecuteQuery(CommandStatementBuilder.ToString());
                if (reader.HasRows)
                {
                    reader.Read();
                    // This is column 0 because the query selects only servant_level. If the row is
                    // missing, ServantLevel keeps its default of 0.
                    ServantLevel = reader.GetInt32(0);
                }
                reader.Dispose();
            }
            catch (Exception ex) { Exception e = ex; }
            
        }
    }
}
