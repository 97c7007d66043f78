/*
 * Leader skill variant holding a float Amount from correction_sub_time. The value is read after
 * the base class loads the shared columns and converted with DRUtility.Data.DBIntegerToFloat.
 */
using System;
using UnityEngine;

namespace DRData
{
	/// <summary>
	/// <see cref="DRData.ELeaderSkillType">THE LEADER SKILL TYPE:WaitReduction</see> 
	/// </summary>
	public class DRDataLeaderSkillWaitReduction : DRDataLeaderSkill
	{
		#region DRDataLeaderSkillWaitReduction
		public DRDataLeaderSkillWaitReduction ( long id ) : base( id )
		{
		}
		#endregion
		
		#region DRDataLeaderSkillWaitReduction properties
		public float Amount { get; protected set; }
		#endregion
		

		#region DRDataLeaderSkill overrides
		public override void InitializeFromDB()
		{
			base.InitializeFromDB();
			
			
			DRDatabaseManager DRDBMgr = DRDatabaseManager.Instance;
			
			try 
			{
				// Cleared because the base call's statement is still in the shared builder.
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT correction_sub_time ");
				CommandStatementBuilder.Append("FROM unit_leader_skills WHERE id = ");
				CommandStatementBuilder.Append(ID);
				
				using ( var LdrDataBaseReader = DRDBMgr.ExecuteQuery( CommandStatementBuilder.ToString() ) )
				{
					if( LdrDataBaseReader.HasRows ) 
					{
						int colIndex = 0;
						LdrDataBaseReader.Read();
						
						// If the read throws or no row matches, the catch or the empty else leaves
						// Amount at 0.
						this.Amount		= DRUtility.Data.DBIntegerToFloat(LdrDataBaseReader.GetInt32(colIndex)); colIndex++;

					}
					else
					{
						
						// Leader skill data was not found, continue.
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
