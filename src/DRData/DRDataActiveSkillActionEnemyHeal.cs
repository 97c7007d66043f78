using UnityEngine;
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// 回复
	/// </summary>
	public class DRDataActiveSkillActionEnemyHeal : DRDataActiveSkillActionEnemy, IDRDataChainActiveSkill
	{
		#region Constructors & Destructor

		/// <summary>
		/// Constructor
		/// </summary>
		public DRDataActiveSkillActionEnemyHeal (long id): base (id)
		{ }

		#endregion

		#region Properties IDRDataHealActiveSkill & IDRDataChainActiveSkill

		public EAmountType AmountType { get; private set; }

		public bool[] ChainElementFlags { get; private set; }

        public bool[] ChainClassFlags { get; private set; }

		public int? ChainCount { get; private set; }

		public float AmountChainless { get; private set; }

		public float? AmountChainBase { get; private set; }

		public float? AmountChainFactor { get; private set; }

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
				CommandStatementBuilder.Append ("rec_fix_normal_value , rec_fix_combo_base_value , rec_fix_combo_combo_value , ");
				CommandStatementBuilder.Append ("rec_percentage_normal_value , rec_percentage_combo_base_value ");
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

					float? normalValue			= rdr.IsDBNull(dataColumnIndex) ? new float?() : (float)rdr.GetInt32(dataColumnIndex); dataColumnIndex ++; // recFixNormalValue
					float? comboBaseValue		= rdr.IsDBNull(dataColumnIndex) ? new float?() : (float)rdr.GetInt32(dataColumnIndex); dataColumnIndex ++; // recFixComboBaseValue
					float? comboValue			= rdr.IsDBNull(dataColumnIndex) ? new float?() : DRUtility.Data.DBIntegerToFloat(rdr.GetInt32(dataColumnIndex)); dataColumnIndex ++; // recFixComboComboValue
					float? ratioNormalValue		= rdr.IsDBNull(dataColumnIndex) ? new float?() : DRUtility.Data.DBIntegerToFloat(rdr.GetInt32(dataColumnIndex)); dataColumnIndex ++; // recPercentageNormalValue
					float? ratioComboBaseValue	= rdr.IsDBNull(dataColumnIndex) ? new float?() : DRUtility.Data.DBIntegerToFloat(rdr.GetInt32(dataColumnIndex)); dataColumnIndex ++; // recPercentageComboBaseValue

					if(normalValue.HasValue || comboBaseValue.HasValue || comboValue.HasValue) {
						// is fixed?
						this.AmountType				= EAmountType.Fixed;
						this.AmountChainless			= normalValue.GetValueOrDefault();
						this.AmountChainBase			= comboBaseValue;
						this.AmountChainFactor		= comboValue;
					} else {
						// then ratio
						this.AmountType				= EAmountType.Ratio;
						this.AmountChainless			= ratioNormalValue.Value;
						this.AmountChainBase			= ratioComboBaseValue;
					}
				} else {
					#if UNITY_EDITOR
					Debug.LogWarning("---------- WARNING! DRDataActiveSkillActionEnemyHeal.InitializeFromDB() Can't find Enemy Heal in DB. id: " + this.ID);
					#endif
				}
				rdr.Dispose ();
			} catch (System.Exception e) {
				#if UNITY_EDITOR
				Debug.LogError("---------- ERROR! DRDataActiveSkillActionEnemyHeal.InitializeFromDB() DB Reader Broken! id: " + this.ID + " error: " + e);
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
