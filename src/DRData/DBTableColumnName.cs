namespace DRData
{
	/// <summary>
	/// Positions of the columns that DRDataBattleItemMaterial reads, in the order of its SELECT list.
	/// </summary>
	public enum DBTableBattleItemMaterialColumnName
	{
		Id = 0,
	}

	/// <summary>
	/// Positions of the columns that DRDataBattleItemMaterialSet reads, in the order of its SELECT list.
	/// </summary>
	public enum DBTableBattleItemRecipeMaterialColumnName
	{
		Id = 0,
	}

	/// <summary>
	/// Positions in the SELECT lists of DRDataBattleItemMaterialOwned: "SELECT id" when the IDs are
	/// listed, "SELECT battle_item_material_id, amount" when a row is read.
	/// </summary>
	public enum DBTableUserBattleItemMaterialColumnName
	{
		Id = 0,
		BattleItemMaterialId = 0,
	}
}
