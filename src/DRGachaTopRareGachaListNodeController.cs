/*
 * One row in the rare gacha list. Initialize stores the table and tab manager and passes the table
 * to the observer for display. A click saves the table as the current rare selection and then
 * switches the tab to Rare.
 */
using UnityEngine;

public class DRGachaTopRareGachaListNodeController : DRUIMonoBehaviour 
{
	[SerializeField]
	private DRGachaTableObserver refObserver;
	
	private DRGachaTopTabManager refTabManager;
	
	private DRData.DRDataGachaTable gachaTable;

	#region ボタンイベント

	/// <summary>	[レア]ガチャタブ押下時イベント	.	</summary>
	public void _OnClickRareGachaButton()
	{
		// 選択中のガチャ情報を更新	
		DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData = gachaTable;

		// レアボタンを送信.
		refTabManager.ClickFutterButton( DRConstant.GachaFutterButtonType.Rare );
	}

	#endregion
	

	#region メソッド

	/// <summary> 初期化 </summary>
	public void Initialize( DRGachaTopTabManager manager , DRData.DRDataGachaTable rareGachaTableData )
	{
		refTabManager = manager;
		refObserver.Content = rareGachaTableData;
		gachaTable = rareGachaTableData;
	}

	#endregion
}
