using UnityEngine;
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// 加速
	/// </summary>
	public class DRDataActiveSkillActionEnemySpeedUp : DRDataActiveSkillActionEnemy, IDRDataChainActiveSkill
	{
		#region Constructors & Destructor

		/// <summary>
		/// Constructor
		/// </summary>
		public DRDataActiveSkillActionEnemySpeedUp (long id): base (id)
		{ }
		#endregion

		#region Properties IDRDataChainActiveSkill

		public float AmountChainless { get; private set; }

		public float? AmountChainBase { get; private set; }

		public float? AmountChainFactor { get; private set; }

		public bool[] ChainElementFlags { get; private set; }

		public bool[] ChainClassFlags { get; private set; }

		public int? ChainCount { get; private set; }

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
				CommandStatementBuilder.Append ("SELECT combo_condition_unit_trademark_ids , combo_condition_unit_class_ids , combo_condition_number , ");
				CommandStatementBuilder.Append ("acc_normal_value , acc_combo_base_value , acc_combo_value ");
				CommandStatementBuilder.Append ("FROM enemy_skills WHERE id = ");
				CommandStatementBuilder.Append (this.ID);

				SqliteDataReader rdr = dataBase.ExecuteQuery (CommandStatementBuilder.ToString ());
				if (rdr.HasRows) {
					int dataColumnIndex = 0;
					rdr.Read ();
					
					this.ChainElementFlags		= rdr.IsDBNull(dataColumnIndex) ? null : DRUtility.Data.BoolListStringToArray(rdr.GetString(dataColumnIndex)); dataColumnIndex ++; // comboConditionUnitTrademarkIds
					this.ChainClassFlags		= rdr.IsDBNull(dataColumnIndex) ? null : DRUtility.Data.BoolListStringToArray(rdr.GetString(dataColumnIndex)); dataColumnIndex ++; // comboConditionUnitClassIds
					this.ChainCount				= rdr.IsDBNull(dataColumnIndex) ? new int?() : rdr.GetInt32(dataColumnIndex); dataColumnIndex ++; // comboConditionNumber
					this.AmountChainless			= DRUtility.Data.DBIntegerToFloat(rdr.GetInt32(dataColumnIndex)); dataColumnIndex ++; // accNormalValue
					this.AmountChainBase			= rdr.IsDBNull(dataColumnIndex) ? new float?() : DRUtility.Data.DBIntegerToFloat(rdr.GetInt32(dataColumnIndex)); dataColumnIndex ++; // accComboBaseValue
					this.AmountChainFactor		= rdr.IsDBNull(dataColumnIndex) ? new float?() : DRUtility.Data.DBIntegerToFloat(rdr.GetInt32(dataColumnIndex)); dataColumnIndex ++; // accComboValue

				} else {
					#if UNITY_EDITOR
					Debug.LogWarning("---------- WARNING! DRDataActiveSkillActionEnemySpeedUp.InitializeFromDB() Can't find Enemy SpeedUp in DB. id: " + this.ID);
					#endif
				}
				rdr.Dispose ();
			} catch (System.Exception e) {
				#if UNITY_EDITOR
				Debug.LogError("---------- ERROR! DRDataActiveSkillActionEnemySpeedUp.InitializeFromDB() DB Reader Broken! id: " + this.ID + " error: " + e);
				#endif
			}
		}
		#endregion
	}

}
