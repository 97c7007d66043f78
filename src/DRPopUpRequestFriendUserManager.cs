/*
 * Popup that shows another player's data with buttons to send a friend request, open unit details
 * or cancel. Registration starts a PostFriendRequest communication with three handlers. Success
 * stores the player in the DRPopUpRequestFriendUserUtility statics and closes the popup. A full
 * friend list closes it, stores the current scene as the previous scene, and instantiates the
 * limit popup as a child. A fatal error just closes it. OnEnable and OnDisable pair the
 * tween-start event subscriptions, and the back key cancels unless a system popup is on top.
 */
using UnityEngine;

public class DRPopUpRequestFriendUserManager : DRUserDataWindowBase
{
    public DRUIMoveSceneStart RefSlideFadeUIData;

    //最大を超えていた時のポップアップオブジェクト
    public GameObject FriendRequestLimitPopUpObj;

    /// <summary>
    /// Must be assigned before the popup is shown; every close call and the back-key check read it.
    /// </summary>
    public DRCommonPopUpUIBase.Settings Settings { get; set; }

    #region MonoBehaviour

    private void Update()
    {
        UpdateUnitDataTween();

        //Androidバックキーが押されたら
        if (IsPushingAndroidBackButton())
        {
            //戻るボタンの処理に移行
            OnCancelButtonClick();
        }
    }

    private void OnEnable()
    {
        // Subscribed while enabled and removed in OnDisable, so the shared static events keep no
        // handler after this object is disabled.
        DRGlobalCalculateManager.OnUnitLevelTweenStart += SettingLevelLabel;
        DRGlobalCalculateManager.OnUnitSubDataTweenStart += SettingSubDataLabel;
    }

    private void OnDisable()
    {
        DRGlobalCalculateManager.OnUnitLevelTweenStart -= SettingLevelLabel;
        DRGlobalCalculateManager.OnUnitSubDataTweenStart -= SettingSubDataLabel;
    }

    #endregion

    #region ButtonEvent

    //詳細押下
    public void OnRequestFriendUnitDetailButtonClick()
    {
        // Only the first entry of UnitDataList is shown in the detail scene.
        DRCommonUIUtility.ChangeUnitDetailScene(DRTemporaryGameData.DRSceneNameHistory.NowSceneName, UnitDataList[0].UnitInstanceData, true);

        DRPopUpUtility.Close(Settings);
    }

    //フレンド申請してからフェイタル発生時の閉じるイベント
    public void OnCloseFatalErrorPopUp()
    {
        //このポップアップは閉じる
        DRPopUpUtility.Close(Settings);
    }

    //登録ボタン押下
    public void OnRegistrationButtonClick()
    {
        var networkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostFriendRequest, false) as DRPostFriendRequestNetworkCtrl;
        DRNetworkEventFriend friendEvent = new DRNetworkEventFriend();
        friendEvent.OnSuccess = this.OnSuccess;
        friendEvent.OnFailedOwnFriendMax = this.OnFailedOwnFriendMax;
        friendEvent.OnCloseFatalPopUp = this.OnCloseFatalErrorPopUp;
        // The request targets the displayed player's ID, and the result arrives through
        // friendEvent.
        networkCtrl.Init(this.PlayerData.ID, friendEvent);
    }

    //キャンセルボタン押下
    public void OnCancelButtonClick()
    {
        //このポップアップは閉じる
        DRPopUpUtility.Close(this.Settings);
    }

    /// <summary>
    /// 拡張する必要があったときの処理
    /// </summary>
    public void OnFailedOwnFriendMax()
    {
        //友達追加ポップアップを閉じる
        DRPopUpUtility.Close(this.Settings);
        //前ページのデータ記憶
        DRTemporaryGameData.FriendMenuPropearty.PreviousSceneName = DRTemporaryGameData.DRSceneNameHistory.NowSceneName;
        // PreviousSceneName is set just before this call so the limit popup's back button returns
        // to the current scene.
        CreateFriendLimitPopUp();
    }

    #endregion

    #region DRUserDataWindowBase

    /// <summary>
    /// These overrides only forward to the base class.
    /// </summary>
    protected override void SettingLevelLabel()
    {
        base.SettingLevelLabel();
    }

    protected override void SettingSubDataLabel()
    {
        base.SettingSubDataLabel();
    }

    protected override void UpdateUnitDataTween()
    {
        base.UpdateUnitDataTween();
    }

    #endregion

    private void OnSuccess()
    {
        // The static flag stays true until other code resets it.
        DRPopUpRequestFriendUserUtility.IsRequestSuccess = true;
        DRPopUpRequestFriendUserUtility.RequestSuccessUser = this.PlayerData;
        DRPopUpUtility.Close(Settings);
    }

    /// <summary>
    /// 拡張画面表示
    /// </summary>
    private void CreateFriendLimitPopUp()
    {
        // Created as a child of this popup's transform.
        GameObject NewFriendPopUpObject = DRUtility.Instantiate(this.FriendRequestLimitPopUpObj, this.gameObject.transform);

        DRPopUpOriginalBox.Settings originalSetting = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        originalSetting.Panel = NewFriendPopUpObject.GetComponent<UIPanel>();
        originalSetting.CenterPanel = false;
        // Placed at a fixed offset of (0, 5) rather than centered.
        originalSetting.Location = new Vector2(0, 5);

        (NewFriendPopUpObject.GetComponent<DRPopUpFriendRequestLimitManager>()).Settings = originalSetting;
        // The limit popup's Settings are assigned before it is added, so its own close calls refer
        // to this popup entry.
        DRPopUpUtility.Add(originalSetting);
    }

    /// <summary>
    /// バックキー押下チェック処理
    /// </summary>
    /// <returns>true:押された, false:押されていない</returns>
    protected bool IsPushingAndroidBackButton()
    {
        // Escape key-up is how Unity reports the Android back button.
        if (!Input.GetKeyUp(KeyCode.Escape))
        {
            return false;
        }

        //他のポップアップが表示されている場合は、こちらのバックキーの操作は無効にする.
        if (this.Settings.PriorityLevel == DRCommonPopUpUIBase.EPriorityLevel.Game
            && DRPopUpUIManager.Inst.IsCreatedSystemPopUp())
        {
            // A Game-priority popup ignores the back key while a system popup exists, so only the
            // top popup reacts.
            return false;
        }

        return true;
    }
}
