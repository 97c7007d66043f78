/*
 * Holds one arousal ability row from unit_arousal_abilities: a type, an over rank, a title and a
 * single stored value whose meaning depends on the type. LoadFromDB reads every row and adds one
 * instance per row to the caller's dictionary, keyed by ID. The stored value becomes a level cap
 * or a skill reference only when the matching property is first read, through LinkDataReferences
 * and the skill manager.
 */
using System;
using Mono.Data.Sqlite;
using System.Text;

namespace DRData
{
    /// <summary>
    /// Data stored as dictionary by ArousalAbility's ID.
    /// </summary>
    public class DRDataArousalAbility : ADRDatabaseInitializedData
    {
        public EArousalAbilityType Type { get; private set; }
        public int OverRank { get; private set; }
        public string Title { get; private set; }
        /// <summary>
        /// Level can be read only for UpperLimitLevel abilities. For any other type the link step
        /// leaves _level null, and the cast to int throws InvalidOperationException.
        /// </summary>
        public int Level { get { if (_level == null) { LinkDataReferences(); } return (int)_level; } }
        /// <summary>
        /// Each skill property re-runs the link step on every read while its field is null. A field
        /// stays null when Type names a different slot, so reading a slot that does not match Type
        /// returns null.
        /// </summary>
        public DRDataActiveSkillPlayer ActiveSkill { get { if (_activeSkill == null) { LinkDataReferences(); } return _activeSkill; } }
        public DRDataLeaderSkill LeaderSkill { get { if (_leaderSkill == null) { LinkDataReferences(); } return _leaderSkill; } }
        public DRDataSupportSkill SupportSkill { get { if (_supportSkill == null) { LinkDataReferences(); } return _supportSkill; } }

        int? _level = null;
        DRDataActiveSkillPlayer _activeSkill = null;
        DRDataLeaderSkill _leaderSkill = null;
        DRDataSupportSkill _supportSkill = null;
        /// <summary>
        /// Raw value column. It is a level for UpperLimitLevel and otherwise the ID passed to the
        /// skill manager. Example: type ActiveSkill with value 3001 links ActiveSkill to
        /// GetPlayerActiveSkill(3001).
        /// </summary>
        long _value;

        public DRDataArousalAbility(long id, EArousalAbilityType type, int overRank, string title, long value)
            : base(id)
        {
            Type = type;
            OverRank = overRank;
            Title = title;
            _value = value;
        }

        public override void InitializeFromDB()
        {
        }

        public override void LinkDataReferences()
        {
            DRDataSkillManager skillManager = DRDataManager.Instance.SkillManager;
            // Only the field that matches Type is set, and a type with no case leaves all four
            // fields empty.
            switch (Type)
            {
                case EArousalAbilityType.UpperLimitLevel:
                    _level = (int)_value;
                    break;
                case EArousalAbilityType.ActiveSkill:
                    _activeSkill = skillManager.GetPlayerActiveSkill(_value);
                    break;
                case EArousalAbilityType.LeaderSkill:
                    _leaderSkill = skillManager.GetLeaderSkill(_value);
                    break;
                case EArousalAbilityType.SupportSkill:
                    _supportSkill = skillManager.GetSupportSkill(_value);
                    break;
            }
        }

        public static void LoadFromDB(ref DRDataDictionary<long, DRDataArousalAbility> abilityDict)
        {
            DRDatabaseManager ddm = DRDatabaseManager.Instance;

            try
            {
                using (SqliteDataReader reader = ddm.ExecuteQuery("SELECT id , arousal_type , over_rank , title , value FROM unit_arousal_abilities "))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // Columns are read by position, so the order here must match the
                            // SELECT list.
                            int index = 0;
                            long id = reader.GetInt64(index++);
                            EArousalAbilityType type = (EArousalAbilityType)reader.GetInt32(index++);
                            int overRank = reader.GetInt32(index++);
                            string title = reader.GetString(index++);
                            long value = reader.GetInt64(index++);

                            DRDataArousalAbility ability = new DRDataArousalAbility(id, type, overRank, title, value);
                            abilityDict.Add(ability.ID, ability);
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
    }
}
