/*
 * Chooses support units automatically for a party. StartAutoFormation must run first: it stores
 * the party in NowPartyData and builds, for each party unit, a list of owned candidates ranked by
 * evaluation points. GetAutoSelectUnitData is then called per party slot with the running cost; it
 * takes the best candidate that is still free and fits under the player's party cost cap, and
 * marks that unit as taken in every slot's list. The cache is static, so a new StartAutoFormation
 * discards the previous one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DRData;
using static DRConstant;

public class DRSupportUnitUtility
{
	public static void StartAutoFormation( DRData.DRDataParty partyData )
	{
		StartAutoFormation( partyData.Order, partyData.PlayerUnitList );
	}

	public static void StartAutoFormation( int partyOrder, List<DRDataPlayerUnitInstance> partyUnitList )
	{
		// Clears the previous cache, then builds one candidate list per party unit in party order,
		// so each list index matches partyUnitIndex.
		CachePartyAvailableDataList.Clear();

        NowPartyData.PartyOrder = partyOrder;
		NowPartyData.UnitList = partyUnitList;

		for( int i = 0; i < NowPartyData.UnitList.Count; ++i )
		{
			CacheAvailableData cacheData = new CacheAvailableData();
			cacheData.AvailableUnitDataList = new List<AvailableUnitData>( PickUpAvailableUnit( NowPartyData.UnitList[i] ) );

			CachePartyAvailableDataList.Add( cacheData );
		}
	}

	public static DRDataPlayerUnitInstance GetAutoSelectUnitData( int partyUnitIndex, int nowTotalCost )
	{
		// An out-of-range index or an empty candidate list yields null.
		if( partyUnitIndex > CachePartyAvailableDataList.Count - 1 ) return null;

		if( CachePartyAvailableDataList[partyUnitIndex].AvailableUnitDataList.Count <= 0 ) return null;

		DRDataPlayerUnitInstance SelectUnitData = null;

		for( int i = 0; i < CachePartyAvailableDataList[partyUnitIndex].AvailableUnitDataList.Count; ++i )
		{
			if( CachePartyAvailableDataList[partyUnitIndex].AvailableUnitDataList[i].IsSetSupport ) continue;

			// Skips candidates that would exceed the cap; for example, a running cost of 30 plus a
			// cost of 15 against a PartyCostMax of 40 gives 45 and is skipped, while a cost of 10
			// gives 40 and fits.
			if( ( nowTotalCost + CachePartyAvailableDataList[partyUnitIndex].AvailableUnitDataList[i].SupportUnitData.Cost ) > DRDataManager.Instance.UserManager.Player.PartyCostMax ) continue;

			CachePartyAvailableDataList[partyUnitIndex].AvailableUnitDataList[i].IsSetSupport = true;

			SelectUnitData = CachePartyAvailableDataList[partyUnitIndex].AvailableUnitDataList[i].SupportUnitData;
			break;
		}

		if( SelectUnitData != null )
		{
			// The same owned unit can appear in every slot's list, so it is marked taken
			// everywhere by ID to stop it being picked twice.
			for( int i = 0; i < CachePartyAvailableDataList.Count; ++i )
			{
				if( i == partyUnitIndex ) continue;

				int index = CachePartyAvailableDataList[i].AvailableUnitDataList.FindIndex( ( AvailableUnitData data ) => { return data.SupportUnitData.ID == SelectUnitData.ID; } );
				if( index >= 0 )
				{
					CachePartyAvailableDataList[i].AvailableUnitDataList[index].IsSetSupport = true;
				}
			}
		}

		return SelectUnitData;
	}

	public class AvailableUnitData
	{
        public DRDataPlayerUnitInstance SupportUnitData;
		public DRDataPlayerUnitInstance TargetPartyUnitData;

		public float EvaluationPoints;
		public bool IsSetSupport;
	}

	public class PartyData
	{
		public int PartyOrder;
		public List<DRDataPlayerUnitInstance> UnitList = new List<DRDataPlayerUnitInstance>();
	}

	public class CacheAvailableData
	{
		public List<AvailableUnitData> AvailableUnitDataList = new List<AvailableUnitData>();
	}

    private static List<CacheAvailableData> CachePartyAvailableDataList = new List<CacheAvailableData>();

	private static PartyData NowPartyData = new PartyData();
    
	/// <summary>
	/// Candidates are owned units with positive cost that are not already in the selected party,
	/// whose list is read at PartyOrder minus one.
	/// </summary>
	private static List<AvailableUnitData> PickUpAvailableUnit( DRDataPlayerUnitInstance targetPartyUnitData )
	{
        List<DRDataPlayerUnitInstance> unitList = new List<DRDataPlayerUnitInstance>( DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Values );

		List<AvailableUnitData> availableUnitDataList = new List<AvailableUnitData>();
        for( int i = 0; i < unitList.Count; i++)
        {
			if( unitList[i].Cost <= 0 ) continue;

			if( CheckPartySetUnit( (NowPartyData.PartyOrder - 1), unitList[i] ) ) continue;

			AvailableUnitData availableData = new AvailableUnitData();
			availableData.EvaluationPoints = CalculationEvaluationPoints( targetPartyUnitData, unitList[i] );
			availableData.IsSetSupport = false;
			availableData.SupportUnitData = unitList[i];
			availableData.TargetPartyUnitData = targetPartyUnitData;

			availableUnitDataList.Add( availableData );
        }

		// Highest points come first; ties go to the cheaper unit.
		availableUnitDataList.Sort(delegate( AvailableUnitData data1, AvailableUnitData data2 )
			{
				int sortValue = data2.EvaluationPoints.CompareTo( data1.EvaluationPoints );
				sortValue = ( sortValue == 0 ) ? data1.SupportUnitData.Cost.CompareTo( data2.SupportUnitData.Cost ) : sortValue;
				return sortValue;
			});

		return availableUnitDataList;
	}

	private static bool CheckPartySetUnit( int partyIndex, DRDataPlayerUnitInstance unitData )
	{
		for( int i = 0; i < DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[partyIndex].Count; ++i )
		{
			if( DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[partyIndex][i] == null ) continue;

			if( unitData.ID != DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[partyIndex][i].ID ) continue;

			return true;
		}
		return false;
	}

	/// <summary>
	/// The skill part equals the unit's cost only when the unit has a support skill whose
	/// conditions fit the target, otherwise 0; both correction percentages are then added. For
	/// example, cost 12 with percentages 5 and 3 gives 20, or 8 if the condition fails.
	/// </summary>
	private static float CalculationEvaluationPoints( DRDataPlayerUnitInstance targetPartyUnitData, DRDataPlayerUnitInstance availableUnitData )
	{
		if( targetPartyUnitData == null || availableUnitData == null ) return 0.0f;

		float totalEvaluationPoints = 0.0f;
        float skillConditionalPoints = availableUnitData.Cost;
        if( availableUnitData.SupportSkill == null )
		{
			totalEvaluationPoints = 0.0f;
            skillConditionalPoints = 0.0f;
		}

        if( availableUnitData.SupportSkill != null )
        {
            if( !CheckSupportSkillConditional( availableUnitData.SupportSkill, targetPartyUnitData ) ) skillConditionalPoints = 0.0f;
        }

        totalEvaluationPoints = skillConditionalPoints + availableUnitData.SupportUnitLevelCorrectionPercent + availableUnitData.SupportUnitSkillLevelCorrectionPercent;

		return totalEvaluationPoints;
	}

    /// <summary>
    /// A leader-only skill fails outright unless the target is the leader; otherwise a non-empty
    /// unique list decides by base unit ID, and an empty one falls back to element and class.
    /// </summary>
    private static bool CheckSupportSkillConditional( DRDataSupportSkill supportSkillData, DRDataPlayerUnitInstance targetPartyUnitData )
    {
        if( supportSkillData == null ) return false;

        bool isEnableSetting = true;

        if( supportSkillData.Leader ) isEnableSetting = CheckConditionalParentLeader( supportSkillData, targetPartyUnitData );
        if( isEnableSetting )
        {
            if( supportSkillData.UniqueUnitList.Count > 0 )
            {
                isEnableSetting = CheckConditionalParentUnitID( supportSkillData, targetPartyUnitData );
            }
            else
            {
                isEnableSetting = CheckConditionalParentElementAndClass( supportSkillData, targetPartyUnitData );
            }
        }

        return isEnableSetting;
    }

    private static bool CheckConditionalParentLeader( DRDataSupportSkill supportSkillData, DRDataPlayerUnitInstance targetPartyUnitData )
    {
        // The leader is the first unit of NowPartyData, compared by instance ID.
        DRDataPlayerUnitInstance leaderUnitData = NowPartyData.UnitList[0];
        return ( targetPartyUnitData.ID == leaderUnitData.ID );
    }

    private static bool CheckConditionalParentElementAndClass( DRDataSupportSkill supportSkillData, DRDataPlayerUnitInstance targetPartyUnitData )
    {
        bool isCheckElement = CheckConditionalParentElement( supportSkillData, targetPartyUnitData );
		bool isCheckClass = CheckConditionalParentClass( supportSkillData, targetPartyUnitData );

		// And needs both element and class to match; any other condition type needs only one.
		return ( supportSkillData.ConditionType == EConditionType.And ) ? isCheckElement && isCheckClass : isCheckElement || isCheckClass;
    }

	private static bool CheckConditionalParentElement( DRDataSupportSkill supportSkillData, DRDataPlayerUnitInstance targetPartyUnitData )
	{
		// Flags are read at the value minus one, so Element 1 reads index 0; Class is read the
		// same way below.
		return supportSkillData.ElementFlags[(int)targetPartyUnitData.Element-1];
	}

	private static bool CheckConditionalParentClass( DRDataSupportSkill supportSkillData, DRDataPlayerUnitInstance targetPartyUnitData )
	{
		return supportSkillData.ClassFlags[(int)targetPartyUnitData.Class-1];
	}

    private static bool CheckConditionalParentUnitID( DRDataSupportSkill supportSkillData, DRDataPlayerUnitInstance targetPartyUnitData )
    {
        long ParentUnitID = targetPartyUnitData.PlayerUnitBase.ID;

        DRDataPlayerUnitBase supportUnitData = supportSkillData.UniqueUnitList.Find( ( DRDataPlayerUnitBase unit ) => { return unit.ID == ParentUnitID; } );

        return ( supportUnitData != null );
    }
}
