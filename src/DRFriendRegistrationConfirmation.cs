/*
 * Shows the player found by invite ID search, with their leader units, and lets the user send that
 * player a friend request. The found player is read from DRTemporaryGameData on scene start, and
 * the same reference supplies the ID sent with the request. Success returns to the ID search
 * scene. A failure because the user's own friend list is full records the current scene name and
 * opens the friend limit popup.
 */
using UnityEngine;

public class DRFriendRegistrationConfirmation : DRUserDataWindowBase
{
  public DRUIMoveSceneStart RefSlideFadeUIData;
  public GameObject FriendLimitPopUpObj;

  private DRData.DRDataPlayer SearchUserData;

  /// <summary>
  /// Advances the base class's level and sub-data tweens each frame; the events subscribed in
  /// OnEnable start them.
  /// </summary>
  void Update()
  {
    this.UpdateUnitDataTween();
  }

  void OnEnable()
  {
    DRGlobalCalculateManager.OnUnitLevelTweenStart += SettingLevelLabel;
    DRGlobalCalculateManager.OnUnitSubDataTweenStart += SettingSubDataLabel;
  }

  void OnDisable()
  {
    DRGlobalCalculateManager.OnUnitLevelTweenStart -= SettingLevelLabel;
    DRGlobalCalculateManager.OnUnitSubDataTweenStart -= SettingSubDataLabel;
  }

  void OnStartScene()
  {
    this.SearchUserData = DRTemporaryGameData.SearchUserData.InviteIDSearchFindUser;
    this.SetUpUnitData(this.RefSlideFadeUIData, this.SearchUserData, SearchUserData.LeaderUnits);

  }

  public void OnRegistrationButtonClick()
  {
    // Listeners are attached to the event object before Init receives it together with the found
    // player's ID.
    var networkManager = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostFriendRequest, false, false) as DRPostFriendRequestNetworkCtrl;
    var networkEvent = new DRNetworkEventFriend();
    networkEvent.OnSuccess += this.OnSuccess;
    networkEvent.OnFailedOwnFriendMax += this.OnFailedOwnFriendMax;
    networkManager.Init(this.SearchUserData.ID, networkEvent);
  }

  public void OnCancelButtonClick()
  {
    DRCommonUIUtility.ChangeScene("FriendSearchIDScene", this.RefSlideFadeUIData);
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

  private void OnSuccess()
  {
    DRCommonUIUtility.ChangeScene("FriendSearchIDScene", this.RefSlideFadeUIData);
  }

  public void OnFailedOwnFriendMax()
  {
    // 現在のシーン名を保存
    DRTemporaryGameData.FriendMenuPropearty.PreviousSceneName = DRTemporaryGameData.DRSceneNameHistory.NowSceneName;
    CreateFriendLimitPopUp();
  }

  private void CreateFriendLimitPopUp()
  {
    // The popup is parented under this object, not centered, placed at (0, 5), and given its
    // settings before they are registered with the popup utility.
    var popUpObj = DRUtility.Instantiate(FriendLimitPopUpObj, this.gameObject.transform);
    var setting = DRPopUpUtility.GetDefaultOriginalPopupSettings();
    setting.Panel = popUpObj.GetComponent<UIPanel>();
    setting.CenterPanel = false;
    setting.Location = new Vector2(0, 5);
    popUpObj.GetComponent<DRPopUpFriendRequestLimitManager>().Settings = setting;
    DRPopUpUtility.Add(setting);
  }
}
