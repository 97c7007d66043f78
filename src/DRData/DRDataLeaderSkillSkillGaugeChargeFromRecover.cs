/*
 * Leader skill variant with one float, Variable, read from correction_addsub after the base class
 * loads the shared columns. Column 0 is converted with DRUtility.Data.DBIntegerToFloat.
 */
using System;

namespace DRData
{
	/// <summary>
	/// <see cref="DRData.ELeaderSkillType">THE LEADER SKILL TYPE:SkillGaugeChargeFromRecover</see> 
	/// </summary>
	public class DRDataLeaderSkillSkillGaugeChargeFromRecover : DRDataLeaderSkill
	{
		#region DRDataLeaderSkillSkillGaugeChargeFromRecover
		public DRDataLeaderSkillSkillGaugeChargeFromRecover ( long id ) : base( id )
		{
		}
		#endregion
		
		#region DRDataLeaderSkillSkillGaugeChargeFromRecover properties

		public float Variable { get; private set; }

		#endregion
		
		

		#region DRDataLeaderSkill overrides
		public override void InitializeFromDB()
		{
			base.InitializeFromDB();
			
			
			DRDatabaseManager DRDBMgr = DRDatabaseManager.Instance;
			
			try 
			{
				// Reset so the base call's statement in the shared builder is replaced, not
				// extended.
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT correction_addsub FROM unit_leader_skills WHERE id = ");
				CommandStatementBuilder.Append(ID);

				using ( var LdrDataBaseReader = DRDBMgr.ExecuteQuery( CommandStatementBuilder.ToString() ) )
				{
					if( LdrDataBaseReader.HasRows ) 
					{
						// With no matching row, Variable stays 0 because there is no else branch.
						// Query errors are swallowed the same way.
						LdrDataBaseReader.Read();
						this.Variable	= DRUtility.Data.DBIntegerToFloat(LdrDataBaseReader.GetInt32(0)); 
					}
				}
			} 
			catch ( Exception e )
			{
			}
		}
		#endregion
		
	}
}
