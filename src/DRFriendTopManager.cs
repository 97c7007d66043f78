/*
 * Runs the friend top screen. On scene start it fills the invite code, friend count and yell count
 * labels, sets the approval badge, resets the stored unit detail scroll value, and opens any
 * achieved mission popups. A repeating timer checks every ten seconds whether the friend list
 * badge should show, and that timer is cancelled when the scene finishes. Leaving for the friend
 * list records this scene, so the list's back button returns here.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class DRFriendTopManager : MonoBehaviour
{
  public GameObject RefFriendListBadgeIconObj;
  public GameObject RefFriendApprovalBadgeIconObj;
  public UILabel RefFriendIDLabel;
  public GameObject RefFriendNumIconObj;
  public UILabel RefFriendNumLabel;
  public UILabel RefYellCountLabel;
  public GameObject RefOverYellCautionObj;
  public UILabel RefOverYellCautionLabel;
  public DRUIMoveSceneStart RefSlideFadeUIData;
  public GameObject RefAchievementMissionPopUpObj;
  [NonSerialized] public List<GameObject> RefUserIDWindowObjectList = new List<GameObject>();

  //-- Start ----------------------------------------------
  // シーンの最初に実行されるメソッド
  void OnStartScene()
  {
    // The IsInvoking guard stops a repeated scene start from adding a second timer; the first
    // check runs after 0.1 seconds.
    if (!this.IsInvoking("CheckNewFriendUser"))
    {
      this.InvokeRepeating("CheckNewFriendUser", 0.1f, 10.0f);
    }
    var friendRequest = DRData.DRDataManager.Instance.UserManager.FriendRequestOutgoingList;
    // The approval badge shows whenever the outgoing request list is non-empty.
    var isNewFriendRequest = friendRequest.Count > 0 ? true : false;

    this.RefFriendApprovalBadgeIconObj.SetActive(isNewFriendRequest);

    this.RefFriendIDLabel.text = DRData.DRDataManager.Instance.UserManager.Player.InviteCode;
    this.RefFriendNumLabel.text = DRData.DRDataManager.Instance.UserManager.FriendDict.Count.ToString("D3") 
                                + " / " + DRData.DRDataManager.Instance.UserManager.FriendCountMyMax.ToString("D3");
    // Uses the same yell label format as the friend list; for example, rest 31 and max 30 gives
    // "[c][FFFF00]031[-][/c] / 030" and shows the caution.
    var isOver = DRCommonUIUtility.GetRestYellSendNum() > DRData.DRDataManager.Instance.UserManager.Player.MaxYellTransmissionNumber;
    var startColorStr = isOver ? "[c][FFFF00]" : "[c][FFFFFF]";
    this.RefYellCountLabel.text = startColorStr + DRCommonUIUtility.GetRestYellSendNum().ToString("D3") + "[-][/c]" + " / " + DRData.DRDataManager.Instance.UserManager.Player.MaxYellTransmissionNumber.ToString("D3");
    this.RefOverYellCautionObj.SetActive(isOver);
    if(isOver)
    {
      this.RefOverYellCautionLabel.text = Localization.Format("Yell_OverCount", DRData.DRDataManager.Instance.UserManager.Player.MaxYellTransmissionNumber.ToString());
    }
    // Clears the UnitDetail scroll value that the friend list writes every frame.
    DRTemporaryGameData.PreviousScrollData.ResetPreviousScrollData(DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail);
    for (int i = 0; i < RefUserIDWindowObjectList.Count; i++)
    {
      RefUserIDWindowObjectList[i].SetActive(DRData.DRDataManager.Instance.ParameterManager.LayoutParameters.IsVisibleFriendCode);
    }
    this.CreateAchievementMissionPopUp();
  }

  //-- Finish ---------------------------------------------
  // シーンの終了時に実行されるメソッド
  void OnFinishScene()
  {
    if (this.IsInvoking("CheckNewFriendUser"))
    {
      this.CancelInvoke("CheckNewFriendUser");
    }
  }

  //-----ボタン押下処理-----

  /// <summary>
  /// ボタン:フレンド一覧
  /// </summary>
  public void OnFriendListButtonClick()
  {
    // 日替わり処理通過チェック
    if(DRDateChangeCheck.Inst.CheckDateChange())
    {
      return;
    }
    // DRFriendListManager.OnBackButtonClick returns to the scene stored here; if a date change was
    // detected, the method has already returned without leaving.
    DRTemporaryGameData.FriendMenuPropearty.FriendListPreviousSceneName = DRTemporaryGameData.DRSceneNameHistory.NowSceneName;
    DRCommonUIUtility.ChangeScene("FriendListScene", this.RefSlideFadeUIData);
  }

  /// <summary>
  /// ボタン:ユーザーIDコピー
  /// </summary>
  public void OnCopyUserIDButtonClick()
  {
    DRClipboard.CopyString(DRData.DRDataManager.Instance.UserManager.Player.InviteCode);
    DRPopUpUtility.CreateAlertPopup(string.Empty, Localization.Get("Friend_Complete_ID_Copy"), Localization.Get("Common_Close"), DRCommonPopUpFrameBase.EButtonStyle.Blue,DRCommonPopUpUIBase.EPriorityLevel.Game,null);
  }

  private void CheckNewFriendUser()
  {
    var friendList = new List<DRData.DRDataFriend>(DRData.DRDataManager.Instance.UserManager.FriendDict.Values);
    var withNewUser = friendList.Find(v => v.IsNew == true);
    // The badge shows only when there is at least one friend and either a friend is marked new or
    // yell sends remain.
    this.RefFriendListBadgeIconObj.SetActive(friendList.Count > 0 && (withNewUser != null || DRCommonUIUtility.GetRestYellSendNum() > 0));
  }

  /// <summary>
  /// 達成実績表示
  /// </summary>
  private void CreateAchievementMissionPopUp()
  {
    // Nothing is shown when no mission IDs are recorded; because this method passes itself as the
    // callback, this check also runs on each re-entry.
    if (DRTemporaryGameData.Network.AchievedMissionIDs.Count <= 0)
    {
      return;
    }

    DRCommonUIUtility.CreateAchievementMissionPopUp(RefAchievementMissionPopUpObj, this.gameObject.transform, CreateAchievementMissionPopUp);
  }

}
