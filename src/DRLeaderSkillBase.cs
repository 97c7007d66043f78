/*
 * Base for leader skills: the constructor stores the leader and skill data, then picks the target
 * units once from the given party. A unit is picked when its class and element flags match under
 * the skill's And or Or condition. Subclasses read TargetUnitList and SkillData to compute their
 * effects.
 */
using System.Collections.Generic;
using DRData;

public abstract class DRLeaderSkillBase
{
    public DRLeaderSkillBase(DRDataPlayerUnitInstance leaderUnit, List<DRDataPlayerUnitInstance> allUnits, DRDataLeaderSkill skillData)
    {
        LeaderUnit = leaderUnit;
        SkillData = skillData;
        // Targets are fixed here; later party changes are not reflected unless a new skill object
        // is built.
        EntryTargetUnits(allUnits);
    }

    protected List<DRDataPlayerUnitInstance> TargetUnitList { get; private set; }
    protected DRDataLeaderSkill SkillData { get; private set; }
    protected DRDataPlayerUnitInstance LeaderUnit { get; private set; }
    
    #region Get
    public bool IsLeader(DRDataPlayerUnitInstance unit) 
    {
        return LeaderUnit == unit;
    }

    public bool IsTarget(DRDataPlayerUnitInstance unit)
    {
        return TargetUnitList.Contains(unit);
    }

    public int TargetCount
    {
        get { return TargetUnitList.Count; }
    }
    #endregion

    #region TargetUnit
    private void EntryTargetUnits(List<DRDataPlayerUnitInstance> allUnits)
    {
        TargetUnitList = new List<DRDataPlayerUnitInstance>();

        foreach (DRDataPlayerUnitInstance unit in allUnits)
        {
            if (CheckTargetFlags(unit) == false)
            {
                continue;
            }
            TargetUnitList.Add(unit);
        }
    }

    private bool CheckTargetFlags(DRDataPlayerUnitInstance target)
    {
        if (SkillData == null  || target == null)
        {
            return false;
        }
        
        // Classes beyond the length of the flag array are excluded before the array is indexed.
        if (DRUtility.IsOverTargetClassLength(target.Class, SkillData.TargetClassFlags.Length))
        {
            return false;
        }
        
        // Class and element enums start at 1, so 1 is subtracted to index the zero-based flag
        // arrays; class 1 reads index 0.
        bool classResult = SkillData.TargetClassFlags[(int)target.Class - 1];
        bool elementResult = SkillData.TargetElementFlags[(int)target.Element - 1];
        switch (SkillData.ConditionType)
        {
            case EConditionType.And:
                return classResult && elementResult;
            case EConditionType.Or:
                return classResult || elementResult;
        }

        // Any condition type other than And or Or selects no targets.
        return false;
    }
    #endregion
}
