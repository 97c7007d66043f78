/*
 * Skill that exposes a single configured Variable as the amount recovered from skill resources.
 */
using System.Collections.Generic;
using DRData;

public class DRLeaderSkillHPResourceGain : DRLeaderSkillBase 
{
    public DRLeaderSkillHPResourceGain(DRDataPlayerUnitInstance leaderUnit, List<DRDataPlayerUnitInstance> allUnits, DRDataLeaderSkill skillData) : base(leaderUnit, allUnits, skillData) { }

    public float GetAmount()
    {
        return GetData().Variable;
    }

    private DRDataLeaderSkillRecoverFromSkillResouce GetData()
    {
        return SkillData as DRDataLeaderSkillRecoverFromSkillResouce;
    }
}
