using UnityEngine;
using DRData;

/// <summary>
/// Small window beside a formation slot that shows the item in it: icon, name, description and amount brought.
/// </summary>
public class DRItemMenuWindow : MonoBehaviour
{
	[SerializeField] private UITexture RefItemIconTexture;
	[SerializeField] private UILabel RefItemNameLabel;
	[SerializeField] private UILabel RefItemDescriptionLabel;
	[SerializeField] private UILabel RefBringingItemNumLabel;

	/// <summary>
	/// Opens the window at the slot's position.
	/// </summary>
	public void OpenItemMenuWindow(DRDataBattleItem itemData, int amount, Texture iconTexture, Vector3 localPosition)
	{
		RefItemIconTexture.mainTexture = iconTexture;
		RefItemNameLabel.text = itemData.Name;
		RefItemDescriptionLabel.text = itemData.Skill.Description.Replace("\\n", "\n");
		RefBringingItemNumLabel.text = Localization.Format("Common_Multiplier_Value", amount);
		this.transform.localPosition = localPosition;
		this.gameObject.SetActive(true);
	}
}
