/// <summary>
/// 現在選択中の装備管理クラス
/// </summary>
public class DRSelectEquipmentData : DREquipmentWindowData
{
    //============================================================
    // UnityメソッドをOverriede
    //============================================================

    /// <summary>
    /// 表示に有効になったとき
    /// </summary>
	private void OnEnable()
    {
        // Each time the object is enabled, it shows FormationEquipmentData.SelectEquipmentData
        // with an empty icon button list, then refreshes the equipment UI.
        SettingEquipmentData(DRTemporaryGameData.FormationEquipmentData.SelectEquipmentData, new System.Collections.Generic.List<DRCommonUIUtility.IconButtonData>());
        RefreshEquipmentUI();
    }
}
