/*
 * Opens the rank bonus window as an attachment popup, or the rank cap window when the next level
 * has no table entry. Nothing opens until the tutorial is finished. Both windows use the same
 * close button and back-key setup and differ in prefab, size and padding. PriorityLevel is not
 * set, so both use the settings' default layer.
 */
using UnityEngine;

/// <summary>
/// ランクアップボーナスのポップアップボタン.
/// </summary>
public class DRRankUpBonusPopUpButton : MonoBehaviour
{
	/// <summary>
	/// RankUpBonusPopUpWindow.
	/// </summary>
	public GameObject RefRankUpBonusObj;

	/// <summary>
	/// RankUpCapPopUpWindow.
	/// </summary>
	public GameObject RefRankCapObj;

	/// <summary>
	/// ボタンクリック.
	/// </summary>
	public void OnRankUpBonusWindowButtonClick()
	{
		if (DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial == false)
		{
			return;
		}

		// The table is looked up for the player's level plus one; a null result sends the player
		// to the cap window.
		DRData.DRDataLevelUp levelUpTable = DRData.DRDataManager.Instance.TableManager.GetLevelUp(DRData.DRDataManager.Instance.UserManager.Player.Level + 1);
		if (levelUpTable != null)
		{
			GameObject obj = DRUtility.Instantiate(this.RefRankUpBonusObj, this.gameObject.transform);
			DRPopUpAttachmentBox.Settings settings = DRPopUpUtility.GetDefaultPopupAttachmentBoxSettings();
			settings.Panel = obj.GetComponent<UIPanel>();
			settings.CenterPanel = false;
			settings.CenterX = true;
			settings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
			settings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
			settings.Button1Text = Localization.Get("Common_Close");
			settings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
			settings.Location = new Vector2(0f, 15f);
			// The bonus window is 596 by 710; the cap window below is 596 by 340.
			settings.SizeOverride = new Vector2(596f, 710f);
			settings.PanelPadding = new Vector4(30f, 80f, 30f, 30f);
			settings.ButtonPadding = new Vector4(30f, 0f, 30f, 30f);

			DRPopUpUtility.Add(settings);
		}
		else
		{
			GameObject obj = DRUtility.Instantiate(this.RefRankCapObj, this.gameObject.transform);
			DRPopUpAttachmentBox.Settings settings = DRPopUpUtility.GetDefaultPopupAttachmentBoxSettings();
			settings.Panel = obj.GetComponent<UIPanel>();
			settings.CenterPanel = false;
			settings.CenterX = true;
			settings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
			settings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
			settings.Button1Text = Localization.Get("Common_Close");
			settings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
			settings.Location = new Vector2(0f, 15f);
			settings.SizeOverride = new Vector2(596f, 340f);
			settings.PanelPadding = new Vector4(30f, 100f, 30f, 30f);
			settings.ButtonPadding = new Vector4(21f, 0f, 21f, 21f);

			DRPopUpUtility.Add(settings);
		}
	}
}
