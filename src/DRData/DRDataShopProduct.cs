/*
 * Loads one shop item: its platform, name, currency, cost and store product id, then the item set
 * it grants and any bonus tied to that set. The three queries run in order because each uses a
 * result of the one before: the item set is found by this id, and the bonus by the item set id.
 * LinkDataReferences builds the granted item as an item reward. It attaches the bonus only while
 * the bonus is active at the current server time.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataShopProduct : ADRDatabaseInitializedData
	{
		public DRDataShopProduct(long id)
			: base(id)
		{
			InitializeFromDB();
		}

		public string Name { get; private set; }
		public EPlatformType PlatformType { get; private set; }
		public EConsumeType Currency { get; private set; }
		public int Cost { get; private set; }
		public DRRewardItem Item { get; private set; }

		public DRDataShopBonus Bonus { get; private set; }

		private int _shopItemSetID;

		private EItemType _shopItemType;
		private int _shopItemAmount;
		private long? _shopItemBonusID;

		public string ProductID { get; private set; }

		public override void InitializeFromDB()
		{
			var manager = DRDatabaseManager.Instance;

			try
			{
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT platform_type , name , consume_type , consume_amount , product_id ");
				CommandStatementBuilder.Append("FROM shop_items WHERE id = ");
				CommandStatementBuilder.Append(ID);
				SqliteDataReader reader = manager.ExecuteQuery(CommandStatementBuilder.ToString());

				string platform = string.Empty;
				if (reader.HasRows == true)
				{
					int col = 0;
					reader.Read();

					platform = reader.GetString(col);
					++col;
					Name = reader.GetString(col);
					++col;
					Currency = (EConsumeType)reader.GetInt32(col);
					++col;
					Cost = reader.GetInt32(col);
					++col;
					ProductID = reader.GetString(col);
					++col;

					// Only the exact lowercase strings ios and android are recognised; any other
					// value becomes Unknown.
					if (platform == "ios")
					{
						PlatformType = EPlatformType.iOS;
					}
					else if (platform == "android")
					{
						PlatformType = EPlatformType.Android;
					}
					else
					{
						PlatformType = EPlatformType.Unknown;
					}
				}
				else
				{
				}
				reader.Dispose();

				reader = manager.ExecuteQuery("SELECT id , item_id , amount FROM shop_item_sets WHERE shop_item_id = " + ID);
				if (reader.HasRows == true)
				{
					// Only the first item set row is read when several exist.
					reader.Read();
					int col = 0;
					_shopItemSetID = reader.GetInt32(col);
					++col;
					_shopItemType = (EItemType)reader.GetInt32(col);
					++col;
					_shopItemAmount = reader.GetInt32(col);
					++col;
				}

				reader.Dispose();
				
				// When no item set row was found, _shopItemSetID stays 0 and this query runs with
				// 0.
				reader = manager.ExecuteQuery("SELECT id FROM shop_item_set_bonuses WHERE shop_item_set_id = " + _shopItemSetID);
				if (reader.HasRows == true)
				{
					reader.Read();
					int col = 0;
					_shopItemBonusID = reader.IsDBNull(col) == true ? (long?)null : reader.GetInt64(col);
					++col;
				}

				reader.Dispose();
			}
			catch (Exception)
			{
			}
		}

		public override void LinkDataReferences()
		{
			DRDataManager manager = DRDataManager.Instance;

			DRDataEconomyManager dataEconomyManager = manager.EconomyManager;

			// The item type value serves as the reward id of an Item reward.
			Item = dataEconomyManager.GenerateReward(ERewardType.Item, (long)((int)_shopItemType), _shopItemAmount) as DRRewardItem;;


			DRDataShopBonus dataBonus = _shopItemBonusID.HasValue ? dataEconomyManager.GetShopBonus(_shopItemBonusID.Value) : null;

			// 期間外なら初期化状態に戻しておく
			Bonus = null;
			// Activity is judged only when linking runs, so a bonus whose window opens later stays
			// unattached until LinkDataReferences runs again.
			if (dataBonus != null && dataBonus.IsActive(DRServerTime.Time))
			{
				Bonus = dataBonus;
			}
		}
	}
}
