using UnityEngine;
using DRData;

/// <summary>
/// Popup that tells the player an achievement mission was achieved.
/// </summary>
public class DRAchievementMissionPopUp : DRPopUpWindowBase
{
	[SerializeField] private UILabel RefMissionNameLabel;
	[SerializeField] private UILabel RefMissionDescriptionLabel;

	/// <summary>
	/// Shows the achieved mission.
	/// </summary>
	public void Initialize(DRDataMission missionData)
	{
		RefMissionNameLabel.text = missionData.Name;
		RefMissionDescriptionLabel.text = missionData.Description;
	}
}
