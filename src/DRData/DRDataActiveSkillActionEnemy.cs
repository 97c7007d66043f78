using UnityEngine;
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// 敌人技能数据对象
	/// </summary>
	public abstract class DRDataActiveSkillActionEnemy : DRDataActiveSkillAction
	{
		#region Private Fields

		private long? _dropSetID;
		protected EEnemySkillType _type;
		protected DRDataDropSet _dropSet;

		#endregion

		#region Constructors & Destructor

		/// <summary>
		/// Constructor
		/// </summary>
		public DRDataActiveSkillActionEnemy (long id): base (id)
		{ }

		#endregion

		#region Properties

		public EEnemySkillType Type {
			get {
				if (!_initialized) {
					this.PostInitialize ();
				}
				return _type;
			}
		}

		public DRDataDropSet DropSet {
			get {
				if (!_initialized) {
					this.PostInitialize ();
				}
				return _dropSet;
			}
		}

		#endregion

		#region Public Methods

		public override void InitializeFromDB()
		{
			base.InitializeFromDB ();
			DRDatabaseManager dataBase = DRDatabaseManager.Instance;
			try {
				// build query statement
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append ("SELECT name , description , kind , skill_effect , skill_motion , enemy_drop_items_sets_id ");
				CommandStatementBuilder.Append ("FROM enemy_skills WHERE id = ");
				CommandStatementBuilder.Append (this.ID);

				SqliteDataReader rdr = dataBase.ExecuteQuery (CommandStatementBuilder.ToString ());
				if (rdr.HasRows) {
					int dataColumnIndex = 0;
					rdr.Read ();

					this._name = rdr.IsDBNull (dataColumnIndex) ? null : rdr.GetString (dataColumnIndex);
					dataColumnIndex++; // name
					this._description = rdr.IsDBNull (dataColumnIndex) ? null : rdr.GetString (dataColumnIndex);
					dataColumnIndex++; // description
					this._type = (EEnemySkillType)rdr.GetInt32 (dataColumnIndex);
					dataColumnIndex++; // kind
					this._effectID = rdr.IsDBNull (dataColumnIndex) ? 0 : rdr.GetInt32 (dataColumnIndex);
					dataColumnIndex++; // skillEffect
					this._motion = (ESkillMotion)rdr.GetInt32 (dataColumnIndex);
					dataColumnIndex++; // skillMotion
					this._dropSetID = rdr.IsDBNull (dataColumnIndex) ? new long?() : rdr.GetInt64 (dataColumnIndex);
					dataColumnIndex++; // dropSetID
				} else {
					#if UNITY_EDITOR
					Debug.LogWarning("---------- WARNING! DRDataActiveSkillActionEnemy.InitializeFromDB() Can't find enemy skill in DB. id: " + this.ID);
					#endif
				}
				rdr.Dispose ();
			} catch (System.Exception e) {
				#if UNITY_EDITOR
				Debug.LogError("---------- ERROR! DRDataActiveSkillActionEnemy.InitializeFromDB() DB Reader Broken! id: " + this.ID + " error: " + e);
				#endif
			}
        }

		public override void LinkDataReferences()
		{
			if (!_initialized)
				return;

			base.LinkDataReferences ();
			DRDataManager dataManager = DRDataManager.Instance;

			// set drop set
			this._dropSet = this._dropSetID.HasValue ? dataManager.UnitManager.GetDropSet (this._dropSetID.Value) : null;
		}

        #endregion
    }
}
