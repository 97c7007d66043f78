/*
 * Shows one friend request row: it stores the request and the manager that owns the list, and
 * shows the request's player and leader units through the base window. It lets the user withdraw
 * the request, and a successful withdrawal makes the owning manager restart its pending list.
 * While enabled, it follows the global level and sub-data tween events, which Update advances each
 * frame.
 */
using DRData;
using UnityEngine;

public class DRFriendRequestPendingUserDataWindow : DRUserDataWindowBase
{
  private DRFriendApprovalAndRequestPendingManager FriendApprovalListManager;
  private DRDataFriendRequest FriendRequestData;
  void Update()
  {
    this.UpdateUnitDataTween();
  }

  void OnEnable()
  {
    DRGlobalCalculateManager.OnUnitLevelTweenStart += this.SettingLevelLabel;
    DRGlobalCalculateManager.OnUnitSubDataTweenStart += this.SettingSubDataLabel;
  }

  void OnDisable()
  {
    DRGlobalCalculateManager.OnUnitLevelTweenStart -= this.SettingLevelLabel;
    DRGlobalCalculateManager.OnUnitSubDataTweenStart -= this.SettingSubDataLabel;
  }

  public void SetUpFriendData(DRUIMoveSceneStart slideFadeUIData, DRDataFriendRequest inFriendRequestData, DRFriendApprovalAndRequestPendingManager friendApprovalListManager)
  {
    this.FriendApprovalListManager = friendApprovalListManager;
    this.FriendRequestData = inFriendRequestData;
    // SetUpFriendData must run before the withdraw button is used, because the click reads the
    // stored request ID and the success path calls the stored manager.
    this.SetUpUnitData(slideFadeUIData, FriendRequestData.Player , FriendRequestData.Player.LeaderUnits);
  }

  public void OnWithdrawalButtonClick()
  {
    // The request's own ID, not the player's, tells the server which request to cancel.
    var networkManager = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutFriendRequestCancel, false, false) as DRPutFriendRequestCancelNetworkCtrl;
    var networkEvent = new DRNetworkEventDefault();
    networkEvent.OnSuccess += this.OnSuccess;
    networkManager.Init(this.FriendRequestData.ID, networkEvent);
  }

  private void OnFailed()
  {
    
  }

  private void OnSuccess()
  {
    this.FriendApprovalListManager.ReStartFriendRequestPending();
  }

  //------------ネットワーク関連後処理-----------//
  /// <summary>
  /// ユニットレベル演板スタート
  /// 同期してレベルアップ演板を行う
  /// </summary>
  protected override void SettingLevelLabel()
  {
    base.SettingLevelLabel();
  }

  /// <summary>
  /// ユニットサブ要素演板スタート
  /// 同期してレベルアップ演板を行う
  /// </summary>
  protected override void SettingSubDataLabel()
  {
    base.SettingSubDataLabel();
  }

  /// <summary>
  /// 要素の強化演板更新
  /// </summary>
  protected override void UpdateUnitDataTween()
  {
    base.UpdateUnitDataTween();
  }
}
