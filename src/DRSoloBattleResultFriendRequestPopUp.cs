/*
 * Result screen popup that asks whether to send a friend request to the chosen helper player. Its
 * outcome is exposed through IsFriendLimit and IsNextScene for the code that handles its close.
 * Yes sends the request: success sets IsNextScene, a friend-limit failure sets IsFriendLimit, and
 * a fatal error closes the popup and goes to TitleScene. No and the back key set IsNextScene.
 * Settings must be assigned before any close, and SettingSoloUserData must run before the yes
 * button is pressed.
 */
using UnityEngine;

/// <summary>
/// バトルリザルトでまだフレンドでないプレイヤーが助っ人に本人がいる場合の
/// フレンド申請を行うかどうか選択するポップアップクラス
/// </summary>
public class DRSoloBattleResultFriendRequestPopUp : DRUserDataWindowBase
{
    /// <summary>
    /// ポップアップ設定
    /// </summary>
    public DRCommonPopUpUIBase.Settings Settings
    {
        get;
        set;
    }

    private DRData.DRDataPlayer SoloUserData;
    private bool IsGoToFriendLimit;
    private bool IsGoToNextScene;

    public bool IsFriendLimit
    {
        get
        {
            return this.IsGoToFriendLimit;
        }
    }

    public bool IsNextScene
    {
        get
        {
            return this.IsGoToNextScene;
        }
    }

    private void Start()
    {
        IsGoToFriendLimit = false;
        IsGoToNextScene = false;
    }

    private void Update()
    {
        // Checked every frame; the back key counts as choosing no.
        if (IsPushingAndroidBackButton())
        {
            IsGoToNextScene = true;
            ClosePopUpWindow();
        }
    }

    /// <summary>
    /// ポップアップにソロプレイヤーのデータを設定
    /// </summary>
    public void SettingSoloUserData()
    {
        SoloUserData = DRTemporaryGameData.DRHelperSelectData.SelectPlayerData;

        // Shows the helper's leader units; null is passed as the first argument.
        SetUpUnitData(null, SoloUserData, SoloUserData.LeaderUnits);
    }

    /// <summary>
    /// ポップアップを閉じる
    /// </summary>
    public void ClosePopUpWindow()
    {
        DRPopUpUtility.Close(Settings);
    }

    /// <summary>
    /// はいボタンが押された時の動作
    /// </summary>
    public void OnYesButtonClick()
    {
        var ctrl = DRCommunicationManager.StartCommunication(
            DRConstant.ECommunicationType.PostFriendRequest, false, false) as DRPostFriendRequestNetworkCtrl;

        var friendEvent = new DRNetworkEventFriend();
        friendEvent.OnSuccess = OnSuccessFriendRequest;
        friendEvent.OnFailedOwnFriendMax = OnFailedOwnFriendMax;
        friendEvent.OnCloseFatalPopUp = OnCloseFatalErrorPopUp;
        
        // The request uses the ID stored by SettingSoloUserData, so that method must have run
        // first.
        ctrl.Init(SoloUserData.ID, friendEvent);
    }

    /// <summary>
    /// いいえボタンが押された時の動作
    /// </summary>
    public void OnNoButtonClick()
    {
        IsGoToNextScene = true;
        ClosePopUpWindow();
    }

    public override void OnUnitDetailButtonClick()
    {
        // The popup closes with both flags still false before the base class opens the unit
        // detail.
        ClosePopUpWindow();

        base.OnUnitDetailButtonClick();
    }

    /// <summary>
    /// フレンド申請通信内の成功通知を受け取ったときの動作
    /// </summary>
    private void OnSuccessFriendRequest()
    {
        IsGoToNextScene = true;
        ClosePopUpWindow();
    }

    /// <summary>
    /// フレンド申請通信内の、フレンド数上限エラーを受け取ったときの動作
    /// </summary>
    private void OnFailedOwnFriendMax()
    {
        IsGoToFriendLimit = true;
        ClosePopUpWindow();
    }

    private void OnCloseFatalErrorPopUp()
    {
        ClosePopUpWindow();
        // The popup is closed first, then the scene changes to TitleScene.
        DRCommonUIUtility.ChangeScene("TitleScene");
    }

    protected bool IsPushingAndroidBackButton()
    {
        // Backボタン押下アクション
        if (!Input.GetKeyUp(KeyCode.Escape))
        {
            return false;
        }
        // 他のシステムポップアップが表示されていないか
        if (Settings.PriorityLevel == DRCommonPopUpUIBase.EPriorityLevel.System &&
            DRPopUpUIManager.Inst.IsCreatedSystemPopUp())
        {
            return false;
        }

        return true;
    }
}
