using System.Collections.Generic;
using DRData;

public class DRLeaderSkillDamageReduction : DRLeaderSkillBase 
{
    public DRLeaderSkillDamageReduction(DRDataPlayerUnitInstance leaderUnit, List<DRDataPlayerUnitInstance> allUnits, DRDataLeaderSkill skillData) : base(leaderUnit, allUnits, skillData) { }
    
    /// <summary>
    /// Returns a damage multiplier. For example, a minimum of 10 plus a factor of 5 with 4 targets
    /// gives 30%, so the result is 0.7. A reduction of 100% or more returns 0.
    /// </summary>
    public float CalculationReduction(EElement element)
    {
        var data = GetData();
        if (data.ReductionElementFlags[(int)element - 1] == false)
        {
            return 1.0f;
        }

        float value = data.ReductionMin + (data.ReductionFactor * TargetCount);
        value = (100.0f - value) / 100.0f;
        value = value < 0.0f ? 0.0f : value;

        return value;
    }
    
    private DRDataLeaderSkillDamageReduction GetData()
    {
        return SkillData as DRDataLeaderSkillDamageReduction;
    }
}
