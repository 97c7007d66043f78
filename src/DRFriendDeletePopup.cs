/*
 * Confirmation popup that shows a friend's data and last login and, on confirm, sends a
 * delete-friend request. A successful delete sets IsDeleteSuccess and closes the popup. Cancel,
 * the Escape/back key and a fatal-error popup close it as well, and cancel also clears the shared
 * delete-friend data. The unit detail button closes the popup and sets a flag before the base
 * navigation runs.
 */
using System;
using UnityEngine;

public class DRFriendDeletePopup : DRUserDataWindowBase
{
    public DRUIMoveSceneStart       RefSlideFadeUIData;

    public DRCommonPopUpUIBase.Settings Settings { get; set; }
    public DRFriendUnitMenuManager      UnitMenuManager { get; set; }

    public bool                         IsDeleteSuccess { get; protected set; }

    private DRData.DRDataFriend         FriendData;

    private void Start() {
        IsDeleteSuccess = false;
    }

    private void Update() {
        if (IsPushingAndroidBackButton()) {
            OnCancelButtonClick();
        }
    }

	// フレンド削除に失敗
    private void OnFailed() {
    }

	// フレンド削除に成功
    private void OnSuccess() {
        // Set before closing, so the flag is already true by the time the popup closes.
        IsDeleteSuccess = true;
        ClosePopUpWindow();
    }

    public void SetUpFriendData(DRUIMoveSceneStart slideFadeUIData, DRData.DRDataFriend inFriendData) {
        FriendData  = inFriendData;

        IsFavorite  = FriendData.Favorite;

        SetUpUnitData(slideFadeUIData, FriendData.Player, FriendData.Player.LeaderUnits);

        // 最終ログイン日表示
        if (LastLoginDateLabelObj) {
            // Shows the largest whole unit. For example, 2 days 5 hours shows days with 2, 0 days
            // 3 hours shows hours with 3, and 40 seconds has 0 minutes and is raised to 1 minute.
            TimeSpan diffDate = DRServerTime.Time - FriendData.Player.LastAccessDate;
            
            UILabel label = LastLoginDateLabelObj.GetComponent<UILabel>();
            if (diffDate.Days > 0) {
                label.text = string.Format(Localization.Get("Common_LastLogin_Date"), diffDate.Days.ToString());
            } else if (diffDate.Hours > 0) {
                label.text = string.Format(Localization.Get("Common_LastLogin_Hour"), diffDate.Hours.ToString());
            } else {
                int diffDateMinute = diffDate.Minutes;
                if (diffDateMinute < 1) {
                    diffDateMinute = 1;
                }
                label.text = string.Format(Localization.Get("Common_LastLogin_Minute"), diffDateMinute.ToString());
            }
        }
    }

    public void OnDeleteButtonClick() {
        DRDeleteFriendNetworkCtrl   communication   = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.DeleteFriend, false) as DRDeleteFriendNetworkCtrl;

        DRNetworkEventDefault       eventHandler    = new DRNetworkEventDefault();
        eventHandler.OnSuccess                      = OnSuccess;
        eventHandler.OnCloseFatalPopUp              = OnCloseFatalErrorPopUp;

        // The deleted ID comes from DRTemporaryGameData.DeleteFriendUserData rather than
        // FriendData, so that shared data must already hold the friend when this button is
        // clicked.
        communication.Init(DRTemporaryGameData.DeleteFriendUserData.FriendUserData.Player.ID, eventHandler);
    }

    public void OnCancelButtonClick() {
        ClosePopUpWindow();
        DRTemporaryGameData.DeleteFriendUserData.ResetDeleteFriendUserData();
    }

    public void ClosePopUpWindow() {
        DRPopUpUtility.Close(Settings);
    }

    public override void OnUnitDetailButtonClick() {
        ClosePopUpWindow();

        // Set before base.OnUnitDetailButtonClick so the flag is in place when the base navigation
        // runs.
        DRTemporaryGameData.FriendMenuPropearty.IsMoveToUnitDetailFromFriendDetail  = true;
        base.OnUnitDetailButtonClick();
    }

    protected override void SettingLevelLabel() {
        base.SettingLevelLabel();
    }

    protected override void SettingSubDataLabel() {
        base.SettingSubDataLabel();
    }

    protected override void UpdateUnitDataTween() {
        base.UpdateUnitDataTween();
    }

    private void OnCloseFatalErrorPopUp() {
        DRPopUpUtility.Close(Settings);
    }

    protected bool IsPushingAndroidBackButton() {
        // GetKeyUp fires once on release; on Android the back button arrives as Escape.
        if (Input.GetKeyUp(KeyCode.Escape) == false) {
            return false;
        }

        // Escape is ignored for a system-level popup while a system popup is open, so back closes
        // the system popup instead of this one.
        if( ( Settings.PriorityLevel == DRCommonPopUpUIBase.EPriorityLevel.System ) && DRPopUpUIManager.Inst.IsCreatedSystemPopUp() ) {
            return false;
        }

        return true;
    }
}
