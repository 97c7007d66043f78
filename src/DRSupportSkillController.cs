/*
 * Collects the support skills slotted under one player's unit in the main party and answers battle
 * queries with them. The constructor finds the owner's party index by unit ID and keeps each
 * slot's skill whose data chain is complete. Each query first calls getClearAllConditionalList,
 * which re-filters the list against the leader, unit, element, class and combo conditions on every
 * call, so results follow the current combo count. Sums and products are then taken over the
 * cleared skills, and only the DRDataSupportSkillDefault kind adds values.
 */
using DRData;
using System;
using System.Collections.Generic;

public class DRSupportSkillController : IDisposable
{
	private static List<ConditionalDelegate> _isCanRunDelegateList;

	private DRPlayerCtrl _owner;

	private List<DRDataSupportSkill> _supportSkillList;

	private int _partyIdx;

	/// <summary>
	/// Read from the main party on each access; 0 when the owner is not in the party.
	/// </summary>
	public float UnitCorrectionSumRatio
	{
		get
		{
			if (_partyIdx < 0)
			{
				return 0f;
			}
			DRDataUnitManager unitManager = DRDataManager.Instance.UnitManager;
			DRDataParty party = unitManager.PlayerMainParty;
			return party.CalculateSupportUnitCorrectionSum(_partyIdx);
		}
	}

	public DRSupportSkillController(DRPlayerCtrl owner)
	{
		_owner = owner;
		DRDataUnitManager unitManager = DRDataManager.Instance.UnitManager;
		DRDataParty party = unitManager.PlayerMainParty;
		_supportSkillList = new List<DRDataSupportSkill>();
		// Set to -1 when the owner's unit ID is not in the party, which leaves the list empty.
		_partyIdx = party.PlayerUnitList.FindIndex((DRDataPlayerUnitInstance v) => v.ID == owner.UnitData.ID);
		if (0 <= _partyIdx)
		{
			List<DRDataSupportSlotInfo> supportSlotsAtParty = party.SupportSlots[_partyIdx];
			for (int i = 0; i < supportSlotsAtParty.Count; i++)
			{
				// Slots missing any link of the DB data, player unit and support skill chain are
				// skipped.
				if (supportSlotsAtParty[i].DBData != null && supportSlotsAtParty[i].DBData.PlayerUnit != null && supportSlotsAtParty[i].DBData.PlayerUnit.SupportSkill != null)
				{
					_supportSkillList.Add(supportSlotsAtParty[i].DBData.PlayerUnit.SupportSkill);
				}
			}
		}
		if (_isCanRunDelegateList == null)
		{
			_isCanRunDelegateList = new List<ConditionalDelegate>();
			_isCanRunDelegateList.Add(ConditionalParentLeader);
			_isCanRunDelegateList.Add(ConditionalParentElement);
			_isCanRunDelegateList.Add(ConditionalParentClass);
			_isCanRunDelegateList.Add(ConditionalParentElementAndClass);
			_isCanRunDelegateList.Add(ConditionalParentUnitID);
			_isCanRunDelegateList.Add(ConditionalComboCount);
		}
	}

	/// <summary>
	/// Nulls the skill list, so no query may be made afterwards.
	/// </summary>
	public void Dispose()
	{
		_owner = null;
		_supportSkillList.Clear();
		_supportSkillList = null;
	}

	/// <summary>
	/// Each bonus getter sums its per-skill value over the cleared skills; non-default skill data
	/// adds 0.
	/// </summary>
	public float GetDamageBonusValue(EElement element)
	{
		float bonusValue = 0f;
		List<DRDataSupportSkill> clearList = getClearAllConditionalList();
		for (int i = 0; i < clearList.Count; i++)
		{
			bonusValue += GetDamageBonusRateValue(clearList[i], element);
		}
		return bonusValue;
	}

	public int GetComboBonusValue(EElement element)
	{
		int bonusValue = 0;
		List<DRDataSupportSkill> clearList = getClearAllConditionalList();
		for (int i = 0; i < clearList.Count; i++)
		{
			bonusValue += GetComboBonusValue(clearList[i], element);
		}
		return bonusValue;
	}

	public int GetSkillResourceBonusValue(EElement element)
	{
		int bonusValue = 0;
		List<DRDataSupportSkill> clearList = getClearAllConditionalList();
		for (int i = 0; i < clearList.Count; i++)
		{
			bonusValue += GetSkillResourceBonusValue(clearList[i], element);
		}
		return bonusValue;
	}

	/// <summary>
	/// True as soon as any cleared default skill lists penaltyType among its invalid penalty kinds;
	/// false when no skill is cleared.
	/// </summary>
	public bool CheckInvalidPenalty(int penaltyType)
	{
		bool result = false;
		List<DRDataSupportSkill> supportSkills = getClearAllConditionalList();
		for (int i = 0; i < supportSkills.Count; i++)
		{
			var dataDefault = supportSkills[i] as DRDataSupportSkillDefault;
			if (dataDefault == null || dataDefault.InvalidPenaltyKinds == null)
			{
				continue;
			}
			for (int j = 0; j < dataDefault.InvalidPenaltyKinds.Length; j++)
			{
				if (penaltyType == dataDefault.InvalidPenaltyKinds[j])
				{
					result = true;
					break;
				}
			}
			if (result)
			{
				break;
			}
		}
		return result;
	}

