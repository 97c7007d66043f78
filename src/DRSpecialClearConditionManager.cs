/*
 * Tracks whether a battle still meets a quest's special clear conditions and reports which of them
 * were met. SetSpecialClearCondition must run first. It sets the five event flags to true, or
 * restores them from saved resume data. Battle events then call Skill, Damage, Continue,
 * BattleItem or Deadline, and each of these clears its flag. At the end,
 * GetSucceedSpecialClearConditionIDs combines those flags with checks on the party, leader and
 * money read from DRPlayerManager.Inst.
 */
using UnityEngine;
using System.Collections.Generic;

using DRData;

public class DRSpecialClearConditionManager
{
	/// <summary>
	/// スキルを使用していないか
	/// </summary>
	public bool IsNoSkill
	{
		get;
		private set;
	}

	/// <summary>
	/// ダメージをうけていないか
	/// </summary>
	public bool IsNoDamage
	{
		get;
		private set;
	}

	/// <summary>
	/// クエスト時間に切羽詰まっていないか
	/// </summary>
	public bool IsNoDeadline
	{
		get;
		private set;
	}

	/// <summary>
	/// コンティニューしていないか
	/// </summary>
	public bool IsNoContinue
	{
		get;
		private set;
	}

	/// <summary>
	/// アイテムを使用していないか
	/// </summary>
	public bool IsNoBattleItem
	{
		get;
		private set;
	}

	/// <summary>
	/// 対象属性のみパーティにいるか
	/// 今のところ、Coopはない
	/// </summary>
	/// <param name="elementList"></param>
	/// <returns></returns>
	private bool IsElement(List<EElement> elementList)
	{
		// Passes only if every party member's element appears in the list; a null or empty list
		// fails. Example: the list {Fire, Water} with members Fire, Water and Fire counts 3 of 3
		// and passes.
		if (elementList == null || elementList.Count == 0)
		{
			return false;
		}
		DRPlayerManager PM = DRPlayerManager.Inst;
		int matchCount = 0;
		for(int i = 0 ; i<PM.RefPlayerCtrls.Length ; i++)
		{
			for (int j = 0; j < elementList.Count; j++ )
			{
				if( PM.RefPlayerCtrls[i].UnitData.Element == elementList[j] )
				{
					matchCount++;
					// Stops at the first match, so a member is counted once even if the list
					// repeats an element.
					break;
				}
			}
		}
		return (matchCount == PM.RefPlayerCtrls.Length);
	}

	private bool IsElementLeader(List<EElement> elementList)
	{
		if (elementList == null || elementList.Count == 0)
		{
			return false;
		}
		DRPlayerManager PM = DRPlayerManager.Inst;
		// Slot 0 is treated as the leader, as in the other leader checks.
		var element = PM.RefPlayerCtrls[0].UnitData.Element;
		for (int i = 0; i < elementList.Count; i++)
		{
			if (element == elementList[i])
				return true;
		}
		return false;
	}

	/// <summary>
	/// 対象クラスのみパーティにいるか
	/// 今のところ、Coopはない
	/// </summary>
	/// <param name="classList"></param>
	/// <returns></returns>
	private bool IsClass(List<EClass> classList)
	{
		// Same rule as IsElement, applied to unit classes.
		if (classList == null || classList.Count == 0)
		{
			return false;
		}
		DRPlayerManager PM = DRPlayerManager.Inst;
		int matchCount = 0;
		for(int i = 0 ; i<PM.RefPlayerCtrls.Length ; i++)
		{
			for (int j = 0; j < classList.Count; j++ )
			{
				if( PM.RefPlayerCtrls[i].UnitData.Class == classList[j] )
				{
					matchCount++;
					break;
				}
			}
		}
		return (matchCount == PM.RefPlayerCtrls.Length);
	}

	private bool IsClassLeader(List<EClass> classList)
	{
		if (classList == null || classList.Count == 0)
		{
			return false;
		}
		DRPlayerManager PM = DRPlayerManager.Inst;
		var _class = PM.RefPlayerCtrls[0].UnitData.Class;
		for(int i = 0 ; i < classList.Count ; i++)
		{
			if (_class == classList[i])
				return true;
		}
		return false;
	}

	/// <summary>
	/// 0Gで終わっているかどうか
	/// </summary>
	/// <param name="isEnable"></param>
	private bool IsGold(bool isEnable)
	{
		// True only when the battle ends with exactly 0 money.
		if (isEnable == false)
		{
			return false;
		}

		int Money = DRPlayerManager.Inst.RefMoney;
		return (Money == 0);
	}

	/// <summary>
	/// リーダーに設定されたレアリティ以下か
	/// </summary>
	/// <param name="isEnable"></param>
	/// <param name="limitLeaderRarity"></param>
	private bool IsLimitLeaderRarity(bool isEnable, int? limitLeaderRarity)
	{
		// A missing limit value makes this check fail, and with it the whole condition.
		if (isEnable == false || limitLeaderRarity.HasValue == false)
		{
			return false;
		}

		// The leader's rank must not exceed the limit; a limit of 4 accepts ranks up to 4.
		int rarity = DRPlayerManager.Inst.RefPlayerCtrls[0].UnitData.Rank;
		return rarity <= limitLeaderRarity.Value;
	}

