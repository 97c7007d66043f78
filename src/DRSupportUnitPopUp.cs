/*
 * Shows a party unit with its support slots and totals their bonuses. Each Initialize overload
 * fills the parent view and one detail view per slot, sums the correction values of the slotted
 * support units, and passes the totals to the parent view for its corrected stats.
 * IsGoToSupportFormation tells the owner, after the window closes, whether the player chose to
 * edit supports.
 */
using System.Collections.Generic;
using UnityEngine;
using DRData;

public class DRSupportUnitPopUp : DRPopUpWindowBase
{
	public DRSupportParentUnitData RefSupportParentUnitData;

	public DRSceneChange RefSceneChange;

	public List<DRSupportUnitDetailData> RefSupportUnitDetailDataList = new List<DRSupportUnitDetailData>();

	public List<DRDataSupportSlotInfo> SupportSlotDataList = new List<DRDataSupportSlotInfo>();

    public bool IsGoToSupportFormation { get; private set; }

    public bool IsCheckFormationChange { get; private set; }

    public float TotalLevelCorrectionValue { get; private set; }

	public float TotalSkillLevelCorrectionValue { get; private set; }

	/// <summary>
	/// Loops over the detail views, so supportSlotDataList needs at least that many entries;
	/// unreleased slots show no unit and add nothing to the sums.
	/// </summary>
	public void Initialize( DRDataPlayerUnitInstance partyUnitData, List<DRDataSupportSlotInfo> supportSlotDataList, bool isCheckFormationChange )
	{
		this.IsGoToSupportFormation = false;
        this.IsCheckFormationChange = isCheckFormationChange;

		this.RefSupportParentUnitData.SetUpUnitData( partyUnitData, null );

        bool isEmptyParentUnit = ( partyUnitData == null );
		// The base multiplier starts at 1.0 and the percentage at 0; for example, two units each
		// with 0.1 level and 0.05 skill correction give a total of 1.3.
		decimal totalLevelCorrection = 1.0m;
		decimal totalLevelCorrectionPercent = 0;
		for( int i = 0; i < this.RefSupportUnitDetailDataList.Count; i++ )
		{
			DRDataPlayerUnitInstance supportUnitData = ( supportSlotDataList[i].IsReleased ) ? supportSlotDataList[i].DBData.PlayerUnit : null;
			this.RefSupportUnitDetailDataList[i].SetUpUnitData( supportUnitData, null, null, 0, i, supportSlotDataList[i].ReleaseLevel, supportSlotDataList[i].IsReleased, isEmptyParentUnit );
			if( supportUnitData == null ) continue;

			totalLevelCorrection += (decimal)supportUnitData.SupportUnitLevelCorrection + (decimal)supportUnitData.SupportUnitSkillLevelCorrection;
			totalLevelCorrectionPercent += (decimal)supportUnitData.SupportUnitLevelCorrectionPercent + (decimal)supportUnitData.SupportUnitSkillLevelCorrectionPercent;
		}
		
		this.RefSupportParentUnitData.CalculateUnitCorrection( totalLevelCorrection, (float)totalLevelCorrectionPercent );
	}

	/// <summary>
	/// Loops over SupportUnitList instead, so RefSupportUnitDetailDataList, ReleaseRankList and
	/// IsReleaseSlotList must be at least as long; null entries are shown empty and skipped in the
	/// sums.
	/// </summary>
	public void Initialize( DRDataPlayerUnitInstance partyUnitData, DRTemporaryGameData.SelectPartyUnitData.SupportUnitsData supportUnitsData, bool isCheckFormationChange )
	{
		this.IsGoToSupportFormation = false;
		this.IsCheckFormationChange = isCheckFormationChange;

		this.RefSupportParentUnitData.SetUpUnitData( partyUnitData, null );

		bool isEmptyParentUnit = ( partyUnitData == null );
		decimal totalLevelCorrection = 1.0m;
		decimal totalLevelCorrectionPercent = 0;
		for( int i = 0; i < supportUnitsData.SupportUnitList.Count; i++ )
		{
			this.RefSupportUnitDetailDataList[i].SetUpUnitData( supportUnitsData.SupportUnitList[i], null, null, 0, i, supportUnitsData.ReleaseRankList[i], supportUnitsData.IsReleaseSlotList[i], isEmptyParentUnit );
			if( supportUnitsData.SupportUnitList[i] == null ) continue;

			totalLevelCorrection += (decimal)supportUnitsData.SupportUnitList[i].SupportUnitLevelCorrection + (decimal)supportUnitsData.SupportUnitList[i].SupportUnitSkillLevelCorrection;
			totalLevelCorrectionPercent += (decimal)supportUnitsData.SupportUnitList[i].SupportUnitLevelCorrectionPercent + (decimal)supportUnitsData.SupportUnitList[i].SupportUnitSkillLevelCorrectionPercent;
		}

		this.RefSupportParentUnitData.CalculateUnitCorrection( totalLevelCorrection, (float)totalLevelCorrectionPercent );
	}

	public void OnGoSupportFormationButtonClick()
	{
		// Set before closing so the owner can read it when it handles the close.
		this.IsGoToSupportFormation = true;
		this.ClosePopUpWindow();
	}

}
