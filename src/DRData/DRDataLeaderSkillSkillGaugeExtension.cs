/*
 * Leader skill variant whose integer Amount comes from correction_addsub, read after the base
 * class loads the shared columns.
 */
using System;
using UnityEngine;

namespace DRData
{
	/// <summary>
	/// <see cref="DRData.ELeaderSkillType">THE LEADER SKILL TYPE:SkillGaugeExtension</see> 
	/// </summary>
	public class DRDataLeaderSkillSkillGaugeExtension : DRDataLeaderSkill
	{
		#region DRDataLeaderSkillSkillGaugeExtension
		public DRDataLeaderSkillSkillGaugeExtension ( long id ) : base( id )
		{
		}
		#endregion
		
		#region DRDataLeaderSkillSkillGaugeExtension properties
		public int Amount { get; protected set; }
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
				CommandStatementBuilder.Append("SELECT correction_addsub ");
				CommandStatementBuilder.Append("FROM unit_leader_skills WHERE id = ");
				CommandStatementBuilder.Append(ID);
				
				using ( var LdrDataBaseReader = DRDBMgr.ExecuteQuery( CommandStatementBuilder.ToString() ) )
				{
					if( LdrDataBaseReader.HasRows ) 
					{
						int colIndex = 0;
						LdrDataBaseReader.Read();
						
						// The converted float is rounded by Mathf.RoundToInt, which sends exact
						// halves to the even neighbour: 2.5 gives 2 and 3.5 gives 4. A failed
						// query leaves Amount at 0.
						this.Amount		= Mathf.RoundToInt(DRUtility.Data.DBIntegerToFloat(LdrDataBaseReader.GetInt32(colIndex))); colIndex++;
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
