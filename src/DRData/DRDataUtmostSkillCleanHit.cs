/*
 * Utmost skill of kind CleanHit, which adds a damage magnification and a range read from the same
 * unit_utmost_skills row.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
    public class DRDataUtmostSkillCleanHit : DRDataUtmostSkill
    {
        public DRDataUtmostSkillCleanHit(long id)
            : base(id)
        {
        }

        public float Range { get; protected set; }
        public float DamageMagnification { get; protected set; }

        public override void InitializeFromDB()
        {
            // The base read runs first and uses CommandStatementBuilder, which is why the builder
            // is emptied again just below.
            base.InitializeFromDB();

            var ddm = DRDatabaseManager.Instance;

            try
            {
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append("SELECT clean_hit_ratio , clean_hit_range ");
                CommandStatementBuilder.Append("FROM unit_utmost_skills WHERE id = ");
                CommandStatementBuilder.Append(ID);
                SqliteDataReader reader = ddm.ExecuteQuery(CommandStatementBuilder.ToString());

                // With no row, both values stay 0.
                if (reader.HasRows)
                {
                    int index = 0;
                    reader.Read();

                    // fields
                    DamageMagnification = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
                    ++index;

                    Range = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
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
        }

    }
}
