/*
 * Picks which battle ability an enemy uses next from a working list built from its ability data.
 * The lowest Priority value present wins, and ties are drawn at random, weighted by each entry's
 * Count. Every pick spends one count and drops the entry when it reaches zero. When the list runs
 * empty it is rebuilt from the ability list passed in, so the cycle repeats, and
 * ChangeBattleAbility forces that rebuild. The list can be saved as three aligned arrays and
 * restored with ResumeLot.
 */
using UnityEngine;
using System.Collections.Generic;

public class DREnemyBattleAbilityLotManager {
	public DREnemyBattleAbilityLotManager() {
		AbilityLotList = new List<BattleAbilityLot>();
	}
	public class BattleAbilityLot {
		public long AbilityID;
		public int Priority;
		public int Count;
		public BattleAbilityLot(long abilityId, int priority, int count) {
			AbilityID = abilityId;
			Priority = priority;
			Count = count;
		}
	}
	public List<BattleAbilityLot> AbilityLotList { get; private set; }

	/// <summary>
	/// 抽選用の配列を生成する
	/// </summary>
	/// <param name="abilityList">作成元になるリスト</param>
	private void CreateLots(List<DRData.DRDataBattleAbility> abilityList)
	{
		// Null entries are skipped; an entry with Count 0 is still added and leaves after its
		// first pick.
		AbilityLotList = new List<BattleAbilityLot>();

		for (int i = 0; i < abilityList.Count; i++)
		{
			if (abilityList[i] == null)
				continue;
			AbilityLotList.Add(new BattleAbilityLot(abilityList[i].ID, abilityList[i].Priority, abilityList[i].Count));
		}
	}

	/// <summary>
	/// 今回使った抽選データを減らす
	/// </summary>
	/// <param name="lot">今回抽選されたデータ</param>
	private void CheckLot(BattleAbilityLot lot)
	{
		// Only the first entry with the same AbilityID is spent.
		for (int i = 0; i < AbilityLotList.Count; i++)
		{
			if (AbilityLotList[i].AbilityID != lot.AbilityID)
				continue;

			AbilityLotList[i].Count--;
			if (AbilityLotList[i].Count <= 0)
			{
				AbilityLotList.RemoveAt(i);
			}
			break;
		}
	}

	/// <summary>
	/// 使用するスキルを抽選する
	/// </summary>
	/// <param name="abilityList">参照する戦闘能力リスト</param>
	/// <returns>抽選されたスキルのID</returns>
	public long DrawLot(List<DRData.DRDataBattleAbility> abilityList)
	{
		if (AbilityLotList == null || AbilityLotList.Count == 0)
		{
			CreateLots(abilityList);
		}

		// Smaller Priority values win, and entries with Priority above 10000 are never chosen.
		int pri = 10000;
		var choiceLots = new List<BattleAbilityLot>();
		for (int i = 0; i < AbilityLotList.Count; i++)
		{
			if (AbilityLotList[i].Priority > pri)
				continue;

			if (AbilityLotList[i].Priority < pri)
			{
				choiceLots.Clear();
				pri = AbilityLotList[i].Priority;
			}
			choiceLots.Add(AbilityLotList[i]);
		}

		//候補が1つであればそれを選ぶ
		if (choiceLots.Count == 1)
		{
			CheckLot(choiceLots[0]);
			return choiceLots[0].AbilityID;
		}

		// Each candidate appears Count times, so counts of 2 and 1 give odds of 2/3 and 1/3.
		var lots = new List<BattleAbilityLot>();
		for (int i = 0; i < choiceLots.Count; i++)
		{
			for (int j = 0; j < choiceLots[i].Count; j++)
			{
				lots.Add(choiceLots[i]);
			}
		}

		// If every candidate has Count 0 or below, the candidates are drawn evenly; with no
		// candidates at all, 0 is returned.
		if (lots.Count == 0)
		{
			if (choiceLots.Count == 0)
				return 0;
			lots = choiceLots;
		}

		// Random.Range with ints excludes the upper bound, so each index from 0 to Count - 1 can
		// be drawn.
		var target = lots[Random.Range(0, lots.Count)];
		CheckLot(target);

		return target.AbilityID;
	}

