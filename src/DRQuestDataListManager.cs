/*
 * Lists the quests of the group stored in
 * DRTemporaryGameData.DRQuestSelectData.SelectQuestGroupData. Each frame it applies a pending
 * saved QuestSelect scroll value and pins the x of the clip region to 0. The back button returns
 * to the scene saved as PrevSceneName.
 */
using System.Collections.Generic;
using DRData;
using UnityEngine;

/// <summary>
/// クエスト一覧画面を管理する
/// </summary>
public class DRQuestDataListManager : DRQuestDataListManagerBase
{
    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
        // 保存したスクロール位置にする。
        SettingPreviousScrollValue(DRTemporaryGameData.PreviousScrollData.ScrollType.QuestSelect);

        // 表示途中に MoveUI が挿入されてしまうため表示制御を直うち
        RefQuestPanel.baseClipRegion = new Vector4(0, RefQuestPanel.baseClipRegion.y, ListClippingRange.z, ListClippingRange.w);
    }

    protected override void OnStartScene()
    {
        DRTemporaryGameData.PreviousScrollData.SettingScrollValueChange(true, DRTemporaryGameData.PreviousScrollData.ScrollType.QuestGroup);
        base.OnStartScene();
    }

    /// <summary>
    /// クエストグループからマップ遷移時に、イベントなどの演出を行う場合の処理。
    /// </summary>
    protected override void OnSwitchQuestList()
    {
        SetQuestDataOutMove();
        base.OnSwitchQuestList();
    }

    /// <summary>
    /// 戻るボタンクリック時の処理
    /// </summary>
    public virtual void OnBackButtonClick()
    {
        string PrevSceneName = DRTemporaryGameData.DRQuestSelectData.PrevSceneName;
        DRCommonUIUtility.ChangeScene(PrevSceneName, RefSlideFadeUIData);
    }

    /// <summary>
    /// クエストグループのリストを取得
    /// </summary>
    /// <returns></returns>
    protected override List<DRDataQuestGroup> GetDataQuestGroupList()
    {
        return new List<DRDataQuestGroup> ();
    }

    /// <summary>
    /// クエストのリストを取得
    /// </summary>
    /// <returns></returns>
    protected override List<DRDataQuest> GetDataQuestList()
    {
        // SelectQuestGroupData must be set before the list is built; the group's own QuestList is
        // returned, not a copy.
        return DRTemporaryGameData.DRQuestSelectData.SelectQuestGroupData.QuestList;
    }

    /// <summary>
    /// クエストカテゴリーのリストを取得
    /// </summary>
    /// <returns></returns>
    protected override List<DRDataQuestCategory> GetDataQuestCategoryList()
    {
        return new List<DRDataQuestCategory>();
    }
}
