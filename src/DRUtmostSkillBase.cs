/*
 * Base for utmost skills; keeps the given skill data for subclasses to read.
 */
using DRData;

public abstract class DRUtmostSkillBase
{
	protected DRDataUtmostSkill SkillData { get; private set; }

	public DRUtmostSkillBase(DRDataUtmostSkill skillData)
	{
		SkillData = skillData;
	}
}
