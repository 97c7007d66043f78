/*
 * Leader skill variant with a single attack skill magnification. It is taken from the row's
 * correction_attack column after the base class loads the shared columns.
 */
using System;

namespace DRData
{
	/// <summary>
	/// <see cref="DRData.ELeaderSkillType">THE LEADER SKILL TYPE:IncreaseAttackSkillDamage</see> 
	/// </summary>
	public class DRDataLeaderSkillIncreaseAttackSkillDamage : DRDataLeaderSkill
	{
		#region DRDataLeaderSkillIncreaseAttackSkillDamage
		public DRDataLeaderSkillIncreaseAttackSkillDamage ( long id ) : base( id )
		{
		}
		#endregion
		
		#region DRDataLeaderSkillIncreaseAttackSkillDamage properties
		public float AttackSkillMagnification { get; private set; }
		#endregion


		#region DRDataLeaderSkill overrides
		public override void InitializeFromDB()
		{
			base.InitializeFromDB();
			
			
			DRDatabaseManager DRDBMgr = DRDatabaseManager.Instance;
			
			try 
			{
				// Cleared so the base call's statement is replaced rather than extended.
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT correction_attack FROM unit_leader_skills WHERE id = ");
				CommandStatementBuilder.Append(ID);
				
				using ( var LdrDataBaseReader = DRDBMgr.ExecuteQuery( CommandStatementBuilder.ToString() ) )
				{
					if( LdrDataBaseReader.HasRows ) 
					{
						int colIndex = 0;
						LdrDataBaseReader.Read();
						// NULL yields 0.0f without reaching GetInt32. Other values go through
						// DRUtility.Data.DBIntegerToFloat. A missing row or a failed query also
						// leaves the value at 0.
						this.AttackSkillMagnification	= LdrDataBaseReader.IsDBNull(colIndex) ? 0.0f : DRUtility.Data.DBIntegerToFloat(LdrDataBaseReader.GetInt32(colIndex)); colIndex++;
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
