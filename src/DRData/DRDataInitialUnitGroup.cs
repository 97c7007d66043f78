/*
 * Loads the starting unit set whose trademark column matches this group's ID, then resolves it
 * into unit objects. InitializeFromDB reads every matching row into a list of unit IDs and picks
 * the leader. LinkDataReferences must run afterwards to fill LeaderUnit and UnitList from the unit
 * manager; until then UnitList is the empty list made by the constructor.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace DRData
{
    /// <summary>
    /// 初期ユニッットグループクラス。
    /// </summary>
    public class DRDataInitialUnitGroup : ADRDatabaseInitializedData
    {
        private const int UnitMaxCount = 5;
        private long _leaderUnitID;
        /// <summary>
        /// Receives the id column of each row in read order, sized to hold UnitMaxCount rows.
        /// </summary>
        private long[] _initialUnitIDs = new long[UnitMaxCount];
        private List<long> _unitIDList = new List<long>();


        /// <summary>
        /// 初期ユニッットグループクラスのデフォルトコンストラクタ。
        /// </summary>
        public DRDataInitialUnitGroup(long id) : base(id)
        {
            UnitList = new List<DRDataUnit>();
            InitializeFromDB();
        }
        public EInitialUnitsType Type
        {
            // The group ID is narrowed to int and reused as the initial-units type.
            get { return (EInitialUnitsType)(int)ID; }
        }
        /// <summary>
        /// リーダーユニットプロパティ。
        /// </summary>
        public DRDataUnit LeaderUnit
        {
            get;
            private set;
        }
        /// <summary>
        /// ユニットリストプロパティ。
        /// </summary>
        public List<DRDataUnit> UnitList
        {
            get;
            private set;
        }

        public override void InitializeFromDB()
        {
            // Write index into _initialUnitIDs, restarted at zero on each load.
            int count = 0;
            _unitIDList.Clear();

            DRDatabaseManager db = DRDatabaseManager.Instance;
            try
            {
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append("SELECT id , unit_id FROM initial_units WHERE trademark = ");
                CommandStatementBuilder.Append(ID);

                SqliteDataReader reader = db.ExecuteQuery(CommandStatementBuilder.ToString());

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // core.
                        _initialUnitIDs[count++] = reader.GetInt32(0);
                        _unitIDList.Add(reader.GetInt32(1));
                    }
                }
                reader.Dispose();
            }
            catch (Exception)
            {
            }

            // With no rows, the leader ID keeps its previous value (0 on a first load) and no
            // leader override is checked.
            if (_unitIDList.Count <= 0)
            {
                return;
            }

            // リーダーユニットIDは、Appendしたユニットの先頭。
            _leaderUnitID = _unitIDList[0];

            // ラブコネクトユニットの場合、リーダー押下時に表示するユニットは入れ替えられているので、固定でリーダーを指定する。
            foreach (long unitID in _unitIDList)
            {
                // Every unit is checked, so if several of these three IDs are present, the one
                // that comes last in the list becomes leader; for example, units [A, 201200005,
                // 201100001] end with 201100001 as leader.
                if (unitID == 201100001L || unitID == 201200005L || unitID == 302300009L)
                {
                    _leaderUnitID = unitID;
                }
            }
        }
        public override void LinkDataReferences()
        {
            DRDataUnitManager unitManager = DRDataManager.Instance.UnitManager;

            // LeaderUnit and the UnitList entries are the results of GetPlayerUnitBase as they are.
            LeaderUnit = unitManager.GetPlayerUnitBase(_leaderUnitID);

            // The list is cleared first, so calling LinkDataReferences again rebuilds it instead
            // of appending; entries keep the order of _unitIDList.
            UnitList.Clear();
            for (int i = 0; i < _unitIDList.Count; i++)
            {
                // A null lookup result passes through as a null entry.
                UnitList.Add(unitManager.GetPlayerUnitBase(_unitIDList[i]));
            }
        }
    }
}
