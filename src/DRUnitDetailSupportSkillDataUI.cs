/*
 * Shows the support skill name and description of the unit on the detail screen, on both enable
 * and scene start. Whichever of the owned or pictorial book unit is present gets read. A null
 * skill shows the localized none name and an empty description.
 */
using UnityEngine;

using DRData;

public class DRUnitDetailSupportSkillDataUI : MonoBehaviour
{
	public UILabel RefSupportSkillNameLabel;
	public UILabel RefDescriptionLabel;
	public UIPanel RefShotNamePanel;
	
	Vector4 ShotMessageRange = new Vector4(267.0f, 0.0f, 532.0f, 22.0f);


	void OnEnable()
	{
		InitializePlayerUnitDetail();
		InitializePictorialBookUnitDetail();
	}

    void OnStartScene()
	{
		InitializePlayerUnitDetail();
		InitializePictorialBookUnitDetail();
	}

	private void InitializePlayerUnitDetail()
	{
		DRDataPlayerUnitInstance _playerUnitData = DRTemporaryGameData.SelectDetailUnitData.GetPlayerUnitDetail();
		if(_playerUnitData == null)
		{
			return;
		}

		if(_playerUnitData.SupportSkill != null)
		{
			RefSupportSkillNameLabel.text = _playerUnitData.SupportSkill.Name;
            // Backslash-n sequences become line breaks, and the text is wrapped in colour markup
            // tags for the label.
            RefDescriptionLabel.text = "[c][3A1808]" + _playerUnitData.SupportSkill.Description.Replace("\\n", "\n") + "[-][/c]";
        }
		else
		{
			RefSupportSkillNameLabel.text = Localization.Get("Common_None");
			RefDescriptionLabel.text = string.Empty;
		}

		// The clip region is set whether or not the unit has a support skill.
		RefShotNamePanel.baseClipRegion = ShotMessageRange;
	}

	private void InitializePictorialBookUnitDetail()
	{
		DRDataPlayerUnitBase _playerUnitBaseDetail = DRTemporaryGameData.SelectDetailUnitData.GetPictorialBookUnitDetail();
		if(_playerUnitBaseDetail == null)
		{
			return;
		}
		
		if(_playerUnitBaseDetail.SupportSkill != null)
		{
			RefSupportSkillNameLabel.text = _playerUnitBaseDetail.SupportSkill.Name;
            RefDescriptionLabel.text = "[c][3A1808]" + _playerUnitBaseDetail.SupportSkill.Description.Replace("\\n", "\n") + "[-][/c]";
        }
		else
		{
			RefSupportSkillNameLabel.text = Localization.Get("Common_None");
			RefDescriptionLabel.text = string.Empty;
		}
		
		RefShotNamePanel.baseClipRegion = ShotMessageRange;
	}
}
