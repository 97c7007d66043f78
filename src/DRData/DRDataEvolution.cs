/*
 * Describes one evolution pattern: the unit the pattern evolves into and the ordered list of
 * material units it uses. IDs are held first and are turned into unit objects only when first
 * read, by LinkDataReferences through the unit manager. The three-argument constructor takes
 * material IDs already gathered by the evolution table loader. The two-argument constructor
 * queries them itself through InitializeFromDB.
 */
using System;
using Mono.Data.Sqlite;
using System.Collections.Generic;

namespace DRData
{
    public class DRDataEvolution : ADRDatabaseInitializedData
    {
        DRDataPlayerUnitBase _evolutionUnit = null;
        List<DRDataPlayerUnitBase> _materialUnitList = null;

        long _evolutionUnitID;
        List<long> _materialUnitIDList = new List<long>();

        public DRDataEvolution(long evolutionPatternID, long evolutionUnitID, List<long> materialUnitIDs)
            : base(evolutionPatternID)
        {
            _evolutionUnitID = evolutionUnitID;
            // Replaces the initializer's list with the caller's list, so this object and the
            // caller hold the same list. No database query runs on this path.
            _materialUnitIDList = materialUnitIDs;
        }

        public DRDataEvolution(long id, long evolutionUnitID)
            : base(id)
        {
            _evolutionUnitID = evolutionUnitID;
            // Material IDs come from the database here, since this constructor receives none.
            InitializeFromDB();
        }

        public DRDataPlayerUnitBase EvolutionUnit
        {
            get
            {
                if (_evolutionUnit == null)
                {
                    LinkDataReferences();
                }
                return _evolutionUnit;
            }
        }

        public List<DRDataPlayerUnitBase> MaterialUnitList
        {
            get
            {
                if (_materialUnitList == null)
                {
                    LinkDataReferences();
                }
                return _materialUnitList;
            }
        }

        /// <summary>
        /// 外部SQLite -> 内部変数に設定
        /// </summary>
        public override void InitializeFromDB()
        {
            // Cleared first so that a repeated call does not append a second copy of the
            // materials.
            _materialUnitIDList.Clear();

            var ddm = DRDatabaseManager.Instance;
            try
            {
                // The builder is emptied before reuse so that text from an earlier query does not
                // lead this one.
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append("SELECT element_unit_id FROM unit_evolution_patterns ");
                CommandStatementBuilder.Append("INNER JOIN units ON element_unit_id = units.id ");
                CommandStatementBuilder.Append("INNER JOIN base_units ON units.base_unit_id = base_units.id ");
                CommandStatementBuilder.Append("WHERE unit_evolution_patterns.evolution_pattern_id = ");
                CommandStatementBuilder.Append(ID);
                // The joins to units and base_units let the query sort materials by
                // base_units.order_number. An element whose unit has no matching units or
                // base_units row is dropped by the inner join.
                CommandStatementBuilder.Append(" ORDER BY base_units.order_number");
                using (SqliteDataReader reader = ddm.ExecuteQuery(CommandStatementBuilder.ToString()))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // fields
                            long unitID = Convert.ToInt64(reader["element_unit_id"].ToString());
                            _materialUnitIDList.Add(unitID);
                        }
                    }
                    else
                    {
                        // no hit
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public override void LinkDataReferences()
        {
            // The object list is rebuilt from scratch on each call, so relinking never duplicates
            // entries. If the lookup gives null for the evolved unit, EvolutionUnit re-runs this
            // whole step on each read.
            _materialUnitList = new List<DRDataPlayerUnitBase>();

            _evolutionUnit = DRDataManager.Instance.UnitManager.GetPlayerUnitBase(_evolutionUnitID);
            for (int i = 0; i < _materialUnitIDList.Count; i++)
            {
                DRDataPlayerUnitBase materialUnit = DRDataManager.Instance.UnitManager.GetPlayerUnitBase(_materialUnitIDList[i]);
                _materialUnitList.Add(materialUnit);
            }
        }
    }
}
