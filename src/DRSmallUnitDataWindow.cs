/*
 * Drives a small unit data window whose icon button either opens the unit detail scene on a click,
 * or, in Double mode, opens unit selection on a click and unit detail on a long press. Start
 * attaches the needed UIButtonMessage components to the select button and localizes the window
 * title. Press, release and click handlers switch the long-press flags, and Update advances the
 * hold timer each frame. Every navigation goes through ChangeScene, which pushes a slide-fade
 * transition once and then blocks further pushes until the component is enabled again.
 */
using System;
using UnityEngine;

public class DRSmallUnitDataWindow : MonoBehaviour
{
    [System.Serializable]
    public class SettingUnitData
    {
        public UILabel LevelLabel;

        public UILabel HpLabel;

        public UILabel AttackPowerLabel;

        public UILabel RecoveryLabel;

        public GameObject RapidFireParentObj;
    }

    [System.Serializable]
    public class SettingsUnitIconData
    {
        public GameObject NoCardDataObj;

        public GameObject UnitIconObj;

        public GameObject UnitDataLabelObj;

        public GameObject UnitSelectButtonObj;
    }

    /// <summary>
    /// Single wires only a click; Double also wires press and release so that a long press can be
    /// told apart from a click.
    /// </summary>
    public enum ButtonTypeID
    {
        Single,
        Double,
    }

    public ButtonTypeID ButtonType = ButtonTypeID.Single;

    public string WindowTitleName = string.Empty;

    public DRUIMoveSceneStart SlideFadeUIData;

    public GameObject WindowTitleObj;

    public SettingUnitData UnitData;

    public SettingsUnitIconData UnitIconData;

    private UIButtonMessage ButtonPressMessage = null;

    private UIButtonMessage ButtonReleaseMessage = null;

    private UIButtonMessage ButtonMouseOutMessage = null;

    private bool IsWaitStartButtonPress = false;
    private float WaitCounter = 0.0f;

    private bool IsChangingScene = false;

    // Use this for initialization
    private void Start()
    {
        // The components are added when Start runs, and each one sends its named method to this
        // object when its trigger fires.
        switch (ButtonType)
        {
            case ButtonTypeID.Single:
                ButtonReleaseMessage = UnitIconData.UnitSelectButtonObj.AddComponent<UIButtonMessage>();
                ButtonReleaseMessage.target = this.gameObject;
                ButtonReleaseMessage.functionName = "OnUnitSelectButtonClick";
                ButtonReleaseMessage.trigger = UIButtonMessage.Trigger.OnClick;
                break;

            case ButtonTypeID.Double:
                ButtonPressMessage = UnitIconData.UnitSelectButtonObj.AddComponent<UIButtonMessage>();
                ButtonPressMessage.target = this.gameObject;
                ButtonPressMessage.functionName = "OnUnitSelectButtonPress";
                ButtonPressMessage.trigger = UIButtonMessage.Trigger.OnPress;

                ButtonReleaseMessage = UnitIconData.UnitSelectButtonObj.AddComponent<UIButtonMessage>();
                ButtonReleaseMessage.target = this.gameObject;
                ButtonReleaseMessage.functionName = "OnUnitSelectButtonClick";
                ButtonReleaseMessage.trigger = UIButtonMessage.Trigger.OnClick;

                ButtonMouseOutMessage = UnitIconData.UnitSelectButtonObj.AddComponent<UIButtonMessage>();
                ButtonMouseOutMessage.target = this.gameObject;
                ButtonMouseOutMessage.functionName = "OnUnitSelectButtonRelease";
                ButtonMouseOutMessage.trigger = UIButtonMessage.Trigger.OnRelease;
                break;
        }

        // The title text comes from setting the UILocalize key to WindowTitleName and then
        // enabling the component.
        WindowTitleObj.GetComponent<UILocalize>().key = WindowTitleName;
        WindowTitleObj.GetComponent<UILocalize>().enabled = true;

    }

    // Update is called once per frame
    private void Update()
    {
        // Called every frame so the hold timer advances while the button is held.
        UnitButtonKeepPress();
    }

    // Use this for initialization
    private void OnEnable()
    {
        // Clears the press and transition state so a re-enabled window can navigate again.
        IsWaitStartButtonPress = false;
        WaitCounter = 0.0f;

        IsChangingScene = false;
    }

    #region 初期化系メソッド
    public void SetUpUnitData()
    {
        
    }
    #endregion

    // ボタンが押された時の挙動処理
    public void OnUnitSelectButtonPress()
    {
        IsWaitStartButtonPress = true;
    }

    // The press has ended, with or without a click.
    private void OnUnitSelectButtonRelease()
    {
        // Fires on any release, so letting go before the hold time passes stops the timer without
        // navigating.
        IsWaitStartButtonPress = false;
    }

    // ボタンが離れた時の挙動処理
    public void OnUnitSelectButtonClick()
    {
        // A click in Single mode opens unit detail and in Double mode opens unit selection; the
        // flags set afterwards stop any pending long press and any later click from navigating.
        switch (ButtonType)
        {
            case ButtonTypeID.Single:
                ChangeScene(DRConstant.SCENE_NAME_UNIT_DETAIL);
                break;

            case ButtonTypeID.Double:
                ChangeScene(DRConstant.SCENE_NAME_UNIT_SELECT);
                break;
        }

        IsWaitStartButtonPress = false;

        IsChangingScene = true;
    }

    private void UnitButtonKeepPress()
    {
        // Single mode never uses the long press, so its counter stays at zero.
        if (!IsWaitStartButtonPress || ButtonType == ButtonTypeID.Single)
        {
            WaitCounter = 0.0f;
            return;
        }

        WaitCounter += Time.deltaTime;

        // Navigation happens on the first frame where the accumulated hold time exceeds
        // DRConstant.KeepPressing.
        if (WaitCounter <= DRConstant.KeepPressing)
        {
            return;
        }

        ChangeScene(DRConstant.SCENE_NAME_UNIT_DETAIL);

        IsWaitStartButtonPress = false;

        IsChangingScene = true;
    }

    // コンポーネントに設定してある遷移をさせにいく
    private void ChangeScene(string nextSceneName)
    {
        // シーン遷移中は抜ける
        if (IsChangingScene)
        {
            return;
        }

        // The fade target is set before the push so the slide fade uses this window's UI data.
        DRFadeUtility.SetSlideFadeTargetData(SlideFadeUIData);

        DRSceneTransCtrl.Inst.PushScene(
            nextSceneName,
            DRFadeManager.FadeType.SlideFade);

        IsChangingScene = true;
    }
}
