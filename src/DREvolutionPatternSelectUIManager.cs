/*
 * Runs the evolution-pattern selection screen. On scene start it lays out the pooled pattern rows,
 * slides the rows in use in from the right, and binds them to the base unit's evolution list
 * through the scroll list. Each row is filled lazily in OnPatternElementVisible, which hands the
 * matching evolution entry to that row's SetUpUnitData. OnFinishScene saves the scroll value, and
 * OnStartScene reads it back when returning from unit detail.
 */
using System.Collections.Generic;
using UnityEngine;

public class DREvolutionPatternSelectUIManager : MonoBehaviour
{
    /// <summary>
    /// 選択時に出現する進化パターンのデータオブジェクト。
    /// </summary>
    public GameObject RefEvolutionPatternObj;

    /// <summary>
    /// スライドイン、アウトのモーションを管理するクラス。
    /// </summary>
    public DRUIMoveSceneStart RefSlideFadeUIData;

    /// <summary>
    /// スクロールリスト。
    /// </summary>
    public DRScrollListData RefScrollListData;

    /// <summary>
    /// Only this class or a subclass can assign it; nothing here does.
    /// </summary>
    public int PossibleSelectUnitNum
    {
        get;
        protected set;
    }

    /// <summary>
    /// 進化パターンリスト。
    /// </summary>
    public List<DREvolutionPatternData> RefPatternDataElementList = new List<DREvolutionPatternData>();

    /// <summary>
    /// 進化情報リスト。
    /// </summary>
    private List<DRData.DRDataEvolution> EvolutionDataList = new List<DRData.DRDataEvolution>();

    /// <summary>
    /// 開始時に実行される関数。
    /// </summary>
    private void OnEnable()
    {
        // Drag notifications are registered only while enabled and removed again in OnDisable.
        RefScrollListData.AddDragNotification();
    }

    /// <summary>
    /// 終了時に実行される関数。
    /// </summary>
    private void OnDisable()
    {
        RefScrollListData.RemoveDragNotification();
    }

    /// <summary>
    /// シーン開始時に実行される関数。
    /// </summary>
    private void OnStartScene()
    {
        // IN演出初期化
        this.RefSlideFadeUIData.InitializeMoveUI();

        // Must sit between InitializeMoveUI and StartMoveUI, since it registers each row's
        // slide-in with the same UI manager.
        this.InitializeListData();

        // 演出スタート
        this.RefSlideFadeUIData.StartMoveUI();

        // リストはRefreshListだとスクロールしないから直接設定
        DRTemporaryGameData.EvolutionData.IsResetSelectEvolutionMaterialUnit = true;
        // Coming back from unit detail restores the position saved by OnFinishScene; any other
        // entry starts at the top.
        if (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName == "UnitDetailScene")
        {
            RefScrollListData.ListScrollView.verticalScrollBar.value =
            DRTemporaryGameData.PreviousScrollData.GetPreviousScrollValue(DRTemporaryGameData.PreviousScrollData.ScrollType.EvolutionPattern);
        }
        else
        {
            RefScrollListData.ListScrollView.verticalScrollBar.value = 0f;
        }
    }

    /// <summary>
    /// シーン終了時に実行される関数。
    /// </summary>
    private void OnFinishScene()
    {
        DRTemporaryGameData.PreviousScrollData.SettingPreviousScrollValue(
            RefScrollListData.ListScrollView.verticalScrollBar.value,
            DRTemporaryGameData.PreviousScrollData.ScrollType.EvolutionPattern);
    }

    /// <summary>
    /// 進化情報リストを生成、設定する。
    /// </summary>
    private void InitializeListData()
    {
        this.EvolutionDataList = DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData.EvolutionTable.EvolutionList;
        float posY = 0f;
        // Rows are pooled: row i is shown only if i is below the number of evolutions, so 3 rows
        // and 2 evolutions hide the third.
        for (int i = 0; i < this.RefPatternDataElementList.Count; i++)
        {
            // 演出初期化。
            bool activeFlg = i <= this.EvolutionDataList.Count - 1 ? true : false;

            // Rows are stacked downward by the wrap item size, e.g. a size of 200 gives y = 0,
            // -200, -400.
            this.RefPatternDataElementList[i].gameObject.transform.localPosition = new Vector3(0, posY, 0);
            this.RefPatternDataElementList[i].gameObject.SetActive(activeFlg);

            if (activeFlg)
            {
                // 演出スライドイン。
                Transform trans = this.RefPatternDataElementList[i].RefTweenParentTransform;
                // Each shown row slides from x 800 to 0 at its own height.
                Vector3 startPos = new Vector3(800, trans.localPosition.y, 0);
                Vector3 finishPos = new Vector3(0, trans.localPosition.y, 0);
                this.RefSlideFadeUIData.AddMoveUI(this.RefPatternDataElementList[i].RefTweenParentTransform.gameObject, false, startPos, finishPos,
                                                  this.RefPatternDataElementList[i].gameObject, "OnFinishSlideInMove", posY);

            }

            // 位置をずらす。
            posY -= this.RefScrollListData.WrapContent.itemSize;
        }

        // The scroll bar is shown only when there is at least one evolution, and RefreshList is
        // skipped for an empty list.
        this.RefScrollListData.ListScrollView.verticalScrollBar.gameObject.SetActive(this.EvolutionDataList.Count > 0);
        RefScrollListData.DammyElementWidget.height = 1;
        if (EvolutionDataList.Count > 0)
        {
            this.RefScrollListData.RefreshList(DRScrollListData.ListType.Vertical, this.EvolutionDataList.Count, this.OnPatternElementVisible, true);
        }

        // AdditionalUIRootの設定
        this.RefSlideFadeUIData.SortingAdditionalUIDataHeight();
    }

    /// <summary>
    /// 進化パターンデータの一つが表示される時に実行される処理。
    /// </summary>
    /// <param name="elementObject">進化パターンデータのオブジェクト。</param>
    /// <param name="wrapIndex">スクロールリストのインデックス。</param>
    /// <param name="realIndex">実際のインデックス。</param>
    private void OnPatternElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
    {
        // Taken as an absolute value, so an index of -2 maps to evolution 2.
        realIndex = Mathf.Abs(realIndex);
        DREvolutionPatternData elementData = elementObject.GetComponent<DREvolutionPatternData>();
        if (elementData == null)
        {
            return;
        }

        // 範囲外なら何もしない
        if (realIndex >= this.EvolutionDataList.Count)
        {
            // An index past the end of the list, possible when the pool has more rows than
            // evolutions, leaves the row untouched.
            return;
        }

        // 進化パターンデータの設定。
        elementData.SetUpUnitData(DRTemporaryGameData.EvolutionData.SelectEvolutionBaseUnitData.EvolutionTable.EvolutionList[realIndex], this.RefSlideFadeUIData);

        // 追加UIを設定
        this.RefSlideFadeUIData.RefreshAdditionalUIDataPosition(elementObject);
    }
}
