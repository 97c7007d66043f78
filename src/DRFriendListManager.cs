/*
 * Drives the friend list screen. On scene start it copies the user's friends out of the data
 * manager and sorts them by the sort buttons' current type and order. It then lays out the pooled
 * row windows and hands them to the slide-fade animator and the wrapping scroll list. Rows receive
 * their friend data lazily through OnFriendUserElementVisible. Re-sorting rebinds rows in place
 * through ReplaceUnitData, which the sort utility calls while this component is enabled. Shared
 * state lives in DRTemporaryGameData: the scroll position, the scene to return to, and a flag that
 * reopens the friend menu after a trip to unit detail.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DRData;
using PathologicalGames;

public class DRFriendListManager : MonoBehaviour
{
  // フレンド詳細画面側にを公開変数の説明
  public DRUIMoveSceneStart RefSlideFadeUIData;
  public GameObject RefUnitMenuObj;
  public GameObject RefNoUserNotifyObj;
  public GameObject RefFriendNumIconObj;
  public UILabel RefFriendNumLabel;
  public GameObject RefReturnButtonObj;
  public UILabel RefYellCountLabel;
  public GameObject RefOverYellCautionObj;
  public UILabel RefOverYellCautionLabel;
  // prefabのフレンド一覧要素設定
  [NonSerialized] public List<DRFriendUserDataWindow> RefFriendUserDataElementList = new List<DRFriendUserDataWindow>();
  public DRSortButtonManager RefSortButtonManager;
  public DRScrollListData RefScrollListData;
  /// <summary>
  /// Sorted snapshot of the FriendDict values; each row window reads from it by its current list
  /// order index.
  /// </summary>
  private List<DRDataFriend> FriendUserDataList = new List<DRDataFriend>();
  /// <summary>
  /// Taken when the snapshot is made in Initialize; ReplaceUnitData re-sorts the snapshot without
  /// updating this count.
  /// </summary>
  private int FriendListCount;
  /// <summary>
  /// Set by ReCreateFriendList for one InitializeListData pass, so only the temporary move data
  /// animates; that pass clears it at its end.
  /// </summary>
  private bool IsListOnlySlideMove = false;

  void Update()
  {
    // Runs every frame, so the stored UnitDetail scroll value is current whenever the scene
    // changes; DRFriendTopManager resets the same entry when it starts.
    DRTemporaryGameData.PreviousScrollData.SettingPreviousScrollValue(RefScrollListData.ListScrollBar.value
                                                                    , DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail);
  }

  void OnEnable()
  {
    this.RefScrollListData.AddDragNotification();

    // While enabled, any sort started through DRSortUtility re-sorts and rebinds this list;
    // OnDisable removes the delegate so a disabled list is not rebound.
    DRSortUtility.AddStartSortingListDelegate(this.ReplaceUnitData);
  }
  
  void OnDisable()
  {
    this.RefScrollListData.RemoveDragNotification();

    DRSortUtility.RemoveStartSortingListDelegate(this.ReplaceUnitData);
  }

  //-- Start ----------------------------------------------
  // シーンの最初に実行されるメソッド
  void OnStartScene()
  {
    // ユニット詳細画面関連初期化
    DRTemporaryGameData.SelectDetailUnitData.PreviousSceneName = string.Empty;
    // The menu is linked back to this manager before either branch below shows or hides it.
    DRFriendUnitMenuManager friendUnitMenuMan = this.RefUnitMenuObj.GetComponent<DRFriendUnitMenuManager>();
    friendUnitMenuMan.FriendListManager = this;
    // Set when leaving for unit detail from a friend's detail; reopening the menu with the stored
    // friend restores that view, and OnSuccessFavorite re-sorts the list after a favorite change.
    if (DRTemporaryGameData.FriendMenuPropearty.IsMoveToUnitDetailFromFriendDetail)
    {
      friendUnitMenuMan.SetUpFriendData(DRTemporaryGameData.FriendMenuPropearty.WatchDetailFriendData, this.OnSuccessFavorite);
      this.RefUnitMenuObj.SetActive(true);
    }
    else
    {
      friendUnitMenuMan.RefDarkObj.SetActive(false);
      this.RefUnitMenuObj.SetActive(false);
    }

    // シーン独自の初期化
    DRTemporaryGameData.FriendMenuPropearty.IsMoveToUnitDetailFromFriendDetail = false;
    this.Initialize();
  }
  //-- Finish ---------------------------------------------
  // シーンの終了時に実行されるメソッド
  void OnFinishScene()
  {
    // PreviousSceneName was emptied on start, so the reopen flag survives only if it was set to
    // FriendListScene before leaving; any other exit clears it.
    if(DRTemporaryGameData.SelectDetailUnitData.PreviousSceneName != "FriendListScene")
    {
      DRTemporaryGameData.FriendMenuPropearty.IsMoveToUnitDetailFromFriendDetail = false;
    }

    // New marks are cleared on leaving, using the snapshot taken in Initialize.
    this.DeleteNewFriend();
  }

  public void ReCreateFriendList()
  {
    // Rebuilds from the current FriendDict but animates only the temporary move data instead of
    // running the full slide-in.
    this.IsListOnlySlideMove = true;
    this.Initialize();
  }

  public void OnSuccessFavorite()
  {
    this.ReplaceUnitData();
  }

  // <summary>
  // ボタン:Backボタン
  // </summary>
  public void OnBackButtonClick()
  {
    if(this.RefSortButtonManager.IsOpenSortWindow())
    {
      return;
    }

    // An open friend menu is closed first; leaving the scene takes a press while the menu is
    // closed.
    if (RefUnitMenuObj.activeSelf)
    {
      RefUnitMenuObj.GetComponent<DRFriendUnitMenuManager>().OnReturnButton();
    }
    else
    {
      var nextSceneName = DRTemporaryGameData.FriendMenuPropearty.FriendListPreviousSceneName;
      // A null or empty stored scene falls back to FriendTopScene, and only that destination gets
      // the slide-fade transition.
      if (string.IsNullOrEmpty(nextSceneName))
      {
        nextSceneName = "FriendTopScene";
      }

      if (nextSceneName == "FriendTopScene")
      {
        // 汎用のスライドフェードアウト設定
        DRCommonUIUtility.ChangeScene(nextSceneName, this.RefSlideFadeUIData);
      }
      else
      {
        DRCommonUIUtility.ChangeScene(nextSceneName);
      }
    }
  }

  public void RefreshYellCount()
  {
    // Over when the remaining send count exceeds the maximum; the count then turns yellow instead
    // of white and the caution shows. Example: rest 5, max 30 gives "[c][FFFFFF]005[-][/c] / 030".
    var isOver = DRCommonUIUtility.GetRestYellSendNum() > DRDataManager.Instance.UserManager.Player.MaxYellTransmissionNumber;
    var startColorStr = isOver ? "[c][FFFF00]" : "[c][FFFFFF]";
    this.RefYellCountLabel.text = startColorStr + DRCommonUIUtility.GetRestYellSendNum().ToString("D3") + "[-][/c]" + " / " + DRDataManager.Instance.UserManager.Player.MaxYellTransmissionNumber.ToString("D3");
    this.RefOverYellCautionObj.SetActive(isOver);
    // The caution text is rewritten only when the caution is shown.
    if(isOver)
    {
      this.RefOverYellCautionLabel.text = Localization.Format("Yell_OverCount", DRDataManager.Instance.UserManager.Player.MaxYellTransmissionNumber.ToString());
    }
  }

  private void Initialize()
  {
    // A fresh copy of the dictionary values, so sorting works on this list and not on FriendDict.
    this.FriendUserDataList = new List<DRDataFriend>(DRDataManager.Instance.UserManager.FriendDict.Values);
    this.FriendListCount = this.FriendUserDataList.Count;

    // 要素リスト作成
    FriendUserDataList = DRSortUtility.SortFriendListData(this.RefSortButtonManager.NowSortType, this.RefSortButtonManager.NowSortOrderType, this.FriendUserDataList);
    // Sort buttons are disabled when there are no friends.
    this.RefSortButtonManager.SetSortButtonEnable(this.FriendListCount > 0);
    // Layout runs after sorting, so rows bind to sorted data.
    this.InitializeListData();

    this.CheckNoFriendUserList();

    this.RefreshFriendNum();

    this.RefreshYellCount();
  }

  // UIの位置を合わせる
  private void InitializeListData()
  {
    this.RefSlideFadeUIData.InitializeMoveUI();
    float elementHeight = 0;
    for (int i = 0; i < this.RefFriendUserDataElementList.Count; i++)
    {
      // Rows beyond the friend count are hidden; with 3 friends and 5 rows, indices 0 to 2 show
      // and 3 to 4 hide.
      var isValid = i <= this.FriendListCount - 1;
      this.RefFriendUserDataElementList[i].gameObject.SetActive(isValid);
      // Hidden rows sit at the height just after the last visible row, because the height only
      // advances for visible rows.
      this.RefFriendUserDataElementList[i].gameObject.transform.localPosition = new Vector3(0, elementHeight, 0);
      // 複製された各要素のフェード設定
      if (isValid)
      {
        Transform tweenParentTransform = this.RefFriendUserDataElementList[i].GetTweenParentTransform();
        // Each visible row slides in from x=800 to x=0 at its own y, calls OnFinishSlideInMove on
        // the row object when done, and is registered with its running height.
        Vector3 tweenStartPos = new Vector3(800, tweenParentTransform.localPosition.y, 0);
        Vector3 tweenEndPos = new Vector3(0, tweenParentTransform.localPosition.y, 0);
        this.RefSlideFadeUIData.AddMoveUI(this.RefFriendUserDataElementList[i].GetTweenParentTransform().gameObject, false, tweenStartPos, tweenEndPos, this.RefFriendUserDataElementList[i].gameObject, "OnFinishSlideInMove", elementHeight);
        // Rows stack downward by itemSize; with itemSize 120, rows sit at 0, -120 and -240.
        elementHeight -= RefScrollListData.WrapContent.itemSize;
      }
    }

    // スクロールバー表示設定
    this.RefScrollListData.ListScrollView.verticalScrollBar.gameObject.SetActive(FriendListCount > 0);
    // The dummy widget is kept at height 1, and RefreshList runs only when there are friends, so
    // an empty list gets no scroll bar and no wrap refresh.
    this.RefScrollListData.DammyElementWidget.height = 1;
    if (FriendListCount > 0)
    {
      this.RefScrollListData.RefreshList(DRScrollListData.ListType.Vertical, FriendListCount, this.OnFriendUserElementVisible, true);
    }

    // 追加アニメーションの位置設定を行う
    this.RefSlideFadeUIData.SortingAdditionalUIDataHeight();
    // A normal entry runs the full start, while ReCreateFriendList runs only the temporary move
    // data; the flag is then cleared so the next pass starts fully.
    if (!this.IsListOnlySlideMove)
    {
      this.RefSlideFadeUIData.StartMoveUI();
    }
    else
    {
      this.RefSlideFadeUIData.StartTempMoveUIDataMove(string.Empty);
    }
    this.IsListOnlySlideMove = false;
  }

  // 各要素が表示される前に呼ばれるメソッド
  private void OnFriendUserElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
  {
    // A negative real index is used by its absolute value, so -3 reads entry 3 of the sorted list.
    realIndex = Mathf.Abs(realIndex);
    DRFriendUserDataWindow friendUserData = elementObject.GetComponent<DRFriendUserDataWindow>();
    if (friendUserData == null)
    {
      return;
    }

    // 最大数を超えていたら何もしない
    if (realIndex >= this.FriendUserDataList.Count)
    {
      return;
    }

    // Binds the row, then refreshes the animator's data for this recycled row object.
    friendUserData.SetUpFriendData(this, RefSlideFadeUIData, this.FriendUserDataList[realIndex], realIndex);
    this.RefSlideFadeUIData.RefreshAdditionalUIDataPosition(elementObject);
  }

  private void RefreshFriendNum()
  {
    // Zero-padded to three digits, so 12 friends out of 50 reads "012 / 050".
    this.RefFriendNumLabel.text = this.FriendListCount.ToString("D3") + " / " + DRDataManager.Instance.UserManager.FriendCountMyMax.ToString("D3");
  }

  private void ReplaceUnitData()
  {
    // Re-sorts the existing snapshot with the current sort settings; FriendDict is not read again
    // here.
    FriendUserDataList = DRSortUtility.SortFriendListData(this.RefSortButtonManager.NowSortType, this.RefSortButtonManager.NowSortOrderType, this.FriendUserDataList);

    // 要素を入れ替えた内容で再セット
    for (int index = 0; index < this.RefFriendUserDataElementList.Count; index++)
    {
      // Each row keeps the list index it shows, so after a sort it displays whichever friend now
      // sits at that index; rows whose index is past the end are left as they were.
      var nowListIndex = this.RefFriendUserDataElementList[index].GetNowListOrderIndex();
      if(nowListIndex > this.FriendUserDataList.Count - 1)
      {
        continue;
      }

      this.RefFriendUserDataElementList[index].SetUpFriendData(this, RefSlideFadeUIData
        , this.FriendUserDataList[nowListIndex], nowListIndex);
    }
  }

  private void CheckNoFriendUserList(bool isTween = false)
  {
    // FriendDict, not the snapshot, decides whether the empty notice shows.
    if (DRDataManager.Instance.UserManager.FriendDict.Count <= 0)
    {
      this.RefNoUserNotifyObj.SetActive(true);

      // ボタンがないフレンド画面に戻るメニュー(フレンド検索)以外
      if (!isTween)
      {
        return;
      }

      TweenPosition tweenPosition = this.RefNoUserNotifyObj.GetComponent<TweenPosition>();
      tweenPosition.from = new Vector3(800, 0, 0);
      tweenPosition.to = new Vector3(0, 0, 0);
      tweenPosition.ResetToBeginning();
      tweenPosition.Play(true);
    }
    else
    {
      this.RefNoUserNotifyObj.SetActive(false);
    }
  }

  private void DeleteNewFriend()
  {
    // 画面を戻る際にNEWフラグを削除する
    var newUserData = FriendUserDataList.FindAll(user => user.IsNew == true);
    for (int i = 0; i < newUserData.Count; i++)
    {
      DRDataManager.Instance.UserManager.SetFriendIsNew(newUserData[i], false);
    }

    // フレンド画面の通知を更新する
    DRSharedUIUtility.ChangeFriendBadge();
  }
}
