/*
 * Tutorial helper that raises the player's gold to exactly the evolution cost when it is short,
 * and does nothing otherwise.
 */
using DRData;

public class DREvolutionSyntheticSceneTutorial : DRTutorialStarter
{
	/// <summary>
	/// ゴールドを増やす
	/// </summary>
	public void AddGold()
	{
		// ユニット進化に必要なゴールド数を取得
		int needGold = DRDataManager.Instance.ParameterManager.UnitParameters.EvolutionCostDict.DRGetValue(DRTemporaryGameData.EvolutionData.EvolutionUnitData.Rank);

		// 現在の所持金から必要な金額を減算し判定
		int moneyDifference = DRDataManager.Instance.EconomyManager.Gold - needGold;
		// For example, 300 gold against a cost of 1000 gives a difference of -700. Adding 700
		// writes 1000 to the users record, and the currency parameters are then reset.
		if (moneyDifference < 0)
		{
			// 足りない金額を算出
			int add_gold = -moneyDifference;

			// 現在の所持金に足りない金額を加算し、現在所持金を更新
			int insert_gold_amount = DRDataManager.Instance.EconomyManager.Gold + add_gold;
			DRDataDictionary<string, string> players_param = new DRDataDictionary<string, string>();
			players_param.Add("gold_amount", insert_gold_amount.ToString());
			DRDataManager.Instance.EconomyManager.UpdateData("users", DRDataUserManager.PlayerID, players_param);

			// 通貨パラメータのリセット
			DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();
		}
	}
}
