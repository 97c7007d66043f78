/*
 * Abstract base for utmost skills, with one subclass per kind. CreateInstance picks the subclass
 * from the kind column, and every constructor runs InitializeFromDB. Each override first calls
 * this base version to read kind and description_image_id, then reads its own kind-specific
 * columns from the same unit_utmost_skills row. LoadFromDB comes in two forms: one loads every row
 * into the caller's dictionary, and the other builds a single skill by ID.
 */
using System;
using System.Text;
using Mono.Data.Sqlite;

namespace DRData
{
    public abstract class DRDataUtmostSkill : ADRDatabaseInitializedData
    {
        public int ImageID { get; protected set; }
        /// <summary>
        /// Built once on first read and then cached. ImageID is padded to four digits, so ImageID
        /// 12 gives texture/unit_extreme/tex_unit_extreme_0012.bin. The same StringBuilder is
        /// returned on every read, so appending to it changes what later reads see.
        /// </summary>
        public StringBuilder ImagePath
        {
            get
            {
                if (_imagePath == null)
                {
                    _imagePath = new StringBuilder();

                    _imagePath.Append("texture/unit_extreme/");
                    _imagePath.Append("tex_unit_extreme_");
                    _imagePath.Append(ImageID.ToString("D4"));
                    _imagePath.Append(".bin");
                }
                return _imagePath;
            }
        }
        EUtmostSkillType _Kind;
        public EUtmostSkillType Kind { get { return _Kind; } private set { _Kind = value; } }
        StringBuilder _imagePath;

        public DRDataUtmostSkill(long id)
            : base(id)
        {
            // This virtual call reaches the subclass override before the subclass constructor body
            // runs, so the subclass columns are already loaded when that body starts.
            InitializeFromDB();
        }


        /// <summary>
        /// The trailing space lets the single-ID LoadFromDB append its WHERE clause directly.
        /// </summary>
        static readonly string SELECT_ALL = "SELECT id , kind FROM unit_utmost_skills ";

        public override void InitializeFromDB()
        {
            var ddm = DRDatabaseManager.Instance;

            try
            {
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append("SELECT kind , description_image_id ");
                CommandStatementBuilder.Append("FROM unit_utmost_skills WHERE id = ");
                CommandStatementBuilder.Append(ID);
                using (SqliteDataReader reader = ddm.ExecuteQuery(CommandStatementBuilder.ToString()))
                {
                    if (reader.HasRows)
                    {
                        // Only the first row is read. With no row, Kind and ImageID keep their
                        // defaults.
                        int index = 0;
                        reader.Read();

                        // fields
                        Kind = (EUtmostSkillType)reader.GetInt32(index++);
                        ImageID = reader.GetInt32(index++);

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
            base.LinkDataReferences();
        }

        public static void LoadFromDB(ref DRDataDictionary<long, DRDataUtmostSkill> utmostSkillDict)
        {
            var ddm = DRDatabaseManager.Instance;

            try
            {
                using (SqliteDataReader reader = ddm.ExecuteQuery(SELECT_ALL))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            int index = 0;
                            // Each created skill runs its own queries while this reader is still
                            // open, so each row costs two more queries: one for the base columns
                            // and one for the subclass columns.
                            long id = reader.GetInt64(index);
                            ++index;

                            EUtmostSkillType type = (EUtmostSkillType)reader.GetInt32(index);
                            ++index;

                            // CreateInstance returns null for a kind it does not know; such a row
                            // is skipped and the load continues with the later rows.
                            DRDataUtmostSkill skill = CreateInstance(id,type);
                            if (skill == null)
                            {
                                continue;
                            }
                            utmostSkillDict.Add(skill.ID, skill);
                        }
                    }
                    else
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public static DRDataUtmostSkill LoadFromDB(long id)
        {
            var ddm = DRDatabaseManager.Instance;
            DRDataUtmostSkill skill = null;

            try
            {
                var sql = new System.Text.StringBuilder(SELECT_ALL);
                // Example: id 5 gives "SELECT id , kind FROM unit_utmost_skills  WHERE id=5 ".
                sql.AppendFormat(" WHERE id={0} ", id);
                using (SqliteDataReader reader = ddm.ExecuteQuery(sql.ToString()))
                {
                    if (reader.HasRows)
                    {
                        reader.Read();

                        // Column 1 is kind, and the id is taken from the argument. Returns null
                        // when no row matches or when the kind has no case.
                        EUtmostSkillType type = (EUtmostSkillType)reader.GetInt32(1);
                        skill = CreateInstance(id,type);
                    }
                    else
                    {
                    }
                }
            }
            catch (Exception)
            {
            }
            return skill;
        }

        static DRDataUtmostSkill CreateInstance(long id, EUtmostSkillType type)
        {
            DRDataUtmostSkill skill = null;
            // Five kinds have a case, and any other value leaves skill null.
            switch (type)
            {
                case EUtmostSkillType.CleanHit:
                    skill = new DRDataUtmostSkillCleanHit(id);
                    break;
                case EUtmostSkillType.SkillGainField:
                    skill = new DRDataUtmostSkillSkillGainField(id);
                    break;
                case EUtmostSkillType.SkillTimerDelay:
                    skill = new DRDataUtmostSkillSkillTimerDelay(id);
                    break;
                case EUtmostSkillType.ResourceShift:
                    skill = new DRDataUtmostSkillResourceShift(id);
                    break;
                case EUtmostSkillType.DamageAmplifyField:
                    skill = new DRDataUtmostSkillDamageAmplifyField(id);
                    break;
            }
            return skill;
        }
    }
}
