/*
 * Reads one enemy's row from the enemies table, keeps the stat bases and growth factors, and works
 * out hp, attack and defense for a given level. InitializeFromDB runs one SELECT whose columns are
 * read in a fixed order. Related records are kept only as nullable ids at that stage, and the ids
 * of the enemy's resistance rows are collected by a second query. LinkDataReferences later turns
 * those ids into objects from DRDataManager's unit and weapon managers, and it returns early while
 * _initialized is false. Every public getter checks _initialized and calls PostInitialize before
 * returning its backing field, so a read on an unloaded unit triggers that call first.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace DRData {
    /// <summary>
    /// Enemy stats load lazily: every getter calls PostInitialize first if the unit is not
    /// initialized yet.
    /// </summary>
    public class DRDataEnemyUnit : DRDataUnit {
        // EnemyBaseUnit Parts
        #region EnemyBaseUnit
        // EnemyBaseUnit Parts
        public EUnitSize Size {
            // The flag is checked on every read, not once, so each getter stays correct no matter
            // which property is read first.
            get {
                if (!_initialized) {
                    PostInitialize();
                }
                return _size;
            }
            private set {
                _size = value;
            }
        }

        public int HPBase {
            get {
                if (!_initialized) {
                    PostInitialize();
                }
                return _hpBase;
            }
            // HPBase and AttackBase have protected setters while the other stats are private, so a
            // subclass can replace these two bases; GetParametersForLevel reads them through the
            // properties and picks up such changes.
            protected set {
                _hpBase = value;
            }
        }

        public int AttackBase {
            get {
                if (!_initialized) {
                    PostInitialize();
                }
                return _attackBase;
            }
            protected set {
                _attackBase = value;
            }
        }

        public int DefenseBase {
            get {
                if (!_initialized) {
                    PostInitialize();
                }
                return _defenseBase;
            }
            private set {
                _defenseBase = value;
            }
        }

        public float HPCalcFactor1 {
            get {
                if (!_initialized) {
                    PostInitialize();
                }
                return _hpCalcFactor1;
            }
            private set {
                _hpCalcFactor1 = value;
            }
        }

        public float HPCalcFactor2 {
            get {
                if (!_initialized) {
                    PostInitialize();
                }
                return _hpCalcFactor2;
            }
            private set {
                _hpCalcFactor2 = value;
            }
        }

        public float AttackCalcFactor1 {
            get {
                if (!_initialized) {
                    PostInitialize();
                }
                return _attackCalcFactor1;
            }
            private set {
                _attackCalcFactor1 = value;
            }
        }

        public float AttackCalcFactor2 {
            get {
                if (!_initialized) {
                    PostInitialize();
                }
                return _attackCalcFactor2;
            }
            private set {
                _attackCalcFactor2 = value;
            }
        }

        public float DefenseCalcFactor1 {
            get {
                if (!_initialized) {
                    PostInitialize();
                }
                return _defenseCalcFactor1;
            }
            private set {
                _defenseCalcFactor1 = value;
            }
        }

        public float DefenseCalcFactor2 {
            get {
                if (!_initialized) {
                    PostInitialize();
                }
                return _defenseCalcFactor2;
            }
            private set {
                _defenseCalcFactor2 = value;
            }
        }

        /// <summary>
        /// Null means the move_type column was NULL; a defined movement type is present only when
        /// the column holds a value.
        /// </summary>
        public EMovementType? MovementType {
            get {
                if (!_initialized) {
                    PostInitialize();
                }
                return _movementType;
            }
            private set {
                _movementType = value;
            }
        }

        /// <summary>
        /// Speed, RestTime, MoveTime and the two ellipse radii are likewise null when their columns
        /// are NULL, and otherwise hold the DBIntegerToFloat conversion of the stored integer.
        /// </summary>
        public float? Speed {
            get {
                if (!_initialized) {
                    PostInitialize();
                }
                return _speed;
            }
            private set {
                _speed = value;
            }
        }

        public float? RestTime {
            get {
                if (!_initialized) {
                    PostInitialize();
                }
                return _restTime;
            }
            private set {
                _restTime = value;
            }
        }

        public float? MoveTime {
            get {
                if (!_initialized) {
                    PostInitialize();
                }
                return _moveTime;
            }
            private set {
                _moveTime = value;
            }
        }

        public float? EllipseRadiusSin {
            get {
                if (!_initialized) {
                    PostInitialize();
                }
                return _ellipseRadiusSin;
            }
            private set {
                _ellipseRadiusSin = value;
            }
        }

        public float? EllipseRadiusCos {
            get {
                if (!_initialized) {
                    PostInitialize();
                }
                return _ellipseRadiusCos;
            }
            private set {
                _ellipseRadiusCos = value;
            }
        }

        /// <summary>
        /// False when is_counterattack is NULL, so a missing value reads the same as a stored
        /// false.
        /// </summary>
        public bool IsCanCounter {
            get {
                if (!_initialized) {
                    PostInitialize();
                }
                return _isCanCounter;
            }
            private set { _isCanCounter = value; }
        }

        public bool IsInvalidPenetrating {
            get {
                if (!_initialized) {
                    PostInitialize();
                }
                return _isInvalidPenetrating;
            }
            private set { _isInvalidPenetrating = value; }
        }

        public bool IsForcedBattleSchedule {
            get {
                if (!_initialized) {
                    PostInitialize();
                }
                return _isForcedBattleSchedule;
            }
            private set { _isForcedBattleSchedule = value; }
        }
        #endregion

        // EnemyUnit Parts
        #region EnemyUnit
        public List<DRDataDrop> OnDeathDropList {
            // Returns null when drop_on_death_id was NULL or no drop set has been linked yet;
            // otherwise it returns the linked set's DropList.
            get {
                if (!_initialized) {
                    PostInitialize();
                }
                return _onDeathDropSet == null ? null : _onDeathDropSet.DropList;
            }
        }

        public DRDataPlayerUnitBase OnDeathDropPlayerUnitMaster {
            get {
                if (!_initialized) {
                    PostInitialize();
                }
                // Null unless doping_unit_id named a doped unit and LinkDataReferences has
                // resolved it.
                return _onDeathDropDopedUnit == null ? null : _onDeathDropDopedUnit.Unit;
            }
        }

        public List<DRDataDrop> OnDamageDropList {
            get {
                if (!_initialized) {
                    PostInitialize();
                }
                return _onDamageDropSet == null ? null : _onDamageDropSet.DropList;
            }
        }

        public DRDataBattleAbilityTable BattleAbilityTable {
            get {
                if (!_initialized) {
                    PostInitialize();
                }
                return _battleAbilityTable;
            }
            private set { _battleAbilityTable = value; }
        }

        /// <summary>
        /// Returns the field itself, so callers share the unit's list; it is empty until
        /// LinkDataReferences fills it.
        /// </summary>
        public List<DRDataEnemyResistanceValues> ResistanceValues {
            get {
                if (!_initialized) {
                    PostInitialize();
                }
                return _resistanceValues;
            }
        }
        #endregion

        /// <summary>
        /// The constructor body is empty and only passes the id to DRDataUnit.
        /// </summary>
        public DRDataEnemyUnit(long id) : base(id) {
        }

        /// <summary>
        /// The level-1 values are base times factor1, and each extra level adds base times factor2;
        /// defense uses DefenseBase minus 1 throughout. Example: HPBase 100, factors 1.0 and 0.1,
        /// level 5 gives 100 + 4*10 = 140. The (int) cast truncates toward zero.
        /// </summary>
        public void GetParametersForLevel(int level, out int hp, out int attack, out int defense) {
            // The properties read below each repeat this check, so the explicit call only makes
            // the whole calculation happen after a single initialization attempt.
            if (!_initialized) {
                PostInitialize();
            }
            // Level 1 makes the growth term zero. Level 0 or below makes it negative: HPBase 100
            // with factors 1.0 and 0.1 at level 0 gives 100 - 10 = 90.
            hp = (int)(HPBase * HPCalcFactor1 + (level - 1) * HPBase * HPCalcFactor2);
            attack = (int)(AttackBase * AttackCalcFactor1 + (level - 1) * AttackBase * AttackCalcFactor2);
            // Example: DefenseBase 51 with factors 1.0 and 0.2 at level 3 gives 50*1.0 +
            // 2*(0.2*50) = 70.
            defense = (int)((DefenseBase - 1) * DefenseCalcFactor1 + (level - 1) * (DefenseCalcFactor2 * (DefenseBase - 1)));
        }

        /// <summary>
        /// Clears the resistance IDs first so that a second load does not duplicate them; the
        /// column order in the SELECT must match the readCount order.
        /// </summary>
        public override void InitializeFromDB() {
            _resistanceIDs.Clear();
            // The base class's own load runs before the enemies query, so both sets of fields come
            // from the same ID.
            base.InitializeFromDB();
            DRDatabaseManager dbManager = DRDatabaseManager.Instance;
            try {
                // Declared outside the row block so the second query can use it. It stays null
                // when there is no row, when the column is NULL, or when an exception occurs
                // before the last column is read.
                long? resistanceSetID = null;
                // CommandStatementBuilder is shared, so it is emptied before each query; otherwise
                // the new SQL would be appended to the previous text.
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append("SELECT base_unit_id , model_size , hp , attack , defense , ");
                CommandStatementBuilder.Append("hp_calculate_1 , hp_calculate_2 , attack_calculate_1 , attack_calculate_2 , ");
                CommandStatementBuilder.Append("defense_calculate_1 , defense_calculate_2 , enemy_battle_ability_id , move_type , ");
                CommandStatementBuilder.Append("move_speed , move_type_time , move_type_stop , drop_on_death_id , doping_unit_id , ");
                CommandStatementBuilder.Append("drop_on_hit_id , weapon_set_id , ellipse_radius_sin , ellipse_radius_cos , is_counterattack , ");
                CommandStatementBuilder.Append("is_invalid_penetrating , is_forced_battle_schedule , resistance_set_id ");
                CommandStatementBuilder.Append("FROM enemies WHERE id = ");
                // ID is a number appended straight into the SQL text.
                CommandStatementBuilder.Append(ID);

                SqliteDataReader reader = dbManager.ExecuteQuery(CommandStatementBuilder.ToString());
                // With no row, every field keeps its earlier value, resistanceSetID stays null and
                // the resistance query is skipped.
                if (reader.HasRows) {
                    int readCount = 0;
                    // Only the first row is read; the id filter is expected to match a single
                    // enemy.
                    reader.Read();
                    // Non-null reads use GetInt32 or GetInt64 without an IsDBNull check, so a null
                    // in those columns throws and is swallowed, leaving the rest of the fields
                    // unread.
                    _templateID = reader.GetInt64(readCount);
                    readCount++;
                    // The integer is cast to EUnitSize without a range check, so an undefined size
                    // value is kept as it is.
                    Size = (EUnitSize)reader.GetInt32(readCount);
                    readCount++;
                    HPBase = reader.GetInt32(readCount);
                    readCount++;
                    AttackBase = reader.GetInt32(readCount);
                    readCount++;
                    DefenseBase = reader.GetInt32(readCount);
                    readCount++;
                    // The six calc factors are stored as integers and converted with
                    // DBIntegerToFloat, the same conversion the resistance rows use for their
                    // rates.
                    HPCalcFactor1 = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(readCount));
                    readCount++;
                    HPCalcFactor2 = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(readCount));
                    readCount++;
                    AttackCalcFactor1 = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(readCount));
                    readCount++;
                    AttackCalcFactor2 = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(readCount));
                    readCount++;
                    DefenseCalcFactor1 = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(readCount));
                    readCount++;
                    DefenseCalcFactor2 = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(readCount));
                    readCount++;
                    // A NULL id stays null, and LinkDataReferences then leaves the matching
                    // reference null instead of looking it up.
                    _battleAbilityTableID = reader.IsDBNull(readCount) ? (long?)null : reader.GetInt64(readCount);
                    readCount++;
                    MovementType = reader.IsDBNull(readCount) ? (EMovementType?)null : (EMovementType)reader.GetInt32(readCount);
                    readCount++;
                    Speed = reader.IsDBNull(readCount) ? (float?)null : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(readCount));
                    readCount++;
                    // The column order is move_type_time then move_type_stop, so MoveTime is read
                    // before RestTime even though the SELECT names them in that order and the
                    // properties are declared the other way round.
                    MoveTime = reader.IsDBNull(readCount) ? (float?)null : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(readCount));
                    readCount++;
                    RestTime = reader.IsDBNull(readCount) ? (float?)null : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(readCount));
                    readCount++;
                    _deathDropSetID = reader.IsDBNull(readCount) ? (long?)null : reader.GetInt64(readCount);
                    readCount++;
                    _deathDropDopedUnitID = reader.IsDBNull(readCount) ? (long?)null : reader.GetInt64(readCount);
                    readCount++;
                    _damageDropSetID = reader.IsDBNull(readCount) ? (long?)null : reader.GetInt64(readCount);
                    readCount++;
                    // weapon_set_id is kept as _gunSetID and later resolved through the weapon
                    // manager, not the unit manager.
                    _gunSetID = reader.IsDBNull(readCount) ? (long?)null : reader.GetInt64(readCount);
                    readCount++;
                    // These three assign the backing fields directly, unlike the properties set
                    // above; the result is the same because the setters only store the value.
                    _ellipseRadiusSin = reader.IsDBNull(readCount) ? (float?)null : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(readCount));
                    readCount++;
                    _ellipseRadiusCos = reader.IsDBNull(readCount) ? (float?)null : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(readCount));
                    readCount++;
                    // Each of the three flags defaults to false on NULL and otherwise goes through
                    // DBIntegerToBool.
                    _isCanCounter = reader.IsDBNull(readCount) ? false : DRUtility.Data.DBIntegerToBool(reader.GetInt32(readCount));
                    readCount++;
                    _isInvalidPenetrating = reader.IsDBNull(readCount) ? false : DRUtility.Data.DBIntegerToBool(reader.GetInt32(readCount));
                    readCount++;
                    _isForcedBattleSchedule = reader.IsDBNull(readCount) ? false : DRUtility.Data.DBIntegerToBool(reader.GetInt32(readCount));
                    readCount++;
                    // resistance_set_id is the last column, so a failure on any earlier column
                    // leaves it null and no resistance ids are gathered.
                    resistanceSetID = reader.IsDBNull(readCount) ? (long?)null : reader.GetInt64(readCount);
                    readCount++;
                }
                // The reader must be disposed before the second query reuses the variable.
                reader.Dispose();
                // Resistance rows are loaded only by ID here; their values are resolved when
                // references are linked.
                if (resistanceSetID != null) {
                    CommandStatementBuilder.Length = 0;
                    CommandStatementBuilder.Append("SELECT id FROM enemy_resistance_values ");
                    // The set id is a long appended directly, so the query selects every
                    // resistance row that shares it.
                    CommandStatementBuilder.Append(" WHERE set_id = ").Append(resistanceSetID.Value);

                    reader = dbManager.ExecuteQuery(CommandStatementBuilder.ToString());
                    if (reader.HasRows) {
                        while (reader.Read()) {
                            // The ids are added in the order the query returns them, with no ORDER
                            // BY, and that order carries over into ResistanceValues.
                            _resistanceIDs.Add(reader.GetInt64(0));
                        }
                    }
                }
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// Does nothing until the unit has been initialized, so every lookup by ID below needs the
        /// data that was read.
        /// </summary>
        public override void LinkDataReferences() {
            // The base class links its references before the enemy-specific ones.
            base.LinkDataReferences();
            if (!_initialized) {
                return;
            }
            DRDataManager manager = DRDataManager.Instance;

            DRDataUnitManager unitManager = manager.UnitManager;
            // _templateID comes from base_unit_id; the local unitManager is not used here, and the
            // lookup goes through DRDataManager.Instance again.
            UnitBase = DRDataManager.Instance.UnitManager.UnitBaseDict.DRGetValue(_templateID, true);
            // Each of these lookups runs only when its id is non-null; a null id sets the
            // reference to null.
            GunSet = _gunSetID == null ? null : manager.WeaponManager.GetGunSet(_gunSetID.Value);
            _onDeathDropSet = _deathDropSetID == null ? null : manager.UnitManager.GetDropSet(_deathDropSetID.Value);
            _onDamageDropSet = _damageDropSetID == null ? null : manager.UnitManager.GetDropSet(_damageDropSetID.Value);
            // BattleAbilityTable is assigned through its private setter, which stores into the
            // public _battleAbilityTable field.
            BattleAbilityTable = _battleAbilityTableID == null ? null : manager.UnitManager.GetBattleAbilityTable(_battleAbilityTableID.Value);//AbilityTable
            _onDeathDropDopedUnit = _deathDropDopedUnitID == null ? null : manager.UnitManager.GetDopedUnit(_deathDropDopedUnitID.Value);
            // Appends without clearing, so calling this again adds the resistances a second time.
            foreach (long id in _resistanceIDs) {
                // Each entry is whatever GetEnemyResistanceValuesDict returns for that id, added
                // in the same order as _resistanceIDs.
                _resistanceValues.Add(unitManager.GetEnemyResistanceValuesDict(id));
            }
        }

        // EnemyBaseUnit fields
        #region EnemyBaseUnitFields
        private EUnitSize _size;
        private int _hpBase;
        private int _attackBase;
        private int _defenseBase;
        private float _hpCalcFactor1;
        private float _hpCalcFactor2;
        private float _attackCalcFactor1;
        private float _attackCalcFactor2;
        private float _defenseCalcFactor1;
        private float _defenseCalcFactor2;
        private EMovementType? _movementType;
        private float? _speed;
        private float? _restTime;
        private float? _moveTime;
        private float? _ellipseRadiusSin;
        private float? _ellipseRadiusCos;
        private bool _isCanCounter;
        private bool _isInvalidPenetrating;
        private bool _isForcedBattleSchedule;
        #endregion

        // EnemyUnit fields
        #region EnemyUnitFields
        public DRDataBattleAbilityTable _battleAbilityTable;
        /// <summary>
        /// Created at declaration, so ResistanceValues never returns null even before linking.
        /// </summary>
        private List<DRDataEnemyResistanceValues> _resistanceValues = new List<DRDataEnemyResistanceValues>();
        /// <summary>
        /// A non-null long because base_unit_id is read with GetInt64 and no NULL check.
        /// </summary>
        private long _templateID;
        private long? _battleAbilityTableID;
        private long? _deathDropSetID;
        private long? _deathDropDopedUnitID;
        private long? _damageDropSetID;
        private long? _gunSetID;
        private DRDataDropSet _onDeathDropSet;
        private DRDataDropSet _onDamageDropSet;
        private DRDataDopedUnit _onDeathDropDopedUnit;
        /// <summary>
        /// Filled by InitializeFromDB and read by LinkDataReferences; it holds ids, not resistance
        /// objects.
        /// </summary>
        private List<long> _resistanceIDs = new List<long>();
        #endregion
    }
}
