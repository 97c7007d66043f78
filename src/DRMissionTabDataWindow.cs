using UnityEngine;
using DRData;
using static DRConstant;

/// <summary>
/// ミッションのタブ
/// </summary>
public class DRMissionTabDataWindow : MonoBehaviour
{
    /// <summary>
    /// タブ背景
    /// </summary>
    public UISprite RefBackgoundSprite;

    /// <summary>
    /// NEWアイコン
    /// </summary>
    public UISprite RefNewIconSprite;

    /// <summary>
    /// 完成アイコン
    /// </summary>
    public UISprite RefCompleteIconSprite;

    /// <summary>
    /// タブ名ラベル
    /// </summary>
    public UILabel RefTabPageLabel;

    /// <summary>
    /// タブ選択表示オブジェクト
    /// </summary>
    public GameObject RefTabSelectObj;

    /// <summary>
    /// タブ名アウトライン色
    /// </summary>
    public Color SelectTabLabelOutLineColor;

    /// <summary>
    /// データリスト
    /// </summary>
    private DRMissionDataListManager ListManager;

    /// <summary>
    /// 全選択
    /// </summary>
    private bool IsAllSelect;

    /// <summary>
    /// 選択
    /// </summary>
    private bool IsSelect;

    /// <summary>
    /// 選択ページ番号
    /// </summary>
    private int SelectPageNo = 1;

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        UpdateNewIconAlpha();
    }

    /// <summary>
    /// タブのボタンを押したときの処理
    /// </summary>
    public void OnTabButtonClick()
    {
        // 未選択の場合
        if (IsSelect == false)
        {
            // The list is rebuilt before the tab is marked selected, and pressing the tab that is
            // already selected does nothing.
            ReCreateMissionDataList();

            // 選択
            SelectTab(true);
        }
    }

    /// <summary>
    /// タブのデータの設定
    /// </summary>
    /// <param name="manager">データリストマネージャー</param>
    /// <param name="tabIndex">タブインデックス</param>
    public void SetUpTabData(DRMissionDataListManager manager, int tabIndex)
    {
        ListManager = manager;
        SelectPageNo = tabIndex;
        // Tab index 0 means the "All" tab; any other index is shown as a page number, e.g. 2
        // becomes the page-2 label.
        IsAllSelect = (tabIndex == 0);
        RefTabPageLabel.text = IsAllSelect ? Localization.Get("Common_All") : string.Format(Localization.Get("Mission_Tab_Page_Btn"), SelectPageNo.ToString());
    }

    /// <summary>
    /// タブ選択の設定
    /// </summary>
    /// <param name="isSelect">タブ選択状態</param>
    public void SelectTab(bool isSelect)
    {
        IsSelect = isSelect;
        RefTabSelectObj.SetActive(IsSelect);

        // 選択されている場合の色処理
        if (IsSelect == true)
        {
            // 背景色を濃くする
            RefBackgoundSprite.spriteName = "Quest_Tab02";

            // The background sprite is required, while the label is checked for null and may be
            // left unassigned.
            if (RefTabPageLabel != null)
            {
                // アウトライン色を選択色にする
                RefTabPageLabel.effectColor = SelectTabLabelOutLineColor;
            }
        }
        // 未選択の場合の色処理
        else
        {
            RefBackgoundSprite.spriteName = "Quest_Tab01";

            if (RefTabPageLabel != null)
            {
                // アウトライン色を黒色にする
                RefTabPageLabel.effectColor = new Color(0, 0, 0, 1);
            }
        }
    }

    /// <summary>
    /// 選択しているかの判定を返す
    /// </summary>
    /// <returns>選択しているかの判定</returns>
    public bool GetIsSelect()
    {
        return IsSelect;
    }

    /// <summary>
    /// 選択しているタブインデックスを返す
    /// </summary>
    /// <returns>選択しているタブインデックス</returns>
    public int GetTabIndex()
    {
        return SelectPageNo;
    }

    /// <summary>
    /// 完成アイコンの設定
    /// </summary>
    /// <param name="isComplete">完成状態</param>
    public void SetCompleteIcon(bool isComplete)
    {
        RefCompleteIconSprite.gameObject.SetActive(isComplete);
    }

    /// <summary>
    /// NEWアイコンの設定
    /// </summary>
    /// <param name="isNew">NEWアイコン状態</param>
    public void SetNewIcon(bool isNew)
    {
        RefNewIconSprite.gameObject.SetActive(isNew);
    }

    /// <summary>
    /// データリストの再設定
    /// </summary>
    private void ReCreateMissionDataList()
    {
        // 他のタブを選択していた場合、作り直し
        ListManager.EndMoveMissionDataList();
    }

    /// <summary>
    /// NEWアイコンのアルファ点滅更新
    /// </summary>
    private void UpdateNewIconAlpha()
    {
        // The global tween manager may not exist yet in early frames, so the blink update is
        // skipped until it does.
        if (DRGlobalCalculateManager.Inst == null)
        {
            return;
        }

        RefNewIconSprite.alpha = DRGlobalCalculateManager.Inst.RefNewIconHighSpeedSyncTweenAlpha.value;
    }
}
