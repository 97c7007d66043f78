/*
 * Drives a friend screen with two tabs, one filled from UserManager's outgoing friend requests and
 * one from its incoming ones. Each tab has its own scroll list built from a fixed set of row
 * windows. On scene start the screen picks a tab, and the first list build slides rows in through
 * the shared DRUIMoveSceneStart. Later tab switches and refreshes go through
 * EndTempMoveUIDataMove, which is handed the name of a ReCreate method that refills the rows. Each
 * frame the active tab's scroll position is saved to DRTemporaryGameData, and it is restored once
 * whenever that data's change flag is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRFriendApprovalAndRequestPendingManager : MonoBehaviour
{
    public UISprite         ApprovalButtonSprite;
    public UISprite         RequestPendingButtonSprite;
    public UILabel          RefFriendNumLabel;

    public GameObject       RefUnitMenuObj;
    public GameObject       RefNoUserNotifyObj;
    public GameObject       RefFriendBadgeIconObj;

    public UILabel                  RefPageTitleLabel;
    public DRUIMoveSceneStart       RefSlideFadeUIData;
    /// <summary>
    /// Row windows for each list. Their count caps how many rows exist: rows past the data count
    /// are deactivated, and the active ones are filled through the visibility callbacks.
    /// </summary>
    public List<DRFriendApprovalUserDataWindow>         RefFriendApprovalUserElementList        = new List<DRFriendApprovalUserDataWindow>();
    public List<DRFriendRequestPendingUserDataWindow>   RefFriendRequestPendingUserElementList  = new List<DRFriendRequestPendingUserDataWindow>();

    public GameObject               RefFriendApprovalButtonArrowObj;
    public GameObject               RefFriendRequestPendingButtonArrowObj;

    public GameObject               RefFriendApprovalListColliderObj;
    public GameObject               RefFriendRequestPendingListColliderObj;
    public DRScrollListData         RefFriendApprovalListData;
    public DRScrollListData         RefFriendRequestPendingListData;

    /// <summary>
    /// Snapshots copied from UserManager on each build. The visibility callbacks index into these
    /// rather than the live lists, so bound rows match the count used to lay them out.
    /// </summary>
    private List<DRData.DRDataFriendRequest>    FriendApprovalUserDataList              = new List<DRData.DRDataFriendRequest>();
    private List<DRData.DRDataFriendRequest>    FriendRequestPendingUserDataList        = new List<DRData.DRDataFriendRequest>();

    /// <summary>
    /// NowListType picks which scroll bar Update saves and restores, and it blocks re-entering the
    /// tab already shown. IsInitialize stays false only until the first list build after scene
    /// start; from then on every tab start takes the rebuild path.
    /// </summary>
    private ListTypeID  NowListType;
    private bool        IsInitialize;

    public enum ListTypeID {
        Approval,
        RequestPending
    }

    private void Update() {
        // Scroll state for both tabs is kept in the UnitDetail slot of the shared previous-scroll
        // data.
        DRTemporaryGameData.PreviousScrollData.ScrollType scrollType = DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail;

        // The restore runs before the save below and clears its flag, so the stored value is
        // applied once. In the reverse order, the current position would overwrite the stored one
        // before it was read.
        if (DRTemporaryGameData.PreviousScrollData.GetScrollValueChange(scrollType)) {
            if (NowListType == ListTypeID.Approval) {
                RefFriendApprovalListData.ListScrollBar.value   = DRTemporaryGameData.PreviousScrollData.GetPreviousScrollValue(scrollType);
            } else {
                RefFriendRequestPendingListData.ListScrollBar.value = DRTemporaryGameData.PreviousScrollData.GetPreviousScrollValue(scrollType);
            }
            DRTemporaryGameData.PreviousScrollData.SettingScrollValueChange(false, scrollType);
        }

        // Saves the active list's scroll value every frame, so the latest position is on hand
        // whenever the scene is left.
        if (NowListType == ListTypeID.Approval) {
            DRTemporaryGameData.PreviousScrollData.SettingPreviousScrollValue(RefFriendApprovalListData.ListScrollBar.value, scrollType);
        } else {
            DRTemporaryGameData.PreviousScrollData.SettingPreviousScrollValue(RefFriendRequestPendingListData.ListScrollBar.value, scrollType);
        }
    }

    private void OnEnable() {
        // Drag notifications are registered only while enabled and removed in OnDisable, keeping
        // the two calls paired.
        RefFriendApprovalListData.AddDragNotification();        
        RefFriendRequestPendingListData.AddDragNotification();        
    }

    private void OnDisable() {
        RefFriendApprovalListData.RemoveDragNotification();
        RefFriendRequestPendingListData.RemoveDragNotification();
    }

    private void OnStartScene() {
        // Reset so that the first Start...List call after scene start does the full build with
        // StartMoveUI instead of the rebuild path.
        IsInitialize = false;

        // Parks every row at x 800, the same x the slide-in starts from, so no row shows at its
        // old place before the slide.
        for (int i = 0; i < RefFriendApprovalUserElementList.Count; i++) {
            Transform elementTrans              = RefFriendApprovalUserElementList[i].gameObject.transform;
            elementTrans.localPosition          = new Vector3(800, elementTrans.localPosition.y, 0);
        }
        for (int i = 0; i < RefFriendRequestPendingUserElementList.Count; i++) {
            Transform elementTrans              = RefFriendRequestPendingUserElementList[i].gameObject.transform;
            elementTrans.localPosition          = new Vector3(800, elementTrans.localPosition.y, 0);
        }
        
        // Opens the approval tab unless the previous scene was UnitDetailScene and IsLastApproval
        // is false. For example, coming back from unit detail after the pending tab was last
        // rebuilt reopens the pending tab.
        if(DRTemporaryGameData.FriendMenuPropearty.IsLastApproval || (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "UnitDetailScene")) {
            RefFriendApprovalButtonArrowObj.SetActive(true);
            RefFriendRequestPendingButtonArrowObj.SetActive(false);
            ChangePageTitleLabel(ListTypeID.Approval);
            StartFriendApprovalList();
        }else{
            RefFriendApprovalButtonArrowObj.SetActive(false);
            RefFriendRequestPendingButtonArrowObj.SetActive(true);
            ChangePageTitleLabel(ListTypeID.RequestPending);
            StartFriendRequestPendingList();
        }
    }

    public void OnFriendApprovalButtonClick() {
        // Clicking the tab already shown does nothing. Otherwise the arrows swap and the list
        // starts; after the first build this goes through the rebuild path, which also sets the
        // title.
        if (NowListType == ListTypeID.Approval) {
            return;
        }

        RefFriendApprovalButtonArrowObj.SetActive(true);
        RefFriendRequestPendingButtonArrowObj.SetActive(false);

        StartFriendApprovalList();
    }

    public void OnFriendRequestPendingButtonClick() {
        if (NowListType == ListTypeID.RequestPending)  {
            return;
        }

        RefFriendApprovalButtonArrowObj.SetActive(false);
        RefFriendRequestPendingButtonArrowObj.SetActive(true);

        StartFriendRequestPendingList();
    }

    /// <summary>
    /// Rebuild step named to EndTempMoveUIDataMove. It restarts label tweens if the calculate
    /// manager exists, resets the slide UI, refills the rows, starts the temporary move and then
    /// sets the title.
    /// </summary>
    public void ReCreateFriendApprovalList() {
        if (DRGlobalCalculateManager.Inst != null) {
            DRGlobalCalculateManager.Inst.StartUnitDataLabelSyncTweenAlpha();
        }

        RefSlideFadeUIData.InitializeMoveUI();

        InitializeFriendApprovalUserData();

        RefSlideFadeUIData.StartTempMoveUIDataMove();

        ChangePageTitleLabel(ListTypeID.Approval);
    }

    public void ReCreateFriendRequestPendingList() {
        if (DRGlobalCalculateManager.Inst != null) {
            DRGlobalCalculateManager.Inst.StartUnitDataLabelSyncTweenAlpha();
        }

        RefSlideFadeUIData.InitializeMoveUI();

        InitializeFriendRequestPendingUserData();

        RefSlideFadeUIData.StartTempMoveUIDataMove();

        ChangePageTitleLabel(ListTypeID.RequestPending);
    }

    /// <summary>
    /// Called by approval rows after an accept or reject succeeds. Because IsInitialize is already
    /// true, this rebuilds the approval list from UserManager's current data.
    /// </summary>
    public void ReStartFriendApproval() {
        StartFriendApprovalList();
    }

    public void ReStartFriendRequestPending() {
        StartFriendRequestPendingList();
    }

    private void StartFriendApprovalList() {
        // Set before the build so Update saves into this tab's scroll bar and repeat clicks on
        // this tab are ignored.
        NowListType = ListTypeID.Approval;

        // The first argument goes to the approval button, so the approval button gets the _Select
        // sprite and the pending button the plain one.
        SwitchButtonSprite("Shop_LimitButton_Select", "Shop_LimitButton");
        RefFriendApprovalListData.ListScrollBar.gameObject.SetActive(true);
        RefFriendRequestPendingListData.ListScrollBar.gameObject.SetActive(false);

        RefFriendApprovalListColliderObj.SetActive(true);
        RefFriendRequestPendingListColliderObj.SetActive(false);
        
        // The first build after scene start returns true and slides in directly. Any later call
        // returns false; it then passes this object and the ReCreateFriendApprovalList name to
        // EndTempMoveUIDataMove and records approval as the last tab.
        if (InitializeFriendApprovalList() == false) {
            RefSlideFadeUIData.EndTempMoveUIDataMove(this.gameObject, "ReCreateFriendApprovalList");

            DRTemporaryGameData.FriendMenuPropearty.IsLastApproval = true;
        }   
    }


    private void StartFriendRequestPendingList() {
        NowListType = ListTypeID.RequestPending;

        SwitchButtonSprite("Shop_LimitButton", "Shop_LimitButton_Select");
        RefFriendApprovalListData.ListScrollBar.gameObject.SetActive(false);
        RefFriendRequestPendingListData.ListScrollBar.gameObject.SetActive(true);

        RefFriendApprovalListColliderObj.SetActive(false);
        RefFriendRequestPendingListColliderObj.SetActive(true);

        if (InitializeFriendRequestPendingList() == false) {
            RefSlideFadeUIData.EndTempMoveUIDataMove(this.gameObject, "ReCreateFriendRequestPendingList");

            DRTemporaryGameData.FriendMenuPropearty.IsLastApproval = false;
        }
    }

    /// <summary>
    /// Returns true only for the first call after OnStartScene. IsInitialize is shared with the
    /// request-pending version, so whichever tab opens first gets the full slide-in.
    /// </summary>
    private bool InitializeFriendApprovalList() {
        if (IsInitialize == true) {
            return false;
        }
        IsInitialize = true;

        RefSlideFadeUIData.InitializeMoveUI();

        InitializeFriendApprovalUserData();

        RefSlideFadeUIData.StartMoveUI();

        return true;
    }

    private bool InitializeFriendRequestPendingList() {
        if (IsInitialize == true) {
            return false;
        }
        IsInitialize = true;

        RefSlideFadeUIData.InitializeMoveUI();

        InitializeFriendRequestPendingUserData();

        RefSlideFadeUIData.StartMoveUI();

        return true;
    }

    private void InitializeFriendApprovalUserData() {
        // Clears the old snapshot, then replaces it with a copy of the outgoing request list, so
        // later changes to UserManager's list do not shift bound rows.
        FriendApprovalUserDataList.Clear();
        FriendApprovalUserDataList  = new List<DRData.DRDataFriendRequest>(DRData.DRDataManager.Instance.UserManager.FriendRequestOutgoingList);

        int playerNum           = FriendApprovalUserDataList.Count;
        float elementOffsetY    = 0.0f;

        for (int i = 0; i < RefFriendApprovalUserElementList.Count; i++) {
            // Rows with an index below the player count are shown: 3 requests and 5 rows show rows
            // 0 to 2 and hide 3 and 4. Every row is placed itemSize lower than the one before, so
            // with itemSize 122, row 2 sits at y -244.
            bool        activeFlag                  = ((i <= (playerNum - 1)) ? true : false);
            RefFriendApprovalUserElementList[i].gameObject.transform.localPosition  = new Vector3(0, elementOffsetY, 0);
            RefFriendApprovalUserElementList[i].gameObject.SetActive(activeFlag);

            if (activeFlag == true) {
                Transform   tweenParentTransform    = RefFriendApprovalUserElementList[i].GetTweenParentTransform();

                // Each active row's tween parent slides from x 800 to 0 at its current y.
                // OnFinishSlideInMove is named as the callback on the row, and the row's y offset
                // is passed along.
                Vector3    startOffsetPosition      = new Vector3(800, tweenParentTransform.localPosition.y, 0);
                Vector3    endOffsetPosition        = new Vector3(0, tweenParentTransform.localPosition.y, 0);
                RefSlideFadeUIData.AddMoveUI(RefFriendApprovalUserElementList[i].GetTweenParentTransform().gameObject, false, startOffsetPosition, endOffsetPosition, RefFriendApprovalUserElementList[i].gameObject, "OnFinishSlideInMove", elementOffsetY);
            }

            elementOffsetY -= RefFriendApprovalListData.WrapContent.itemSize;
        }

        // With no requests, the scroll bar is hidden and RefreshList is skipped, so all rows stay
        // inactive. The dummy widget height is set to 1 in either case.
        RefFriendApprovalListData.ListScrollView.verticalScrollBar.gameObject.SetActive(playerNum > 0);
        RefFriendApprovalListData.DammyElementWidget.height = 1;
        if (playerNum > 0) {
            RefFriendApprovalListData.RefreshList(DRScrollListData.ListType.Vertical, playerNum, OnFriendApprovalUserElementVisible);
        }

        RefSlideFadeUIData.SortingAdditionalUIDataHeight();

        // D3 pads to three digits, e.g. 7 friends of a 50 cap shows 007 / 050.
        RefFriendNumLabel.text      = DRData.DRDataManager.Instance.UserManager.FriendDict.Count.ToString("D3") + " / " + DRData.DRDataManager.Instance.UserManager.FriendCountMyMax.ToString("D3");

        CheckNoUserList("Friend_None_Approval_Notify", playerNum);

        // The badge is shown only when the approval list has entries; the request-pending build
        // leaves the badge untouched.
        RefFriendBadgeIconObj.SetActive(playerNum > 0);
        DRSharedUIUtility.ChangeFriendBadge();
    }

    private void InitializeFriendRequestPendingUserData() {
        FriendRequestPendingUserDataList.Clear();
        // Same snapshot step as the approval build, copied from the incoming request list.
        FriendRequestPendingUserDataList    = new List<DRData.DRDataFriendRequest>(DRData.DRDataManager.Instance.UserManager.FriendRequestIncomingList);

        int playerNum           = FriendRequestPendingUserDataList.Count;
        float elementOffsetY    = 0.0f;

        for (int i = 0; i < RefFriendRequestPendingUserElementList.Count; i++) {
            // Same layout rule as the approval list: rows below the request count are shown, and
            // each sits one itemSize lower than the last.
            bool        activeFlag                  = ((i <= (playerNum - 1)) ? true : false);
            RefFriendRequestPendingUserElementList[i].gameObject.transform.localPosition  = new Vector3(0, elementOffsetY, 0);
            RefFriendRequestPendingUserElementList[i].gameObject.SetActive(activeFlag);

            if (activeFlag == true) {
                Transform   tweenParentTransform    = RefFriendRequestPendingUserElementList[i].GetTweenParentTransform();
                
                Vector3    startOffsetPosition      = new Vector3(800, tweenParentTransform.localPosition.y, 0);
                Vector3    endOffsetPosition        = new Vector3(0, tweenParentTransform.localPosition.y, 0);
                RefSlideFadeUIData.AddMoveUI(RefFriendRequestPendingUserElementList[i].GetTweenParentTransform().gameObject, false, startOffsetPosition, endOffsetPosition, RefFriendRequestPendingUserElementList[i].gameObject, "OnFinishSlideInMove", elementOffsetY);
            }

            elementOffsetY -= RefFriendRequestPendingListData.WrapContent.itemSize;
        }

        RefFriendRequestPendingListData.ListScrollView.verticalScrollBar.gameObject.SetActive(playerNum > 0);
        RefFriendRequestPendingListData.DammyElementWidget.height = 1;
        if (playerNum > 0) {
            RefFriendRequestPendingListData.RefreshList(DRScrollListData.ListType.Vertical, playerNum, OnFriendRequestPendingUserElementVisible);
        }

        RefSlideFadeUIData.SortingAdditionalUIDataHeight();

        RefFriendNumLabel.text      = DRData.DRDataManager.Instance.UserManager.FriendDict.Count.ToString("D3") + " / " + DRData.DRDataManager.Instance.UserManager.FriendCountMyMax.ToString("D3");

        CheckNoUserList("Friend_None_Request_Notify", playerNum);
    }

    private void OnFriendApprovalUserElementVisible(GameObject elementObject, int wrapIndex, int realIndex) {
        // realIndex is made non-negative, so -4 reads entry 4. An index past the snapshot leaves
        // the row as it was.
        realIndex                                               = Mathf.Abs(realIndex);
        DRFriendApprovalUserDataWindow  friendApprovalUserData  = elementObject.GetComponent<DRFriendApprovalUserDataWindow>();
        if (friendApprovalUserData == null) {
            return;
        }

        if (realIndex > (FriendApprovalUserDataList.Count - 1)) {
            return;
        }
        
        friendApprovalUserData.SetUpFriendData(RefSlideFadeUIData, FriendApprovalUserDataList[realIndex], this);

        // After binding, the slide data's stored position for this reused row is refreshed.
        RefSlideFadeUIData.RefreshAdditionalUIDataPosition(elementObject);
    }

    private void OnFriendRequestPendingUserElementVisible(GameObject elementObject, int wrapIndex, int realIndex) {
        // Mirrors the approval callback: absolute index, component check and bounds check before
        // binding.
        realIndex                                                   = Mathf.Abs(realIndex);
        DRFriendRequestPendingUserDataWindow    friendRequestPendingUserData  = elementObject.GetComponent<DRFriendRequestPendingUserDataWindow>();
        if (friendRequestPendingUserData == null) {
            return;
        }

        if (realIndex > (FriendRequestPendingUserDataList.Count - 1)) {
            return;
        }

        // Reads from the snapshot, which the bounds check above covers.
        friendRequestPendingUserData.SetUpFriendData(RefSlideFadeUIData, FriendRequestPendingUserDataList[realIndex], this);

        RefSlideFadeUIData.RefreshAdditionalUIDataPosition(elementObject);
    }

    private void SwitchButtonSprite(string approvalButtonSpriteName, string requestPendingSpriteName) {
        ApprovalButtonSprite.spriteName             = approvalButtonSpriteName;
        RequestPendingButtonSprite.spriteName       = requestPendingSpriteName;
    }

    private void ChangePageTitleLabel(ListTypeID type) {
        if (type == ListTypeID.Approval) {
            RefPageTitleLabel.text = Localization.Get("Friend_ApprovalList");
        } else if (type == ListTypeID.RequestPending) {
            RefPageTitleLabel.text = Localization.Get("Friend_RequestList");
        }
    }

    /// <summary>
    /// An empty list shows the notice, registers it to slide in from x 800 like the rows, and sets
    /// its first child label from the given localization key. A non-empty list hides the notice.
    /// </summary>
    private void CheckNoUserList(string localizeID, int listCount) {
        if (listCount <= 0) {
            RefNoUserNotifyObj.SetActive(true);

            RefSlideFadeUIData.AddMoveUI(RefNoUserNotifyObj, false, new Vector3(800, 0, 0), new Vector3(0, 0, 0));

            RefNoUserNotifyObj.GetComponentInChildren<UILabel>().text   = Localization.Get(localizeID);
        } else {
            RefNoUserNotifyObj.SetActive(false);
        }
    }

}
