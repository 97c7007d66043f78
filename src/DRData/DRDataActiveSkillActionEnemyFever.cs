/*
 * Enemy skill action with no fields of its own; both load steps pass straight to the shared enemy
 * skill base.
 */
using UnityEngine;

namespace DRData
{
	/// <summary>
	/// 狂热
	/// </summary>
	public class DRDataActiveSkillActionEnemyFever : DRDataActiveSkillActionEnemy
	{
		#region Constructors & Destructor

		/// <summary>
		/// Constructor
		/// </summary>
		public DRDataActiveSkillActionEnemyFever (long id): base (id)
		{}

		#endregion
		
		#region Properties 

		#endregion
		
		#region Public Methods
		
		public override void InitializeFromDB()
		{
			base.InitializeFromDB ();
		}

		public override void LinkDataReferences()
		{
			// The base returns early unless initialized, and otherwise resolves the drop set.
			base.LinkDataReferences ();
		}
		
		#endregion
	}
}
