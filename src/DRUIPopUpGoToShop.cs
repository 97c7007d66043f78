/*
 * Go-to-shop popup: Yes and the Android back button report GoShop, for which the manager opens
 * nothing further; No reports None and is ignored. The popup sits uncentred at (0, -200).
 */
using UnityEngine;

public class DRUIPopUpGoToShop : DRUIPopUpContinueBase
{
	private void Awake()
	{
		// OKボタンを押しても何も起こらない
		StateYes = DRUIContinuePopUpManager.EState.GoShop;

		// キャンセルを押しても何も起こらない
		StateNo = DRUIContinuePopUpManager.EState.None;
	}

	private void Update()
	{
		// Androidの戻るボタンで閉じる
		if (IsPushingAndroidBackButton())
		{
			OnClickButtonYes();
		}
	}

	protected override DRCommonPopUpUIBase.Settings GetOriginalPopUpSettings(GameObject popUpObj)
	{
		var originalPopupSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		originalPopupSettings.CenterPanel = false;
		originalPopupSettings.Location = new Vector2(0, -200);
		originalPopupSettings.Panel = popUpObj.GetComponent<UIPanel>();

		return originalPopupSettings;
	}
}
