/*
 * Popup that lets the player pay for a rare draw with either magic coins or magic stones.
 * Initialize stores the draw count, both costs and the communication controller, then fills both
 * buttons' labels. Because the controller is only set there, Initialize must run before any click.
 * The coin button is grayed out when coins are short. A stone shortage is checked again on click,
 * and the player gets a yes/no prompt whose yes choice opens the stone purchase scene once the
 * prompt has closed.
 */
using UnityEngine;
using DRData;

public class DRRareGachaUseSelectPopUp : DRPopUpWindowBase {

	/// <summary>
	/// ガチャボタンに必要なデータたち.
	/// 外部からデータを突っ込む必要はない.
	/// 中で自動的に比較していろいろしてくれます.
	/// </summary>
	[System.Serializable]
	public class GachaButtonData {
		/// <summary>
		/// SettingMagicCoinData grays out this object for the coin button.
		/// </summary>
		public GameObject ButtonObj;
		public UILabel GachaCountLabel;
		public UILabel NeedValueLabel;
		public UILabel PossessionLabel;
	}

	/// <summary>
	/// 魔法貨でガチャる時のボタンに必要なデータ
	/// </summary>
	[SerializeField] GachaButtonData RefMagicCoinButtonData;

	/// <summary>
	/// 魔法石でガチャる時のボタンに必要なデータ
	/// </summary>
	[SerializeField] GachaButtonData RefMagicStoneButtonData;

	/// <summary>
	/// 魔法石が足りない時にデータ
	/// </summary>
	[SerializeField] GameObject RefPurchaseMagicStonePopUpObj;

	/// <summary>
	/// 引く回数(ガチャボタンの表示に使用したりする)
	/// </summary>
	private int DrawCount;

	/// <summary>
	/// 必要な魔法石の数(ガチャボタンの表示に使用したりする)
	/// </summary>
	private int NeedMagicStone;

	/// <summary>
	/// 1連あたり魔法貨でのガチャコスト(ガチャボタンの表示に使用したりする)
	/// </summary>
	private int NeedMagicCoin;

	/// <summary>
	/// ガチャ通信のコントローラ.
	/// 
	/// </summary>
	private DRGachaTopGachaCommunicationController GachaCommunicationController;

	/// <summary>
	/// 魔法石不足のポップアップを作成するか
	/// </summary>
	private bool IsCreatePurchaseMagicStonePopUp;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(int drawCount, int needMagicStone, int needMagicCoin, DRGachaTopGachaCommunicationController gachaCommunicationController) {
		DrawCount = drawCount;
		NeedMagicStone = needMagicStone;
		NeedMagicCoin = needMagicCoin;
		GachaCommunicationController = gachaCommunicationController;
		// Clearing the flag stops a yes choice left over from an earlier prompt from opening the
		// purchase scene.
		IsCreatePurchaseMagicStonePopUp = false;

		SettingMagicCoinData();
		SettingMagicStoneData();
	}

	/// <summary>
	/// 魔法貨ボタンが押された時の処理.
	/// このメソッドの中でガチャ開始処理を行っている
	/// </summary>
	public void OnUseMagicCoinButtonClick() {
		// DRRareGachaCommunication reads this consume type from DRTemporaryGameData when it builds
		// its request, so it is set before the communication starts.
		DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaConsumeType = DRData.EGachaConsumptionAmountConsumeType.MagicCoin;
		GachaCommunicationController.StartCommunication();
	}

	/// <summary>
	/// 魔法石ボタンが押された時の処理.
	/// このメソッドの中でガチャ開始処理を行っている
	/// </summary>
	public void OnUseMagicStoneButtonClick() {
		//ガチャの所持上限に関わらずガチャの値を参照する（2015/02/17決定）
		int possessionMagicStone = DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.MagicStone, DRDataManager.Instance.EconomyManager.MagicStones);
		// For example, needing 50 stones with 30 held is a shortage, so the purchase prompt opens
		// and no request is sent.
		bool isShortage = NeedMagicStone > possessionMagicStone;

		if(isShortage) {
			CreateShortageMagicStonePopUp();
			return;
		}

		DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaConsumeType = DRData.EGachaConsumptionAmountConsumeType.MagicStone;
		GachaCommunicationController.StartCommunication();
	}

	#region 魔法貨ボタン関連の処理

	private void SettingMagicCoinData() {
		//ガチャの所持上限に関わらずガチャの値を参照する（2015/02/17決定）
		int possessionMagicCoin = DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.MagicCoin_Short, DRDataManager.Instance.EconomyManager.MagicCoins);
		bool isShortage = NeedMagicCoin > possessionMagicCoin;
		
		// Only the coin button is grayed out. The stone button stays clickable, and its shortage
		// is handled on click instead.
		DRCommonUIUtility.ChangeButtonGrayOut(isShortage, !isShortage, RefMagicCoinButtonData.ButtonObj);
		
		RefMagicCoinButtonData.GachaCountLabel.text = Localization.Format("Common_Count_Colon", DrawCount.ToString());
		RefMagicCoinButtonData.NeedValueLabel.text = Localization.Format("Common_Sheet_Value", NeedMagicCoin.ToString());

		// This is NGUI color markup that shows the held amount in red when short. For example, 30
		// held against 50 needed becomes "[c][FF0000]30[-][/c]".
		string possessionColorTagString = (isShortage)? "[c][FF0000]"+possessionMagicCoin.ToString()+"[-][/c]" : possessionMagicCoin.ToString();
		RefMagicCoinButtonData.PossessionLabel.text = Localization.Format("Common_Sheet_Value", possessionColorTagString); 
	}
	#endregion //魔法貨ボタン関連の処理 END

	#region 魔法石ボタン関連の処理

	private void SettingMagicStoneData() {
		//ガチャの所持上限に関わらずガチャの値を参照する（2015/02/17決定）
		int possessionMagicStone = DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.MagicStone, DRDataManager.Instance.EconomyManager.MagicStones);
		bool isShortage = NeedMagicStone > possessionMagicStone;

		RefMagicStoneButtonData.GachaCountLabel.text = Localization.Format("Common_Count_Colon", DrawCount.ToString());
		// Stone amounts use the Common_Item_Value format, while coin amounts use
		// Common_Sheet_Value.
		RefMagicStoneButtonData.NeedValueLabel.text = Localization.Format("Common_Item_Value", NeedMagicStone.ToString());
		string possessionColorTagString = (isShortage)? "[c][FF0000]"+possessionMagicStone.ToString()+"[-][/c]" : possessionMagicStone.ToString();
		RefMagicStoneButtonData.PossessionLabel.text = Localization.Format("Common_Item_Value", possessionColorTagString); 
	}

	/// <summary>
	/// 魔法石不足ポップアップを作成する
	/// </summary>
	private void CreateShortageMagicStonePopUp() {

		//魔法石が不足しているポップアップ
		var title = Localization.Get("Gacha_PopUpRare_Title");
		var message = Localization.Get("UnitCheck_PurchaseMagicStone_PopUpMessage");
		// The NotAdd variant returns the popup without queuing it, which lets its priority be set
		// before DRPopUpUtility.Add queues it.
		var popup = DRPopUpUtility.CreateYesNoPopupNotAdd(
			title,
			message,
			ShortageMagicStonePopUpClick,
			ShortageMagicStonePopUpClose,
			DRCommonPopUpUIBase.EBackKeyButtonType.Button2
		);
		popup.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		DRPopUpUtility.Add(popup);
	}

	private void ShortageMagicStonePopUpClick(DRCommonPopUpUIBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType) {
		// Only Button1 marks that the purchase scene should open. Any other button, including the
		// back key mapped to Button2, just closes the prompt.
		if(buttonType == DRCommonPopUpUIBase.EButtonType.Button1) {
			IsCreatePurchaseMagicStonePopUp = true;
		}

		// ShortageMagicStonePopUpClose, registered as the close callback, then acts on the flag.
		popupBox.Close();
	}

	private void ShortageMagicStonePopUpClose() {
		// The scene push waits until the prompt has finished closing. The flag is cleared either
		// way, so the next prompt starts fresh.
		if(IsCreatePurchaseMagicStonePopUp) {
			CreatePurchaseMagicStonePopUp();
		}

		IsCreatePurchaseMagicStonePopUp = false;
	}

	private void CreatePurchaseMagicStonePopUp() {
		DRSceneTransCtrl.Inst.PushScene("PurchaseMagicStoneScene", DRFadeManager.FadeType.DarkFade, true, false);
	}
	#endregion // 魔法石ボタン関連の処理 END
}
