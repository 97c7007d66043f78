/*
 * Leader skill variant describing damage reduction: a minimum, a factor and a set of element
 * flags. The base class loads the shared columns first. This class then queries
 * correction_min_sub, correction_sub_factor and correction_reduce_trademark from the same row. The
 * two numbers go through DRUtility.Data.DBIntegerToFloat and the flag string through
 * BoolListStringToArray.
 */
using System;

namespace DRData
{
	/// <summary>
	/// <see cref="DRData.ELeaderSkillType">THE LEADER SKILL TYPE:DamageReduction</see> 
	/// </summary>
	public class DRDataLeaderSkillDamageReduction : DRDataLeaderSkill
	{
		#region DRDataLeaderSkillDamageReduction
		public DRDataLeaderSkillDamageReduction ( long id ) : base( id )
		{
		}
		#endregion
		
		#region DRDataLeaderSkillDamageReduction properties
		public float ReductionMin { get; private set; }

		public float ReductionFactor { get; private set; }

		public bool[] ReductionElementFlags { get; protected set; }
		#endregion
		

		#region DRDataLeaderSkill overrides
		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			DRDatabaseManager DRDBMgr = DRDatabaseManager.Instance;
			
			try 
			{
				// Reset because the base call's statement is still in the shared builder.
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT correction_min_sub , correction_sub_factor , correction_reduce_trademark ");
				CommandStatementBuilder.Append("FROM unit_leader_skills WHERE id = ");
				CommandStatementBuilder.Append(ID);
				
				using ( var LdrDataBaseReader = DRDBMgr.ExecuteQuery( CommandStatementBuilder.ToString() ) )
				{
					if( LdrDataBaseReader.HasRows ) 
					{
						int colIndex = 0;
						LdrDataBaseReader.Read();
						// Column order must match the SELECT: min, factor, then the flag string.
						// If a read throws, later properties stay unset.
						this.ReductionMin		= DRUtility.Data.DBIntegerToFloat(LdrDataBaseReader.GetInt32(colIndex)); colIndex++;
						this.ReductionFactor	= DRUtility.Data.DBIntegerToFloat(LdrDataBaseReader.GetInt32(colIndex)); colIndex++;
						this.ReductionElementFlags = DRUtility.Data.BoolListStringToArray(LdrDataBaseReader.GetString(colIndex)); colIndex++;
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
