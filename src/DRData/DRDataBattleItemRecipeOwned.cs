/*
 * Represents one row of the user's owned battle item recipes, reading the recipe id and status for
 * its own row in the constructor. The Recipe property resolves that id to the shared recipe
 * through the battle item manager on first read, and IsNew defers entirely to that manager.
 * LoadFromDB lists every owned row id and then builds one object per id, each running its own
 * query.
 */
namespace DRData
{
    using System;
    using System.Collections.Generic;
    using Mono.Data.Sqlite;

    using UnityEngine;

    /// <summary>
    /// The Data class to hold in the DRDataManager for a battle item recipe that is owned by the user.
    /// </summary>
    public class DRDataBattleItemRecipeOwned : ADRDatabaseInitializedData
    {
        // referenced data
        private DRDataBattleItemRecipe _battleItemRecipe;

        // database data references
        private long _battleItemRecipeId;

        public DRDataBattleItemRecipeOwned(long id) : base(id)
        {
            InitializeFromDB();
        }

        #region Properties

        /// <summary>
        /// If the manager returns null for the id, every later read links again.
        /// </summary>
        public DRDataBattleItemRecipe Recipe{
            get{
                if(_battleItemRecipe == null)
                    LinkDataReferences();
                return _battleItemRecipe;
            }
        }

        public EBattleItemRecipeStatus Status{
            get;
            private set;
        }

        public bool IsNew{
            get{
                // The manager decides newness from this object; the stored Status is not consulted
                // here.
                return DRDataManager.Instance.BattleItemManager.GetBattleItemRecipeOwnedIsNew(this);
            }
        }
        #endregion Properties


        #region Class Methods

        public override void InitializeFromDB()
        {
            _battleItemRecipe = null;

            DRDatabaseManager dbManager = DRDatabaseManager.Instance;

            try
            {
                // Empties the shared builder before composing this row's query.
                this.CommandStatementBuilder.Length = 0;
                this.CommandStatementBuilder.Append("SELECT battle_item_recipe_id, status ");
                this.CommandStatementBuilder.Append("FROM user_battle_item_recipes WHERE id = ").Append(this.ID);

                using(SqliteDataReader reader = dbManager.ExecuteQuery(this.CommandStatementBuilder.ToString()))
                {
                    // With no matching row, the recipe id and Status keep their earlier values.
                    if(reader.HasRows)
                    {
                        int index = 0;
                        reader.Read();
                        _battleItemRecipeId = reader.GetInt64(index++);
                        // The stored integer is cast straight to the enum, so a value with no
                        // named member still becomes a Status.
                        this.Status = (EBattleItemRecipeStatus)reader.GetInt32(index++);
                    }
                }
            }
            catch(System.Exception e)
            {
            }
        }

        public override void LinkDataReferences()
        {
            _battleItemRecipe = DRDataManager.Instance.BattleItemManager.GetBattleItemRecipe(_battleItemRecipeId);
        }
        #endregion Class Methods



        #region Static Methods

        public static void LoadFromDB(ref DRDataDictionary<long, DRDataBattleItemRecipeOwned> ownedRecipeDict)
        {
            DRDatabaseManager dbManager = DRDatabaseManager.Instance;

            List<long> ownedRecipeIDs = new List<long>();
            
            try
            {
                using(SqliteDataReader reader = dbManager.ExecuteQuery("SELECT id FROM user_battle_item_recipes "))
                {
                    if(reader.HasRows)
                    {
                        while(reader.Read())
                        {
                            ownedRecipeIDs.Add(reader.GetInt64(0));
                        }
                    }
                }
            }
            catch(Exception e)
            {
            }
            

            // Each constructor queries the database, so this runs only after the id listing reader
            // has been disposed; Add throws if an id repeats.
            for(int battleItemNum = 0; battleItemNum < ownedRecipeIDs.Count; battleItemNum++)
            {
                long ownedRecipeId = ownedRecipeIDs[battleItemNum];

                ownedRecipeDict.Add(ownedRecipeId, new DRDataBattleItemRecipeOwned(ownedRecipeId));
            }
        }
        #endregion Static Methods
    }
}
