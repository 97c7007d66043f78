/*
 * Popup that converts gold into friend points. Start fills the rate text and the before and after
 * balances. Update calls OnSubmitUseGold every frame, and that method keeps the input numeric and
 * within what gold and the friend point cap allow, then previews the results with colored labels.
 * OnExchangeButtonClick sends the last clamped value as PutUserExchangeFriendPoint and closes the
 * popup on success.
 */
using UnityEngine;
using DRData;
using System.Text.RegularExpressions;

public class DRFriendPointExchangePopUp : DRPopUpWindowBase {

	public UIInput RefRequestFriendPointInput;
	public UILabel RefExchangeRateLabel;
	public UILabel RefUseGoldLabel;
	public UILabel RefBeforeGoldLabel;
	public UILabel RefAfterGoldLabel;
	public UILabel RefBeforeFriendPointLabel;
	public UILabel RefAfterFriendPointLabel;

	public GameObject RefExchangeButtonObj;

	private string InputString = string.Empty;
	private bool IsFailedInputString = false;
	private int RequestFriendPointValue = 0;

	void Start () {
		RefExchangeRateLabel.text = string.Format(Localization.Get("Gacha_Friend_Point_Exchange_Rate")
													,DRDataManager.Instance.ParameterManager.EconomyParameters.FriendPointExchangeRate.ToString()
													,DRDataManager.Instance.ParameterManager.EconomyParameters.FriendPointExchangeGoldRate.ToString());
		RefBeforeGoldLabel.text = DRDataManager.Instance.EconomyManager.Gold.ToString();
		RefBeforeFriendPointLabel.text = DRDataManager.Instance.EconomyManager.FriendPoints.ToString();

		RefAfterGoldLabel.text = DRDataManager.Instance.EconomyManager.Gold.ToString();
		RefAfterFriendPointLabel.text = DRDataManager.Instance.EconomyManager.FriendPoints.ToString();
	}
	
	// Update is called once per frame
	void Update () {
		// Running every frame makes the preview and the clamped input follow each keystroke
		// without a submit event.
		OnSubmitUseGold();

		if(IsPushingAndroidBackButton()) {
			ClosePopUpWindow();
		}
	}

	/// <summary>
	/// 入力値とGoldの値をもとに反映させる
	/// </summary>
	public void OnSubmitUseGold() {
		// Removes every non-digit, so "1,200" becomes "1200" and a minus sign is dropped. The
		// field therefore never holds a negative number.
		RefRequestFriendPointInput.value = Regex.Replace(RefRequestFriendPointInput.value, @"[^\d]", "");
		InputString = RefRequestFriendPointInput.value;

		// TryParse fails on an empty field or on digits beyond int range. The preview then resets
		// to the current balances, and the failure flag makes the exchange button show an alert
		// instead.
		if(!int.TryParse(InputString, out RequestFriendPointValue)) {
			IsFailedInputString = true;

			RefAfterGoldLabel.text = DRDataManager.Instance.EconomyManager.Gold.ToString();
			RefAfterFriendPointLabel.text = DRDataManager.Instance.EconomyManager.FriendPoints.ToString();
			RefUseGoldLabel.text = string.Format(Localization.Get("Gacha_Friend_Point_Exchange_Consume_Gold"), "0");

			RefAfterGoldLabel.color = Color.white;
			RefAfterFriendPointLabel.color = Color.white;

			DRCommonUIUtility.ChangeButtonGrayOut(true, false, RefExchangeButtonObj);

		} else {
			IsFailedInputString = false;
			// The most friend points gold can buy is whole gold-rate units times the point rate.
			// For example, 1050 gold with a gold rate of 100 and a point rate of 10 gives 10 × 10
			// = 100 points.
			int exchangeValue = (Mathf.FloorToInt(DRDataManager.Instance.EconomyManager.Gold / DRDataManager.Instance.ParameterManager.EconomyParameters.FriendPointExchangeGoldRate) * DRDataManager.Instance.ParameterManager.EconomyParameters.FriendPointExchangeRate);

			if(exchangeValue < RequestFriendPointValue) {
				RequestFriendPointValue = exchangeValue;
			}

			int exchange = DRDataManager.Instance.EconomyManager.FriendPoints + RequestFriendPointValue;

			// If the new total passes the friend point cap, the request shrinks to the cap minus
			// the current holdings, and the preview shows the cap.
			if(DRCommonUIUtility.CheckOverValueCountStop(DRCommonUIUtility.CountStopCheckType.FriendPoint, exchange)){
				RequestFriendPointValue = DRCommonUIUtility.CountStopFriendPointValue - DRDataManager.Instance.EconomyManager.FriendPoints;
				exchange = DRCommonUIUtility.CountStopFriendPointValue;
			}

			// Writing the clamped value back makes the field show exactly the amount
			// OnExchangeButtonClick will send.
			RefRequestFriendPointInput.value = RequestFriendPointValue.ToString();
		
			// Besides returning the remaining gold, this call also updates the gold-cost label.
			int gold = CalculationAfterUseGoldValue(RequestFriendPointValue);

			RefAfterGoldLabel.text = gold.ToString();
			RefAfterFriendPointLabel.text = exchange.ToString();

			//値が減る場合は文字を赤く、増える場合は緑にする
			ValueLabelColor(RefAfterGoldLabel, DRDataManager.Instance.EconomyManager.Gold, gold);
			ValueLabelColor(RefAfterFriendPointLabel, DRDataManager.Instance.EconomyManager.FriendPoints, exchange);

			// The button is grayed out while the input still has focus or while the remaining gold
			// would go below zero.
			DRCommonUIUtility.ChangeButtonGrayOut(gold < 0 || RefRequestFriendPointInput.isSelected, gold >= 0 && !RefRequestFriendPointInput.isSelected, RefExchangeButtonObj);
		}
	}