	/// <summary>
	/// 特定の種類のスキルが入っている場合のみ抽選する
	/// </summary>
	/// <param name="abilityList">参照する戦闘能力リスト</param>
	/// <param name="Type">検索する戦闘能力の種類</param>
	public long DrawSelectTypeSkill(List<DRData.DRDataBattleAbility> abilityList, DRData.EEnemySkillType Type)
	{
		// Returns the ID of the first ability whose skill has this type, or 0 if none does; the
		// lot list is left unchanged.
		long ability_id = 0;
		for (int i = 0; i < abilityList.Count; i++)
		{
			if (abilityList[i].Skill.Type == Type)
			{
				ability_id = abilityList[i].ID;
				break;
			}
		}

		return ability_id;
	}

	/// <summary>
	/// 指定したスキルが抽選リストにあれば消費する
	/// </summary>
	/// <param name="abilityList">参照する戦闘能力リスト</param>
	/// <param name="id">抽選するスキルのID</param>
	/// <returns>抽選リストにあればtrue</returns>
	public bool IsInLot(List<DRData.DRDataBattleAbility> abilityList, long id)
	{
		if (AbilityLotList == null || AbilityLotList.Count == 0)
		{
			CreateLots(abilityList);
		}

		// Spends one count of the id if it is present; otherwise the list is left as it was.
		for (int i = 0; i < AbilityLotList.Count; i++)
		{
			if (AbilityLotList[i].AbilityID != id)
				continue;

			CheckLot(AbilityLotList[i]);
			return true;
		}

		return false;
	}

	/// <summary>
	/// 戦闘スキルリストを一つ進める
	/// </summary>
	public void ChangeBattleAbility()
	{
		// The next DrawLot or IsInLot rebuilds from the list it is given.
		AbilityLotList.Clear();
	}

	public void ResumeLot(long[] abilityId, int[] priority, int[] count)
	{
		// Null or mismatched arrays leave the current list unchanged.
		if (abilityId == null || priority == null || count == null)
			return;

		if (abilityId.Length != priority.Length || abilityId.Length != count.Length)
			return;

		if (AbilityLotList == null)
		{
			AbilityLotList = new List<BattleAbilityLot>();
		}
		else
		{
			AbilityLotList.Clear();
		}

		for (int i = 0; i < abilityId.Length; i++)
		{
			AbilityLotList.Add(new BattleAbilityLot(abilityId[i], priority[i], count[i]));
		}
	}


	#region リザルトで記録する保存用の値を返す関数群

	/// <summary>
	/// 戦闘能力の抽選リストのスキルID配列を返す
	/// </summary>
	/// <returns>戦闘能力の抽選リストのスキルID配列</returns>
	public long[] GetAbilityIDArray()
	{
		// The three getters return arrays in the same order, matching ResumeLot's parameters; an
		// empty list gives null.
		if (AbilityLotList.Count == 0)
		{
			return null;
		}

		var array = new long[AbilityLotList.Count];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = AbilityLotList[i].AbilityID;
		}
		return array;
	}

	/// <summary>
	/// 戦闘能力の抽選リストの抽選優先度配列を返す
	/// </summary>
	/// <returns>戦闘能力の抽選リストの抽選優先度配列</returns>
	public int[] GetPriorityArray()
	{
		if (AbilityLotList.Count == 0)
		{
			return null;
		}

		var array = new int[AbilityLotList.Count];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = AbilityLotList[i].Priority;
		}
		return array;
	}

	/// <summary>
	/// 戦闘能力の抽選リストのスキル発動カウント配列を返す
	/// </summary>
	/// <returns>戦闘能力の抽選リストのスキル発動カウント配列</returns>
	public int[] GetCountArray()
	{
		if (AbilityLotList.Count == 0)
		{
			return null;
		}

		var array = new int[AbilityLotList.Count];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = AbilityLotList[i].Count;
		}
		return array;
	}

	#endregion
}
