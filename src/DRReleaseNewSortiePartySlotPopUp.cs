/// <summary>
/// DRReleaseNewSortiePartySlotPopUp　新出撃可能数開放アピールポップアップ.
/// </summary>
public class DRReleaseNewSortiePartySlotPopUp : DRPopUpWindowBase
{
    /// <summary>
    /// 必要達成数説明.
    /// </summary>
    public UILabel RefDescriptionLabel;

    /// <summary>
    /// 初期設定.
    /// </summary>
    public void Initialize()
    {
        // The required count is read from the user parameters and turned into a string for the
        // localized format.
        var requirePartsCount = DRData.DRDataManager.Instance.ParameterManager.UserParameters.SortieNumberUpRequirePartsCount.ToString();
        // The count fills the localized description pattern; the label keeps its prefab text until
        // this runs.
        this.RefDescriptionLabel.text = Localization.Format("Quest_Release_New_Sortie_Party_Slot", requirePartsCount);
    }
}
