/*
 * Fills a skill window's labels from an active skill. It shows either the skill with its gauge
 * cost or, when a battle item name is passed, that item with the cost label hidden.
 */
using UnityEngine;

public class DRPlayerSkillData : MonoBehaviour {
	public UILabel RefSkillNameLabel;
	public UILabel RefSkillEffectCaptionLabel;
	public UILabel RefUseSkillCountLabel;
	public GameObject RefGodSummonLabelObj;
	public UILabel RefSkillUseLabel;
	private GameObject skillWindowObj;

	public void InitializeSkillData(DRData.DRDataActiveSkillPlayer skill,int cost,string battleItemName = null)
	{
		if(battleItemName != null)
		{
			RefSkillNameLabel.text = battleItemName;
			RefUseSkillCountLabel.enabled = false;
			RefSkillUseLabel.text = Localization.Get("Battle_Item_Use_Button");
		}
		else
		{
			RefSkillNameLabel.text = skill.Name;
			RefUseSkillCountLabel.enabled = true;
			RefUseSkillCountLabel.text = Localization.Get("Detail_Use_Gauge") + cost.ToString();
			RefSkillUseLabel.text = Localization.Get ("Battle_Skill_Use_Button");
		}
		// The description always comes from skill, even for an item. Literal backslash-n sequences
		// become line breaks, and a null or empty description leaves the label unchanged.
		if(skill.Description != null && skill.Description != string.Empty)
		{
			RefSkillEffectCaptionLabel.text = skill.Description.Replace("\\n","\n");
		}
		
		DRData.DRDataActiveSkillActionPlayerDamage damageAction = skill.Action as DRData.DRDataActiveSkillActionPlayerDamage;
		// The summon label shows only for a summoning damage action that does not disable its
		// summon image.
		if(damageAction != null && damageAction.IsSummon && !damageAction.DisableSummonImage)
		{
			RefGodSummonLabelObj.SetActive(true);
		}
		else
		{
			RefGodSummonLabelObj.SetActive(false);
		}
	}
}
