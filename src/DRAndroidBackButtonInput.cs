/*
 * Turns a release of the Escape key, which Unity reports for the Android back button, into one of
 * four actions chosen per instance: sending a message to a target object, going to the home scene,
 * or asking through a Yes/No popup whether to return to the title or quit the application. Update
 * first runs the key press through a chain of guards, so the action runs only when no on-screen
 * keyboard, scene fade, open popup, disabled back button or unfinished tutorial is in the way. The
 * title-back path carries the Yes/No choice from the click callback to the close callback through
 * the IsTitleBack field.
 */
using UnityEngine;
using DRData;

public class DRAndroidBackButtonInput : MonoBehaviour
{
    public enum DataTypeID
    {
        SendMessage,
        HomeBack,
        TitleBack,
        CloseApplication,
    }

    /// <summary>
    /// Selects which branch of the switch in Update runs on each accepted back press.
    /// </summary>
    public DataTypeID DataType;

    public GameObject Target;
    /// <summary>
    /// Name of the method called on Target through SendMessage; only the SendMessage type reads it.
    /// </summary>
    public string FunctionName = string.Empty;

    /// <summary>
    /// When true, the back key still acts while the tutorial is unfinished.
    /// </summary>
    public bool IsIgnoreTutorial;
    /// <summary>
    /// On by default: presses are ignored while a fade out has started or the fade collision is
    /// enabled.
    /// </summary>
    public bool IsCheckSceneChanging = true;
    /// <summary>
    /// When set, a BackButtonCollider that exists but is disabled blocks the press; a null collider
    /// blocks nothing.
    /// </summary>
    public bool IsCheckBackButtonCollider;
    public BoxCollider2D BackButtonCollider;

    /// <summary>
    /// Set by the Yes button of the title-back popup, then read and cleared by its close callback,
    /// so the scene change happens only once the popup has closed.
    /// </summary>
    private bool IsTitleBack;

    void Update()
    {
        // GetKeyUp is true only in the frame of release, so holding the key triggers a single
        // action.
        if (!Input.GetKeyUp(KeyCode.Escape))
            return;

        // Back presses while the on-screen keyboard is shown are ignored here.
        if (TouchScreenKeyboard.visible)
            return;

        if (IsCheckSceneChanging)
        {
            if (DRFadeUtility.CheckFadeOutStarted() || DRFadeUtility.CheckEnableFadeCollision())
                return;
        }

        // While DRPopUpUtility reports a created popup, the press does nothing here.
        if (DRPopUpUtility.IsCreatedPopUp)
            return;

        if (IsCheckBackButtonCollider)
        {
            if (BackButtonCollider != null && !BackButtonCollider.enabled)
                return;
        }

        // A null MiscManager skips the tutorial check; otherwise an unfinished tutorial blocks the
        // press unless IsIgnoreTutorial is set.
        if (DRDataManager.Instance.MiscManager != null && !DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial && !IsIgnoreTutorial)
            return;

        switch (DataType)
        {
            case DataTypeID.SendMessage: PushBackButtonSendMessage(); break;
            case DataTypeID.HomeBack: PushBackButtonHomeBack(); break;
            case DataTypeID.TitleBack: PushBackButtonTitleBack(); break;
            case DataTypeID.CloseApplication: PushBackButtonCloseApplication(); break;
        }
    }

    private void PushBackButtonSendMessage()
    {
        // A missing Target makes the press a no-op.
        if (Target != null)
        {
            Target.SendMessage(FunctionName);
        }
    }

    private void PushBackButtonHomeBack()
    {
        DRCommonUIUtility.ChangeScene("HomeScene");
    }

    private void PushBackButtonTitleBack()
    {
        DRCommonPopUpMessageBox.Settings TitleBackPopUpSetting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();

        // Button1 (Yes) arms IsTitleBack and Button2 (No) disarms it; either way the popup is
        // closed, and the scene change waits for the close callback.
        DRCommonPopUpFrameBase.OnClickDelegateType onClickDelegate = (popupBox, buttonType) =>
        {
            switch (buttonType)
            {
                case DRCommonPopUpUIBase.EButtonType.Button1:
                    IsTitleBack = true;
                    break;
                case DRCommonPopUpUIBase.EButtonType.Button2:
                    IsTitleBack = false;
                    break;
            }

            DRPopUpUtility.Close(TitleBackPopUpSetting);
        };

        DRCommonPopUpUIBase.OnCloseDelegateType onCloseDelegate = () =>
        {
            if (IsTitleBack)
            {
                // The flag is reset before ChangeScene, so a later popup from this component does
                // not change scene on a plain close.
                IsTitleBack = false;
                DRCommonUIUtility.ChangeScene("BootTitleScene");
            }
        };

        TitleBackPopUpSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;

        TitleBackPopUpSetting.Message        = Localization.Get("Common_TitleBack");
        TitleBackPopUpSetting.Button1Text    = Localization.Get("Common_Yes");
        TitleBackPopUpSetting.Button1Style   = DRCommonPopUpFrameBase.EButtonStyle.Green;
        TitleBackPopUpSetting.Button2Text    = Localization.Get("Common_No");
        TitleBackPopUpSetting.Button2Style   = DRCommonPopUpFrameBase.EButtonStyle.Blue;
        // The back key on this popup maps to Button2, the No answer.
        TitleBackPopUpSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
        TitleBackPopUpSetting.PriorityLevel  = DRCommonPopUpUIBase.EPriorityLevel.System;
        TitleBackPopUpSetting.OnClickDelegate = onClickDelegate;
        TitleBackPopUpSetting.OnCloseDelegate = onCloseDelegate;

        DRPopUpUtility.Add(TitleBackPopUpSetting);
    }

    private void PushBackButtonCloseApplication()
    {
        DRCommonPopUpMessageBox.Settings ApplicationQuitPopUpSetting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();

        // Unlike the title popup, Yes quits at once from the click callback and only No closes the
        // popup; no close callback is set.
        DRCommonPopUpFrameBase.OnClickDelegateType onClickDelegate = (popupBox, buttonType) =>
        {
            switch (buttonType)
            {
                case DRCommonPopUpUIBase.EButtonType.Button1:
                    Application.Quit();
                    break;
                case DRCommonPopUpUIBase.EButtonType.Button2:
                    DRPopUpUtility.Close(ApplicationQuitPopUpSetting);
                    break;
            }
        };

        ApplicationQuitPopUpSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;

        ApplicationQuitPopUpSetting.Message        = Localization.Get("Common_Application_Quit");
        ApplicationQuitPopUpSetting.Button1Text    = Localization.Get("Common_Yes");
        ApplicationQuitPopUpSetting.Button1Style   = DRCommonPopUpFrameBase.EButtonStyle.Green;
        ApplicationQuitPopUpSetting.Button2Text    = Localization.Get("Common_No");
        ApplicationQuitPopUpSetting.Button2Style   = DRCommonPopUpFrameBase.EButtonStyle.Blue;
        ApplicationQuitPopUpSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
        ApplicationQuitPopUpSetting.PriorityLevel  = DRCommonPopUpUIBase.EPriorityLevel.System;

        ApplicationQuitPopUpSetting.OnClickDelegate = onClickDelegate;

        DRPopUpUtility.Add(ApplicationQuitPopUpSetting);
    }
}
