/*
 * Tracks which master equipment the player has ever held, with one object per
 * user_equipment_records row. Construction loads the row's equipment ID. LoadFromDB gathers only
 * the current player's record IDs and then builds one object for each, and LinkDataReferences has
 * nothing to resolve.
 */
using System;
using System.Collections.Generic;
using static DRUtility;
namespace DRData
{
    /// <summary>
    /// ユーザーの所持したことある装備のレアリティを記憶しておく。使用状態とかとは無関係なのでユーザ装備に登録しない用のクラス
    /// </summary>
    public class DRDataUserEquipmentRecords : ADRDatabaseInitializedData
    {
        /// <summary>
        /// 基本データ
        /// </summary>
        private long _equipment_id;

        /// <summary>
        /// レコードIDから初期化する
        /// </summary>
        /// <param name="id"></param>
        public DRDataUserEquipmentRecords(long id)
            : base(id)
        {
            // Loads immediately, so the row must exist when the object is built; otherwise
            // EquipmentId stays 0.
            this.InitializeFromDB();
        }

        /// <summary>
        /// idから装備のIDを取得する
        /// </summary>
        public long EquipmentId
        {
            get { return this._equipment_id; }
            private set { this._equipment_id = value; }
        }

        /// <summary>
        /// レコードデータベースから初期化
        /// </summary>
        public override void InitializeFromDB()
        {
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            try
            {
                this.CommandStatementBuilder.Length = 0;
                this.CommandStatementBuilder.Append("SELECT equipment_id  ");
                this.CommandStatementBuilder.Append("FROM user_equipment_records WHERE id = ");
                this.CommandStatementBuilder.Append(this.ID);

                using (Mono.Data.Sqlite.SqliteDataReader reader = databaseManager.ExecuteQuery(this.CommandStatementBuilder.ToString()))
                {
                    if (reader.HasRows)
                    {
                        int index = 0;
                        reader.Read();
                        // Only the first row is read, and the record is identified by its
                        // equipment ID alone.
                        this.EquipmentId = reader.GetInt64(index); index++;
                    }
                    //わざわざreaderを開っぱなしにしておくと不味いと思ったのでdispose()する
                    reader.Dispose();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// データベースでリンク(しなくても良い)
        /// </summary>
        public override void LinkDataReferences()
        {

        }

        /// <summary>
        /// ユーザーが所持している装備の所持履歴を格納する
        /// </summary>
        /// <param name="equipmentRecordDict">読み込んだ情報を格納する場所</param>
        public static void LoadFromDB(ref DRDataDictionary<long, DRDataUserEquipmentRecords> equipmentRecordDict)
        {
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            List<long> iDs = new List<long>();
            try
            {
                // Filtered by DRDataUserManager.PlayerID, so records of other users are never
                // loaded.
                using (Mono.Data.Sqlite.SqliteDataReader reader = databaseManager.ExecuteQuery("SELECT id FROM user_equipment_records WHERE user_id = " + DRDataUserManager.PlayerID))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            iDs.Add(reader.GetInt64(0));
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            //所持しているリストをクラス分けしてリストに格納
            for (int i = 0; i < iDs.Count; i++)
            {
                // Objects are built after the reader is closed because each constructor runs its
                // own query; IDs gathered before an exception are still built.
                long id = iDs[i];
                equipmentRecordDict.Add(id, new DRDataUserEquipmentRecords(id));
            }
        }
    }
}
