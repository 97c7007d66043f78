/*
 * Utmost skill of kind SkillGainField. After the base columns, it reads nine field and
 * damage-over-time settings from the same unit_utmost_skills row, converting stored integers to
 * floats or a bool through DRUtility.Data.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
    public class DRDataUtmostSkillSkillGainField : DRDataUtmostSkill
    {
        public DRDataUtmostSkillSkillGainField(long id)
            : base(id)
        {
        }

        public float FieldRange { get; protected set; }
        public ESkillGainFieldEffectType FieldEffectType { get; protected set; }
        public float FieldEffectSize { get; protected set; }
        public bool IsDeceleration { get; protected set; }
        /// <summary>
        /// DotFirstTiming, DotInterval and DotIncrement come from the dot_ columns, and each is
        /// converted by DBIntegerToFloat.
        /// </summary>
        public float DotFirstTiming { get; protected set; }
        public float DotInterval { get; protected set; }
        public float DotIncrement { get; protected set; }
        public float CoefficientAlpha { get; protected set; }
        public float CoefficientBeta { get; protected set; }

        public override void InitializeFromDB()
        {
            base.InitializeFromDB();

            var ddm = DRDatabaseManager.Instance;

            try
            {
                CommandStatementBuilder.Length = 0;
                // The nine columns are read by position below, so their order here decides which
                // property each value lands in.
                CommandStatementBuilder.Append("SELECT field_range , field_effect_type , field_effect_size , deceleration , ");
                CommandStatementBuilder.Append("dot_first_timing , dot_interval , dot_increment , coefficient_alpha , coefficient_beta ");
                CommandStatementBuilder.Append("FROM unit_utmost_skills WHERE id = ");
                CommandStatementBuilder.Append(ID);
                SqliteDataReader reader = ddm.ExecuteQuery(CommandStatementBuilder.ToString());

                // With no row, every property keeps its default of 0, false or the enum's zero
                // value.
                if (reader.HasRows)
                {
                    int index = 0;
                    reader.Read();

                    // fields
                    FieldRange = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
                    ++index;

                    // field_effect_type is cast straight to the enum, so a number with no enum
                    // member is kept as that raw value.
                    FieldEffectType = (ESkillGainFieldEffectType)reader.GetInt32(index);
                    ++index;

                    FieldEffectSize = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
                    ++index;

                    // deceleration goes through DBIntegerToBool rather than the float conversion
                    // used for the other settings.
                    IsDeceleration = DRUtility.Data.DBIntegerToBool(reader.GetInt32(index));
                    ++index;

                    DotFirstTiming = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
                    ++index;

                    DotInterval = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
                    ++index;

                    DotIncrement = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
                    ++index;

                    // Only alpha and beta are checked for NULL. A NULL in either becomes 0.0f
                    // instead of being converted.
                    CoefficientAlpha = reader.IsDBNull(index) ? 0.0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
                    ++index;

                    CoefficientBeta = reader.IsDBNull(index) ? 0.0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(index));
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
