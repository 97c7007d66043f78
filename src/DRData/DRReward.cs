using System;
using System.Text;
using Mono.Data.Sqlite;
using UnityEngine;

namespace DRData
{
	/// <summary>
	/// Represents a generic reward for a quest.
	/// </summary>
	public abstract class DRReward
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="type">reward type.</param>
		/// <param name="amount">amount available.</param>
		public DRReward(ERewardType type, int amount)
		{
			// Type is fixed by each subclass constructor, so callers can switch on it without
			// casting first.
			this.Type = type;
			this.Amount = amount;
		}

		/// <summary>
		/// Gets the reward type.
		/// </summary>
		/// <value>type.</value>
		public ERewardType Type { get; private set; }

		/// <summary>
		/// Gets the amount of the reward.
		/// </summary>
		/// <value>amount.</value>
		public int Amount { get; private set; }

		public abstract StringBuilder ImageIconPath
		{
			get;
		}

		public abstract string Name
		{
			get;
		}
	}

	/// <summary>
	/// Implementation for Item.
	/// </summary>
	public class DRRewardItem : DRReward
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="item">Item that can be obtained.</param>
		/// <param name="amount">amount available.</param>
		public DRRewardItem(DRDataItem item, int amount) : base(ERewardType.Item, amount)
		{
			this.Item = item;
		}

		/// <summary>
		/// Gets the item.
		/// </summary>
		/// <value>item.</value>
		public DRDataItem Item { get; private set; }

		public override StringBuilder ImageIconPath
		{
			get
			{
				// Returns the item's own builder, not a copy, so changing it affects the item.
				return this.Item.ImageIconPath;
			}
		}

		public override string Name
		{
			get
			{
				return this.Item.Name;
			}
		}

		public override string ToString()
		{
			return string.Format("type:{0},id:{1}({2}),amount:{3}", this.Type, this.Item.ID, this.Item.Type, this.Amount);
		}
	}

	/// <summary>
	/// Implementation for Ticket.
	/// </summary>
	public class DRRewardTicket : DRReward
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="ticket">Ticket that can be obtained.</param>
		/// <param name="amount">amount available.</param>
		public DRRewardTicket(DRDataTicket ticket, int amount) : base(ERewardType.Ticket, amount)
		{
			this.Ticket = ticket;
		}

		/// <summary>
		/// Gets the ticket.
		/// </summary>
		/// <value>ticket.</value>
		public DRDataTicket Ticket { get; private set; }

		public override StringBuilder ImageIconPath
		{
			get
			{
				// Shares the ticket's cached builder; appending to it would alter the path for
				// every user of that ticket.
				return this.Ticket.ImageIconPath;
			}
		}

		public override string Name
		{
			get
			{
				return this.Ticket.Name;
			}
		}

		public override string ToString()
		{
			return string.Format("type:{0},id:{1},amount:{2}", this.Type, this.Ticket.ID, this.Amount);
		}
	}

	/// <summary>
	/// Implementation for Unit.
	/// </summary>
	public class DRRewardUnit : DRReward
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="unit">Unit that can be obtained.</param>
		/// <param name="amount">amount available.</param>
		public DRRewardUnit(DRDataPlayerUnitBase unit, int amount) : base(ERewardType.Unit, amount)
		{
			this.Unit = unit;
		}

		/// <summary>
		/// Gets the unit.
		/// </summary>
		/// <value>unit.</value>
		public DRDataPlayerUnitBase Unit { get; protected set; }

		public override StringBuilder ImageIconPath
		{
			get
			{
				// Units show their face image as the reward icon.
				return this.Unit.ImageFacePath;
			}
		}

		public override string Name
		{
			get
			{
				return this.Unit.Name;
			}
		}

		public override string ToString()
		{
			return string.Format("type:{0},id:{1},amount:{2}", this.Type, this.Unit.ID, this.Amount);
		}
	}

	/// <summary>
	/// Implementation for DopedUnit.
	/// </summary>
	public class DRRewardDopedUnit : DRRewardUnit
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="dopedUnit">獲得できるユニットドーピングデータ</param>
		/// <param name="amount">入手可能量</param>
		public DRRewardDopedUnit(DRDataDopedUnit dopedUnit, int amount) : base(dopedUnit.Unit, amount)
		{
			_dopedUnit = dopedUnit;
		}

		public override string ToString()
		{
			// Shows both the unit id and the doped unit id, e.g. id:12(5).
			return string.Format("type:{0},id:{1}({2}),amount:{3}", this.Type, this.Unit.ID, _dopedUnit.ID, this.Amount);
		}

		private DRDataDopedUnit _dopedUnit;
	}

	/// <summary>
	/// Implementation for Equipment.
	/// </summary>
	public class DRRewardEquipment : DRReward
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="equipment">Item that can be obtained.</param>
		/// <param name="amount">amount available.</param>
		public DRRewardEquipment(DRDataEquipment equipment, int amount) : base(ERewardType.Equipment, amount)
		{
			this.Equipment = equipment;
		}

		/// <summary>
		/// Gets the equipment.
		/// </summary>
		/// <value>equipment.</value>
		public DRDataEquipment Equipment
		{
			get;
			protected set;
		}

		public override StringBuilder ImageIconPath
		{
			get
			{
				return Equipment.ImageIconPath;
			}
		}

		public override string Name
		{
			get
			{
				// Equipment uses EquipmentName rather than a Name member.
				return Equipment.EquipmentName;
			}
		}

		public override string ToString()
		{
			return string.Format("type:{0},id:{1},amount:{2}", this.Type, this.Equipment.ID, this.Amount);
		}
	}

	/// <summary>
	/// Implementation for BattleItem.
	/// </summary>
	public class DRRewardBattleItem : DRReward
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="battleItem">Battle Item that can be obtained.</param>
		/// <param name="amount">amount available.</param>
		public DRRewardBattleItem(DRDataBattleItem battleItem, int amount)
			: base(ERewardType.BattleItem, amount)
		{
			this.BattleItem = battleItem;
		}

		/// <summary>
		/// Gets the BattleItem.
		/// </summary>
		/// <value>BattleItemt.</value>
		public DRDataBattleItem BattleItem
		{
			get;
			protected set;
		}

		public override string Name
		{
			get
			{
				return this.BattleItem.Name;
			}
		}

		public override StringBuilder ImageIconPath
		{
			get
			{
				return this.BattleItem.ImageIconPath;
			}
		}

		public override string ToString()
		{
			return string.Format("type:{0},id:{1},amount:{2}",this.Type, this.BattleItem.ID, this.Amount);
		}
	}

	/// <summary>
	/// Implementation for BattleItemMaterial.
	/// </summary>
	public class DRRewardBattleItemMaterial : DRReward
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="battleItemMaterial">Battle Item Material that can be obtained.</param>
		/// <param name="amount">amount available.</param>
		public DRRewardBattleItemMaterial(DRDataBattleItemMaterial battleItemMaterial, int amount)
			: base(ERewardType.BattleItemMaterial, amount)
		{
			this.BattleItemMaterial = battleItemMaterial;
		}

		/// <summary>
		/// Gets the BattleItemMaterial.
		/// </summary>
		/// <value>BattleItemMaterialt.</value>
		public DRDataBattleItemMaterial BattleItemMaterial
		{
			get;
			protected set;
		}

		public override string Name
		{
			get
			{
				return this.BattleItemMaterial.Name;
			}
		}

		public override StringBuilder ImageIconPath
		{
			get
			{
				return this.BattleItemMaterial.ImageIconPath;
			}
		}

		public override string ToString()
		{
			return string.Format("type:{0},id:{1},amount:{2}", this.Type, this.BattleItemMaterial.ID, this.Amount);
		}
	}

	/// <summary>
	/// Implementation for BattleItemRecipe.
	/// </summary>
	public class DRRewardBattleItemRecipe : DRReward
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="battleItemRecipe">Battle Item Recipe that can be obtained.</param>
		/// <param name="amount">amount available.</param>
		public DRRewardBattleItemRecipe(DRDataBattleItemRecipe battleItemRecipe, int amount)
			: base(ERewardType.BattleItemRecipe, amount)
		{
			this.BattleItemRecipe = battleItemRecipe;
		}

		/// <summary>
		/// Gets the BattleItemRecipe.
		/// </summary>
		/// <value>BattleItemRecipet.</value>
		public DRDataBattleItemRecipe BattleItemRecipe
		{
			get;
			protected set;
		}

		public override string Name
		{
			get
			{
				return this.BattleItemRecipe.Name;
			}
		}

		public override StringBuilder ImageIconPath
		{
			get
			{
				return this.BattleItemRecipe.ImageIconPath;
			}
		}

		public override string ToString()
		{
			return string.Format("type:{0},id:{1},amount:{2}", this.Type, this.BattleItemRecipe.ID, this.Amount);
		}
	}
}
