/*
 * Owns every in-memory equipment collection: master equipment, all user equipment rows split into
 * the player's own and other players', and the player's equipment records. InitializeFromDB
 * reloads these in a fixed order, and LinkDataReferences then resolves references and performs the
 * own/other split. The Replace and Delete methods first write to the local database and update the
 * dictionaries only on success. CheckedUserEquipments builds the list of the player's unequipped
 * items for one unit and warms each master equipment's equip-check cache. The user-equipment
 * Replace and Delete methods rebuild that list for DREquipData.NowUnit.
 */
using System;
using System.Collections.Generic;
using static DRUtility;
using System.Timers;

namespace DRData
{
    /// <summary>
    /// 装備データ管理
    /// </summary>
    public class DRDataEquipmentManager : IDRDatabaseInitialized, IDRDatabaseInitializedManager
    {
        #region EquipMentCounter

        /// <summary>
        /// 装備の所持数：自分
        /// </summary>
        public int? EquipmentCountMyMax { get; private set; }
        /// <summary>
        /// プレイヤーに所持できる装備数最大値
        /// </summary>
        public int EquipmentCountServerMax
        {
            get
            {
                // Read from the parameter manager on every access, so it follows changes there
                // without being stored here.
                return DRDataManager.Instance.ParameterManager.UserParameters.EquipMentCountServerMax;
            }
            
        }

        #endregion    

        /// <summary>
        /// 装備データ
        /// </summary>
        private DRDataDictionary<long, DRDataEquipment> _allEquipmentDict;

        /// <summary>
        /// ユーザー装備
        /// </summary>
        private DRDataDictionary<long, DRDataUserEquipment> _userAllEquipmentDict;

        /// <summary>
        /// 自身のユーザー装備
        /// </summary>
        private DRDataDictionary<long, DRDataUserEquipment> _myUserAllEquipmentDict;

        /// <summary>
        /// 他人のユーザー装備
        /// </summary>
        private DRDataDictionary<long, DRDataUserEquipment> _otherUserAllEquipmentDict;

        /// <summary>
        /// ユーザーが所持している装備のレア度やIDを記憶しているもの。
        /// </summary>
        private DRDataDictionary<long, DRDataUserEquipmentRecords> _userAllEquipmentRecordDict;

        /// <summary>
        /// 現在ターゲットになっている(キャッシュしているところの)ユニットに装備できる装備のキャッシュ
        /// </summary>
        private List<DREquipData> _checkedUserEquipmentList;

        /// <summary>
        /// All dictionaries start empty. _checkedUserEquipmentList stays null until
        /// CheckedUserEquipments runs, so GetCheckedUserEquipmentList can return null before that.
        /// </summary>
        public DRDataEquipmentManager()
        {
            _allEquipmentDict = new DRDataDictionary<long, DRDataEquipment>();
            _userAllEquipmentRecordDict = new DRDataDictionary<long, DRDataUserEquipmentRecords>();
            _userAllEquipmentDict = new DRDataDictionary<long, DRDataUserEquipment>();
            _myUserAllEquipmentDict = new DRDataDictionary<long, DRDataUserEquipment>();
            _otherUserAllEquipmentDict = new DRDataDictionary<long, DRDataUserEquipment>();
        }

        /// <summary>
        /// 装備データを取得する
        /// </summary>
        /// <param name="id">装備データID</param>
        /// <returns>装備データがあればそれを、なければnullを返す</returns>
        public DRDataEquipment GetEquipment(long id, bool isWarning = false)
        {
            return this._allEquipmentDict.DRGetValue(id, isWarning);
        }

        /// <summary>
        /// ユーザーの装備データを取得する
        /// </summary>
        /// <param name="id">装備データID</param>
        /// <returns>装備データがあればそれを、なければnullを返す</returns>
        public DRDataUserEquipment GetUserEquipment(long id, bool isWarning = false)
        {
            return this._userAllEquipmentDict.DRGetValue(id, isWarning);
        }

