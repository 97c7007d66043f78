/*
 * Records each unit, equipment and reward set dropped in battle, at most one entry per enemy ID
 * and drop type. Each accepted drop is also copied into the player manager's owned lists and the
 * enemy manager's dropped-ID lists. Each AddGetBattleDrop overload first runs Contains and skips
 * duplicates. It then builds the entry through the matching Create helper, which stamps the
 * current wave ID from DRPhaseManager and uses the list's current count as the sort index.
 * SortBattleDropList puts entries back into the order they were added.
 */
using System;
using System.Collections.Generic;
using DRData;

public class DRBattleDropData
{
	public class GetBattleDropInfo
	{
		public int SortOrderIdx;
		public long WaveId;
		public long EnemyId;
		public BattleDropType Type;
		public DRBattleDropUnitData DropUnit;

		public DRDataEquipment DropEquipment;
		
		public DRDataRewardSet DropItem;
		
		public GetBattleDropInfo() {}
	
		public enum BattleDropType
		{
			Unit,
			Equipment,
			Item,
		}
	}
	public DRBattleDropData()
	{
		GetBattleDropList = new List<GetBattleDropInfo>();
	}
	
	public List<GetBattleDropInfo> GetBattleDropList { get; protected set; }

	public void SortBattleDropList()
	{
		// The comparator subtracts indexes, so the sort is ascending by insertion order; the
		// indexes are small non-negative counts.
		GetBattleDropList.Sort((GetBattleDropInfo a, GetBattleDropInfo b) => a.SortOrderIdx - b.SortOrderIdx);
	}
	private GetBattleDropInfo CreateUnitDataInfo(DRBattleDropUnitData UnitData, long WaveEnemyId)
	{
		var work = new GetBattleDropInfo();

		work.DropUnit = UnitData;
		work.EnemyId = WaveEnemyId;
		// The index is the count before this entry is added, so drops are numbered 0, 1, 2 in
		// arrival order; the third drop gets 2.
		work.SortOrderIdx = GetBattleDropList.Count;
		// NowWaveData is null while NowTournament is -1, so a drop can only be recorded once a
		// wave has started.
		work.WaveId = DRPhaseManager.Inst.NowWaveData.ID;
		work.Type = GetBattleDropInfo.BattleDropType.Unit;
		return work;
	}
	
	private GetBattleDropInfo CreateEquipmentDataInfo(DRDataEquipment EquipData, long WaveEnemyId)
	{
		var work = new GetBattleDropInfo
		{
			DropEquipment = EquipData, 
			EnemyId = WaveEnemyId, 
			SortOrderIdx = GetBattleDropList.Count,
			WaveId = DRPhaseManager.Inst.NowWaveData.ID,
			Type = GetBattleDropInfo.BattleDropType.Equipment
		};
		return work;
	}

	private GetBattleDropInfo CreateItemDataInfo(DRDataRewardSet ItemData, long WaveEnemyId)
	{
		var work = new GetBattleDropInfo
		{
			DropItem = ItemData, 
			EnemyId = WaveEnemyId, 
			SortOrderIdx = GetBattleDropList.Count,
			WaveId = DRPhaseManager.Inst.NowWaveData.ID,
			Type = GetBattleDropInfo.BattleDropType.Item
		};
		return work;
	}

	public void AddGetBattleDrop(DRBattleDropUnitData UnitData, long WaveEnemyId)
	{
		// The same enemy can give one drop of each type. A second drop of the same type is ignored
		// entirely, so the player and enemy lists are left untouched as well.
		if (Contains(WaveEnemyId, GetBattleDropInfo.BattleDropType.Unit))
		{
			return;
		}

		var work = CreateUnitDataInfo(UnitData, WaveEnemyId);
		GetBattleDropList.Add(work);

		DRPlayerManager.Inst.GetUnitDataList.Add(UnitData);
		DREnemyManager.Inst.DroppedUnitWaveEnemyIDList.Add(WaveEnemyId);
	}
	public void AddGetBattleDrop(DRDataEquipment EquipData, long WaveEnemyId) {
		if (Contains(WaveEnemyId, GetBattleDropInfo.BattleDropType.Equipment))
		{
			return;
		}

		var work = CreateEquipmentDataInfo(EquipData, WaveEnemyId);
		GetBattleDropList.Add(work);

		DRPlayerManager.Inst.GetEquipmentDataList.Add(EquipData);
		DREnemyManager.Inst.DroppedEquipmentWaveEnemyIDList.Add(WaveEnemyId);
	}
	
	public void AddGetBattleDrop(DRDataRewardSet ItemData, long WaveEnemyId)
	{
		if (Contains(WaveEnemyId, GetBattleDropInfo.BattleDropType.Item))
		{
			return;
		}
		var work = CreateItemDataInfo(ItemData, WaveEnemyId);
		GetBattleDropList.Add(work);

		DRPlayerManager.Inst.GetItemDataList.Add(ItemData);
		DREnemyManager.Inst.DroppedItemWaveEnemyIDList.Add(WaveEnemyId);
	}
	
	private bool Contains(long waveEnemyId, GetBattleDropInfo.BattleDropType type)
	{
		// Find scans the whole list and matches on both enemy ID and drop type.
		return GetBattleDropList != null && GetBattleDropList.Find(d => (d.EnemyId == waveEnemyId && d.Type == type)) != null;
	}
}
