/*
 * Holds master data for one equipment item and decides whether a given player unit may equip it.
 * LoadFromDB first gathers per-equipment target-unit and killer-unit ID lists from two link
 * tables. It then reads every equipments row by column position and passes everything to the
 * constructor. isCanEquip either checks membership in an explicit target-unit list or combines
 * element, class, rarity and equipment-limit checks, and memoizes the answer per base unit ID. The
 * gun set is resolved by ID through the weapon manager, either in LinkDataReferences or lazily on
 * first access to GunSet.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;

using static DRUtility;

namespace DRData
{
    /// <summary>
    /// 機材基本データ
    /// インスタンスを作る数は限られているのでデータは重複排除しない
    /// </summary>
    public class DRDataEquipment : ADRDatabaseInitializedData
    {
        /// <summary>
        /// The column order here is the contract for the positional reads in LoadFromDB; adding or
        /// moving a column means changing the reads there in the same order.
        /// </summary>
        private static readonly string SELECT_ALL = "SELECT id , order_number , name , rarity , cost , hp , attack , recovery_capacity , equipment_type , target_trademark , target_class , image_icon , flavor ,price , fragment_soul_value , equipment_limit_description , killer_damage_value_ratio , unit_rarity , unit_rarity_operator , equipping_cost , weapon_set_id , equipment_limit_id FROM equipments ";
 
        /// <summary>
        /// ソート順序
        /// </summary>
        public int SortOrder { get; private set; }

        /// <summary>
        /// 名前
        /// </summary>
        public string EquipmentName { get; private set; }

        /// <summary>
        /// レアリティ
        /// </summary>
        public int Rarity { get; private set; }

        /// <summary>
        /// ドーピングコスト
        /// </summary>
        public int Cost { get { return 0; } private set { _cost = value; } }

        /// <summary>
        /// HP（DB値の10倍）
        /// </summary>
        public int Hp { get { return _hp * 10; } private set { _hp = value; } }

        /// <summary>
        /// 攻撃力（DB値の10倍）
        /// </summary>
        public int Attack { get { return _attack * 10; } private set { _attack = value; } }

        /// <summary>
        /// 回復容量
        /// </summary>
        public int RecoveryCapacity { get; private set; }

        /// <summary>
        /// 機材かドーピングか
        /// </summary>
        public EEquipmentType EquipmentType { get; private set; }

        /// <summary>
        /// 装着可能属性リスト
        /// </summary>
        public List<EElement> TargetElement { get; private set; }

        /// <summary>
        /// 装着可能職種リスト
        /// </summary>
        public List<EClass> TargetClass { get; private set; }

        /// <summary>
        /// 対象ユニットID(null許容)
        /// </summary>
        public List<long> TargetBaseUnitIDList { get; private set; }

        /// <summary>
        /// 装着可能ユニットレアリティ
        /// </summary>
        public int UnitRarity { get; private set; }

        /// <summary>
        /// 比較演算子
        /// </summary>
        public EOperatorType UnitRarityOperator { get; private set; }

        /// <summary>
        /// 装着コスト
        /// </summary>
        public int EquippingCost { get { return 0; } private set { _equippingCost = value; } }

        /// <summary>
        /// アイコンのパス
        /// </summary>
        public StringBuilder ImageIconPath
        {
            // Built once and cached in _imageIconPath; the D5 format zero-pads the icon number to
            // five digits, so ImageIcon 42 yields
            // texture/equipment_icon/tex_equipment_icon_00042.bin. The same StringBuilder is
            // returned every time, so a caller that appends to it changes the cached path.
            get
            {
                if ( _imageIconPath == null )
                {
                    _imageIconPath = new StringBuilder();
                    _imageIconPath.Append("texture/equipment_icon/tex_equipment_icon_");
                    _imageIconPath.Append(ImageIcon.ToString("D5"));
                    _imageIconPath.Append(".bin");
                }
                return _imageIconPath;
            }
        }

        /// <summary>
        /// 全体画像のパス
        /// </summary>
        public StringBuilder ImageFullPath
        {
            // Uses ImageIcon as well, so the full image and the icon share a number: ImageIcon 42
            // yields texture/equipment_full/tex_equipment_full_00042.bin. It is cached the same
            // way as ImageIconPath.
            get
            {
                if (_imageFullPath == null)
                {
                    _imageFullPath = new StringBuilder();
                    _imageFullPath.Append("texture/equipment_full/tex_equipment_full_");
                    _imageFullPath.Append(ImageIcon.ToString("D5"));
                    _imageFullPath.Append(".bin");
                }
                return _imageFullPath;
            }
        }
       
        /// <summary>
        /// アイコン画像の番号
        /// </summary>
        public int ImageIcon { get; private set; }

        /// <summary>
        /// フレーバーテキスト
        /// </summary>
        public string Flavor { get; private set; }

        /// <summary>
        /// 店売りの値段
        /// </summary>
        public int Price { get; private set; }

        /// <summary>
        /// ソウルへの分解価格
        /// </summary>
        public int FragmentSoulValue { get; private set; }

        /// <summary>
        /// 専用装備の説明
        /// </summary>
        public string LimitDescription { get; private set; }

        /// <summary>
        /// 対象勇者IDのリスト
        /// </summary>
        public List<long> KillerTargetUnitIDList { get; private set; }

        /// <summary>
        /// キラーダメージ倍率
        /// </summary>
        public float KillerDamageRate { get; private set; }

        /// <summary>
        /// 専用装備制限ID
        /// </summary>
        public long? EquipmentLimitID { get; private set; }

        /// <summary>
        /// ガンデータ
        /// </summary>
        public DRDataGunSet GunSet 
        { 
            // Links on demand: if no gun set is held yet but an ID exists, LinkDataReferences
            // runs, so a lookup that found nothing is retried on each access. Without a gun set ID
            // this returns null.
            get 
            { 
                if ( _gunSet == null && _gunSetID != null )
                {
                    LinkDataReferences();
                }
                return _gunSet; 
            } 
        }

        // 一時保存
        private StringBuilder _imageIconPath;
        private StringBuilder _imageFullPath;

        // 他のデータの参照
        private DRDataGunSet _gunSet;

        // 一時保存
        private long? _gunSetID;

        private int _cost;
        /// <summary>
        /// Raw database values; the Hp and Attack getters multiply _hp and _attack by 10, so a
        /// stored 25 reads as 250.
        /// </summary>
        private int _hp;
        private int _attack;
        private int _equippingCost;

        // 簡易キャッシュ
        private DRDataDictionary<long, bool> cachedCanEquipDict = new DRDataDictionary<long, bool>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="id">ID</param>
        public DRDataEquipment(long id, int sortOrder, string name, int rarity, int cost, int hp, int attack, int recoveryCapacity, EEquipmentType type, List<EElement> targetElement, List<EClass> targetClass, int imageIcon, string flavor, int price, int fragmentSoulValue, string limitDescription, float killerDamageRate, int unitRarity, EOperatorType unitRarityOperator, int equippingCost, long? gunSetID, long? equipmentLimitID, List<long> targetUnitIDs, List<long> killerUnitIDs )
            : base(id)
        {
            // Values are stored as loaded; Hp and Attack keep the raw DB numbers in their backing
            // fields and scale only when read.
            this.SortOrder = sortOrder;
            this.EquipmentName = name;
            this.Rarity = rarity;
            this.Cost = cost;
            this.Hp = hp;
            this.Attack = attack;
            this.RecoveryCapacity = recoveryCapacity;
            this.EquipmentType = type;
            this.TargetElement = targetElement;
            this.TargetClass = targetClass;
            this.ImageIcon = imageIcon;
            this.Flavor = flavor;
            this.Price = price;
            this.FragmentSoulValue = fragmentSoulValue;
            this.LimitDescription = limitDescription;
            this.KillerDamageRate = killerDamageRate;
            this.UnitRarity = unitRarity;
            this.UnitRarityOperator = unitRarityOperator;
            this.EquippingCost = equippingCost;
            this._gunSetID = gunSetID;
            this.EquipmentLimitID = equipmentLimitID;
            // Left null when the loader found no target rows. isCanEquip treats null as "use the
            // attribute checks" and a list as "only these base units".
            this.TargetBaseUnitIDList = targetUnitIDs;
            // Killer IDs are never null after construction, so callers can iterate without a null
            // check.
            this.KillerTargetUnitIDList = killerUnitIDs ?? new List<long>();
        }

        /// <summary>
        /// このインスタンスが装備可能か
        /// </summary>
        public bool isCanEquip(DRDataPlayerUnitBase CheckPlayerUnitBase)
        {
            bool check = false;
            bool cachedCanEquip = false;

            // A null unit counts as equippable and is not cached.
            if (CheckPlayerUnitBase == null) return true;

            // The cached flag is read again through DRGetValue; cachedCanEquip itself is not used.
            if (CheckPlayerUnitBase.EquipmentLimitID == null && cachedCanEquipDict.TryGetValue(CheckPlayerUnitBase.UnitBase.ID, out cachedCanEquip)) //ユニットがキャッシュ済みである
            {
                return cachedCanEquipDict.DRGetValue(CheckPlayerUnitBase.UnitBase.ID, true);
            }
            // A target list, when present, replaces all other conditions: element, class, rarity
            // and limit are not consulted.
            if (this.TargetBaseUnitIDList == null)
            {
                //個々の条件を確認
                bool elementCheck = this.TargetElement.Contains(CheckPlayerUnitBase.UnitBase.Element);
                bool classCheck = this.TargetClass.Contains(CheckPlayerUnitBase.UnitBase.Class);
                bool rarityCheck = false;
                // Rarity check by operator, with UnitRarity 3: Equal accepts only rank 3, Greater
                // accepts rank 3 and above, and less accepts rank 3 and below. Any other operator
                // value leaves rarityCheck false, so the equipment fails.
                switch (this.UnitRarityOperator)
                {
                    default:
                        break;
                    case (EOperatorType.Equal): //ユニットの勇者レアリティが等しいならば
                        rarityCheck = (CheckPlayerUnitBase.UnitBase.Rank == this.UnitRarity);
                        break;
                    case (EOperatorType.Greater)://ユニットの勇者レアリティより小さいならば
                        rarityCheck = (this.UnitRarity <= CheckPlayerUnitBase.UnitBase.Rank);
                        break;
                    case (EOperatorType.less): //ユニットの勇者レアリティより大きいならば
                        rarityCheck = (CheckPlayerUnitBase.UnitBase.Rank <= this.UnitRarity);
                        break;

                }
                // The limit only matters when both the unit and the equipment carry a limit ID,
                // and then the two must be equal. A unit without one, or equipment without one,
                // passes.
                bool isLimitOK = true;
                if (CheckPlayerUnitBase.EquipmentLimitID != null)//もし専用武器装着済みであれば
                {
                    if (this.EquipmentLimitID != null)
                    {
                        isLimitOK = (CheckPlayerUnitBase.EquipmentLimitID == this.EquipmentLimitID);
                    }
                }
                // All four conditions must hold; for example, a matching element and class with a
                // failing rarity check gives false.
                check =  (elementCheck && classCheck && rarityCheck && isLimitOK);
            }
            else//基本条件を追加(対象を示すリストが存在する場合)
            {
                check = this.TargetBaseUnitIDList.Contains(CheckPlayerUnitBase.UnitBase.ID);

            }
            // Only units without a limit ID are cached, as only then is the result the same for every
            // unit of the base unit ID.
            if (CheckPlayerUnitBase.EquipmentLimitID == null) cachedCanEquipDict.Add(CheckPlayerUnitBase.UnitBase.ID, check);
            return check;
        }

        /// <summary>
        /// データベースから初期化
        /// </summary>
        public override void InitializeFromDB()
        {
        }

        //他のデータのリンク
        public override void LinkDataReferences()
        {
            // Resolves only when a gun set ID was loaded; otherwise _gunSet stays null.
            if (this._gunSetID != null)
            {
                DRDataWeaponManager weaponManager = DRDataManager.Instance.WeaponManager;
                this._gunSet = weaponManager.GetGunSet((long)_gunSetID);
            }
        }


        #region Static Method

        /// <summary>
        /// データベースからロードする
        /// </summary>
        public static void LoadFromDB(ref DRDataDictionary<long, DRDataEquipment> equipmentDict)
        {
            // The two link tables are loaded before the main query so each equipment row can pick
            // up its lists by ID while it is read.
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
            DRDataDictionary<long, List<long>> targetUnitIDs = new DRDataDictionary<long, List<long>>();
            DRDataEquipment.LoadTargetUnitIDFromDB(ref targetUnitIDs);
            DRDataDictionary<long, List<long>> killerUnitIDs = new DRDataDictionary<long, List<long>>();
            DRDataEquipment.LoadKillerUnitIDFromDB(ref killerUnitIDs);

            try
            {
                using (Mono.Data.Sqlite.SqliteDataReader reader = databaseManager.ExecuteQuery(SELECT_ALL))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // Reads are positional and must follow SELECT_ALL exactly.
                            int index = 0;
                            long id = reader.GetInt64(index); index++;
                            int sortOrder = reader.GetInt32(index); index++;
                            string name = reader.GetString(index); index++;
                            int rarity = reader.GetInt32(index); index++;
                            int cost = reader.GetInt32(index); index++;
                            int hp = reader.GetInt32(index); index++;
                            int attack = reader.GetInt32(index); index++;
                            int recoveryCapacity = reader.GetInt32(index); index++;
                            EEquipmentType type = (EEquipmentType)reader.GetInt32(index); index++;
                            // Element and class columns are flag strings decoded by GetElementFlag
                            // and GetClassFlag. A string of the wrong length gives an empty list,
                            // which makes the attribute-based check in isCanEquip fail.
                            List<EElement> targetElement = DRDataEquipment.GetElementFlag(reader.GetString(index)); index++;
                            List<EClass> targetClass = DRDataEquipment.GetClassFlag(reader.GetString(index)); index++;
                            int imageIcon = reader.GetInt32(index); index++;
                            string flavor = reader.GetString(index); index++;
                            int price = reader.GetInt32(index); index++;
                            int fragmentSoulValue = reader.GetInt32(index); index++;
                            // Nullable columns fall back to defaults: an empty description, killer
                            // rate 0, unit rarity 0 and operator Equal. A row with NULL rarity
                            // fields therefore only accepts units of rank 0 when checked by
                            // attribute.
                            string limitDescription = reader.IsDBNull(index) ? string.Empty : reader.GetString(index); index++;
                            float killerDamageRate = reader.IsDBNull(index) ? 0 : Data.DBIntegerToFloat( reader.GetInt32(index) ) ; index++;
                            int unitRarity = reader.IsDBNull(index) ? 0 : reader.GetInt32(index); index++;
                            EOperatorType unitRarityOperator = reader.IsDBNull(index) ? EOperatorType.Equal : (EOperatorType)reader.GetInt32(index); index++;
                            int equippingCost = reader.GetInt32(index); index++;
                            long? gunSetID = reader.IsDBNull(index) ? (long?)null : reader.GetInt64(index); index++;
                            long? equipmentLimitID = reader.IsDBNull(index) ? (long?)null : reader.GetInt64(index); index++;
                            
                            // An equipment without target rows gets a null target list. One
                            // without killer rows gets null here and an empty list in the
                            // constructor.
                            List<long> targetList = targetUnitIDs.DRGetValue(id, false);
                            List<long> killerList = killerUnitIDs.DRGetValue(id, false);
                            DRDataEquipment equipment = new DRDataEquipment(id, sortOrder, name, rarity, cost, hp, attack, recoveryCapacity, type, targetElement, targetClass, imageIcon, flavor, price, fragmentSoulValue, limitDescription, killerDamageRate, unitRarity, unitRarityOperator, equippingCost, gunSetID, equipmentLimitID, targetList, killerList);
                            // An exception from any row ends the load, and equipment added before
                            // it remains in the dictionary.
                            equipmentDict.Add(equipment.ID, equipment);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 装着対象ユニットIDをロードする
        /// </summary>
        private static void LoadTargetUnitIDFromDB(ref DRDataDictionary<long, List<long>> targetDict)
        {
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

            try
            {
                using (Mono.Data.Sqlite.SqliteDataReader reader = databaseManager.ExecuteQuery("SELECT equipment_id , target_base_unit_id FROM target_equipment_units"))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            long equipId = reader.GetInt64(0);
                            long unitBaseId = reader.GetInt64(1);

                            // Groups rows by equipment ID: the first row for an equipment creates
                            // its list and stores it, and later rows append to the same list. Rows
                            // (5, 10) and (5, 11) give equipment 5 the list [10, 11]; duplicate
                            // rows give duplicate entries.
                            List<long> idList = targetDict.DRGetValue(equipId, false);
                            if (idList == null )
                            {
                                idList = new List<long>();
                                targetDict.Add(equipId, idList);
                            }

                            idList.Add(unitBaseId);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// キラー対象ユニットIDをロードする
        /// </summary>
        private static void LoadKillerUnitIDFromDB(ref DRDataDictionary<long, List<long>> killerDict)
        {
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

            try
            {
                using (Mono.Data.Sqlite.SqliteDataReader reader = databaseManager.ExecuteQuery("SELECT equipment_id , target_base_unit_id FROM equipment_killer_targets"))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            long equipId = reader.GetInt64(0);
                            long unitBaseId = reader.GetInt64(1);

                            // Same grouping as LoadTargetUnitIDFromDB, read from the killer table.
                            List<long> idList = killerDict.DRGetValue(equipId, false);
                            if (idList == null)
                            {
                                idList = new List<long>();
                                killerDict.Add(equipId, idList);
                            }

                            idList.Add(unitBaseId);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Decodes a six-character flag string: character i-1 set to '1' adds element value i, so
        /// "100100" yields elements 1 and 4. Null, empty or any other length yields an empty list,
        /// and characters other than '1' count as unset.
        /// </summary>
        private static List<EElement> GetElementFlag(string elementString)
        {
            List<EElement>  returnList = new List<EElement>();
            if (!string.IsNullOrEmpty(elementString))
            {
                if (elementString.Length == 6)
                {
                    for (int i = 1; i < 7; i++)
                    {
                        if (elementString[i - 1] == '1')
                        {
                            returnList.Add((EElement)i);
                        }
                    }
                }
            }
            return returnList;
        }

        /// <summary>
        /// Same decoding with 17 characters mapped to class values 1 to 17, so "01000000000000001"
        /// yields classes 2 and 17.
        /// </summary>
        private static List<EClass> GetClassFlag(string classString)
        {
            List<EClass> returnList = new List<EClass>();
            if (!string.IsNullOrEmpty(classString))
            {
                if (classString.Length == 17)
                {
                    for (int i = 1; i < 18; i++)
                    {
                        if (classString[i - 1] == '1')
                        {
                            returnList.Add((EClass)i);
                        }
                    }
                }
            }
            return returnList;
        }

        #endregion
    }
}
