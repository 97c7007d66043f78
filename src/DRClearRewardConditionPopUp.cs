/// <summary>
/// 特別クリア報酬条件の獲得ポップアップ.
/// The condition and its reward are shown by the DRClearRewardConditionsUIManager on the same object.
/// </summary>
public class DRClearRewardConditionPopUp : DRPopUpWindowBase
{
}
