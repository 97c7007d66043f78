using UnityEngine;
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// Enhancement Cancel
	/// </summary>
	public class DRDataActiveSkillActionEnemyEnhancementCancel : DRDataActiveSkillActionEnemy
	{
		#region Private Fields
		
		private float? _shieldWeakeningRatio;
		private float? _reinforceAttackWeakeningRatio;
		
		#endregion

		#region Constructors & Destructor

		/// <summary>
		/// Constructor
		/// </summary>
		public DRDataActiveSkillActionEnemyEnhancementCancel (long id): base (id)
		{ }
		#endregion

		#region Properties
		public bool[] ShieldCancelTargetElementFlags { get; private set; }
		
		public bool[] ReinforceAttackCancelTargetElementFlags { get; private set; }
		
		public bool[] ReinforceAttackCancelTargetClassFlags { get; private set; }

		public EConditionType ReinforceAttackCancelConditionType { get; private set; }

		public bool IsShieldWeakening { get; private set; }

		public float ShieldWeakeningRatio { get; private set; }

		public bool IsReinforceAttackWeakening { get; private set; }

		public float ReinforceAttackWeakeningRatio { get; private set; }

		#endregion

		#region Public Methods

		public override void InitializeFromDB()
		{
			base.InitializeFromDB ();
			DRDatabaseManager dataBase = DRDatabaseManager.Instance;
			try {
				// build query statement
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append ("SELECT shield_cancel_trademark_ids , ");
				CommandStatementBuilder.Append ("reinforce_attack_cancel_trademark_ids , reinforce_attack_cancel_class_ids , reinforce_attack_cancel_target_type , ");
				CommandStatementBuilder.Append ("barrier_defense_coefficient_1 , barrier_defense_coefficient_2 ");
				CommandStatementBuilder.Append ("FROM enemy_skills WHERE id = ");
				CommandStatementBuilder.Append (this.ID);

				SqliteDataReader rdr = dataBase.ExecuteQuery (CommandStatementBuilder.ToString ());
				if (rdr.HasRows) {
					int dataColumnIndex = 0;
					rdr.Read ();
					
					this.ShieldCancelTargetElementFlags			= rdr.IsDBNull(dataColumnIndex) ? null : DRUtility.Data.BoolListStringToArray(rdr.GetString(dataColumnIndex)); dataColumnIndex ++; // shieldCancelTrademarkIds
					this.ReinforceAttackCancelTargetElementFlags	= rdr.IsDBNull(dataColumnIndex) ? null : DRUtility.Data.BoolListStringToArray(rdr.GetString(dataColumnIndex)); dataColumnIndex ++; // reinforceAttackCancelTrademarkIds
					this.ReinforceAttackCancelTargetClassFlags	= rdr.IsDBNull(dataColumnIndex) ? null : DRUtility.Data.BoolListStringToArray(rdr.GetString(dataColumnIndex)); dataColumnIndex ++; // reinforceAttackCancelClassIds
					this.ReinforceAttackCancelConditionType		= rdr.IsDBNull(dataColumnIndex) ? EConditionType.None : (EConditionType)rdr.GetInt32(dataColumnIndex); dataColumnIndex ++; // reinforceAttackCancelTargetType

					this._shieldWeakeningRatio					= rdr.IsDBNull(dataColumnIndex) ? new float?() : DRUtility.Data.DBIntegerToFloat(rdr.GetInt32(dataColumnIndex)); dataColumnIndex ++; // barrierDefenseCoefficient1
					this._reinforceAttackWeakeningRatio			= rdr.IsDBNull(dataColumnIndex) ? new float?() : DRUtility.Data.DBIntegerToFloat(rdr.GetInt32(dataColumnIndex)); dataColumnIndex ++; // barrierDefenseCoefficient2

					// compute weakenings?
					if(!this._shieldWeakeningRatio.HasValue) {
						this.IsShieldWeakening = false;
					} else {
						this.IsShieldWeakening = true;
						this.ShieldWeakeningRatio = this._shieldWeakeningRatio.Value;
					}
					
					if(!this._reinforceAttackWeakeningRatio.HasValue) {
						this.IsReinforceAttackWeakening = false;
					} else {
						this.IsReinforceAttackWeakening = true;
						this.ReinforceAttackWeakeningRatio = this._reinforceAttackWeakeningRatio.Value;
					}
				} else {
					#if UNITY_EDITOR
					Debug.LogWarning("---------- WARNING! DRDataActiveSkillActionEnemyEnhancementCancel.InitializeFromDB() Can't find EnhancementCancel in DB. id: " + this.ID);
					#endif
				}
				rdr.Dispose ();
			} catch (System.Exception e) {
				#if UNITY_EDITOR
				Debug.LogError("---------- ERROR! DRDataActiveSkillActionEnemyEnhancementCancel.InitializeFromDB() DB Reader Broken! id: " + this.ID + " error: " + e);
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
