/*
 * Leader skill variant with HP, attack and recover factors. After the base class reads the shared
 * columns, a second query reads the three correction_* columns in order. Each value is converted
 * with DRUtility.Data.DBIntegerToFloat.
 */
using System;

namespace DRData
{
	/// <summary>
	/// <see cref="DRData.ELeaderSkillType">THE LEADER SKILL TYPE:BuffParty</see> 
	/// </summary>
	public class DRDataLeaderSkillBuffParty : DRDataLeaderSkill
	{
		#region DRDataLeaderSkillBuffParty
		public DRDataLeaderSkillBuffParty ( long id ) : base( id )
		{
		}
		#endregion
		
		#region DRDataLeaderSkillBuffParty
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
				// Cleared because the base call left its statement in the shared builder.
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
						// Assigned in SELECT order. If a read throws, the catch keeps the factors
						// already assigned and leaves the rest at 0.
						this.FactorHP = DRUtility.Data.DBIntegerToFloat(LdrDataBaseReader.GetInt32(colIndex)); colIndex++;
						this.FactorAttack = DRUtility.Data.DBIntegerToFloat(LdrDataBaseReader.GetInt32(colIndex)); colIndex++;
						this.FactorRecover = DRUtility.Data.DBIntegerToFloat(LdrDataBaseReader.GetInt32(colIndex)); colIndex++;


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
