/*
 * Builds and runs a vertical list of pooled quest rows for one of three levels: category, group or
 * quest. On scene start, InitializeQuestList despawns the old rows and asks the subclass for the
 * one data list that matches RefQuestListType. It spawns one row per entry at x = -800 and
 * registers each row with the slide UI to move in to an x the row computes, then resets the list
 * to its top. Update pins the panel's x to ListStartXPos every frame, while subclasses restore
 * saved scroll values. Rows are spawned from the end of the data list backward, so QuestDataList
 * index 0 holds the last entry, shown at the top.
 */
using static DRConstant;
using DRData;
using PathologicalGames;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 一覧表示クラス管理用
/// </summary>
public abstract class DRQuestDataListManagerBase : MonoBehaviour
{
    /// <summary>
    /// 一覧表示管理タイプ
    /// </summary>
    public enum QuestDataListType
    {
        /// <summary>
        /// クエストカテゴリ
        /// </summary>
        QuestCategory = 0,
        /// <summary>
        /// クエストグループ
        /// </summary>
        QuestGroup,
        /// <summary>
        /// クエスト
        /// </summary>
        Quest
    }

    /// <summary>
    /// Decides which abstract getter InitializeQuestList uses and which title SettingTitleName
    /// shows.
    /// </summary>
    public QuestDataListType RefQuestListType;
    public UIScrollBar RefScrollData;
    public DRUIMoveSceneStart RefSlideFadeUIData;
    public UILabel RefTitleNameLabel;
    public GameObject RefQuestDataObj;
    public UIPanel RefQuestPanel;
    public UIScrollView RefScrollView;
    public DRQuestGroupSwitchManager RefQuestGroupSwitchManager;
    /// <summary>
    /// Key into PoolManager.Pools for spawning and despawning rows; it must name an existing pool.
    /// </summary>
    public string PoolName;
    /// <summary>
    /// Y of the first row; the later rows step down from it.
    /// </summary>
    public float ListStartHeight = 255.0f;
    public float ListStartXPos = 35.0f;
    public float ListStartYPos = -27.5f;
    /// <summary>
    /// Standard step between rows; DRQuestDataSpecialMover also divides positions by it to get a
    /// row index.
    /// </summary>
    public float ListHeight = 122.0f;

    /// <summary>
    /// Rows in spawn order, refilled by InitializeQuestList and read by GetQuestData and
    /// SetQuestDataOutMove.
    /// </summary>
    protected List<GameObject> QuestDataList = new List<GameObject>();
    protected Transform QuestPanelTransform;
    /// <summary>
    /// Only y, z and w are read: y sets the clip region during the build, and z and w are the width
    /// and height of every clip region set here.
    /// </summary>
    public Vector4 ListClippingRange = new Vector4(0, -7.5f, 1200f, 665f);

    public GameObject RefAchievementMissionPopUpObj;

    //---------------------------------------------------------------------------------------
    #region abstract Instance method
    /// <summary>
    /// クエストグループのリストを取得
    /// </summary>
    /// <returns></returns>
    protected abstract List<DRDataQuestGroup> GetDataQuestGroupList();
    /// <summary>
    /// クエストのリストを取得
    /// </summary>
    /// <returns></returns>
    protected abstract List<DRDataQuest> GetDataQuestList();
    /// <summary>
    /// クエストカテゴリーのリストを取得
    /// </summary>
    /// <returns></returns>
    protected abstract List<DRDataQuestCategory> GetDataQuestCategoryList();

    #endregion abstract instance method
    //---------------------------------------------------------------------------------------

    //---------------------------------------------------------------------------------------
    #region Instance method

