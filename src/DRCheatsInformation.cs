/*
 * Shows a two-button, system-priority confirmation popup and opens an external web page only when
 * the first button was chosen. The click callback records the choice in IsJump and closes the
 * popup. The close callback then reads and clears that flag, so the page opens only after the box
 * has gone. IsJump is reset at scene start and again each time the popup is built.
 */
using UnityEngine;

public class DRCheatsInformation : MonoBehaviour {

	public bool IsBattle = false;
	private bool IsJump = false;

	private void OnStartScene()
	{
		IsJump = false;
	}

	public void OnCheatsInformation()
	{
		// Reset here so a true value left over from an earlier popup cannot open the page when
		// this one is closed with the second button.
		IsJump = false;

				DRCommonPopUpMessageBox.Settings PopUpSetting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
				// Button1 sets the flag before closing and Button2 closes without setting it. Any
				// other button type is ignored and the popup stays open.
				DRCommonPopUpFrameBase.OnClickDelegateType onClickCallback = delegate(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
				{
					switch (buttonType)
					{
					case DRCommonPopUpUIBase.EButtonType.Button1:
						this.IsJump = true;
						DRPopUpUtility.Close(PopUpSetting);
						break;
					case DRCommonPopUpUIBase.EButtonType.Button2:
						DRPopUpUtility.Close(PopUpSetting);
						break;
					}
				};
				// Runs however the popup closes. The flag is cleared before the page opens so a
				// later close cannot open it a second time.
				DRCommonPopUpUIBase.OnCloseDelegateType onCloseCallback = delegate()
				{
					if (this.IsJump) {
						this.IsJump = false;
						Application.OpenURL("http://guide.studio.example/");
					}
				};
				PopUpSetting.PriorityLevel		= DRCommonPopUpUIBase.EPriorityLevel.System;
				PopUpSetting.NumberOfButtons	= DRCommonPopUpUIBase.EButtonNumber.Two;
				PopUpSetting.Message			= Localization.Get("SUpport_Cheats_PopUp");
				PopUpSetting.Button1Text   		= Localization.Get("Common_Yes");
				PopUpSetting.Button1Style		= DRCommonPopUpFrameBase.EButtonStyle.Green;
				PopUpSetting.Button2Text   		= Localization.Get("Common_No");
				PopUpSetting.Button2Style		= DRCommonPopUpFrameBase.EButtonStyle.Blue;
				// The back key counts as Button2, so backing out never opens the page.
				PopUpSetting.BackButtonType		= DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
				PopUpSetting.OnClickDelegate	= onClickCallback;
				PopUpSetting.OnCloseDelegate	= onCloseCallback;
				DRPopUpUtility.Add(PopUpSetting);
			}
}
