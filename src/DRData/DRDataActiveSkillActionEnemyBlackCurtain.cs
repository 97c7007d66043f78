using UnityEngine;
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// 黑幕
	/// </summary>
	public class DRDataActiveSkillActionEnemyBlackCurtain : DRDataActiveSkillActionEnemy
	{
		#region Constructors & Destructor

		/// <summary>
		/// Constructor
		/// </summary>
		public DRDataActiveSkillActionEnemyBlackCurtain (long id): base (id)
		{
		}
		#endregion

		#region Properties

		public float EffectiveTime { get; private set; }

		#endregion

		#region Public Methods

		public override void InitializeFromDB()
		{
			base.InitializeFromDB ();
			DRDatabaseManager dataBase = DRDatabaseManager.Instance;
			try {
				// build query statement
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append ("SELECT effective_time ");
				CommandStatementBuilder.Append ("FROM enemy_skills WHERE id = ");
				CommandStatementBuilder.Append (this.ID);

				SqliteDataReader rdr = dataBase.ExecuteQuery (CommandStatementBuilder.ToString ());
				if (rdr.HasRows) {
					int dataColumnIndex = 0;
					rdr.Read ();
					this.EffectiveTime		= rdr.IsDBNull(dataColumnIndex) ? 0 : DRUtility.Data.DBIntegerToFloat(rdr.GetInt32(dataColumnIndex)); dataColumnIndex ++; // effectiveTime
				} else {
					#if UNITY_EDITOR
					Debug.LogWarning("---------- WARNING! DRDataActiveSkillActionEnemyBlackCurtain.InitializeFromDB() Can't find BlackCurtain in DB. id: " + this.ID);
					#endif
				}
				rdr.Dispose ();
			} catch (System.Exception e) {
				#if UNITY_EDITOR
				Debug.LogError("---------- ERROR! DRDataActiveSkillActionEnemyBlackCurtain.InitializeFromDB() DB Reader Broken! id: " + this.ID + " error: " + e);
				#endif
			}
		}

		public override void LinkDataReferences()
		{
			base.LinkDataReferences ();
		}
		#endregion
	}

}
