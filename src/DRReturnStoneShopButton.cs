/*
 * Opens the return-stone shop popup when its button is clicked. It instantiates the prefab under
 * this button, fills default popup settings with the popup's panel, a small upward offset and
 * System priority, and registers them with DRPopUpUtility.
 */
using UnityEngine;

public class DRReturnStoneShopButton : MonoBehaviour
{
	[SerializeField]
	private GameObject RefReturnStoneShopPopUpObj;			// 回収メダルストアのオブジェクト参照

	private DRPurchaseReturnStonePopUp PurchaseReturnStonePopUpData;		// 回収メダル購入のPopUp

	/// <summary>
	/// 回収メダルストアのボタンがクリックされた時の処理
	/// <para>回収メダルストアのPopUpを作成する</para>
	/// </summary>
	public void OnReturnStoneShopButtonClick()
	{
		// PopUpを作成
		GameObject createPopUp = DRUtility.Instantiate(RefReturnStoneShopPopUpObj, this.gameObject.transform);
		DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		settings.Panel = createPopUp.GetComponent<UIPanel>();
		settings.CenterPanel = false;
		settings.Location = new Vector2(0.0f, 5.0f);	// データ表示エリアの下に来るのでスタイルの整合性を取るため上にずらす処理を追加
		settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		PurchaseReturnStonePopUpData = createPopUp.GetComponent<DRPurchaseReturnStonePopUp>();
		// The settings are given to the popup component before Add registers them.
		PurchaseReturnStonePopUpData.Settings = settings;
		DRPopUpUtility.Add(settings);
	}
}
