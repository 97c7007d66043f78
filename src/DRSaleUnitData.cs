/*
 * Shows one owned unit instance as a selectable icon. Update advances the base class's tweens
 * every frame. OnEnable and OnDisable attach and detach the label refreshers on
 * DRGlobalCalculateManager's static events. SetUpUnitData fills the icon from an instance, and
 * ClearUnitData empties it again.
 */
using DRData;
using UnityEngine;


public class DRSaleUnitData : DRSelectableUnitIconBase
{
    void Update()
    {
        UpdateUnitDataTween();
		UpdateUnitOptionDataTween();
    }

    void OnEnable()
    {
        OnEnableObject();

        // 常にユニット所持数を表示する時はイベントの追加をしない
		if (IsEnableHaveUnitCountLabel) { return; }

        // The static events keep a reference to this component, so each += here needs the matching
        // -= in OnDisable. The same flag check on both sides keeps them paired, provided the flag
        // does not change while the object is enabled.
        DRGlobalCalculateManager.OnUnitLevelTweenStart += this.SettingLevelLabel;
        DRGlobalCalculateManager.OnUnitSubDataTweenStart += this.SettingSubDataLabel;
    }

	void OnDisable()
	{
        OnDisableObject();

        // 常にユニット所持数を表示する時はイベントの解除をしない
        if (IsEnableHaveUnitCountLabel) { return; }
        
        DRGlobalCalculateManager.OnUnitLevelTweenStart -= this.SettingLevelLabel;
        DRGlobalCalculateManager.OnUnitSubDataTweenStart -= this.SettingSubDataLabel;
	}
	
	public void SetUpUnitData(DRData.DRDataPlayerUnitInstance unitData)
	{
		PlayerUnitData = unitData;

        // DRDataPlayerUnitInstanceから情報をセットする
        // (アイコン、レベル)
        UnitData.UnitIconTexture.gameObject.SetActive(true);

        // ボタンデータ
        UnitIconButtonDataList.Clear();
        ButtonMessageList.Clear();

        // PlayerUnitData is assigned before these parameterless setters run, so they work from the
        // new unit.
        SettingLevelLabel();
        SettingSkillLevelLabel();
        SettingIconButton(UnitIconButtonDataList);
        // Passing false keeps the limit-break icon out of its alternate state for this list.
        SettingLimitBreakIcon(false);


        // テクスチャ
        this.SettingUnitAssetBundle(null);
	}

    public void ClearUnitData()
    {
        PlayerUnitData = null;

        UnitData.UnitIconTexture.gameObject.SetActive(false);

        // ボタンデータ
        UnitIconButtonDataList.Clear();
        ButtonMessageList.Clear();
        // Both lists are cleared and the empty list is then applied, which leaves the icon with no
        // button data.
        SettingIconButton(UnitIconButtonDataList);

        // テクスチャ
        this.SettingUnitAssetBundle(null);
    }

    public DRDataPlayerUnitInstance GetUnitData()
    {
        return PlayerUnitData;
    }
}
