/*
 * Switches the unit detail screen between three tabs: personal skill, support skill and equipment.
 * Each click first changes the shot scroll clip range on DRUnitDataDetail, then calls
 * SettingTabButton with exactly one tab focused. SwitchTabButton shows the focused tab's detail
 * objects and gives its header the focused sprite, height, label colour and label position. The
 * other two tabs get the normal look.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRUnitDetailTabManager : MonoBehaviour
{
	public DRUnitDataDetail RefUnitDataDetail;

	public DetailTabData RefPersonalSkillData;
	public DetailTabData RefSupportSkillData;
	public DetailTabData RefEquipmentData;

	float FocusTabHeight = 46.0f;
	float NormalTabHeight = 35.0f;
	float FocusTabLabelHeight = 18.0f;
	float NormalTabLabelHeight = 13.0f;

	Color FocusTabLabelColor = new Color(0.21960784f, 0.09019608f, 0.03137255f, 1.0f);
	Color NormalTabLabelColor = new Color(0.0f, 0.22745098f, 0.047058824f, 1.0f);

	public void OnStartScene()
	{
		RefUnitDataDetail.SwitchShotScrollClipRange(DRUnitDataDetail.ShotScrollType.Normal, false);
		SettingTabButton(true, false, false);
	}

	public void OnPersonalSkillTabButtonClick()
	{
		RefUnitDataDetail.SwitchShotScrollClipRange(DRUnitDataDetail.ShotScrollType.Normal, false);
		SettingTabButton(true, false, false);
	}
	
	public void OnSupportSkillTabButtonClick()
	{
		// The support and equipment tabs both use the Long range; only the equipment tab passes
		// true as the second argument.
		RefUnitDataDetail.SwitchShotScrollClipRange(DRUnitDataDetail.ShotScrollType.Long, false);
		SettingTabButton(false, true, false);
	}

	public void OnEquipmentTabButtonClick()
	{
		RefUnitDataDetail.SwitchShotScrollClipRange(DRUnitDataDetail.ShotScrollType.Long, true);
		SettingTabButton(false, false, true);
	}

	private void SettingTabButton(bool isPersonalSkillTab, bool isSupportSkillTab, bool isEquipmentTab)
	{
		SwitchTabButton(RefPersonalSkillData, isPersonalSkillTab);
		SwitchTabButton(RefSupportSkillData, isSupportSkillTab);
		SwitchTabButton(RefEquipmentData, isEquipmentTab);
	}

	private void SwitchTabButton(DetailTabData tabData, bool isFocus)
	{
		for(int detailCount = 0; detailCount < tabData.DetailObjList.Count; detailCount ++)
		{
			tabData.DetailObjList[detailCount].SetActive(isFocus);
		}

		tabData.TabBackgroundSprite.spriteName = (isFocus) ? "Other_CreditTab02" : "Other_CreditTab01";

		float tabHeight = (isFocus) ? FocusTabHeight : NormalTabHeight;
		// RoundToInt turns the stored heights into the sprite's integer height, 46 when focused
		// and 35 otherwise.
		tabData.TabBackgroundSprite.height = Mathf.RoundToInt(tabHeight);

		tabData.TabLabel.effectColor = (isFocus) ? FocusTabLabelColor : NormalTabLabelColor;

		float tabLabelHeight = (isFocus) ? FocusTabLabelHeight : NormalTabLabelHeight;
		// The label and every extra header object get the same y, 18 when focused and 13
		// otherwise.
		tabData.TabLabelTransform.localPosition = new Vector3(tabData.TabLabelTransform.localPosition.x, tabLabelHeight, tabData.TabLabelTransform.localPosition.z);
		for(int labelCount = 0; labelCount < tabData.TabOtherObjectList.Count; labelCount ++)
		{
			tabData.TabOtherObjectList[labelCount].transform.localPosition = new Vector3(tabData.TabOtherObjectList[labelCount].transform.localPosition.x, tabLabelHeight, tabData.TabOtherObjectList[labelCount].transform.localPosition.z);
		}
	}

	/// <summary>
	/// Serializable so each tab's sprites, labels and object lists are filled in from the
	/// inspector.
	/// </summary>
	[System.Serializable]
	public class DetailTabData
	{
		public UISprite TabBackgroundSprite;
		public Transform TabBackgroundTransform;

		public UILabel TabLabel;
		public Transform TabLabelTransform;

		public List<GameObject> DetailObjList = new List<GameObject>();
		public List<GameObject> TabOtherObjectList = new List<GameObject>();
	}
}