        public DRDataUserEquipment GetMyUserEquipment(long id, bool isWarning = false)
        {
            return this._myUserAllEquipmentDict.DRGetValue(id, isWarning);
        }

        public DRDataUserEquipment GetOtherUserEquipment(long id, bool isWarning = false)
        {
            return this._otherUserAllEquipmentDict.DRGetValue(id, isWarning);
        }

        /// <summary>
        /// ユーザーの装備レコード(フュージョンしたとかの時に使う)を取得する。
        /// </summary>
        /// <param name="id">ユーザー装備レコードID</param>
        /// <returns></returns>
        public DRDataUserEquipmentRecords GetUserEquipmentRecord(long id)
        {
            return this._userAllEquipmentRecordDict.DRGetValue(id, false);
        }
        /// <summary>
        /// 所持しているユーザー装備レコードをすべてリストに格納して返す
        /// </summary>
        /// <returns></returns>
        public List<DRDataUserEquipmentRecords> GetAllUserEquipmentRecord()
        {
            // Copies the values into a new list, so callers can change the list without changing
            // the dictionary.
            List<DRDataUserEquipmentRecords> records = new List<DRDataUserEquipmentRecords>();
            foreach (DRDataUserEquipmentRecords data in this._userAllEquipmentRecordDict.Values)
            {
                records.Add(data);
            }
            return records;
        }

        /// <summary>
        /// 指定した装備IDのレコードが一つもなければtrueを返す
        /// </summary>
        /// <param name="setEquipmentID"></param>
        /// <returns></returns>
        public bool CheckUserEquipmentRecords(long setEquipmentID)
        {
            bool check = true;
            // Linear scan over all records that stops at the first record with this equipment ID;
            // an empty record set gives true.
            foreach (DRDataUserEquipmentRecords eqr in this._userAllEquipmentRecordDict.Values)
            {
                if (eqr.EquipmentId == setEquipmentID)
                {
                    check = false;
                    break;
                }
            }
            return check;
        }

        /// <summary>
        /// キャッシュした装備データリストを所得。
        /// </summary>
        /// <returns></returns>
        public List<DREquipData> GetCheckedUserEquipmentList()
        {
            return this._checkedUserEquipmentList;
        }

        #region IDRDatabaseInitialized members

        /// <summary>
        /// 初期化
        /// </summary>
        public void InitializeFromDB()
        {
            // The equipment cap is read first, then records, then master equipment before user
            // equipment. Nothing is linked here, so LinkDataReferences must follow before
            // UsePlayer or MasterEquipMent are read.
            this.ResetEquipMentMyMax();

            this.InitializeFromDBUserEquipmentRecords();
            this.InitializeFromDBEquipment();
            this.InitializeFromDBAllUserEquipment();
        }

        /// <summary>
        /// ゲーム初期化完了後のフック
        /// </summary>
        public void PostInitialization()
        {
        }

        #endregion

        #region IDRDataInitialized members

        public void InitializeFromNonThreadSafe()
        {
        }

        /// <summary>
        /// LinkDataReferences
        /// </summary>
        public void LinkDataReferences()
        {
            // Records, master equipment and user equipment are linked in that order. User
            // equipment looks up master equipment, which InitializeFromDB has already filled.
            foreach (DRDataUserEquipmentRecords data in this._userAllEquipmentRecordDict.Values)
            {
                data.LinkDataReferences();
            }

            foreach (DRDataEquipment data in this._allEquipmentDict.Values)
            {
                data.LinkDataReferences();
            }

            foreach (DRDataUserEquipment data in _userAllEquipmentDict.Values)
            {
                data.LinkDataReferences();
            }

            // The split reads UsePlayer, which exists only after the user equipment loop above has
            // linked it, so these loops cannot be swapped.
            long myPlayerID = DRDataUserManager.PlayerID;

            foreach (DRDataUserEquipment userEquipmentData in _userAllEquipmentDict.Values)
            {
                if (userEquipmentData.UsePlayer.ID == myPlayerID)
                {
                    this._myUserAllEquipmentDict.Add(userEquipmentData.ID, userEquipmentData);
                }
                else
                {
                    this._otherUserAllEquipmentDict.Add(userEquipmentData.ID, userEquipmentData);
                }
            }
        }

