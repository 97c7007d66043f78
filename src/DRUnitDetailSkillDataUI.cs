/*
 * Fills the active and leader skill section for the unit on the detail screen, on both enable and
 * scene start. Each initializer returns unless its kind of unit is present. It then passes the
 * skills and prepared gauge and level strings to SettingActiveSkill and SettingLeaderSkill. Those
 * write the labels, or the localized none text when a skill is null.
 */
using UnityEngine;

using DRData;

public class DRUnitDetailSkillDataUI : MonoBehaviour
{
	public UILabel RefActiveSkillNameLabel;
	public UISprite RefActiveSkillTypeSprite;
	public UILabel RefActiveSkillDescriptionLabel;
	public UILabel RefActiveSkillUseGaugeLabel;
	public UILabel RefActiveSkillLevelLabel;
	public UILabel RefLeaderSkillNameLabel;
	public UILabel RefLeaderSkillDescriptionLabel;
	public UIPanel RefShotNamePanel;

	Vector4 ShotMessageRange = new Vector4(180.0f, 0.0f, 360.0f, 22.0f);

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
		
		string _skillGauge = string.Empty;
		string _skillLevel = string.Empty;

		if(_playerUnitData.ActiveSkill != null)
		{
			// Each skill level above 1 lowers the shown gauge cost by one: a cost of 5 at skill
			// level 3 shows 3.
			_skillGauge = (_playerUnitData.ActiveSkill.GaugeRequired - (_playerUnitData.SkillLevel - 1)).ToString();

			string _levelTemp = Localization.Get("Common_Now_Level").Replace("{0}", _playerUnitData.SkillLevel.ToString());
			RefActiveSkillLevelLabel.text = _levelTemp;
			_skillLevel = _levelTemp;
		}

		SettingActiveSkill(_playerUnitData.ActiveSkill, _skillGauge, _skillLevel);

		SettingLeaderSkill(_playerUnitData.LeaderSkill);

		RefShotNamePanel.baseClipRegion = ShotMessageRange;
	}

	private void InitializePictorialBookUnitDetail()
	{
		DRDataPlayerUnitBase _playerUnitBaseDetail = DRTemporaryGameData.SelectDetailUnitData.GetPictorialBookUnitDetail();
		if(_playerUnitBaseDetail == null)
		{
			return;
		}
		
		string _skillGauge = string.Empty;
		
		if(_playerUnitBaseDetail.ActiveSkill != null)
		{
			// A pictorial book unit has no skill level, so the raw gauge cost is shown and the
			// empty level string hides the level label.
			_skillGauge = _playerUnitBaseDetail.ActiveSkill.GaugeRequired.ToString();
		}

        SettingActiveSkill(_playerUnitBaseDetail.ActiveSkill, _skillGauge, string.Empty);

        SettingLeaderSkill(_playerUnitBaseDetail.LeaderSkill);

        RefShotNamePanel.baseClipRegion = ShotMessageRange;
	}

	private void SettingActiveSkill(DRDataActiveSkillPlayer skillData, string skillUseGauge, string activeSkillLevel)
	{
		if(skillData != null)
        {
			RefActiveSkillNameLabel.text = skillData.Name;

            // Turns the two-character sequence backslash n in the stored text into a real line
            // break.
            RefActiveSkillDescriptionLabel.text = skillData.Description.Replace("\\n", "\n");

			RefActiveSkillUseGaugeLabel.text = skillUseGauge;
            
			RefActiveSkillTypeSprite.gameObject.SetActive(true);
			RefActiveSkillTypeSprite.spriteName = DRCommonUIUtility.GetUnitActiveSkillTypeSpriteName(skillData);
			// Resizes the sprite to the native size of the sprite just chosen.
			RefActiveSkillTypeSprite.MakePixelPerfect();

            // The level label is shown only when a level string was supplied.
            bool _settingActiveSkillLevel = !(string.IsNullOrEmpty(activeSkillLevel) == true);

            RefActiveSkillLevelLabel.gameObject.SetActive(_settingActiveSkillLevel);
			RefActiveSkillLevelLabel.text = activeSkillLevel;
        }
		else
		{
			RefActiveSkillNameLabel.text = Localization.Get("Common_None");
			RefActiveSkillDescriptionLabel.text = string.Empty;
			RefActiveSkillUseGaugeLabel.text = string.Empty;

			RefActiveSkillTypeSprite.gameObject.SetActive(false);
			RefActiveSkillLevelLabel.gameObject.SetActive(false);
		}
	}

	private void SettingLeaderSkill(DRDataLeaderSkill skillData)
	{
		if(skillData != null)
		{
			RefLeaderSkillNameLabel.text = skillData.Name;

            RefLeaderSkillDescriptionLabel.text = skillData.Description.Replace("\\n", "\n");
        }
		else
		{
			RefLeaderSkillNameLabel.text = Localization.Get("Common_None");
			// A null leader skill shows the localized none name and clears the description.
			RefLeaderSkillDescriptionLabel.text = string.Empty;
		}
	}
}