	/// <summary>
	/// 交換ボタンがクリックされた時
	/// </summary>
	public void OnExchangeButtonClick() {
		// This flag holds the result of the last OnSubmitUseGold call.
		if(IsFailedInputString) {
			DRPopUpUtility.CreateAlertPopup(string.Empty,
												Localization.Get("Gacha_Friend_Point_Exchange_Faild_Input"),
												Localization.Get("Common_Close"),
												DRCommonPopUpFrameBase.EButtonStyle.Blue);
			return;
		}

		var network = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUserExchangeFriendPoint, false, false) as DRPutUserExchangeFriendPointNetworkCtrl;

		var eventData = new DRNetworkEventDefault();

		eventData.OnSuccess = OnSuccessFriendPointExchange;

		network.Init(RequestFriendPointValue, eventData);
	}

	void OnSuccessFriendPointExchange() {
		ClosePopUpWindow();
	}

	/// <summary>
	/// バリューに対してラベルカラー参照
	/// </summary>
	/// <param name="label">色をかえたいラベル</param>
	/// <param name="baseValue">基礎となる値</param>
	/// <param name="afterValue">比べるときの値</param>
	private void ValueLabelColor(UILabel label, int baseValue, int afterValue) {
		Color color = Color.white;

		// Red means the value falls, green means it rises, and an unchanged value stays white.
		if(baseValue > afterValue) {
			color = new Color(255.0f / 255.0f, 33.0f / 255.0f, 33.0f / 255.0f, 1.0f);

		} else if(baseValue < afterValue) {
			color = new Color(33.0f / 255.0f, 255.0f / 255.0f, 33.0f / 255.0f, 1.0f);
		}

		label.color = color;
	}

	/// <summary>
	/// ゴールドの使用後の値を出力する
	/// </summary>
	/// <returns>The after use gold value.</returns>
	private int CalculationAfterUseGoldValue(int requestFriendPoint) {
		// Integer division counts only whole point-rate units. For example, 100 points at rate 10
		// and gold rate 100 costs 10 × 100 = 1000 gold.
		int consumeValue = (requestFriendPoint / DRDataManager.Instance.ParameterManager.EconomyParameters.FriendPointExchangeRate) * DRDataManager.Instance.ParameterManager.EconomyParameters.FriendPointExchangeGoldRate;

		RefUseGoldLabel.text = string.Format(Localization.Get("Gacha_Friend_Point_Exchange_Consume_Gold"), consumeValue.ToString());

		return DRDataManager.Instance.EconomyManager.Gold - consumeValue;
	}
}
