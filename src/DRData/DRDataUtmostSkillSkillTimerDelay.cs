/*
 * Utmost skill of kind SkillTimerDelay. After the base columns, it reads timer_deceleration and
 * timer_deceleration_counter from the same unit_utmost_skills row and stores both as floats
 * through DBIntegerToFloat.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
    public class DRDataUtmostSkillSkillTimerDelay : DRDataUtmostSkill
    {
        public DRDataUtmostSkillSkillTimerDelay(long id)
            : base(id)
        {
        }

        public float TimerDeceleration { get; protected set; }
        public float TimerDecelerationCounter { get; protected set; }

        public override void InitializeFromDB()
        {
            // The base query reads Kind and ImageID first, and the builder is then reset for this
            // query.
            base.InitializeFromDB();

            var ddm = DRDatabaseManager.Instance;

            try
            {
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append("SELECT timer_deceleration , timer_deceleration_counter ");
                CommandStatementBuilder.Append("FROM unit_utmost_skills WHERE id = ");
                CommandStatementBuilder.Append(ID);
                SqliteDataReader reader = ddm.ExecuteQuery(CommandStatementBuilder.ToString());

                // With no row, both values stay 0.
                if (reader.HasRows)
                {
                    int index = 0;
                    reader.Read();

                    // fields
                    TimerDeceleration = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
                    ++index;

                    TimerDecelerationCounter = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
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
