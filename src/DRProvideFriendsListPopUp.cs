/*
 * Shows assist users in a pop-up grid of pooled cells. SettingProvideFriends stores the list,
 * picks the pool, counts the items and turns scrolling on only when they overflow one screen.
 * Start builds the cells 0.17 seconds later with CreateProvideFriendData, which reads what
 * SettingProvideFriends set, so that call has to come before the delay runs out. Cells fill each
 * row from left to right before moving one DataHeight down. The Android back button closes the
 * pop-up the same way as the close button.
 */
using static DRConstant;
using DRData;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 援助助っ人一覧表示画面制御用クラス。
/// </summary>
public class DRProvideFriendsListPopUp : DRVariablePopUpList
{
    private List<DRAssistUser> ProvideUserList = new List<DRAssistUser>();
    private List<DRProvideFriendData> ProvideFriendDataList = new List<DRProvideFriendData>();
    public GameObject RefScrollCollisionObj;
    /// <summary>
    /// リファレンス（UIScrollView）
    /// </summary>
    public UIScrollView RefScrollView;
    private bool IsEnableScroll;

    //========================================================================================
    //========================================================================================
    #region "Unity override"

    // Use this for initialization
    private void Start()
    {
        // The delayed call is made by name and reads ListItemNum and ListItemPoolData as they
        // stand when it fires.
        Invoke("CreateProvideFriendData", 0.17f);
    }

    // Update is called once per frame
    private void Update()
    {
        if (IsPushingAndroidBackButton())
        {
            OnPushCloseButton();
        }
    }

    #endregion

    //========================================================================================
    //========================================================================================
    #region "public function"

    /// <summary>
    /// プロフィールタブ内の助っ人一覧ポップアップを生成
    /// プロフィールタブで助っ人一覧へのリンクボタンを押したときに、
    /// プロフィールタブの YourFriend 変数にセットしてあった List が渡されます
    /// </summary>
    /// <param name="provideUserList"></param>
    public void SettingProvideFriends(List<DRAssistUser> provideUserList)
    {
        ProvideUserList = provideUserList;
        ListItemPoolData = PathologicalGames.PoolManager.Pools[SpawnPoolName];
        ListItemNum = ProvideUserList.Count;
        // Scrolling is needed only past one full grid: with WidthLimitCount 3 and HeightLimitCount
        // 2, seven users enable it and six do not.
        IsEnableScroll = ListItemNum > WidthLimitCount * HeightLimitCount;
        // The scroll collider and the scroll view both follow that flag.
        RefScrollCollisionObj.SetActive(IsEnableScroll);
        RefScrollView.enabled = IsEnableScroll;
        base.Initialize();
    }

    /// <summary>
    /// ポップアップを閉じます。
    /// </summary>
    public override void OnPushCloseButton()
    {
        base.OnPushCloseButton();
    }
    #endregion
    //========================================================================================
    //========================================================================================
    #region "private function"

    /// <summary>
    /// 初期化
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
    }

    /// <summary>
    /// 助っ人データ作成 (スクロールビュー用)
    /// </summary>
    private void CreateProvideFriendData()
    {
        Transform poolItem;
        float startPosX = GetStartWidth();
        float startPosY = GetStartHeight();
        float posX = startPosX;
        float posY = startPosY;
        int column = 0;

        // Earlier cells are dropped from the list before the loop adds one entry per user.
        ProvideFriendDataList.Clear();

        for (int i = 0; i < ListItemNum; i++)
        {
            // Wraps after WidthLimitCount cells: with a limit of 3, cells 0 to 2 share the first
            // row and cell 3 goes back to startPosX one DataHeight lower.
            if (column >= WidthLimitCount)
            {
                posX = startPosX;
                posY -= DataHeight;
                column = 0;
            }

            poolItem = ListItemPoolData.Spawn(RefListItemTransform);
            poolItem.localPosition = new Vector3(posX, posY, 0);
            poolItem.localScale = Vector3.one;
            DRProvideFriendData item = poolItem.GetComponent<DRProvideFriendData>();
            // ListItemNum was taken from this list's Count, so every index in the loop has a user.
            item.SettingData(ProvideUserList[i]);
            ProvideFriendDataList.Add(item);

            posX += DataWidth;
            ++column;
        }
    }

    #endregion
    //========================================================================================
    //========================================================================================
}
