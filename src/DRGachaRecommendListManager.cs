/*
 * Drives a horizontally wrapping carousel of featured units for the current gacha table. When new
 * table data arrives, the scroll panel and list are reset to the origin, and element slots are
 * laid out and activated for as many units as exist. The wrap list is then refreshed with
 * OnRecommendUnitElementVisible to fill the visible slots, and with more than one unit an
 * auto-scroll repeats every AutoScrollRepeatTime. The left and right buttons and the auto-scroll
 * each take a neighbour of the centred slot, wrap it around the slot list and ask UICenterOnChild
 * to centre it. IsMoving stays true until the centring finish callback clears it.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRGachaRecommendListManager : MonoBehaviour
{
    public DRScrollListData RefScrollListData;

    /// <summary>
    /// リコメンドドラッグスクロール.
    /// </summary>
    /// Public Value****************************************************************************************
    public UICenterOnChild RefUICenterOfChild;

    /// <summary>
    /// リコメンドスライドボタン左.
    /// </summary>
    /// Public Value****************************************************************************************
    public GameObject RefLeftSlideButtonObj;

    /// <summary>
    /// リコメンドスライドボタン右.
    /// </summary>
    /// Public Value****************************************************************************************
    public GameObject RefRightSlideButtonObj;

    /// <summary>
    /// リコメンドリスト.
    /// </summary>
    /// Public Value****************************************************************************************
    public List<DRRecommendUnitUIManager> RefRecommendUnitDataElementList = new List<DRRecommendUnitUIManager>();

    /// <summary>
    /// 自動スクロールのリピート時間.
    /// </summary>
    /// Public Value****************************************************************************************
    private float AutoScrollRepeatTime = 7f;

    /// <summary>
    /// ループ開始フラグ.
    /// </summary>
    /// Private member Value****************************************************************************************
    bool IsLoopStart;

    /// <summary>
    /// 現在のラインナップ.
    /// </summary>
    /// Private member Value****************************************************************************************
    DRData.DRDataGachaTable NowRareGachaData;

    /// <summary>
    /// リコメンドが移動中かのフラグ.
    /// </summary>
    /// Private member Value****************************************************************************************
    bool IsMoving;

    //===========================================================================================================
    //===========================================================================================================
    private void OnEnable()
    {
        // イベント受け取り設定.
        RefScrollListData.AddDragNotification();
        // Subscribed on enable and removed on disable, so the finish callback reaches only an
        // active component and is not added twice across re-enables.
        RefUICenterOfChild.onFinished += OnRecommendScrollMoveFinish;
    }

    //===========================================================================================================
    //===========================================================================================================
    private void OnDisable()
    {
        // イベント受け取り設定.
        RefScrollListData.RemoveDragNotification();
        RefUICenterOfChild.onFinished -= OnRecommendScrollMoveFinish;
    }

    //===========================================================================================================
    //===========================================================================================================
    private void OnFinishScene()
    {
        // Cancelling the repeat here stops ListRightScroll from firing after the scene ends.
        IsLoopStart = false; // ループ処理開始フラグ.
        IsMoving = false;

        // リピートコールを切る.
        this.EndAutoScroll();
    }

    //===========================================================================================================
    //===========================================================================================================
    private void OnModifiedGachaTableData( DRData.DRDataGachaTable data )
    {
        // Every later handler reads the unit list from this table.
        this.NowRareGachaData = data; // 闇ガチャデータを更新.

        // The flags and any running repeat are reset before the new layout, so a pending
        // auto-scroll cannot act on the old one.
        IsLoopStart = false; // ループ処理開始フラグ.
        IsMoving = false;

        // リピートコールを切る.
        this.EndAutoScroll();

        // スクロールの位置を表示する.
        RefScrollListData.ListScrollView.panel.clipOffset = Vector2.zero;
        // Only the clip region's x is zeroed; y, z and w keep their values, so the panel's size
        // and vertical position stay as they are.
        RefScrollListData.ListScrollView.panel.baseClipRegion = new Vector4(0f, RefScrollListData.ListScrollView.panel.baseClipRegion.y,
                                                                        RefScrollListData.ListScrollView.panel.baseClipRegion.z, RefScrollListData.ListScrollView.panel.baseClipRegion.w);

        // リストを初期化.
        RefScrollListData.ListScrollView.gameObject.transform.localPosition = Vector3.zero;

        // データを初期化.
        this.InitializeListData();

        // センター再計算.
        RefUICenterOfChild.Recenter();
    }

    //===========================================================================================================
    /// <summary>
    /// リコメンドドラッグスクロール後のコールバック.
    /// </summary>
    //===========================================================================================================
    public void OnRecommendScrollMoveFinish()
    {
        // Clears the flag set by the buttons and the auto-scroll, so the next auto-scroll tick can
        // move again.
        IsMoving = false;
    }

    //===========================================================================================================
    /// <summary>
    /// リコメンドスライドボタン右押下時.
    /// </summary>
    //===========================================================================================================
    public void OnFotterRightSlideButton( GameObject SelectButtonObj )
    {
        // 対象データが１つの場合は何もしない.
        if (NowRareGachaData.FeaturedUnitList.Count <= 1)
        {
            // With zero or one featured unit there is nothing to slide to.
            return;
        }

        // ドラッグ中は処理を行わない.
        if (RefScrollListData.ListScrollView.isDragging)
        {
            // A button press during a drag is ignored, so it does not fight the drag.
            return;
        }

        // 現在座標.
        int centeredIndex = RefRecommendUnitDataElementList.IndexOf(RefUICenterOfChild.centeredObject.GetComponent<DRRecommendUnitUIManager>());

        // ラインナップ変更.
        int newCenterIndex = centeredIndex + 1;

        // ラインナップのインデックスが指定された数を超えた場合は最初のインデックスに移動する.
        if (newCenterIndex >= RefRecommendUnitDataElementList.Count)
        {
            // Wraps past the last slot. For example, with 3 slots and slot 2 centred, the index 3
            // becomes 0.
            newCenterIndex = 0;
        }

        // リコメンド移動中のフラグをたてる.
        IsMoving = true;

        // リコメンドの移動処理開始.
        RefUICenterOfChild.CenterOn(RefRecommendUnitDataElementList[newCenterIndex].transform);
    }

    //===========================================================================================================
    /// <summary>
    /// リコメンドスライドボタン左押下時.
    /// </summary>
    //===========================================================================================================
    public void OnFotterLeftSlideButton( GameObject SelectButtonObj )
    {
        // 対象データが１つの場合は何もしない.
        if (NowRareGachaData.FeaturedUnitList.Count <= 1)
        {
            // Same single-unit guard as the right button.
            return;
        }

        // ドラッグ中は処理を行わない.
        if (RefScrollListData.ListScrollView.isDragging)
        {
            // Same drag guard as the right button.
            return;
        }

        // 現在座標.
        int centeredIndex = RefRecommendUnitDataElementList.IndexOf(RefUICenterOfChild.centeredObject.GetComponent<DRRecommendUnitUIManager>());

        // ラインナップ変更.
        int newCenterIndex = centeredIndex - 1;

        // ラインナップのインデックスが0を下回った場合は最後のインデックスに移動する.
        if (newCenterIndex < 0)
        {
            // Wraps before the first slot. For example, with 4 slots and slot 0 centred, the index
            // -1 becomes 3.
            newCenterIndex = RefRecommendUnitDataElementList.Count - 1;
        }

        // リコメンド移動中のフラグをたてる.
        IsMoving = true;

        // リコメンドの移動処理開始.
        RefUICenterOfChild.CenterOn( RefRecommendUnitDataElementList[newCenterIndex].transform );
    }

    //===========================================================================================================
    /// <summary>
    /// リストでループを開始する.
    /// </summary>
    //===========================================================================================================
    public void StartLoopList()
    {
        // Marks the loop as started. OnFinishScene and new table data reset the mark.
        IsLoopStart = true;
        // StartAutoScroll cancels any earlier repeat first, so calling this again does not stack
        // repeats.
        this.StartAutoScroll();
    }

    //===========================================================================================================
    //===========================================================================================================
    private void InitializeListData()
    {
        // Taken before the layout so that an empty lineup skips RefreshList below.
        bool isFirstEmpty = NowRareGachaData.FeaturedUnitList.Count <= 0;
        // Slots are laid out left to right at itemSize spacing from x 0. For example, an itemSize
        // of 200 puts slot 2 at 400.
        float xPosition = 0f;

        // フィーチャーユニット.
        for (int i = 0; i < RefRecommendUnitDataElementList.Count; i++)
        {
            // A slot is active only when a unit exists for its index. With 2 units and 4 slots,
            // slots 0 and 1 show and slots 2 and 3 hide.
            bool isActive = i <= NowRareGachaData.FeaturedUnitList.Count - 1;

            // 位置とActive制御.
            RefRecommendUnitDataElementList[i].gameObject.transform.localPosition = new Vector3(xPosition, 0f, 0f);
            RefRecommendUnitDataElementList[i].gameObject.SetActive(isActive);
            xPosition += this.RefScrollListData.WrapContent.itemSize;
        }

        // 最初から一個もなかった場合は、更新できないので、処理を通さない.
        if (isFirstEmpty == false)
        {
            // 注目ユーザー作成.
            RefScrollListData.RefreshList(DRScrollListData.ListType.Horizontal, NowRareGachaData.FeaturedUnitList.Count, OnRecommendUnitElementVisible, false);
        }

        // 指定数をっ超えたらループ処理.
        if (NowRareGachaData.FeaturedUnitList.Count > 1)
        {
            // Auto-scroll starts only with two or more units.
            StartLoopList();
        }

        // スライドボタンのActive設定.
        RefLeftSlideButtonObj.SetActive((NowRareGachaData.FeaturedUnitList.Count > 1));
        // The slide buttons are shown under the same two-unit condition that the button handlers
        // check.
        RefRightSlideButtonObj.SetActive((NowRareGachaData.FeaturedUnitList.Count > 1));
    }

    //===========================================================================================================
    //===========================================================================================================
    private void OnRecommendUnitElementVisible( GameObject elementObject, int wrapIndex, int realIndex )
    {
        // The wrap list calls this for each slot it shows, passing a real index that can run past
        // the unit count or below zero as the list wraps.
        DRRecommendUnitUIManager elementObjectData = elementObject.GetComponent<DRRecommendUnitUIManager>();

        // 実際対応してるインデックスを算出する
        int idx = 0;
        if (realIndex > 0)
        {
            // Positive indexes wrap by modulo. For example, realIndex 4 with 3 units gives 1, and
            // realIndex 0 stays 0.
            idx = Mathf.Abs(realIndex) % NowRareGachaData.FeaturedUnitList.Count;
        }
        else if (realIndex < 0)
        {
            idx = Mathf.Abs(realIndex) % NowRareGachaData.FeaturedUnitList.Count;
            // Negative indexes count back from the end, e.g. realIndex -1 with 3 units gives 2;
            // the count is never 0 here because RefreshList is skipped when empty.
            idx = (NowRareGachaData.FeaturedUnitList.Count - idx) % NowRareGachaData.FeaturedUnitList.Count;
        }

        // A slot without the unit component is left as it is.
        if (elementObjectData == null)
        {
            return;
        }

        // The index is checked against the list bounds before use.
        if (idx < 0 || idx > NowRareGachaData.FeaturedUnitList.Count - 1)
        {
            return;
        }

        // The centring component is passed along with the unit data.
        elementObjectData.SettingRecommendUnit(NowRareGachaData.FeaturedUnitList[idx], RefUICenterOfChild);
    }

    //===========================================================================================================
    //===========================================================================================================
    private void StartAutoScroll()
    {
        // Any existing repeat is cancelled first, so at most one ListRightScroll repeat runs.
        this.EndAutoScroll();

        // The first call comes after one full interval rather than at once. With the default of 7,
        // calls come at 7, 14, 21 seconds and so on.
        if (NowRareGachaData.FeaturedUnitList.Count > 1)
        {
            // 自動スクロールの設定.
            this.InvokeRepeating("ListRightScroll", AutoScrollRepeatTime, AutoScrollRepeatTime);
        }
    }

    //===========================================================================================================
    //===========================================================================================================
    private void EndAutoScroll()
    {
        // 自動スクロールの設定.
        if (this.IsInvoking("ListRightScroll"))
        {
            // Cancels only when IsInvoking reports a pending call.
            this.CancelInvoke("ListRightScroll");
        }
    }

    //===========================================================================================================
    //===========================================================================================================
    private void ListRightScroll()
    {
        // ドラッグ中の場合は何もしない.
        if (RefScrollListData.ListScrollView.isDragging)
        {
            // A tick during a drag is skipped, not queued; the next one comes an interval later.
            return;
        }

        // A tick while an earlier centring has not finished is skipped, so moves do not overlap.
        if (IsMoving)
        {
            return;
        }

        // リコメンド移動中のフラグをたてる.
        IsMoving = true;

        // 現在座標.
        int centeredIndex = RefRecommendUnitDataElementList.IndexOf(RefUICenterOfChild.centeredObject.GetComponent<DRRecommendUnitUIManager>());

        // ラインナップ変更.
        int newCenterIndex = centeredIndex + 1;

        // ラインナップのインデックスが指定された数を超えた場合は最初のインデックスに移動する.
        if (newCenterIndex >= RefRecommendUnitDataElementList.Count)
        {
            // Wraps the same way as the right button, so moving past the last slot goes back to 0.
            newCenterIndex = 0;
        }

        // リコメンドの移動処理開始.
        RefUICenterOfChild.CenterOn(RefRecommendUnitDataElementList[newCenterIndex].transform);
    }
}
