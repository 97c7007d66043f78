/*
 * Leader skill variant that keeps the base class loading unchanged. It adds NumCharges, whose
 * private setter lets only this class assign it.
 */
namespace DRData
{
	/// <summary>
	/// <see cref="DRData.ELeaderSkillType">THE LEADER SKILL TYPE:InitialCharge</see> 
	/// </summary>
	public class DRDataLeaderSkillInitialCharge : DRDataLeaderSkill
	{
		#region DRDataLeaderSkillInitialCharge
		public DRDataLeaderSkillInitialCharge ( long id ) : base( id )
		{
		}
		#endregion
		
		#region DRDataLeaderSkillInitialCharge properties
		public int NumCharges { get; private set; }
		#endregion

	}
}
