/*
 * Holds one battle item recipe: its order number, name, result battle item and the ids of its
 * material rows, all fixed when LoadFromDB builds it. LoadFromDB first gathers the material row
 * ids of every recipe into a map keyed by recipe id, then reads each recipe row and hands it its
 * list. The battle item and material sets are resolved through the battle item manager only when
 * BattleItem or MaterialSets is first read, and GetCurrentStatus asks the same manager for the
 * user's owned entry for this recipe.
 */
namespace DRData
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Mono.Data.Sqlite;
    using UnityEngine;

    /// <summary>
    /// The Data class to hold in the DRDataManager for a single battle item recipe.
    /// </summary>
    public class DRDataBattleItemRecipe : ADRDatabaseInitializedData
    {
        // referenced data
        private DRDataBattleItem _battleItem;
        /// <summary>
        /// Built by LinkDataReferences in the same order as the ids in _battleItemMaterialSetIds.
        /// </summary>
        private List<DRDataBattleItemMaterialSet> _battleItemMaterialSets;

        // database data references
        private long _battleItemId;
        /// <summary>
        /// Null when the recipe has no rows in battle_item_recipe_materials; LinkDataReferences
        /// treats that as an empty list.
        /// </summary>
        private List<long> _battleItemMaterialSetIds;

        public DRDataBattleItemRecipe(
                    long    id,
                    int     orderNumber,
                    string  name,
                    long    battleItemId,
                    List<long> battleItemSetIDs)
                        : base(id)
        {
            OrderNumber                 = orderNumber;
            Name                        = name;
            _battleItemId               = battleItemId;
            _battleItemMaterialSetIds   = battleItemSetIDs;

            _battleItem             = null;
            _battleItemMaterialSets = null;

            this.ImageIconPath = new StringBuilder();

            // Every recipe gets this same icon path.
            this.ImageIconPath.Append("texture/item/tex_item_0017");
            this.ImageIconPath.Append(".bin");
        }

        #region Properties

        public int OrderNumber
        {
            get;
            private set;
        }

        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// Reading either BattleItem or MaterialSets while its field is null rebuilds both fields,
        /// since LinkDataReferences sets them together.
        /// </summary>
        public DRDataBattleItem BattleItem
        {
            get
            {
                if(_battleItem == null)
                    LinkDataReferences();
                return _battleItem;
            }
        }

        public List<DRDataBattleItemMaterialSet> MaterialSets{
            get{
                if(_battleItemMaterialSets == null)
                    LinkDataReferences();
                return _battleItemMaterialSets;
            }
        }

        public StringBuilder ImageIconPath
        {
            get;
            private set;
        }
        #endregion Properties

        #region Class Methods

        /// <summary>
        /// Nothing to read here: every field comes from the constructor arguments supplied by
        /// LoadFromDB.
        /// </summary>
        public override void InitializeFromDB()
        {
        }

        public override void LinkDataReferences()
        {
            DRDataBattleItemManager bsManager = DRDataManager.Instance.BattleItemManager;

            _battleItem             = bsManager.GetBattleItem(_battleItemId);

            // A fresh list replaces any previous one, so linking again does not duplicate entries;
            // each id is added as whatever GetBattleItemMaterialSet returns for it.
            _battleItemMaterialSets = new List<DRDataBattleItemMaterialSet>();
            // A recipe with no material rows has a null id list and gets an empty list.
            for(int i = 0; _battleItemMaterialSetIds != null && i < _battleItemMaterialSetIds.Count; i++)
            {
                _battleItemMaterialSets.Add(bsManager.GetBattleItemMaterialSet(_battleItemMaterialSetIds[i]));
            }
        }

        /// <summary>
        /// Returns the current status of the recipe if owned.  If the recipe is not owned, it returns BattleItemRecipeStatus.NEW
        /// </summary>
        /// <returns></returns>
        public EBattleItemRecipeStatus GetCurrentStatus()
        {
            DRDataBattleItemRecipeOwned recipeOwned = DRDataManager.Instance.BattleItemManager.GetBattleItemRecipeOwned(this.ID, false);
            if(recipeOwned != null)
                return recipeOwned.Status;

            return EBattleItemRecipeStatus.NEW;
        }
        #endregion Class Methods

        #region Static Methods

        public static void LoadFromDB(ref DRDataDictionary<long, DRDataBattleItemRecipe> battleItemRecipeDict)
        {
            DRDatabaseManager dbManager = DRDatabaseManager.Instance;

            DRDataDictionary<long, List<long>> battleItemSetIDDict = new DRDataDictionary<long, List<long>>();
            // The material map must be complete before any recipe row is read, because each recipe
            // takes its list from it by id.
            LoadBattleItemMaterialSetIDsFromDB(ref battleItemSetIDDict);

            try
            {
                using(SqliteDataReader reader = dbManager.ExecuteQuery("SELECT id , order_number , name , battle_item_id FROM battle_item_recipes "))
                {
                    if(reader.HasRows)
                    {
                        // foreach row contstruct a DRDataBattleItemRecipe
                        while(reader.Read())
                        {
                            int index = 0;
                            long id                          = reader.GetInt64(index++);
                            int  orderNum                    = reader.GetInt32(index++);
                            string name                      = reader.GetString(index++);
                            long battleItemId                = reader.GetInt64(index++);

                            // DRGetValue returns null for a recipe with no material rows instead
                            // of throwing.
                            List<long> battleItemSetIDs   = battleItemSetIDDict.DRGetValue(id);

                            DRDataBattleItemRecipe battleItemSet = new DRDataBattleItemRecipe(
                                                                            id,
                                                                            orderNum,
                                                                            name,
                                                                            battleItemId,
                                                                            battleItemSetIDs);

                            // Keyed by the id read from the row; Add throws if that id repeats.
                            battleItemRecipeDict.Add(battleItemSet.ID, battleItemSet);
                        }
                    }
                }
            }
            catch(Exception e)
            {
            }
        }

        /// <summary>
        /// Groups material row ids by recipe. For rows (10, recipe 1), (11, recipe 1) and (12,
        /// recipe 2), the map becomes 1 → [10, 11] and 2 → [12], each list in read order.
        /// </summary>
        private static void LoadBattleItemMaterialSetIDsFromDB(ref DRDataDictionary<long, List<long>> materialSetIDDict){
            DRDatabaseManager dbManager = DRDatabaseManager.Instance;

            try
            {
                using(SqliteDataReader reader = dbManager.ExecuteQuery("SELECT id, battle_item_recipe_id FROM battle_item_recipe_materials "))
                {
                    if(reader.HasRows)
                    {
                        while(reader.Read())
                        {
                            long materialSetId      = reader.GetInt64(0);
                            // The second column is the owning recipe id, used as the map key.
                            long battleItemSetId    = reader.GetInt64(1);

                            // The first row for a recipe creates and registers its list; later
                            // rows for that recipe append to the same list object.
                            List<long> materialSetIDList    = materialSetIDDict.DRGetValue(battleItemSetId, false);
                            if(materialSetIDList == null)
                            {
                                materialSetIDList = new List<long>();
                                materialSetIDDict.Add(battleItemSetId, materialSetIDList);
                            }

                            materialSetIDList.Add(materialSetId);
                        }
                    }
                }
            }
            catch(Exception e)
            {
            }
        }
        #endregion Static Methods
    }
}
