/*
 * Both Change overloads take the same two steps: first they store the acquired unit or equipment,
 * together with the continuation, in DRTemporaryGameData.ItemAcquisitionSceneData; then they push
 * the acquisition scene with the given fade. The data is stored before the push, so it is already
 * in place when the transition starts.
 */
using System;

/// <summary>
/// 獲得シーン（ユニット、装備）への遷移
/// </summary>
public static class DRItemAcquisitionSceneUtility
{
	/// <summary>獲得シーンのシーン名</summary>
	private const string ItemAcquisitionSceneName = "ItemAcquisitionScene";

	/// <summary>
	/// 獲得したユニットを表示する獲得シーンへ遷移します
	/// </summary>
	/// <param name="playerUnitBase">獲得したユニットのベースデータ</param>
	/// <param name="changeSceneFunc">獲得したアイテムを確認して次に進む処理</param>
	/// <param name="fadeType">遷移時のフェード</param>
	public static void Change(DRData.DRDataPlayerUnitBase playerUnitBase, Action changeSceneFunc, DRFadeManager.FadeType fadeType)
	{
		DRTemporaryGameData.ItemAcquisitionSceneData.Set(playerUnitBase, changeSceneFunc);
		// The scene name is fixed; only the fade differs between calls.
		DRSceneTransCtrl.Inst.PushScene(ItemAcquisitionSceneName, fadeType);
	}

	/// <summary>
	/// 獲得した装備を表示する獲得シーンへ遷移します
	/// </summary>
	/// <param name="equipment">獲得した装備のベースデータ</param>
	/// <param name="changeSceneFunc">獲得したアイテムを確認して次に進む処理</param>
	/// <param name="fadeType">遷移時のフェード</param>
	public static void Change(DRData.DRDataEquipment equipment, Action changeSceneFunc, DRFadeManager.FadeType fadeType)
	{
		DRTemporaryGameData.ItemAcquisitionSceneData.Set(equipment, changeSceneFunc);
		DRSceneTransCtrl.Inst.PushScene(ItemAcquisitionSceneName, fadeType);
	}
}
