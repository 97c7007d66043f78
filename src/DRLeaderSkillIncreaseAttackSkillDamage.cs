/*
 * Skill that exposes the configured attack-skill damage magnification unchanged.
 */
using System.Collections.Generic;
using DRData;

public class DRLeaderSkillIncreaseAttackSkillDamage : DRLeaderSkillBase 
{
    public DRLeaderSkillIncreaseAttackSkillDamage(DRDataPlayerUnitInstance leaderUnit, List<DRDataPlayerUnitInstance> allUnits, DRDataLeaderSkill skillData) : base(leaderUnit, allUnits, skillData) { }
    
    public float GetAttackSkillMagnification() 
    {
        return GetData().AttackSkillMagnification;
    }
    
    private DRDataLeaderSkillIncreaseAttackSkillDamage GetData()
    {
        return SkillData as DRDataLeaderSkillIncreaseAttackSkillDamage;
    }
}
