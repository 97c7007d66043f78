/*
 * Lists quest categories for main or gate quests, chosen by RefQuestType. Each frame it applies a
 * pending saved scroll value and pins the x of the panel clip region to 0.
 * OnFinishedSortiePartyListTween opens at most one pop-up per call, in a fixed order: quest tips
 * from the URL queue, then achievement missions, then the reward and return report pop-ups for
 * gate quests only. The tips and achievement close handlers call back into this chain, so the next
 * pending pop-up opens when the current one closes.
 */
using System.Collections.Generic;
using DRData;
using UnityEngine;
using static DRConstant;

public class DRQuestCategoryManager : DRQuestDataListManagerBase
{
    [SerializeField]
    private DRGateQuestSortiePartyListManager RefGateQuestSortiePartyListManager;
    [SerializeField]
    private GameObject RefQuestTipsPopUpObj;
    [SerializeField]
    private EQuestType RefQuestType = EQuestType.Main;

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
        // 保存したスクロール位置にする。
        SettingPreviousScrollValue(DRTemporaryGameData.PreviousScrollData.ScrollType.QuestCategory);

        // 表示途中に MoveUI が挿入されてしまうため表示制御を直うち
        RefQuestPanel.baseClipRegion = new Vector4(0, RefQuestPanel.baseClipRegion.y, ListClippingRange.z, ListClippingRange.w);
    }

    /// <summary>
    /// シーンが開始した時、呼ばれる。
    /// </summary>
    protected override void OnStartScene()
    {
        //スクロールの位置を強制変更
        DRTemporaryGameData.PreviousScrollData.SettingScrollValueChange(true, DRTemporaryGameData.PreviousScrollData.ScrollType.QuestCategory);

        //クエスト終了画面でボタンを押した時に戻ってくるシーンの名前を保管する
        DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName = DRTemporaryGameData.DRSceneNameHistory.NowSceneName;
                
        // The base call builds the list after the restore flag is set, so the next Update restores
        // the saved QuestCategory scroll value once.
        base.OnStartScene();
    }

    /// <summary>
    /// 出撃パーティーリストの演出終了時に、各種ポップアップを順に表示する。
    /// </summary>
    public void OnFinishedSortiePartyListTween()
    {

        // QueueからURL情報を取得。
        if (CreateQuestTipsPopUp(RefQuestTipsPopUpObj, OnQuestTipsPopUpClose))
        {
            // Each early return leaves one pop-up open, and its close handler resumes the chain.
            return;
        }

        if (CreateAchievementMissionPopUp(OnAchievementMissionPopUpClose))
        {
            return;
        }

        // Gateくえすとすくしか処理しない。
        if (RefQuestType != EQuestType.Gate)
        {
            // Main quest lists stop after tips and achievements.
            return;
        }
        if (RefGateQuestSortiePartyListManager == null)
        {
            return;
        }

        // ゲートクエスト結果詳細内容の報酬をチェック
        if (RefGateQuestSortiePartyListManager.CreateBattleClearPartySortieGateQuestRewardPopUp())
        {
            return;
        }

        // 襲撃で帰還シーケンスはじめ。
        if (RefGateQuestSortiePartyListManager.CreateReturnPartyReportPopUp())
        {
            return;
        }
    }


    private void OnQuestTipsPopUpClose()
    {
        // The next queued tip URL is shown first; only when the queue is empty does the full chain
        // run again, where the tips step returns false and the achievement step is tried.
        if (CreateQuestTipsPopUp(RefQuestTipsPopUpObj, OnQuestTipsPopUpClose))
        {
            return;
        }

        OnFinishedSortiePartyListTween();
    }

    /// <summary>
    /// Reopens while achieved mission IDs remain; once CreateAchievementMissionPopUp returns false,
    /// the gate pop-ups follow.
    /// </summary>
    private void OnAchievementMissionPopUpClose()
    {
        OnFinishedSortiePartyListTween();
    }

    /// <summary>
    /// クエストグループのリストを取得
    /// </summary>
    /// <returns></returns>
    protected override List<DRDataQuestGroup> GetDataQuestGroupList()
    {
        // Category lists use only GetDataQuestCategoryList, so the other two getters return empty
        // lists.
        return new List<DRDataQuestGroup>();
    }

    /// <summary>
    /// クエストのリストを取得
    /// </summary>
    /// <returns></returns>
    protected override List<DRDataQuest> GetDataQuestList()
    {
        return new List<DRDataQuest>();
    }

    /// <summary>
    /// クエストカテゴリーのリストを取得
    /// </summary>
    /// <returns></returns>
    protected override List<DRDataQuestCategory> GetDataQuestCategoryList()
    {
        // Quest types other than Main and Gate return this empty list; the other types build the
        // rows from a copy of the quest manager's list.
        List<DRDataQuestCategory> questCategoryList = new List<DRDataQuestCategory>();
        // クエストタイプに合わせて。マップやゲートのクエストリストを取得する。
        switch (RefQuestType)
        {
            case EQuestType.Main:
                // メインクエスト
                questCategoryList = new List<DRDataQuestCategory>(DRDataManager.Instance.QuestManager.GetActiveMainQuestCategoryList());
                break;
            case EQuestType.Gate:
                // ゲートクエスト
                questCategoryList = new List<DRDataQuestCategory>(DRDataManager.Instance.QuestManager.GetActiveGateQuestCategoryList());
                break;
        }
        return questCategoryList;
    }
}
