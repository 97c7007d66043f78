using UnityEngine;
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// 护盾
	/// </summary>
	public class DRDataActiveSkillActionEnemyShield : DRDataActiveSkillActionEnemy, IDRDataChainActiveSkill
	{
		#region Constructors & Destructor

		/// <summary>
		/// Constructor
		/// </summary>
		public DRDataActiveSkillActionEnemyShield (long id): base (id)
		{ }

		#endregion

		#region Properties IDRDataChainActiveSkill

		public bool[] ShieldElementFlags { get; private set; }
		
		public float ShieldAmount { get; private set; }

		public float AmountChainless { get; private set; }

		public float? AmountChainBase { get; private set; }

		public float? AmountChainFactor { get; private set; }
		
		public bool[] ChainElementFlags { get; private set; }
		
		public bool[] ChainClassFlags { get; private set; }

		public int? ChainCount { get; private set; }

		public int? TargetCount { get; private set; }
		
		public bool IsChainable { get { return DRUtility.Data.IsSkillChainable (this); } }
		
		#endregion

		#region Public Methods

		public override void InitializeFromDB()
		{
			base.InitializeFromDB ();
			DRDatabaseManager dataBase = DRDatabaseManager.Instance;
			try {
				// build query statement
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append ("SELECT target_number , combo_condition_unit_trademark_ids , combo_condition_unit_class_ids , combo_condition_number , ");
				CommandStatementBuilder.Append ("dec_normal_turn , dec_combo_base_turn , dec_combo_combo_value , dec_percentage , dec_target_class ");
				CommandStatementBuilder.Append ("FROM enemy_skills WHERE id = ");
				CommandStatementBuilder.Append (this.ID);

				SqliteDataReader rdr = dataBase.ExecuteQuery (CommandStatementBuilder.ToString ());
				if (rdr.HasRows) {
					int dataColumnIndex = 0;
					rdr.Read ();

					this.TargetCount				= rdr.IsDBNull(dataColumnIndex) ? 0 : (int?)rdr.GetInt32(dataColumnIndex); dataColumnIndex ++; // targetNumber

					this.ChainElementFlags		= rdr.IsDBNull(dataColumnIndex) ? null : DRUtility.Data.BoolListStringToArray(rdr.GetString(dataColumnIndex)); dataColumnIndex ++; // comboConditionUnitTrademarkIds
					this.ChainClassFlags		= rdr.IsDBNull(dataColumnIndex) ? null : DRUtility.Data.BoolListStringToArray(rdr.GetString(dataColumnIndex)); dataColumnIndex ++; // comboConditionUnitClassIds
					this.ChainCount				= rdr.IsDBNull(dataColumnIndex) ? 0 : (int?)rdr.GetInt32(dataColumnIndex); dataColumnIndex ++; // comboConditionNumber

					this.AmountChainless			= DRUtility.Data.DBIntegerToFloat(rdr.GetInt32(dataColumnIndex)); dataColumnIndex ++; // decNormalValue
					this.AmountChainBase			= rdr.IsDBNull(dataColumnIndex) ? 0 : (float?)DRUtility.Data.DBIntegerToFloat(rdr.GetInt32(dataColumnIndex)); dataColumnIndex ++; // decComboBaseValue
					this.AmountChainFactor		= rdr.IsDBNull(dataColumnIndex) ? 0 : (float?)DRUtility.Data.DBIntegerToFloat(rdr.GetInt32(dataColumnIndex)); dataColumnIndex ++; // decComboValue

					this.ShieldAmount			= DRUtility.Data.DBIntegerToFloat(rdr.GetInt32(dataColumnIndex)); dataColumnIndex ++; // decPercentage

					this.ShieldElementFlags		= DRUtility.Data.BoolListStringToArray(rdr.GetString(dataColumnIndex)); dataColumnIndex ++; // decTargetClass

				} else {
					#if UNITY_EDITOR
					Debug.LogWarning("---------- WARNING! DRDataActiveSkillActionEnemyShield.InitializeFromDB() Can't find Enemy Shield in DB. id: " + this.ID);
					#endif
				}
				rdr.Dispose ();
			} catch (System.Exception e) {
				#if UNITY_EDITOR
				Debug.LogError("---------- ERROR! DRDataActiveSkillActionEnemyShield.InitializeFromDB() DB Reader Broken! id: " + this.ID + " error: " + e);
				#endif
			}
		}
		#endregion
	}
}
