/*
 * Continue popup: Yes leads to the shop popup, while No and the Android back button lead to the
 * retire popup. While its settings are built, it fills the child label Label3 with a localized
 * text formatted with the value from GetMagicStoneCount. It places the popup uncentred at (0,
 * -200).
 */
using UnityEngine;

public class DRUIPopUpContinue : DRUIPopUpContinueBase
{
	/// <summary>
	/// マジックストーン数表示用ラベル
	/// </summary>
	private static string MAGIC_STONE_LABEL_NAME = "Label3";
	/// <summary>
	/// マジック表示に使うテキストキー
	/// </summary>
	private static string MAGIC_STONE_LABEL_TEXT_KEY = "Battle_Continue_MagicStone";
	private void Awake()
	{
		// OKボタンを押したら、マジックストーンを購入する
		StateYes = DRUIContinuePopUpManager.EState.PpShop;

		// キャンセルを押したら、リタイアウィンドウ
		StateNo = DRUIContinuePopUpManager.EState.PpRetire;
	}

	private void Update()
	{
		// Androidの戻るボタンで閉じる
		if (IsPushingAndroidBackButton())
		{
			OnClickButtonNo();
		}
	}

	private static int GetMagicStoneCount()
	{
		return 0;
	}

	protected override DRCommonPopUpUIBase.Settings GetOriginalPopUpSettings(GameObject popUpObj)
	{
		// 持っているマジックストーンの量を取得して表示
		Transform tMagicStone = popUpObj.transform.Find(MAGIC_STONE_LABEL_NAME);

		// マジックストーンを示す文字列の箇所があった場合
		if (tMagicStone)
		{
			//!< ゲームの持つ値を取得し表示
			UILabel magicStone = tMagicStone.GetComponent<UILabel>();

			DRCommonUIUtility.LabelTextLocalize(magicStone.gameObject, MAGIC_STONE_LABEL_TEXT_KEY);

			// The localized text is used as a format string, so any {0} placeholder in it receives
			// the count.
			magicStone.text = string.Format(magicStone.text, GetMagicStoneCount());
		}

		// ポップアップの設定を生成
		var originalPopupSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		originalPopupSettings.CenterPanel = false;
		originalPopupSettings.Location = new Vector2(0, -200);
		originalPopupSettings.Panel = popUpObj.GetComponent<UIPanel>();

		return originalPopupSettings;
	}
}
