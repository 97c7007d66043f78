/*
 * Groups evolution patterns by the unit they start from, so each table lists every way one unit
 * can evolve. LoadFromDB makes two bulk queries. LoadPatternsFromDB maps each source unit_id to
 * its pattern IDs and target units, and LoadElementsFromDB maps each pattern ID to its ordered
 * material unit IDs. LoadFromDB then joins the two maps in memory, builds one DRDataEvolution per
 * pattern with its materials, and adds one table per source unit to the caller's dictionary.
 * Linking a table links each evolution it contains.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace DRData
{
    /// <summary>
    /// 専用DictionaryTable
    /// </summary>
    public class DRDataEvolutionTable : ADRDatabaseInitializedData
    {
        /// <summary>
        /// LinkDataReferences iterates this list, so the table expects a non-null list from its
        /// constructor.
        /// </summary>
        List<DRDataEvolution> _evolutionList;

        public DRDataEvolutionTable(long id, List<DRDataEvolution> evolutionList)
            : base(id)
        {
            _evolutionList = evolutionList;
        }

        /// <summary>
        /// Ordering by pattern ID and then by base_units.order_number keeps each pattern's
        /// materials in display order as LoadElementsFromDB appends them. The inner joins drop
        /// element rows whose unit lacks a units or base_units row.
        /// </summary>
        static readonly string SELECT_ALL_ELEMENT = "SELECT evolution_pattern_id, element_unit_id "
                                                   + "FROM unit_evolution_patterns "
                                                   + "INNER JOIN units ON element_unit_id = units.id "
                                                   + "INNER JOIN base_units ON units.base_unit_id = base_units.id "
                                                   + "ORDER BY unit_evolution_patterns.evolution_pattern_id , base_units.order_number ";

        public List<DRDataEvolution> EvolutionList
        {
            get
            {
                if (_evolutionList == null)
                {
                    LinkDataReferences();
                }
                return _evolutionList;
            }
        }


        public override void InitializeFromDB()
        {
        }

        public override void LinkDataReferences()
        {
            for (int i = 0; i < _evolutionList.Count; i++)
            {
                // Each child evolution builds its evolved unit and material objects from the IDs
                // it holds.
                _evolutionList[i].LinkDataReferences();
            }
        }

        public static void LoadFromDB(ref DRDataDictionary<long, DRDataEvolutionTable> evolutionTableDict)
        {
            // load unitsTable(AllPatterns)
            // EvolutionUnit
            DRDataDictionary<long, DRDataDictionary<long, long>> evolutionTableIdAndEvolutionIdDic = LoadPatternsFromDB();

            //  {Material, Element}
            // 全進化レシピ情報をDBから取得.
            DRDataDictionary<long, List<long>> patternIdAndElementIdDic = LoadElementsFromDB();

            // 要素生成
            foreach (KeyValuePair<long, DRDataDictionary<long, long>> evolutionTableId_Evolution_Pair in evolutionTableIdAndEvolutionIdDic)
            {
                // The table ID is the source unit_id from evolution_patterns, not a pattern ID.
                long evolutionTableId = evolutionTableId_Evolution_Pair.Key;
                DRDataDictionary<long, long> Evolution = evolutionTableId_Evolution_Pair.Value;

                List<DRDataEvolution> drEvolutionList = new List<DRDataEvolution>();

                foreach (KeyValuePair<long, long> ev in Evolution)
                {
                    long evolutionId = ev.Key;
                    long evolveUnitId = ev.Value;
                    // Materials are looked up by pattern ID in the map built from
                    // unit_evolution_patterns.
                    List<long> materialUnitIDs = patternIdAndElementIdDic.DRGetValue(evolutionId, true);

                    // The evolution is built with the ID list, so no query runs per pattern. Unit
                    // objects are resolved only when they are first read.
                    DRDataEvolution drDataEvolution = new DRDataEvolution(evolutionId, evolveUnitId, materialUnitIDs);
                    drEvolutionList.Add(drDataEvolution);
                }

                DRDataEvolutionTable evolutionTable = new DRDataEvolutionTable(evolutionTableId, drEvolutionList);
                evolutionTableDict.Add(evolutionTable.ID, evolutionTable);
            }
        }

        /// <summary>
        /// Evolution
        /// </summary>
        /// <returns>データが返ってきます</returns>
        static DRDataDictionary<long, DRDataDictionary<long, long>> LoadPatternsFromDB()
        {
            DRDatabaseManager ddm = DRDatabaseManager.Instance;
            // The outer key is the source unit_id, and the inner map goes from pattern id to
            // evolution_unit_id.
            DRDataDictionary<long, DRDataDictionary<long, long>> evolutionTableIdAndEvolutionIdDic = new DRDataDictionary<long, DRDataDictionary<long, long>>();
            /*
             * { id, unit_id, evolution_unit_id }
             */
            string sql = "SELECT id , unit_id , evolution_unit_id FROM evolution_patterns";

            try
            {
                // データを取る(データ有無判断,,反復子(次の行へ))
                using (SqliteDataReader reader = ddm.ExecuteQuery(sql))
                {

                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // 0から始まって、順番に取っていく
                            int index = 0;

                            // fields
                            long patternId = reader.GetInt64(index++);
                            long unitId = reader.GetInt64(index++);
                            long evolveUnitId = reader.GetInt64(index++);

                            // Dicから、
                            DRDataDictionary<long, long> EvolutionUnitIndex = evolutionTableIdAndEvolutionIdDic.DRGetValue(unitId, false);

                            // もしデータなかったら
                            if (EvolutionUnitIndex == null)
                            {
                                // ディクショナリを追加する
                                EvolutionUnitIndex = new DRDataDictionary<long, long>();
                                // A new inner map is created the first time a source unit appears
                                // and is reused for that unit's later rows. Example: rows (10, 5,
                                // 6) and (11, 5, 7) give outer key 5 the map {10: 6, 11: 7}, so
                                // unit 5's table holds two evolutions.
                                evolutionTableIdAndEvolutionIdDic.Add(unitId, EvolutionUnitIndex);
                            }
                            // The inner key is the pattern ID, which later becomes the
                            // DRDataEvolution ID and the key into the element map.
                            EvolutionUnitIndex.Add(patternId, evolveUnitId);
                        }
                    }
                    else
                    {
                        // データなし
                    }
                }
            }
            catch (Exception)
            {
            }
            // 完了、返す
            return evolutionTableIdAndEvolutionIdDic;
        }

        static DRDataDictionary<long, List<long>> LoadElementsFromDB()
        {
            DRDatabaseManager ddm = DRDatabaseManager.Instance;
            // Keyed by evolution_pattern_id, and each value lists material unit IDs.
            DRDataDictionary<long, List<long>> materialDict = new DRDataDictionary<long, List<long>>();
            /*
             * { evolution_pattern_id, element_unit_id }
            */
            string sql = SELECT_ALL_ELEMENT;
            try
            {
                using (SqliteDataReader reader = ddm.ExecuteQuery(sql))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            int index = 0;
                            long evolutionPatternId = reader.GetInt64(index++);
                            long materialUnitId = reader.GetInt64(index++);                           

                            // This groups rows the same way as LoadPatternsFromDB. Example: rows
                            // (10, 100) and (10, 101) give pattern 10 the list [100, 101], in the
                            // order the query returned them.
                            List<long> materialList = materialDict.DRGetValue(evolutionPatternId, false);
                            if(materialList == null)
                            {
                                materialList = new List<long>();
                                materialDict.Add(evolutionPatternId, materialList);
                            }

                            materialList.Add(materialUnitId);
                        }
                    }
                    else
                    {
                        // データなし
                    }
                }
            }
            catch (Exception)
            {
            }
            // 完了、返す
            return materialDict;
        }
    }
}