    /// <summary>
    /// 開始
    /// </summary>
    protected virtual void Start()
    {
        // Cached once here, because Update uses it every frame.
        if (QuestPanelTransform == null)
        {
            QuestPanelTransform = RefQuestPanel.gameObject.transform;
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    protected virtual void Update()
    {
        // Only the panel's x is forced, which leaves y free for the scroll view to move.
        UpdateListPosition();
    }

    /// <summary>
    /// シーンが開始した時、呼ばれる。
    /// </summary>
    protected virtual void OnStartScene()
    {
        // リストの初期化。
        InitializeQuestList();

        //演出開始（表示する順にUIを当てはめる）
        RefSlideFadeUIData.StartMoveUI();
    }

    /// <summary>
    /// リストの切り替え前に演出の必要があれば行う
    /// </summary>
    protected virtual void OnSwitchQuestList()
    {
        if (RefQuestGroupSwitchManager == null)
        {
            // Without a switch manager, neither the exit movement nor the switch happens.
            return;
        }
        SetQuestDataOutMove();
        RefQuestGroupSwitchManager.OnSwitchTargetScene();
    }

    public void UpdateListPosition()
    {
        QuestPanelTransform.localPosition = new Vector3(ListStartXPos, QuestPanelTransform.localPosition.y, QuestPanelTransform.localPosition.z);
    }

    public virtual void SetQuestDataOutMove()
    {
        // Clears earlier registrations, then registers every current row to move between x = -800
        // and its current position at the same height, and turns off its automatic special move.
        RefSlideFadeUIData.InitializeMoveUI();

        for (int idx = 0; idx < QuestDataList.Count; idx++)
        {
            Vector3 DefPos = QuestDataList[idx].gameObject.transform.localPosition;
            RefSlideFadeUIData.AddMoveUI(QuestDataList[idx], false, new Vector3(-800, DefPos.y, DefPos.z), DefPos, DefPos.y);
            QuestDataList[idx].gameObject.GetComponent<DRQuestDataWindowBase>().AutoCalculateSpecialMove(false);
        }
    }

    /// <summary>
    /// リストから指定のインデックスのオブジェクトを取得
    /// </summary>
    /// <param name="Index"></param>
    /// <returns></returns>
    public GameObject GetQuestData(int Index)
    {
        // An index at or past the end returns null; a negative index is not checked here, so the
        // list indexer throws.
        if (QuestDataList.Count <= Index)
        {
            return null;
        }
        return QuestDataList[Index];
    }
    #endregion Instance method
    //---------------------------------------------------------------------------------------

    #region Protected Instance method
    /// <summary>
    /// クエストリストの初期化
    /// </summary>
    protected void InitializeQuestList()
    {
        SettingTitleName();

        // During the build, the clip region uses ListClippingRange.y and the panel sits at the
        // list start position; both are reset to zero once the rows exist.
        RefQuestPanel.baseClipRegion = new Vector4(0, ListClippingRange.y, ListClippingRange.z, ListClippingRange.w);
        RefQuestPanel.gameObject.transform.localPosition = new Vector3(this.ListStartXPos, this.ListStartYPos, RefQuestPanel.gameObject.transform.localPosition.z);
        // 一覧であるフラグを真に
        RefSlideFadeUIData.IsListPage = true;
        // Old rows go back to the pool before new ones are spawned, so a repeated scene start does
        // not pile rows up.
        ResetQuestList();
        //リストデータの初期化
        RefSlideFadeUIData.InitializeMoveUI();

        // Only the getter for the configured type is called.
        switch (RefQuestListType)
        {
            case QuestDataListType.QuestCategory:
                CreateQuestCategoryDataList(GetDataQuestCategoryList());
                break;
            case QuestDataListType.QuestGroup:
                CreateQuestGroupDataList(GetDataQuestGroupList());
                break;
            case QuestDataListType.Quest:
                CreateQuestDataList(GetDataQuestList());
                break;
        }

        // スクロールバーを最上部へ移動
        RefScrollData.value = 0;
        // Zero clip y, zero clip offset and zero panel position together show the list from its
        // top.
        RefQuestPanel.baseClipRegion = new Vector4(0, 0, ListClippingRange.z, ListClippingRange.w);
        RefQuestPanel.clipOffset = Vector2.zero;
        RefQuestPanel.gameObject.transform.localPosition = Vector3.zero;
        // With three rows or fewer, the list cannot be dragged when it fits.
        RefScrollView.disableDragIfFits = QuestDataList.Count <= 3;
    }

    private void SettingTitleName()
    {
        if (RefTitleNameLabel == null)
        {
            return;
        }
        RefTitleNameLabel.text = string.Empty;
        // A category list shows no title; group and quest lists show the name of the selected
        // category or group, or stay empty when nothing is selected.
        switch (RefQuestListType)
        {
            case QuestDataListType.QuestCategory:
                break;
            case QuestDataListType.QuestGroup:
                if (DRTemporaryGameData.DRQuestSelectData.SelectQuestCategoryData != null)
                {
                    RefTitleNameLabel.text = DRTemporaryGameData.DRQuestSelectData.SelectQuestCategoryData.Name;
                }
                break;
            case QuestDataListType.Quest:
                if (DRTemporaryGameData.DRQuestSelectData.SelectQuestGroupData != null)
                {
                    RefTitleNameLabel.text = DRTemporaryGameData.DRQuestSelectData.SelectQuestGroupData.Name;
                }
                break;
        }
    }

    /// <summary>
    /// クエストリストのリセット
    /// </summary>
    private void ResetQuestList()
    {
        DespawnAllListPool(PoolName);
        QuestDataList.Clear();
    }

    /// <summary>
    /// 保存したスクロール位置にする。
    /// </summary>
    protected void SettingPreviousScrollValue(DRTemporaryGameData.PreviousScrollData.ScrollType type)
    {
        // 絶対イベント必要。(シーンスタート時)
        if (DRTemporaryGameData.PreviousScrollData.GetScrollValueChange(type))
        {
            // The flag makes this a one-shot restore: the value is applied on the first Update
            // after the flag is set and the flag is then cleared, so later frames leave the user's
            // scrolling alone.
            RefScrollView.verticalScrollBar.value = DRTemporaryGameData.PreviousScrollData.GetPreviousScrollValue(type);
            DRTemporaryGameData.PreviousScrollData.SettingScrollValueChange(false, type);
        }
    }

    /// <summary>
    /// リストのオブジェクトを全て解放
    /// </summary>
    /// <param name="poolName"></param>
    private void DespawnAllListPool(string poolName)
    {
        // Every row in QuestDataList is despawned here, and the caller clears the list afterwards.
        SpawnPool pool = PoolManager.Pools[poolName];

        for (int idx = 0; idx < QuestDataList.Count; idx++)
        {
            pool.Despawn(QuestDataList[idx].transform);
        }
    }

    /// <summary>
    /// クエストグループのデータを生成
    /// </summary>
    /// <param name="questGroupList"></param>
    private void CreateQuestGroupDataList(List<DRDataQuestGroup> questGroupList)
    {
        Transform poolItem;
        SpawnPool pool = PoolManager.Pools[PoolName];
        int idx = 0;
        float questGroupPosY = ListStartHeight;

        // Walks the data backward so the last entry sits at the top: with ListStartHeight 255 and
        // ListHeight 122, rows land at y 255, 133, 11 and -111.
        for (int ckNo = questGroupList.Count - 1; ckNo >= 0; ckNo--)
        {
            float dataHeight = questGroupPosY - ListHeight * (idx);

            poolItem = pool.Spawn(RefQuestDataObj.transform);
            // Rows start off screen at x = -800, and the slide UI moves them to specialMovePosX at
            // the same height.
            poolItem.localPosition = new Vector3(-800, dataHeight, 0);

            DRQuestGroupDataWindow questGroupData = poolItem.gameObject.GetComponent<DRQuestGroupDataWindow>();
            questGroupData.SetQuestListParam(this);
            questGroupData.SetQuestGroupData(questGroupList[ckNo]);
            QuestDataList.Add(poolItem.gameObject);
            float specialMovePosX = questGroupData.CalculateSpecialMovePosition();
            RefSlideFadeUIData.AddMoveUI(poolItem.gameObject, false, poolItem.localPosition, new Vector3(specialMovePosX, dataHeight, 0), dataHeight);

            // 要素を追加してる場合のみインデックスを追加
            idx++;
        }
    }

    /// <summary>
    /// クエストのデータを生成
    /// </summary>
    /// <param name="questList"></param>
    private void CreateQuestDataList(List<DRDataQuest> questList)
    {
        Transform poolItem;
        SpawnPool pool = PoolManager.Pools[PoolName];
        float questPosY = ListStartHeight;

        for (int ckNo = questList.Count - 1; ckNo >= 0; ckNo--)
        {
            // 開放前のクエストは表示しない
            if (questList[ckNo].Status == EQuestStatus.Unavailable)
            {
                continue;
            }
            //TAの時は高さの調整をかける。
            float DefListHeight;
            if (questList[ckNo].QuestGroup.IsTimeAttackQuest() || questList[ckNo].TimeLimit != null)
            {
                // Time attack or time limited quests get 17 more units per step; only the step
                // below such a row grows.
                DefListHeight = ListHeight + 17;
            }
            else
            {
                DefListHeight = ListHeight;
            }
            // Each row sits at the running y, and the step below it depends on that row: with
            // ListHeight 122 and a time attack quest first, rows land at 255, then 116, then -6 if
            // the second quest is normal.
            float dataHeight = questPosY;
            questPosY -= DefListHeight;

            poolItem = pool.Spawn(RefQuestDataObj.transform);
            poolItem.localPosition = new Vector3(-800, dataHeight, 0);
            DRQuestDataWindow questData = poolItem.gameObject.GetComponent<DRQuestDataWindow>();
            questData.SetQuestListParam(this);
            questData.SetQuestData(questList[ckNo]);
            QuestDataList.Add(poolItem.gameObject);
            float specialMovePosX = questData.CalculateSpecialMovePosition();
            RefSlideFadeUIData.AddMoveUI(poolItem.gameObject, false, poolItem.localPosition, new Vector3(specialMovePosX, dataHeight, 0), dataHeight);
        }
    }

    /// <summary>
    /// クエストカテゴリーのデータを生成
    /// </summary>
    /// <param name="questCategoryList"></param>
    private void CreateQuestCategoryDataList(List<DRDataQuestCategory> questCategoryList)
    {
        // A null list builds no rows.
        if (questCategoryList == null)
        {
            return;
        }

        Transform poolItem;
        SpawnPool pool = PoolManager.Pools[PoolName];
        int idx = 0;
        float questPosY = ListStartHeight;

        for (int ckNo = questCategoryList.Count - 1; ckNo >= 0; ckNo--)
        {
            // Same layout as quest groups: fixed ListHeight steps down from ListStartHeight, with
            // the last entry on top.
            float dataHeight = questPosY - ListHeight * (idx);

            poolItem = pool.Spawn(RefQuestDataObj.transform);
            poolItem.localPosition = new Vector3(-800, dataHeight, 0);

            DRQuestCategoryDataWindow questCategoryData = poolItem.gameObject.GetComponent<DRQuestCategoryDataWindow>();
            questCategoryData.SetQuestListParam(this);
            questCategoryData.SetQuestCategoryData(questCategoryList[ckNo]);
            QuestDataList.Add(poolItem.gameObject);
            float specialMovePosX = questCategoryData.CalculateSpecialMovePosition();
            RefSlideFadeUIData.AddMoveUI(poolItem.gameObject, false, poolItem.localPosition, new Vector3(specialMovePosX, dataHeight, 0), dataHeight);

            // 要素を追加してる場合のみインデックスを追加
            idx++;
        }
    }

    /// <summary>
    /// クエストチップスのポップアップを作成する。
    /// </summary>
    /// <param name="popUpObj">ポップアップオブジェクト</param>
    /// <returns>作成成功したか。</returns>
    protected bool CreateQuestTipsPopUp(GameObject popUpObj, DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate)
    {
        // Returns false without opening anything when the prefab is missing or no tip URL is
        // queued.
        if (popUpObj == null)
        {
            //ポップアップがない。
            return false;
        }

        // 表示するURLがなければ作成しない
        if (DRTemporaryGameData.BattleClearResultData.QuestTipsUrlQueue.Count <= 0)
        {
            return false;
        }
        // QueueからURL情報を取得してポップアップを生成。
        DRWebViewSceneController.CreateWebViewPopUp(DRTemporaryGameData.BattleClearResultData.QuestTipsUrlQueue.Dequeue(),
                    string.Empty, popUpObj, gameObject.transform, true, closeDelegate, DRCommonPopUpUIBase.EPriorityLevel.Game);
        // Each call dequeues one URL, so callers can repeat it until it returns false to show
        // every queued tip.
        return true;
    }

    /// <summary>
    /// アチーブメントミッションダイアログの作成
    /// </summary>
    /// <returns>作成の可否</returns>
    protected bool CreateAchievementMissionPopUp(DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate)
    {
        // Opens only when a prefab is set and at least one achieved mission ID is pending; this
        // method does not change the ID list itself.
        if (RefAchievementMissionPopUpObj == null || DRTemporaryGameData.Network.AchievedMissionIDs.Count <= 0)
        {
            return false;
        }

        DRCommonUIUtility.CreateAchievementMissionPopUp(RefAchievementMissionPopUpObj, gameObject.transform, closeDelegate);
        return true;
    }
    #endregion Protected Instance method
}
