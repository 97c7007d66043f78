/*
 * Shows one friend request as a row in the approval list and sends accept or reject requests for
 * it. SetUpFriendData must run first, because both buttons read the stored request ID and success
 * calls back into the stored manager to rebuild the list. Level and sub-data label tweens arrive
 * through static DRGlobalCalculateManager events while the row is enabled. Accepting can fail
 * because the user's own friend list is full; the handler then records the current scene and opens
 * a limit popup under this row.
 */
using UnityEngine;

public class DRFriendApprovalUserDataWindow : DRUserDataWindowBase
{
    public GameObject                       FriendLimitPopUpObj;

    private DRFriendApprovalAndRequestPendingManager    FriendApprovalListManager;
    private DRData.DRDataFriendRequest                  FriendRequestData;

    private void Update() {
        UpdateUnitDataTween();
    }

    private void OnEnable() {
        // Subscribed only while enabled and removed in OnDisable, so hidden rows get no tween
        // events and the handlers are never added twice.
        DRGlobalCalculateManager.OnUnitLevelTweenStart              += SettingLevelLabel;
        DRGlobalCalculateManager.OnUnitSubDataTweenStart            += SettingSubDataLabel;
    }

    private void OnDisable() {
        DRGlobalCalculateManager.OnUnitLevelTweenStart     -= SettingLevelLabel;
        DRGlobalCalculateManager.OnUnitSubDataTweenStart   -= SettingSubDataLabel;
    }

    public void OnApprovallButtonClick() {
        DRPutFriendRequestAcceptNetworkCtrl     communication   = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutFriendRequestAccept, false) as DRPutFriendRequestAcceptNetworkCtrl;

        DRNetworkEventFriend                    eventHandler    = new DRNetworkEventFriend();
        eventHandler.OnSuccess                                  = OnSuccess;
        // Only accept gets a friend-limit handler; reject uses the default event with a success
        // handler alone.
        eventHandler.OnFailedOwnFriendMax                       = OnFailedOwnFriendMax;

        communication.Init(FriendRequestData.ID, eventHandler);
    }

    private void OnFailedOwnFriendMax() {
        DRTemporaryGameData.FriendMenuPropearty.PreviousSceneName   = DRTemporaryGameData.DRSceneNameHistory.NowSceneName;

        CreateFriendLimitPopUp();
    }

    public void OnRejectionButtonClick() {
        DRPutFriendRequestRejectNetworkCtrl     communication   = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutFriendRequestReject, false) as DRPutFriendRequestRejectNetworkCtrl;

        DRNetworkEventDefault                   eventHandler    = new DRNetworkEventDefault();
        eventHandler.OnSuccess                                  = OnSuccess;

        communication.Init(FriendRequestData.ID, eventHandler);
    }

    private void OnFailed() {
    }

    private void OnSuccess() {
        // Rebuilds the approval list from UserManager's current request list.
        FriendApprovalListManager.ReStartFriendApproval();
    }
	
    public void SetUpFriendData(DRUIMoveSceneStart slideFadeUIData, DRData.DRDataFriendRequest inFriendRequestData, DRFriendApprovalAndRequestPendingManager friendApprovalListManager) {
        FriendApprovalListManager   = friendApprovalListManager;
        FriendRequestData           = inFriendRequestData;

        // The request's player and that player's leader units feed the shared unit display in the
        // base class.
        SetUpUnitData(slideFadeUIData, FriendRequestData.Player, FriendRequestData.Player.LeaderUnits);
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

    private void CreateFriendLimitPopUp() {
        GameObject                  targetPopUpObj  = DRUtility.Instantiate(FriendLimitPopUpObj, this.gameObject.transform);

        DRPopUpOriginalBox.Settings popUpSettings   = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        popUpSettings.Panel                         = targetPopUpObj.GetComponent<UIPanel>();
        // The popup is not centered but placed at (0, 5). Its manager receives the same settings
        // object that is then registered with DRPopUpUtility.
        popUpSettings.CenterPanel                   = false;
        popUpSettings.Location                      = new Vector2(0, 5);

        DRPopUpFriendRequestLimitManager    popupManager    = targetPopUpObj.GetComponent<DRPopUpFriendRequestLimitManager>();
        popupManager.Settings                               = popUpSettings;

        DRPopUpUtility.Add(popUpSettings);
    }
}
