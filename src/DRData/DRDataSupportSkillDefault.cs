/*
 * Support skill subclass for ESupportSkillType.Default that adds bonus, penalty and combo gauge
 * settings. Its InitializeFromDB override runs from the base constructor. It lets the base read
 * the shared columns, then queries eight more columns from the same unit_support_skills row.
 * Nullable columns are mapped to defaults, and unit linking is left entirely to the base class.
 */
using System;
using System.Text;

namespace DRData
{
	public class DRDataSupportSkillDefault : DRDataSupportSkill
	{
		#region DRDataLeaderSkillDefault
		public DRDataSupportSkillDefault ( long id ) : base( id )
		{
		}
		#endregion
		
		#region DRDataLeaderSkillDefault properties
		public bool[] EnemyElementFlags { get; protected set; }
		public float DamageBonusRatio { get; protected set; }
		public bool[] BreakBonusTrademarkFlags { get; protected set; }
		public int BreakBonusAmount { get; protected set; }
		public bool[] SkillResourceBonusTrademarkFlags { get; protected set; }
		public int SkillResourceBonusAmount { get; protected set; }
		public int[] InvalidPenaltyKinds { get; protected set; }
		public float ComboGaugeDecrementRate { get; protected set; }
		#endregion
		
		#region ADRDatabaseInitializedData overrides
		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			
			DRDatabaseManager DRDBMgr = DRDatabaseManager.Instance;
			
			try 
			{
				// Cleared because the base call's statement is still in the shared builder.
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT enemy_trademark , damage_bonus_ratio , break_bonus_trademark , break_bonus_amount , ");
				CommandStatementBuilder.Append("skill_resource_bonus_trademark , skill_resource_bonus_amount , invalid_penalty_kinds , ");
				CommandStatementBuilder.Append("combo_gauge_decrement_rate ");
				CommandStatementBuilder.Append("FROM unit_support_skills WHERE id = ");
				CommandStatementBuilder.Append(ID);
				using( var supportSkillReader = DRDBMgr.ExecuteQuery( CommandStatementBuilder.ToString() ) )
				{
					if( supportSkillReader.HasRows )
					{
						// Reads follow the SELECT order. If one throws, the catch keeps properties
						// already assigned and leaves the rest at their defaults.
						int colIndex = 0;
						supportSkillReader.Read();
						this.EnemyElementFlags	= DRUtility.Data.BoolListStringToArray(supportSkillReader.GetString(colIndex)); colIndex++;
						// A NULL bonus ratio gives 0. A stored value is converted with
						// DRUtility.Data.DBIntegerToFloat.
						this.DamageBonusRatio = supportSkillReader.IsDBNull(colIndex) ? 0 : DRUtility.Data.DBIntegerToFloat(supportSkillReader.GetInt32(colIndex)); colIndex++;
						this.BreakBonusTrademarkFlags = DRUtility.Data.BoolListStringToArray(supportSkillReader.GetString(colIndex)); colIndex++;
						this.BreakBonusAmount = supportSkillReader.IsDBNull(colIndex) ? 0 : supportSkillReader.GetInt32(colIndex); colIndex++;
						// A NULL flag string leaves this array null rather than empty.
						this.SkillResourceBonusTrademarkFlags = supportSkillReader.IsDBNull(colIndex) ? null : DRUtility.Data.BoolListStringToArray(supportSkillReader.GetString(colIndex)); colIndex++;
						this.SkillResourceBonusAmount = supportSkillReader.IsDBNull(colIndex) ? 0 : supportSkillReader.GetInt32(colIndex); colIndex++;
						// Parsed as comma-separated integers with StringCSVToIntArray. NULL leaves
						// the array null.
						this.InvalidPenaltyKinds = supportSkillReader.IsDBNull(colIndex) ? null : DRUtility.Data.StringCSVToIntArray(supportSkillReader.GetString(colIndex)); colIndex++;
						// NULL gives 1 rather than 0, the only nullable column here with a
						// non-zero default.
						this.ComboGaugeDecrementRate = supportSkillReader.IsDBNull(colIndex) ? 1 : DRUtility.Data.DBIntegerToFloat(supportSkillReader.GetInt32(colIndex)); colIndex++;
					}
					else
					{
						// Support skill data was not found, continue.
					}
				}
			}
			catch( Exception e )
			{
			}
		}
		
		public override void LinkDataReferences()
		{
			// Adds nothing; unique units are linked by the base class.
			base.LinkDataReferences();
		}
		#endregion
	}
}
