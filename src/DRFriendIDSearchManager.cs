/*
 * Searches for a user by an invite code typed into an input field. Scene start clears the input,
 * the not-found label and the shared search result, and lays out the friend count. A search
 * URL-escapes the code and sends it. A found player is stored in
 * DRTemporaryGameData.SearchUserData and the scene changes to the registration confirmation; the
 * failure notice's button shows a not-found message.
 */
using System;
using UnityEngine;

public class DRFriendIDSearchManager : MonoBehaviour
{
    public UIButton                 RefButton;
    public UIInput                  RefIDInput;
    public GameObject               RefNotFoundLabelObj;

    public GameObject               RefFriendNumIconObj;
    public UILabel                  RefFriendNumLabel;

    public DRUIMoveSceneStart       RefSlideFadeUIData;

    public GameObject       FriendLimitPopUpObj;

    private void OnStartScene() {
        RefIDInput.value    = string.Empty;
        RefNotFoundLabelObj.SetActive(false);

        DRTemporaryGameData.SearchUserData.ResetFindUserData();

        // The count is unpadded here. The icon x is the label x minus the label width minus 20, so
        // a label at x 300 with width 80 puts the icon at x 200.
        RefFriendNumLabel.text = DRData.DRDataManager.Instance.UserManager.FriendDict.Count.ToString() + " / " + DRData.DRDataManager.Instance.UserManager.FriendCountMyMax.ToString();
        RefFriendNumIconObj.transform.localPosition = new Vector3(RefFriendNumLabel.gameObject.transform.localPosition.x - RefFriendNumLabel.width - 20, RefFriendNumIconObj.transform.localPosition.y, RefFriendNumIconObj.transform.localPosition.z);
    }

    public void OnIDSearchButtonClick() {
        string searchID = RefIDInput.value;
        // EscapeDataString percent-encodes reserved characters before sending, e.g. a space
        // becomes %20.
        searchID        = System.Uri.EscapeDataString(searchID);

        DRGetUserSearchByInviteCodeNetworkCtrl  communication   = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetUserSearchByInviteCode, false) as DRGetUserSearchByInviteCodeNetworkCtrl;

        DRNetworkEvent<DRData.DRDataPlayer>     eventHandler    = new DRNetworkEvent<DRData.DRDataPlayer>();
        eventHandler.OnSuccess                                  = OnSuccess;
        // Failure is handled when the notice popup's button is clicked, not at the moment the
        // request fails.
        eventHandler.OnClickNoticePopUpButton                   = OnFailed;

        communication.Init(searchID, eventHandler);
    }

    private void OnSuccess(DRData.DRDataPlayer user) {
        DRTemporaryGameData.SearchUserData.InviteIDSearchFindUser   = user;

        RefNotFoundLabelObj.SetActive(false);

        // フレンド登録確認画面へ
        DRCommonUIUtility.ChangeScene("FriendRegistrationConfirmationScene", RefSlideFadeUIData);    
    }

    private void OnFailed() {
        RefNotFoundLabelObj.SetActive(true);
        RefNotFoundLabelObj.GetComponent<UILabel>().text = Localization.Get("Friend_Search_NotFound");
    }
    
    private void CreateFriendLimitPopUp()
    {
        GameObject targetPopUpObj = DRUtility.Instantiate(FriendLimitPopUpObj, this.gameObject.transform);

        DRPopUpOriginalBox.Settings popUpSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        popUpSettings.Panel          = targetPopUpObj.GetComponent<UIPanel>();
        popUpSettings.CenterPanel    = false;
        popUpSettings.Location       = new Vector2(0, 5);

        DRPopUpFriendRequestLimitManager popupManager   = targetPopUpObj.GetComponent<DRPopUpFriendRequestLimitManager>();
        popupManager.Settings                           = popUpSettings;

        DRPopUpUtility.Add(popUpSettings);
    }
}
