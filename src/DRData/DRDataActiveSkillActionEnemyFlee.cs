/*
 * Enemy skill action that adds no data; loading and linking rely wholly on the shared enemy skill
 * base.
 */
using UnityEngine;

namespace DRData
{
	/// <summary>
	/// 逃跑
	/// </summary>
	public class DRDataActiveSkillActionEnemyFlee : DRDataActiveSkillActionEnemy
	{
		#region Constructors & Destructor

		/// <summary>
		/// Constructor
		/// </summary>
		public DRDataActiveSkillActionEnemyFlee (long id): base (id)
		{}

		#endregion
		
		#region Properties 

		#endregion
		
		#region Public Methods
		
		public override void InitializeFromDB()
		{
			// Reads only the common enemy_skills columns, such as kind, motion and drop set ID.
			base.InitializeFromDB ();
		}

		public override void LinkDataReferences()
		{
			base.LinkDataReferences ();
		}
		
		#endregion
	}
}
