/*
 * Opens the helper history popup when the scene starts. The prefab is instantiated under this
 * object and given original-box settings: a fixed location, no centering and no dark fade. It is
 * then initialized and queued with DRPopUpUtility.Add. Closing it moves on to the next scheduled
 * scene, or to HomeScene.
 */
using UnityEngine;

/// <summary>
/// 応援履歴の作成処理
/// </summary>
public class DRHelperHistoryCreate : MonoBehaviour
{
	/// <summary>
	/// 応援履歴のポップアップオブジェクト
	/// </summary>
	public GameObject RefHelperHistoryPopUpObj;

	#region START, UPDATE ------------------------------------------------------------------------
	/// <summary>
	/// シーン開始時の処理
	/// </summary>
	private void OnStartScene()
	{
		// 応援履歴のポップアップ処理
		GameObject historyPopUpObj = DRUtility.Instantiate(RefHelperHistoryPopUpObj, gameObject.transform);
		DRPopUpOriginalBox.Settings popUpsetting = DRPopUpUtility.GetDefaultOriginalPopupSettings();

		// 閉じる時のデリゲート
		DRCommonPopUpUIBase.OnCloseDelegateType cb = delegate()
		{
			// Scenes is checked for null as well as for emptiness before Dequeue, so a missing
			// queue falls back to HomeScene.
			if(DRTemporaryGameData.SceneSchedule.Scenes != null && DRTemporaryGameData.SceneSchedule.Scenes.Count>0)
			{
				DRCommonUIUtility.ChangeScene(DRTemporaryGameData.SceneSchedule.Scenes.Dequeue());
			}
			else
			{
				DRCommonUIUtility.ChangeScene("HomeScene");
			}
		};

		// ポップアップの設定
		popUpsetting.Panel = historyPopUpObj.GetComponent<UIPanel>();
		popUpsetting.CenterPanel = false;
		popUpsetting.UseDarkFade = false;
		popUpsetting.Location = new Vector2(0, 5);
		popUpsetting.OnCloseDelegate = cb;
		historyPopUpObj.GetComponent<DRHelperHistoryPopUpWindow>().Settings = popUpsetting;
		historyPopUpObj.GetComponent<DRHelperHistoryPopUpWindow>().Initialize();

		DRPopUpUtility.Add(popUpsetting);		
	}
	#endregion
}
