/*
 * Utmost skill of kind DamageAmplifyField. After the base columns, it reads a field range, a field
 * effect size and alpha and beta coefficients from the same unit_utmost_skills row.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
    public class DRDataUtmostSkillDamageAmplifyField : DRDataUtmostSkill
    {
        public DRDataUtmostSkillDamageAmplifyField(long id)
            : base(id)
        {
        }

        public float FieldRange { get; protected set; }
        public float FieldEffectSize { get; protected set; }
        /// <summary>
        /// Unlike the SkillGainField version, alpha and beta here have no NULL check.
        /// </summary>
        public float CoefficientAlpha { get; protected set; }
        public float CoefficientBeta { get; protected set; }

        public override void InitializeFromDB()
        {
            // Kind and ImageID are loaded first. The builder is reset afterwards because the base
            // query left its text there.
            base.InitializeFromDB();

            var ddm = DRDatabaseManager.Instance;

            try
            {
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append("SELECT field_range , field_effect_size , coefficient_alpha , coefficient_beta " );
                CommandStatementBuilder.Append("FROM unit_utmost_skills WHERE id = ");
                CommandStatementBuilder.Append(ID);
                SqliteDataReader reader = ddm.ExecuteQuery(CommandStatementBuilder.ToString());

                // With no row, all four values stay 0.
                if (reader.HasRows)
                {
                    int index = 0;
                    reader.Read();

                    // fields
                    FieldRange = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
                    ++index;

                    FieldEffectSize = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
                    ++index;

                    CoefficientAlpha = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
                    ++index;

                    CoefficientBeta = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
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
