/*
 * Represents one user_equipments row. The constructor loads the owner ID, master equipment ID,
 * state and creation time, and LinkDataReferences turns the two IDs into player and master
 * equipment objects through the data manager. LoadFromDB collects all row IDs first and only then
 * constructs each object, so every construction runs its own query after the ID reader is closed.
 */
using System;
using System.Collections.Generic;
using static DRUtility;

namespace DRData
{
    /// <summary>
    /// ユーザーの装備の一つ一つ情報
    /// </summary>
    public class DRDataUserEquipment : ADRDatabaseInitializedData
    {
        /// <summary>
        /// 基本データ
        /// </summary>
        private long _equipmentID;

        /// <summary>
        /// ユーザー
        /// </summary>
        private long _userID;

        /// <summary>
        /// ユーザーデータ
        /// </summary>
        public DRDataPlayer UsePlayer { get; private set; }

        /// <summary>
        /// 装備状態
        /// </summary>
        public EEquipmentState EquipmentState{get;private set;}

        /// <summary>
        /// 基本データ
        /// </summary>
        public DRDataEquipment MasterEquipMent { get; private set; }

        //DBに保存されている日時
        public DateTime TimeCreated { get; protected set; }

        public DRDataUserEquipment(long id)
            : base(id)
        {
            // Each instance costs one query, and construction must come after the row exists.
            this.InitializeFromDB();
        }

        /// <summary>
        /// データベースから初期化
        /// </summary>
        public override void InitializeFromDB()
        {
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

            try
            {
                this.CommandStatementBuilder.Length = 0;
                this.CommandStatementBuilder.Append("SELECT user_id , equipment_id , equipment_state , created_at  ");
                this.CommandStatementBuilder.Append("FROM user_equipments WHERE id = ");
                this.CommandStatementBuilder.Append(this.ID);

                using (Mono.Data.Sqlite.SqliteDataReader reader = databaseManager.ExecuteQuery(this.CommandStatementBuilder.ToString()))
                {
                    if (reader.HasRows)
                    {
                        int index = 0;
                        // Only the first matching row is read. If none exists, the fields keep
                        // their defaults and the state is the enum's zero value.
                        reader.Read();
                        _userID = reader.GetInt64(index); index++;
                        _equipmentID = reader.GetInt64(index); index++;
                        this.EquipmentState =  (EEquipmentState)reader.GetInt32(index); index++;
                        this.TimeCreated = Data.StringToDateTime(reader.GetString(index)); index++;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        //データの依存関係の解決
        public override void LinkDataReferences()
        {
            DRDataManager dataManager = DRDataManager.Instance;
            // The player is looked up first among known players with warning on, then among other
            // players. If both miss, UsePlayer stays null.
            this.UsePlayer = dataManager.UserManager.GetPlayer(this._userID, true);
            if (this.UsePlayer == null)
            {
                this.UsePlayer = dataManager.UserManager.GetOtherPlayer(this._userID);
            }
            // Requires the manager's master equipment dictionary to be loaded. A missing ID leaves
            // MasterEquipMent null, which DREquipData treats as not equippable.
            this.MasterEquipMent = dataManager.EquipmentManager.GetEquipment(this._equipmentID);
        }

        /// <summary>
        /// データベースからロードする
        /// </summary>
        /// <param name="userEquipmentDict">読み込んだ情報を格納する場所</param>
        public static void LoadFromDB(ref DRDataDictionary<long, DRDataUserEquipment> userEquipmentDict)
        {
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            List<long> ids = new List<long>();
            try
            {
                // Unlike the record loader, this reads every user's rows, not just the current
                // player's.
                using (Mono.Data.Sqlite.SqliteDataReader reader = databaseManager.ExecuteQuery("SELECT id FROM user_equipments"))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            ids.Add(reader.GetInt64(0));
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // If the ID query fails partway, only the IDs read before the failure are constructed.
            for (int i = 0; i < ids.Count; i++)
            {
                long id = ids[i];
                userEquipmentDict.Add(id, new DRDataUserEquipment(id));
            }
        }
    }
}
