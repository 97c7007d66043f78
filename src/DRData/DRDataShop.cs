/*
 * Loads one shop's name and the ids of its shop items, then groups the products by platform at
 * link time. LinkDataReferences fetches each product from the economy manager and appends it to
 * the list for its PlatformType, creating that list the first time a platform appears.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataShop : ADRDatabaseInitializedData
	{
		public DRDataShop(long id)
			: base(id)
		{
			ProductListDict = new DRDataDictionary<EPlatformType, List<DRDataShopProduct>>();
			InitializeFromDB();
		}

		public string Name { get; private set; }

		public DRDataDictionary<EPlatformType, List<DRDataShopProduct>> ProductListDict { get; private set; }

		List<long> _productIDList = new List<long>();

		public override void InitializeFromDB()
		{
			var manager = DRDatabaseManager.Instance;

			_productIDList.Clear();

			try
			{
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT name FROM shops WHERE id=");
				CommandStatementBuilder.Append(ID);
				SqliteDataReader reader = manager.ExecuteQuery(CommandStatementBuilder.ToString());
				if (reader.HasRows == true)
				{
					reader.Read();
					Name = reader.GetString(0);
				}
				else
				{
				}
				reader.Dispose();

				reader = manager.ExecuteQuery("SELECT id from shop_items WHERE shop_id=" + ID);
				if (reader.HasRows == true)
				{
					while (reader.Read())
					{
						_productIDList.Add(reader.GetInt64(0));
					}
				}
				reader.Dispose();
			}
			catch (Exception)
			{
			}
		}

		public override void LinkDataReferences()
		{
			DRDataEconomyManager dataEconomyManager = DRDataManager.Instance.EconomyManager;

			// Cleared so that linking again rebuilds the groups instead of adding products twice.
			ProductListDict.Clear();

			for (int i = 0; i < _productIDList.Count; ++i)
			{
				DRDataShopProduct product = dataEconomyManager.GetShopProduct(_productIDList[i]);
				EPlatformType platform = product.PlatformType;

				// A null result means no list exists yet for this platform.
				List<DRDataShopProduct> plist = ProductListDict.DRGetValue(platform, false);
				if (plist == null)
				{
					plist = new List<DRDataShopProduct>();
					ProductListDict.Add(platform, plist);
				}

				// Within a platform, products keep the order in which the shop_items query
				// returned their ids.
				plist.Add(product);
			}
		}
	}
}
