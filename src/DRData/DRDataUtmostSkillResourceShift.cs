/*
 * Utmost skill of kind ResourceShift, naming an enemy drop item and the drop item it is converted
 * to. InitializeFromDB stores the two drop item IDs from unit_utmost_skills. LinkDataReferences
 * resolves both to DRDataDrop objects through the unit manager the first time either property is
 * read.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
    public class DRDataUtmostSkillResourceShift : DRDataUtmostSkill
    {
        DRDataDrop _originalEnemyDropItem;
        DRDataDrop _convertedEnemyDropItem;
        long _originalEnemyDropItemID;
        long _convertedEnemyDropItemID ;
        /// <summary>
        /// If either property is null, the link re-runs and refreshes both drops. If a lookup
        /// yields null, every read repeats the link.
        /// </summary>
        public DRDataDrop OriginalEnemyDropItem { get { if (_originalEnemyDropItem == null) { LinkDataReferences(); } return _originalEnemyDropItem; } }
        public DRDataDrop ConvertedEnemyDropItem { get { if (_convertedEnemyDropItem == null) { LinkDataReferences(); } return _convertedEnemyDropItem; } }

        public DRDataUtmostSkillResourceShift(long id)
            : base(id)
        {
        }

        public override void InitializeFromDB()
        {
            base.InitializeFromDB();

            var ddm = DRDatabaseManager.Instance;

            try
            {
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append("SELECT original_enemy_drop_item_id , converted_enemy_drop_item_id ");
                CommandStatementBuilder.Append("FROM unit_utmost_skills WHERE id = ");
                CommandStatementBuilder.Append(ID);
                SqliteDataReader reader = ddm.ExecuteQuery(CommandStatementBuilder.ToString());

                if (reader.HasRows)
                {
                    int index = 0;
                    reader.Read();

                    // The IDs are read as 32-bit integers and widened to the long fields.
                    _originalEnemyDropItemID = reader.GetInt32(index);
                    ++index;

                    _convertedEnemyDropItemID = reader.GetInt32(index);
                    ++index;

                }
                else
                {
                    // no hit
                }
                reader.Dispose();
            }
            catch (Exception)
            {
            }
        }


        public override void LinkDataReferences()
        {
            base.LinkDataReferences();
            // With no matching row both IDs stay 0, and those zeros are what get looked up.
            _originalEnemyDropItem = DRDataManager.Instance.UnitManager.GetDrop(_originalEnemyDropItemID);
            _convertedEnemyDropItem = DRDataManager.Instance.UnitManager.GetDrop(_convertedEnemyDropItemID);
        }
    }
}
