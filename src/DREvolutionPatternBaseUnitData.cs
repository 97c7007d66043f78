using UnityEngine;

/// <summary>
/// 進化先選択シーンで使用してる基本状態ユニットデータのUIマネージャ
/// </summary>
public class DREvolutionPatternBaseUnitData : DRSelectableUnitIconBase
{
    /// <summary> スクロール中はボタンを無効化にする </summary>
    private bool IsIgnoreButton = false;

    /// <summary>
    /// 毎フレーム処理
    /// </summary>
    private void Update()
    {
        UpdateUnitDataTween();
        UpdateUnitOptionDataTween();
    }

    /// <summary>
    ///  有効化
    /// </summary>
    private void OnEnable()
    {
        // The drag handlers are subscribed before OnEnableObject and removed in the same order in
        // OnDisable, so each subscription has one matching removal.
        Gesture.onDraggingE += OnDragging;
        Gesture.onDraggingEndE += OnDraggingEnd;
        OnEnableObject();

        // As in the other window, tween event subscription depends on IsEnableHaveUnitCountLabel,
        // and OnDisable mirrors that check.
        if (IsEnableHaveUnitCountLabel == true) return;
        DRGlobalCalculateManager.OnUnitLevelTweenStart += this.SettingLevelLabel;
        DRGlobalCalculateManager.OnUnitSubDataTweenStart += this.SettingSubDataLabel;
    }

    private void OnDisable()
    {
        Gesture.onDraggingE -= OnDragging;
        Gesture.onDraggingEndE -= OnDraggingEnd;
        OnDisableObject();

        if (IsEnableHaveUnitCountLabel == true) return;
        DRGlobalCalculateManager.OnUnitLevelTweenStart -= this.SettingLevelLabel;
        DRGlobalCalculateManager.OnUnitSubDataTweenStart -= this.SettingSubDataLabel;
    }

    /// <summary>ドラッグ移動中の更新</summary>
    private void OnDragging(DragInfo di)
    {
    }

    /// <summary>ドラッグ移動離れた時の処理</summary>
    private void OnDraggingEnd(Vector2 pos)
    {
    }

    /// <summary>
    /// ユニットデータの設定を行います
    /// </summary>
    /// <param name="unitData">ユニットのデータ</param>
    /// <param name="slideFadeUIData">UIマネージャ</param>
    public void SetUpUnitData(DRData.DRDataPlayerUnitInstance unitData, DRUIMoveSceneStart slideFadeUIData)
    {
        PlayerUnitData = unitData;
        UnitData.UnitIconTexture.gameObject.SetActive(true);
        UnitIconButtonDataList.Clear();
        ResetUnitButtonMessage();

        SettingLevelLabel();
        // isUnitEmpty is true when no unit was passed. In that case the asset bundle load below is
        // skipped, so a null unit never reaches it.
        bool isUnitEmpty = PlayerUnitData == null;

        SettingButtonMessage("OnUnitSelectButtonClick", UIButtonMessage.Trigger.OnClick);
        SettingIconButton(UnitIconButtonDataList);

        if (isUnitEmpty == false)
        {
            base.SettingUnitAssetBundle(null);
        }
    }

    /// <summary>
    /// ユニット選択ボタン押下時の挙動。
    /// </summary>
    /// <remarks>
    /// インスペクタエディタから呼ばれる想定
    /// </remarks>
    public void OnUnitSelectButtonClick()
    {
        // The detail scene opens only while IsIgnoreButton is false. UnitSelectButtonClick runs
        // either way.
        if (IsIgnoreButton == false)
        {
            DRCommonUIUtility.ChangeUnitDetailScene("EvolutionPatternSelectScene", PlayerUnitData, false);
        }
        UnitSelectButtonClick();
    }
}