        #endregion

        #region Private Method

        private void InitializeFromDBEquipment()
        {
            // Cleared before loading so a repeated initialization does not meet existing keys.
            this._allEquipmentDict.Clear();
            DRDataEquipment.LoadFromDB(ref _allEquipmentDict);
        }

        private void InitializeFromDBAllUserEquipment()
        {
            this._userAllEquipmentDict.Clear();
            DRDataUserEquipment.LoadFromDB(ref _userAllEquipmentDict);
        }

        /// <summary>
        /// 自分の装備所持数上限をDBから取得する
        /// </summary>
        public void ResetEquipMentMyMax()
        {
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

            try
            {
                // 基本データ取得
                using (Mono.Data.Sqlite.SqliteDataReader reader = databaseManager.ExecuteQuery("SELECT max_equipment_amount FROM users WHERE id = " + DRDataUserManager.PlayerID))
                {
                    if (reader.HasRows)
                    {
                        reader.Read();
                        // Only the first row is read. If the user row is missing,
                        // EquipmentCountMyMax keeps its previous value, which is null before the
                        // first successful read.
                        this.EquipmentCountMyMax = reader.GetInt32(0);
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        private void InitializeFromDBUserEquipmentRecords()
        {
            this._userAllEquipmentRecordDict.Clear();
            DRDataUserEquipmentRecords.LoadFromDB(ref _userAllEquipmentRecordDict);
        }


        #endregion

        #region Check and Replace Data Methods

        /// <summary>
        /// Filters only the player's own equipment by state; other players' items are never
        /// included.
        /// </summary>
        private List<DRDataUserEquipment> GetMyEquippedList(EEquipmentState equipState)
        {
            List<DRDataUserEquipment> retList = new List<DRDataUserEquipment>();
            foreach (DRDataUserEquipment equipment in this._myUserAllEquipmentDict.Values)
            {
                if (equipment.EquipmentState == equipState)
                {
                    retList.Add(this._myUserAllEquipmentDict[equipment.ID]);
                }                
            }
            return retList;
        }

        /// <summary>
        /// ユニット用装備リストを参照に値渡し
        /// </summary>
        public void CheckedUserEquipments(DRDataPlayerUnitBase playerUnitBase)
        {
            // Only the player's equipment in state OFF is considered.
            List<DRDataUserEquipment> checkList = GetMyEquippedList(EEquipmentState.OFF); 
            // NowUnit is static, so this replaces the unit for every DREquipData and for later
            // Replace and Delete refreshes.
            DREquipData.NowUnit = playerUnitBase;
            // A fresh list is assigned before the early return, so with no candidates the cached
            // list is empty rather than the previous one.
            this._checkedUserEquipmentList = new List<DREquipData>();
            if ( checkList == null || checkList.Count == 0 ) return;
            foreach (DRDataUserEquipment userEquip in checkList)
            {
                DREquipData checkData = new DREquipData(userEquip);
                this._checkedUserEquipmentList.Add(checkData);
                // Each call fills the master equipment's per-base-unit cache; with a null unit,
                // isCanEquip answers true without caching.
                checkData.IsCanEquip(); //ここでは戻り値は必要なくキャッシュしているだけでよい
            }
        }

        public int GetEquipedUnitCount(EEquipmentState equipState)
        {
            // 装備統合対応のため、常に自分の全装備数を返す
            return this._myUserAllEquipmentDict.Values.Count;
        }


        /// <summary>
        /// 置換
        /// </summary>
        public void ReplaceUserEquipments(string userEquipmentCsv, bool isMine)
        {
            if (string.IsNullOrEmpty(userEquipmentCsv))
            {
                return;
            }

            // The local table is written first; if that fails, memory is left unchanged.
            bool ret = DRDatabaseManager.Instance.ReplaceRecord("user_equipments", userEquipmentCsv);
            if (!ret)
            {
                return;
            }

            // The record ID is taken from the CSV; isMine picks which dictionary is searched, so a
            // record held in the other one is treated as new and Add may collide in
            // _userAllEquipmentDict.
            long equipmentId = userEquipmentCsv.GetIDFromCsv();
            DRDataUserEquipment userEquipment = null;
            if (isMine)
            {
                userEquipment = GetMyUserEquipment(equipmentId);
            }
            else
            {
                userEquipment = GetOtherUserEquipment(equipmentId);
            }

            if (userEquipment != null)
            {
                // An existing object is refreshed in place, so references held elsewhere see the
                // new values.
                userEquipment.InitializeFromDB();
                userEquipment.LinkDataReferences();
            }
            else
            {
                // The constructor queries the row just written, so it must follow ReplaceRecord.
                userEquipment = new DRDataUserEquipment(equipmentId);
                this._userAllEquipmentDict.Add(equipmentId, userEquipment);

                var targetDict = isMine ? this._myUserAllEquipmentDict : this._otherUserAllEquipmentDict;
                targetDict.Add(equipmentId, userEquipment);

                userEquipment.LinkDataReferences();
            }
            // Rebuilds the candidate list for the last unit passed to CheckedUserEquipments.
            CheckedUserEquipments(DREquipData.NowUnit);
        }

        /// <summary>
        /// 削除
        /// </summary>
        public void DeleteUserEquipments(long userEquipmentID, bool isMine)
        {
            // Memory is only touched after the database delete succeeds.
            bool ret = DRDatabaseManager.Instance.DeleteRecord("user_equipments", userEquipmentID);
            if (!ret)
            {
                return;
            }

            var dict = isMine ? this._myUserAllEquipmentDict : this._otherUserAllEquipmentDict;
            // Each dictionary is checked before removal, so an ID missing from either one is
            // skipped.
            if (dict.DRGetValue(userEquipmentID, false) != null)
            {
                dict.Remove(userEquipmentID);
            }

            if ( this._userAllEquipmentDict.DRGetValue(userEquipmentID, false) != null )
            {
                this._userAllEquipmentDict.Remove(userEquipmentID);
            }
            CheckedUserEquipments(DREquipData.NowUnit);
        }

        /// <summary>
        /// 置換
        /// </summary>
        public void ReplaceUserEquipmentRecord(string user_equipment_records_csv)
        {

            if ( string.IsNullOrEmpty(user_equipment_records_csv) )
            {
                return;
            }

            bool ret = DRDatabaseManager.Instance.ReplaceRecord("user_equipment_records", user_equipment_records_csv);
            if ( !ret )
            {
                return;
            }
            long equipmentRecordId = user_equipment_records_csv.GetIDFromCsv();
            // Same refresh-or-create pattern as ReplaceUserEquipments, but records have a single
            // dictionary and no candidate list to rebuild.
            DRDataUserEquipmentRecords min = GetUserEquipmentRecord(equipmentRecordId);
            if ( min != null )
            {
                min.InitializeFromDB();
                min.LinkDataReferences();
            }
            else
            {
                min = new DRDataUserEquipmentRecords(equipmentRecordId);
                this._userAllEquipmentRecordDict.Add(equipmentRecordId, min);

                min.LinkDataReferences();
            }
        }

        #endregion

        #region DREquipData
        /// <summary>
        /// Pairs one user equipment with the shared static NowUnit. All instances check against the
        /// same unit, so changing NowUnit changes the answer of every existing instance.
        /// </summary>
        public class DREquipData
        {
            public static DRDataPlayerUnitBase NowUnit;

            public DRDataUserEquipment UserEquip;

            public DREquipData(DRDataUserEquipment userEquip)
            {
                UserEquip = userEquip;
            }
            //ユニットの条件を判定し装備の可不可判定を行う。
            public bool IsCanEquip()
            {
                // Items whose master equipment did not link report false.
                if (UserEquip == null || UserEquip.MasterEquipMent == null) return false;
                return UserEquip.MasterEquipMent.isCanEquip(NowUnit);
            }
        }
        #endregion
    }
 
}
