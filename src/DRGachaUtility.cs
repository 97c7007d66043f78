/*
 * Static helpers that work out how many gacha draws the player can afford. They read the current
 * selection from DRTemporaryGameData and balances from the economy manager, and the Active
 * variants cap the result at the table's maximum draw count. The file also has small helpers for
 * the time-service gacha period and its time display.
 */
using UnityEngine;

public class DRGachaUtility {

	public const string TimeServiceTimeFormat = "HH:mm";

	/// <summary>
	/// 現在のレアガチャの選択したデータに対して、選択した魔法石か魔法貨で何連が引けるか
	/// </summary>
	public static int PossibleRareGachaCount {
		get {
			int costPerDraw = 0;
			int ownedAmount = 0;

			// The per-draw cost and the balance it divides both follow the selected consume type.
			if(DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData != null) {
				switch(DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaConsumeType) {
				case DRData.EGachaConsumptionAmountConsumeType.MagicCoin:
					costPerDraw = DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData.CoinCostPerDraw != null ? DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData.CoinCostPerDraw.Amount : 0;
					ownedAmount = DRData.DRDataManager.Instance.EconomyManager.MagicCoins;
					break;
				case DRData.EGachaConsumptionAmountConsumeType.MagicStone:
					costPerDraw = DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData.CostPerDraw != null ? DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData.CostPerDraw.Amount : 0;
					ownedAmount = DRData.DRDataManager.Instance.EconomyManager.MagicStones;
					break;
				}
			}

			// Zero is returned when no table is selected, when the consume type matches neither
			// case, or when the cost entry is missing. This also keeps the division below from
			// dividing by zero.
			if(costPerDraw == 0) {
				return 0;
			}

			// Integer division drops any remainder. For example, 260 stones at 50 per draw gives 5
			// draws.
			return ownedAmount / costPerDraw;
		}
	}

	/// <summary>
	/// 現在のレアガチャの選択したデータに対して、選択した魔法石か魔法貨で何連が引けるか　アクティブ範囲
	/// </summary>
	public static int PossibleActiveRareGachaCount {
		get {
			int result = PossibleRareGachaCount;
			int maxDrawCount = RareGachaMaxDrawCount;
			// For example, 12 affordable draws with a maximum of 10 gives 10, and 5 affordable
			// draws gives 5. With no table selected, the maximum is 0, so the result is 0.
			return (result >= maxDrawCount)? maxDrawCount : result;
		}
	}

	/// <summary>
	/// フレンドガチャで何連が引けるか
	/// </summary>
	public static int PossibleFriendGachaCount {
		get {
			int costPerDraw = DRData.DRDataManager.Instance.EconomyManager.ActiveGachaFriendPointTable.CostPerDraw.Amount;
			// For example, 1250 friend points at 200 per draw gives 6 draws.
			return DRData.DRDataManager.Instance.EconomyManager.FriendPoints / costPerDraw;
		}
	}

	/// <summary>
	/// フレンドガチャで何連が引けるか　アクティブ範囲
	/// </summary>
	public static int PossibleActiveFriendGachaCount {
		get {
			int result = PossibleFriendGachaCount;
			int maxDrawCount = DRData.DRDataManager.Instance.EconomyManager.ActiveGachaFriendPointTable.MaxDrawCount;
			return (result >= maxDrawCount)? maxDrawCount : result;
		}
	}

	public static DRData.ETimeServiceGachaDivision CurrentTimeServiceGachaDivision {
		get {return DRData.DRDataManager.Instance.EconomyManager.GetCurrentTimeServiceGacha();}
	}

	public static string TimeToStringSupport24Hour(string timeToString) {
		// Only the exact string "00:00" is replaced, so midnight in the HH:mm format displays as
		// 24:00. Any other time passes through unchanged.
		if(timeToString.Equals("00:00")) {
			timeToString = "24:00";
		}

		return timeToString;
	}

	/// <summary>
	/// 現在のレアガチャの選択したデータに対しての最大ドロー回数.
	/// 設定がなければ0
	/// </summary>
	/// <value>The rare gacha max draw count.</value>
	public static int RareGachaMaxDrawCount {
		get {
			return (DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData != null)? DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData.MaxDrawCount : 0;
		}
	}
}
