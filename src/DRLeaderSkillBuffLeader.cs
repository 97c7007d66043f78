/*
 * Leader-buff skill whose attack, HP and recovery factors grow with the number of matched targets.
 */
using System.Collections.Generic;
using DRData;

public class DRLeaderSkillBuffLeader : DRLeaderSkillBase
{
    public DRLeaderSkillBuffLeader(DRDataPlayerUnitInstance leaderUnit, List<DRDataPlayerUnitInstance> allUnits, DRDataLeaderSkill skillData) : base(leaderUnit, allUnits, skillData) { }

    #region PublicMethod
    
    public float GetFactorAttack()
    {
        // With FactorAttack 0.1 and 3 targets, this returns 0.3.
        return GetData().FactorAttack * TargetUnitList.Count;
    }
    
    public float GetFactorHP()
    {
        return GetData().FactorHP * TargetUnitList.Count;
    }
    
    public float GetFactorRecover()
    {
        return GetData().FactorRecover * TargetUnitList.Count;
    }
    #endregion

    #region PrivateMethod
    
    private DRDataLeaderSkillBuffLeader GetData()
    {
        // The as-cast gives null when SkillData is a different skill type.
        return SkillData as DRDataLeaderSkillBuffLeader;
    }
    #endregion
}
