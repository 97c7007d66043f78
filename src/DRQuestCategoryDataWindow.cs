/*
 * Handles one quest category row. SetQuestCategoryData shows the category name and starts a
 * repeating CheckTimeConditionData, first after 1.5 seconds and then every 3 seconds. Each check
 * enables the button only while the category is available at server time. Disabling the object or
 * calling OnFinishScene clears IsInitialized and cancels the repeat. OnSelectQuest stores the
 * scroll position and the category in shared temporary data before changing scene.
 */
using DRData;
using System;
using UnityEngine;

public class DRQuestCategoryDataWindow : DRQuestDataWindowBase
{
    [SerializeField]
    private UILabel RefLimitTimeLabel;
    [SerializeField]
    private UIButton RefQuestUIButton;

    protected DRDataQuestCategory QuestCategoryData;
    private DateTime? LimitDateTime = null;
    /// <summary>
    /// Gate for CheckTimeConditionData; SetQuestCategoryData sets it and disabling the row clears
    /// it.
    /// </summary>
    private bool IsInitialized = false;


    #region MonoBehaviour

    private void OnDisable()
    {
        IsInitialized = false;
        if (IsInvoking("CheckTimeConditionData"))
        {
            CancelInvoke("CheckTimeConditionData");
        }
    }
    #endregion

    private void OnFinishScene()
    {
        IsInitialized = false;
        if (IsInvoking("CheckTimeConditionData"))
        {
            CancelInvoke("CheckTimeConditionData");
        }
    }

    /// <summary>
    /// 選択した時のイベント
    /// </summary>
    public override void OnSelectQuest()
    {
        // Selection goes ahead only when CheckDateChange returns false.
        if (!DRDateChangeCheck.Inst.CheckDateChange())
        {
            // The scroll value is saved only while the scroll bar is visible; otherwise 0 is
            // stored.
            float ScrollValue = (RefListManager.RefScrollData.alpha > 0) ? RefListManager.RefScrollView.verticalScrollBar.value : 0;
            DRTemporaryGameData.PreviousScrollData.SettingPreviousScrollValue(ScrollValue, DRTemporaryGameData.PreviousScrollData.ScrollType.QuestCategory);
            // クエストカテゴリーの情報を保存しとく
            DRTemporaryGameData.DRQuestSelectData.SelectQuestCategoryData = QuestCategoryData;
            // 遷移アクション開始
            RefSceneChanger.OnSceneChange();
        }
    }

    /// <summary>
    /// 難易度情報を設定
    /// </summary>
    public virtual void SetQuestCategoryData(DRDataQuestCategory inQuestCategoryData)
    {
        QuestCategoryData = inQuestCategoryData;
        SettingQuestNameData(QuestCategoryData.Name);
        // 初期化
        RefLimitTimeLabel.text = string.Empty;
        // チェックを開始
        IsInitialized = true;

        // One check runs right away so the button state is correct before the first repeat.
        CheckTimeConditionData();
        // The IsInvoking test keeps a row reused from the pool from stacking a second repeat.
        if (!IsInvoking("CheckTimeConditionData"))
        {
            InvokeRepeating("CheckTimeConditionData", 1.5f, 3f);
        }

    }

    private void CheckTimeConditionData()
    {
        if (!IsInitialized)
        {
            return;
        }

        if (QuestCategoryData == null)
        {
            return;
        }

        // A category without time conditions is always enabled and never shows the limit text.
        if (QuestCategoryData.TimeConditionGroupSet == null)
        {
            RefQuestUIButton.isEnabled = true;
            return;
        }

        //表示の期間チェック
        bool isVisible = QuestCategoryData.IsAvailable(DRServerTime.Time);
        if (!isVisible)
        {
            RefLimitTimeLabel.text = Localization.Get("Quest_RemainingTime_Limit");
        }

        RefQuestUIButton.isEnabled = isVisible;
    }
}
