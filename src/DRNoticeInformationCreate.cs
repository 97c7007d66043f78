/*
 * Opens the announcements page in a web view popup titled with the Common_Notice text when the
 * scene starts. Closing it moves to the next scheduled scene, or to HomeScene when none is queued.
 */
using UnityEngine;
using DRData;

/// <summary>
/// お知らせライトボックス作成データ
/// </summary>
public class DRNoticeInformationCreate : MonoBehaviour 
{
	#region INSPECTOR
	/// <summary>
	/// Web View Pop Up ゲームオブジェクト
	/// </summary>
	public GameObject RefWebViewPopUpObj;

	/// <summary>
	/// UI移動情報（遷移先）
	/// </summary>
	public DRUIMoveSceneStart RefMoveUIController;	
	#endregion	
	#region START, UPDATE ------------------------------------------------------------------------
	/// <summary>
	/// シーン開始時の処理
	/// </summary>
	private void OnStartScene()
	{
		DRCommonPopUpUIBase.OnCloseDelegateType popUpCallBack = delegate()
		{
			// Scenes is checked for null before Count, so a missing queue also falls back to
			// HomeScene.
			if(DRTemporaryGameData.SceneSchedule.Scenes != null && DRTemporaryGameData.SceneSchedule.Scenes.Count>0)
			{
				DRCommonUIUtility.ChangeScene(DRTemporaryGameData.SceneSchedule.Scenes.Dequeue());
			}
			else
			{
				DRCommonUIUtility.ChangeScene("HomeScene");
			}
		};
		// ポップアップ
		DRWebViewSceneController.CreateWebViewPopUp(DRCommonUIUtility.AnnouncementsPageUrl, Localization.Get("Common_Notice"), RefWebViewPopUpObj, gameObject.transform, false, popUpCallBack, DRCommonPopUpUIBase.EPriorityLevel.Game);
	}
	#endregion START, UPDATE ------------------------------------------------------------------------
}
