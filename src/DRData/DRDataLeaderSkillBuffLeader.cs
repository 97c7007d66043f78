/*
 * Leader skill variant that carries HP, attack and recover factors. These are read from the row's
 * correction_* columns after the base class has loaded the shared fields. Each column is taken as
 * a plain integer and widened to float, with NULL giving 0.
 */
using System;

namespace DRData
{
	/// <summary>
	/// <see cref="DRData.ELeaderSkillType">THE LEADER SKILL TYPE:BuffLeader</see> 
	/// </summary>
	public class DRDataLeaderSkillBuffLeader : DRDataLeaderSkill
	{
		#region DRDataLeaderSkillBuffLeader
		public DRDataLeaderSkillBuffLeader ( long id ) : base( id )
		{
		}
		#endregion
		
		#region DRDataLeaderSkillBuffLeader properties
		public float FactorHP { get; private set; }

		public float FactorAttack { get; private set; }

		public float FactorRecover { get; private set; }


		#endregion

		#region DRDataLeaderSkill overrides
		public override void InitializeFromDB()
		{
			base.InitializeFromDB();
			
			
			DRDatabaseManager DRDBMgr = DRDatabaseManager.Instance;
			
			try 
			{
				// Reset so this statement does not extend the one the base call built.
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT correction_hp , correction_attack , correction_recover ");
				CommandStatementBuilder.Append("FROM unit_leader_skills WHERE id = ");
				CommandStatementBuilder.Append(ID);
				
				using ( var LdrDataBaseReader = DRDBMgr.ExecuteQuery( CommandStatementBuilder.ToString() ) )
				{
					if( LdrDataBaseReader.HasRows ) 
					{
						int colIndex = 0;
						LdrDataBaseReader.Read();
						// Stored without DRUtility.Data.DBIntegerToFloat, so a stored 150 becomes
						// 150.0f. NULL becomes 0. The three reads must stay in the SELECT's column
						// order.
						this.FactorHP = LdrDataBaseReader.IsDBNull(colIndex) ? 0 : LdrDataBaseReader.GetInt32(colIndex); colIndex++;
						this.FactorAttack = LdrDataBaseReader.IsDBNull(colIndex) ? 0 : LdrDataBaseReader.GetInt32(colIndex); colIndex++;
						this.FactorRecover = LdrDataBaseReader.IsDBNull(colIndex) ? 0 : LdrDataBaseReader.GetInt32(colIndex); colIndex++;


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
