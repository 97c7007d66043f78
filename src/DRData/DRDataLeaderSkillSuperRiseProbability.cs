/*
 * Leader skill variant holding RiseProbability, read from correction_addsub after the base class
 * loads the shared columns. Column 0 is converted with DRUtility.Data.DBIntegerToFloat.
 */
using System;

namespace DRData
{
	/// <summary>
	/// <see cref="DRData.ELeaderSkillType">THE LEADER SKILL TYPE:SuperRiseProbability</see> 
	/// </summary>
	public class DRDataLeaderSkillSuperRiseProbability : DRDataLeaderSkill
	{
		#region DRDataLeaderSkillSuperRiseProbability
		public DRDataLeaderSkillSuperRiseProbability ( long id ) : base( id )
		{
		}
		#endregion
		
		#region DRDataLeaderSkillSuperRiseProbability properties

		public float RiseProbability { get; private set; }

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
						// With no matching row, RiseProbability stays 0 because there is no else
						// branch. Query errors are swallowed the same way.
						LdrDataBaseReader.Read();
						this.RiseProbability	= DRUtility.Data.DBIntegerToFloat(LdrDataBaseReader.GetInt32(0)); 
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
