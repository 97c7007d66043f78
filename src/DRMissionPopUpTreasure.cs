using UnityEngine;

public class DRMissionPopUpTreasure : DRPopUpWindowBase
{
    /// <summary>
    /// ポップアップの矢印画像
    /// </summary>
    public GameObject RefBalloonArrow;

    /// <summary>
    /// シーン切り替え
    /// </summary>
    public DRSceneChange RefSceneChanager;

    /// <summary>
    /// 報酬名
    /// </summary>
    public UILabel RefTreasureNameLabel;

    /// <summary>
    /// クエスト名
    /// </summary>
    public UILabel RefQuestGroupNameLabel;

    /// <summary>
    /// クエストグループアイコン
    /// </summary>
    public UISprite RefQuestGroupIconSprite;

    /// <summary>
    /// クエスト選択ウィンドウ
    /// </summary>
    public DRMissionPopUpQuestData RefQuestData;

    /// <summary>
    /// ミッションのデータリスト
    /// </summary>
    public DRMissionDataListManager ListManager;

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        // Androidのバックボタン処理
        if (IsPushingAndroidBackButton() == true)
        {
            OnPushCloseButton();
        }
    }

    /// <summary>
    /// 閉じるボタンを押した場合の処理
    /// </summary>
    public void OnPushCloseButton()
    {
        ClosePopUpWindow();
    }

    /// <summary>
    /// ポップアップの位置
    /// </summary>
    public void SetBalloonArrowPos(float PosX)
    {
        Vector3 pos = RefBalloonArrow.transform.localPosition;
        // This balloon's arrow uses a 9-unit offset, which differs from the 21 used by the reward
        // balloon.
        pos.x = PosX - 9f;
        RefBalloonArrow.transform.localPosition = pos;
    }
}
