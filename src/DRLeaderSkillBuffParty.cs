/*
 * Party-buff skill that returns the configured attack, HP and recovery factors as they are,
 * whatever the number of targets.
 */
using System.Collections.Generic;
using DRData;

public class DRLeaderSkillBuffParty : DRLeaderSkillBase
{
    public DRLeaderSkillBuffParty(DRDataPlayerUnitInstance leaderUnit, List<DRDataPlayerUnitInstance> allUnits, DRDataLeaderSkill skillData) : base(leaderUnit, allUnits, skillData) { }

    #region PublicMethod
    
    public float GetFactorHP()
    {
        return GetData().FactorHP;
    }
    
    public float GetFactorAttack()
    {
        return GetData().FactorAttack;
    }
    
    public float GetFactorRecover()
    {
        return GetData().FactorRecover;
    }
    #endregion
    
    #region PrivateMethod
    
    private DRDataLeaderSkillBuffParty GetData()
    {
        return SkillData as DRDataLeaderSkillBuffParty;
    }
    #endregion
}