	/// <summary>
	/// パーティにいるキャラのコスト合計が設定された値以下か
	/// </summary>
	/// <param name="isEnable"></param>
	/// <param name="limitPartyCost"></param>
	private bool IsLimitPartyCost(bool isEnable, int? limitPartyCost)
	{
		if (isEnable == false || limitPartyCost.HasValue == false)
		{
			return false;
		}

		DRPlayerManager	player  = DRPlayerManager.Inst;
		if(player != null)
		{
			int totalCost = 0;
			int activeCnt = player.RefPlayerCtrls.Length;
			DRDataParty mainParty = DRDataManager.Instance.UnitManager.PlayerMainParty;

			for ( int i = 0 ; i < activeCnt ; i ++ )
			{
				// Party cost is the TotalCost of each player unit plus the Cost of each released
				// support slot that holds a unit.
				totalCost += player.RefPlayerCtrls[i].UnitData.TotalCost;
			}

			for (int i = 0; i < mainParty.SupportSlots.Count; i++)
			{
				for (int j = 0; j < mainParty.SupportSlots[i].Count; j++)
				{
					totalCost += (mainParty.SupportSlots[i][j].IsReleased && mainParty.SupportSlots[i][j].DBData.PlayerUnit != null) ? mainParty.SupportSlots[i][j].DBData.PlayerUnit.Cost : 0;
				}
			}

			// Example: members costing 10, 12 and 8 plus one filled support slot of 5 make 35,
			// which passes a limit of 35.
			return totalCost <= limitPartyCost;
		}
		return false;
	}

	/// <summary>
	/// リーダーに設定されたコスト以下か
	/// </summary>
	/// <param name="isEnable"></param>
	/// <param name="limitLeaderCost"></param>
	private bool IsLimitLeaderCost(bool isEnable, int? limitLeaderCost)
	{
		if (isEnable == false || limitLeaderCost.HasValue == false)
		{
			return false;
		}

		// The leader check uses UnitData.Cost, while the party total uses TotalCost.
		int cost = DRPlayerManager.Inst.RefPlayerCtrls[0].UnitData.Cost;
		return cost <= limitLeaderCost.Value;
	}

	/// <summary>
	/// パーティ内にキャラに重複がないか
	/// </summary>
	/// <param name="isEnable"></param>
	/// <returns></returns>
	private bool IsNoDuplicationUnit(bool isEnable)
	{
		if (isEnable == false)
		{
			return false;
		}
		DRPlayerManager PM = DRPlayerManager.Inst;
		HashSet<long> hash = new HashSet<long>();
		for (int i = 0; i < PM.RefPlayerCtrls.Length; i++)
		{
			// Fails at the first repeated UnitBase.ID.
			if (hash.Contains(PM.RefPlayerCtrls[i].UnitData.UnitBase.ID))
			{
				return false;
			}	
			hash.Add(PM.RefPlayerCtrls[i].UnitData.UnitBase.ID);
		}
		return true;
	}
	
	/// <summary>
	/// 条件を満たしているかどうか.
	/// </summary>
	/// <param name="condition"></param>
	/// <returns></returns>
	private bool IsMetCondition(DRDataQuestClearCondition condition)
	{
		// Records only the checks that the condition switches on. The condition is met when at
		// least one check was recorded and none of them failed.
		Dictionary<ESpecialConditionType, bool> dic = new Dictionary<ESpecialConditionType, bool>();
		if (condition.UnitAllowedElementFlag)
		{
			dic.Add(ESpecialConditionType.Element, IsElement(condition.UnitAllowedElementTypes));
		}
		if (condition.UnitAllowedClassFlag)
		{
			dic.Add(ESpecialConditionType.Class, IsClass(condition.UnitAllowedClassTypes));
		}
		if (condition.NoSkills)
		{
			dic.Add(ESpecialConditionType.NoSkills, IsNoSkill);
		}
		if (condition.NoDamage)
		{
			dic.Add(ESpecialConditionType.NoDamage, IsNoDamage);
		}
		if (condition.NoGold)
		{
			dic.Add(ESpecialConditionType.NoGold, IsGold(condition.NoGold));
		}
		if (condition.NoDeadline)
		{
			dic.Add(ESpecialConditionType.NoDeadline, IsNoDeadline);
		}
		if (condition.NoLimitPTCost)
		{
			dic.Add(ESpecialConditionType.LimitPTCost, IsLimitPartyCost(condition.NoLimitPTCost, condition.LimitPTCost));
		}
		if (condition.NoDuplicationUnit)
		{
			dic.Add(ESpecialConditionType.NoDuplicationUnit, IsNoDuplicationUnit(condition.NoDuplicationUnit));
		}
		if (condition.NoContinue)
		{
			dic.Add(ESpecialConditionType.NoContinue, IsNoContinue);
		}
		if (condition.NoBattleItem)
		{
			dic.Add(ESpecialConditionType.NoBattleItem, IsNoBattleItem);
		}
		if (condition.LeaderAllowedElementFlag)
		{
			dic.Add(ESpecialConditionType.LeaderElement, IsElementLeader(condition.LeaderAllowedElementTypes));
		}
		if (condition.LeaderAllowedClassFlag)
		{
			dic.Add(ESpecialConditionType.LeaderClass, IsClassLeader(condition.LeaderAllowedClassTypes));
		}
		if (condition.NoLimitLeaderRarity)
		{
			dic.Add(ESpecialConditionType.LimitLeaderRarity, IsLimitLeaderRarity(condition.NoLimitLeaderRarity, condition.LimitLeaderRarity));
		}
		if (condition.NoLimitLeaderCost)
		{
			dic.Add(ESpecialConditionType.LimitLeaderCost, IsLimitLeaderCost(condition.NoLimitLeaderCost, condition.LimitLeaderCost));
		}
		
		// A condition with no checks switched on is never reported as met.
		if (dic.Count == 0)
		{
			return false;
		}
		
		return !dic.ContainsValue(false);
	}