	public float GetComboGaugeDecrementRate()
	{
		// Rates multiply: cleared skills with 0.8 and 0.5 give 0.4, and with no cleared skill the
		// result stays 1.
		float result = 1f;
		List<DRDataSupportSkill> supportSkills = getClearAllConditionalList();
		foreach (DRDataSupportSkill item in supportSkills)
		{
			var dataDefault = item as DRDataSupportSkillDefault;
			if (dataDefault == null)
			{
				continue;
			}
			else
			{
				result *= dataDefault.ComboGaugeDecrementRate;
			}
		}
		return result;
	}

	public List<DRDataSupportSkill> getClearAllConditionalList()
	{
		List<DRDataSupportSkill> clearedSkills = new List<DRDataSupportSkill>();
		foreach (DRDataSupportSkill item in _supportSkillList)
		{
			if (item == null)
			{
				continue;
			}
			bool isCleared = true;
			// Leader-only skills require the owner to be the user's leader unit.
			if (item.Leader)
			{
				isCleared = ConditionalParentLeader(item);
			}
			if (isCleared)
			{
				// A non-empty UniqueUnitList decides by unit base ID alone; an empty one falls
				// back to the element and class flags.
				isCleared = ((0 >= item.UniqueUnitList.Count) ? ConditionalParentElementAndClass(item) : ConditionalParentUnitID(item));
			}
			if (isCleared)
			{
				// The combo requirement is checked last: ComboCount 10 passes at a hit combo of 10
				// but not at 9.
				isCleared = ConditionalComboCount(item);
			}
			if (isCleared)
			{
				clearedSkills.Add(item);
			}
		}
		return clearedSkills;
	}

	private bool ConditionalParentLeader(DRDataSupportSkill dataSupportSkill)
	{
		DRDataPlayerUnitInstance leaderUnitInstance = DRDataManager.Instance.UserManager.Player.LeaderUnit;
		return _owner.UnitData.ID == leaderUnitInstance.ID;
	}

	private bool ConditionalParentElement(DRDataSupportSkill dataSupportSkill)
	{
		// Element values are shifted down by one, so element 1 reads flag index 0.
		return dataSupportSkill.ElementFlags[(int)(_owner.UnitData.Element - 1)];
	}

	private bool ConditionalParentClass(DRDataSupportSkill dataSupportSkill)
	{
		return dataSupportSkill.ClassFlags[(int)(_owner.UnitData.Class - 1)];
	}

	private bool ConditionalParentElementAndClass(DRDataSupportSkill dataSupportSkill)
	{
		bool isConditionAtElement = ConditionalParentElement(dataSupportSkill);
		bool isConditionAtClass = ConditionalParentClass(dataSupportSkill);
		// And needs both flags; any other condition type accepts either one.
		return (dataSupportSkill.ConditionType == DRData.EConditionType.And) ? (isConditionAtElement && isConditionAtClass) : (isConditionAtElement || isConditionAtClass);
	}

	private bool ConditionalParentUnitID(DRDataSupportSkill dataSupportSkill)
	{
		// Matches on the owner's PlayerUnitBase ID, not on the instance ID used for the party
		// lookup.
		long parentUnitID = _owner.UnitData.PlayerUnitBase.ID;
		var parentUnit = dataSupportSkill.UniqueUnitList.Find((DRDataPlayerUnitBase v) => v.ID == parentUnitID);
		return (parentUnit != null);
	}

	private bool ConditionalComboCount(DRDataSupportSkill dataSupportSkill)
	{
		return dataSupportSkill.ComboCount <= DRHitComboUtility.HitComboCount;
	}

	private float GetDamageBonusRateValue(DRDataSupportSkill dataSupportSkill, EElement targetElement)
	{
		float damageBonusValue = 0f;
		var dataDefault = dataSupportSkill as DRDataSupportSkillDefault;
		if (dataDefault != null)
		{
			int targetElementIndex = (int)(targetElement - 1);
			// Adds DamageBonusRatio once when the skill's enemy-element flag for the target
			// element is set.
			if (targetElementIndex < dataDefault.BreakBonusTrademarkFlags.Length && dataDefault.EnemyElementFlags[(int)(targetElement - 1)])
			{
				damageBonusValue += dataDefault.DamageBonusRatio;
			}
		}
		return damageBonusValue;
	}

	private int GetComboBonusValue(DRDataSupportSkill dataSupportSkill, EElement targetElement)
	{
		int addComboGauge = 0;
		var dataDefault = dataSupportSkill as DRDataSupportSkillDefault;
		if (dataDefault != null)
		{
			int targetElementIndex = (int)(targetElement - 1);
			// The bounds check makes element values beyond the flag array add nothing.
			if (targetElementIndex < dataDefault.BreakBonusTrademarkFlags.Length && dataDefault.BreakBonusTrademarkFlags[targetElementIndex])
			{
				addComboGauge += dataDefault.BreakBonusAmount;
			}
		}
		return addComboGauge;
	}

	private int GetSkillResourceBonusValue(DRDataSupportSkill dataSupportSkill, EElement targetElement)
	{
		int addSkillResource = 0;
		var dataDefault = dataSupportSkill as DRDataSupportSkillDefault;
		if (dataDefault != null)
		{
            // Skill data without resource flags adds nothing.
            if (dataDefault.SkillResourceBonusTrademarkFlags == null)
            {
                return addSkillResource;
            }

			int targetElementIndex = (int)(targetElement - 1);
			if (targetElementIndex < dataDefault.SkillResourceBonusTrademarkFlags.Length && dataDefault.SkillResourceBonusTrademarkFlags[targetElementIndex])
			{
				addSkillResource += dataDefault.SkillResourceBonusAmount;
			}
		}
		return addSkillResource;
	}

	private delegate bool ConditionalDelegate(DRDataSupportSkill dataSupportSkill);
}
