/*
 * Represents one row of the user's owned battle items: the constructor reads the item id and
 * amount for its own row, and the Item property resolves that id to the shared battle item through
 * the battle item manager on first use. LoadFromDB lists every owned row id first and then builds
 * one object per id, each of which runs its own query.
 */
namespace DRData
{
    using System;
    using System.Collections.Generic;
    using Mono.Data.Sqlite;

    /// <summary>
    /// User's owned battle items.
    /// </summary>
    public class DRDataBattleItemOwned : ADRDatabaseInitializedData
    {
        // referenced data
        private DRDataBattleItem _battleItem;
        
        // database data references
        private long _battleItemId;

        public DRDataBattleItemOwned(long id) : base(id)
        {
            InitializeFromDB();
        }

        #region Properties

        public int Amount{
            get;
            private set;
        }

        /// <summary>
        /// Resolved lazily; if the manager has no item for the id, the field stays null and every
        /// later access calls LinkDataReferences again.
        /// </summary>
        public DRDataBattleItem Item{
            get{
                if(_battleItem == null)
                    LinkDataReferences();
                return _battleItem;
            }
        }

        #endregion Properties


        #region Class Methods

        public override void InitializeFromDB()
        {
            // Cleared so that after a reload, Item looks the item up again for the newly read id.
            _battleItem = null;

            DRDatabaseManager dbManager = DRDatabaseManager.Instance;

            try
            {
                // The base class builder is reused between queries, so it is emptied before the
                // new statement is composed.
                this.CommandStatementBuilder.Length = 0;
                this.CommandStatementBuilder.Append("SELECT battle_item_id, amount ");
                this.CommandStatementBuilder.Append("FROM user_battle_items WHERE id = ").Append(this.ID);

                using(SqliteDataReader reader = dbManager.ExecuteQuery(this.CommandStatementBuilder.ToString()))
                {
                    // Only the first row is read; with no row, the id and Amount keep their
                    // earlier values, which are zero on a first load.
                    if(reader.HasRows)
                    {
                        int index = 0;
                        reader.Read();
                        _battleItemId = reader.GetInt64(index++);
                        Amount = reader.GetInt32(index++);
                    }
                }
            }
            catch(System.Exception e)
            {
            }
        }

        public override void LinkDataReferences()
        {
            _battleItem = DRDataManager.Instance.BattleItemManager.GetBattleItem(_battleItemId);
        }
        #endregion Class Methods

        #region Static Methods

        public static void LoadFromDB(ref DRDataDictionary<long, DRDataBattleItemOwned> ownedBattleItemDict)
        {
            DRDatabaseManager dbManager = DRDatabaseManager.Instance;

            List<long> ownedBattleItemIDs = new List<long>();
            
            try
            {
                using(SqliteDataReader reader = dbManager.ExecuteQuery("SELECT id FROM user_battle_items"))
                {
                    if(reader.HasRows)
                    {
                        while(reader.Read())
                        {
                            ownedBattleItemIDs.Add(reader.GetInt64(0));
                        }
                    }
                }
            }
            catch(Exception e)
            {
            }
            

            // The ids are collected and the listing reader disposed before this loop, since each
            // constructor runs a query of its own. Add throws if the dictionary already holds an
            // id.
            for(int battleItemNum = 0; battleItemNum < ownedBattleItemIDs.Count; battleItemNum++)
            {
                long battleItemId = ownedBattleItemIDs[battleItemNum];

                ownedBattleItemDict.Add(battleItemId, new DRDataBattleItemOwned(battleItemId));
            }
        }
        #endregion Static Methods
    }
}