	/// <summary>
	/// 特殊クリア条件を設定
	/// </summary>
	public void SetSpecialClearCondition()
	{
		List<DRDataQuestClearConditionReward> clearCondition = DRPhaseManager.Inst.QuestData.SpecialClearConditionRewardList;

		// 特殊クリアはない.
		if (clearCondition == null)
		{
			DRBattleResumeManager.IsResumeSpecialClearCondition = false;
			return;
		}

		// Without an Active status, the flags are left as they were and any pending resume is
		// discarded.
		if (DRPhaseManager.Inst.QuestData.SpecialClearConditionStatus != DRDataQuest.ESpecialClearConditionStatus.Active)
		{
			DRBattleResumeManager.IsResumeSpecialClearCondition = false;
			return;
		}

		// どちらでも最低条件
		IsNoSkill = true;
		IsNoDamage = true;
		IsNoDeadline = true;
		IsNoContinue = true;
		IsNoBattleItem = true;

		// クエスト再開していたらここで上書き、再開フラグを戻す
		if (DRBattleResumeManager.IsResumeSpecialClearCondition)
		{
			IsNoSkill = DRBattleResumeManager.SpecialClearData.IsNoSkill;
			IsNoDamage = DRBattleResumeManager.SpecialClearData.IsNoDamage;
			IsNoDeadline = DRBattleResumeManager.SpecialClearData.IsNoDeadline;
			IsNoContinue = DRBattleResumeManager.SpecialClearData.IsNoContinue;
			IsNoBattleItem = DRBattleResumeManager.SpecialClearData.IsNoBattleItem;
			// Clears the resume flag, so a later setup starts from true flags rather than
			// reloading the same saved values.
			DRBattleResumeManager.IsResumeSpecialClearCondition = false;
		}

		// アクティブ状態でないクエストは足切り.
		foreach (DRDataQuestClearConditionReward conditionReward in clearCondition)
		{
			if (conditionReward.Status != DRDataQuest.ESpecialClearConditionStatus.Active)
			{
				return;
			}
		}
	}

	/// <summary>
	/// スキルを使用した
	/// </summary>
	public void Skill()
	{
		// During a battle these flags only go from true to false; only SetSpecialClearCondition
		// sets them back.
		IsNoSkill = false;
	}

	/// <summary>
	/// ダメージをうけた
	/// </summary>
	public void Damage()
	{
		IsNoDamage = false;
	}

	/// <summary>
	/// コンティニューした
	/// </summary>
	public void Continue()
	{
		IsNoContinue = false;
	}

	/// <summary>
	/// アイテムを使用した
	/// </summary>
	public void BattleItem()
	{
		IsNoBattleItem = false;
	}

	/// <summary>
	/// クエスト時間に切羽詰まった
	/// </summary>
	public void Deadline()
	{
		IsNoDeadline = false;
	}

	/// <summary>
	/// 現在達成している特殊クリア条件のIDを取得する
	/// </summary>
	/// <returns></returns>
	public long[] GetSucceedSpecialClearConditionIDs()
	{
		List<long> idList = new List<long>();

		// Same early exits as SetSpecialClearCondition, each returning an empty array.
		List<DRDataQuestClearConditionReward> clearCondition = DRPhaseManager.Inst.QuestData.SpecialClearConditionRewardList;
		// 特殊クリアはない.
		if (clearCondition == null)
		{
			return idList.ToArray();
		}

		if (DRPhaseManager.Inst.QuestData.SpecialClearConditionStatus != DRDataQuest.ESpecialClearConditionStatus.Active)
		{
			return idList.ToArray();
		}

		foreach (DRDataQuestClearConditionReward conditionReward in clearCondition)
		{
			DRDataQuestClearCondition condition = conditionReward.Condition;
			// IDs come out in the order of the quest's list. Each condition is evaluated again
			// against the current party and money.
			if (IsMetCondition(condition))
			{
				idList.Add(condition.ID);
			}
		}
		return idList.ToArray();
	}
}
