using UnityEngine;
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// 属性伤害数据对象
	/// </summary>
	public class DRDataActiveSkillActionEnemyDamage : DRDataActiveSkillActionEnemy, IDRDataChainActiveSkill
	{
		#region Constructors & Destructor

		/// <summary>
		/// Constructor
		/// </summary>
		public DRDataActiveSkillActionEnemyDamage (long id): base (id)
		{ }
		#endregion

		#region Properties IDRDataChainCount & IDRDataChainActiveSkill

		public EElement Element { get; private set; }

		public bool[] ChainElementFlags { get; private set; }

		public bool[] ChainClassFlags { get; private set; }

		public int? ChainCount { get; private set; }

		public float AmountChainless { get; private set; }

		public float AmountChainlessFactor { get; private set; }

		public float? AmountChainBase { get; private set; }

		public float? AmountChainFactor { get; private set; }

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
				CommandStatementBuilder.Append ("SELECT damage_unit_trademark , combo_condition_unit_trademark_ids , combo_condition_unit_class_ids , ");
				CommandStatementBuilder.Append ("combo_condition_number , damage_normal_value_fixed , damage_normal_value_ratio , ");
				CommandStatementBuilder.Append ("damage_combo_base_value , damage_combo_combo_value ");
				CommandStatementBuilder.Append ("FROM enemy_skills WHERE id = ");
				CommandStatementBuilder.Append (this.ID);

				SqliteDataReader rdr = dataBase.ExecuteQuery (CommandStatementBuilder.ToString ());
				if (rdr.HasRows) {
					int dataColumnIndex = 0;
					rdr.Read ();
					
					this.Element				= (EElement)rdr.GetInt32 (dataColumnIndex); dataColumnIndex ++; // element
					this.ChainElementFlags		= rdr.IsDBNull(dataColumnIndex) ? null : DRUtility.Data.BoolListStringToArray(rdr.GetString(dataColumnIndex)); dataColumnIndex ++; // comboConditionUnitTrademarkIds
					this.ChainClassFlags		= rdr.IsDBNull(dataColumnIndex) ? null : DRUtility.Data.BoolListStringToArray(rdr.GetString(dataColumnIndex)); dataColumnIndex ++; // comboConditionUnitClassIds
					this.ChainCount				= rdr.IsDBNull(dataColumnIndex) ? 0 : (int?)rdr.GetInt32(dataColumnIndex); dataColumnIndex ++; // comboConditionNumber
					this.AmountChainless			= rdr.GetInt32(dataColumnIndex); dataColumnIndex ++; // damageNormalValueFixed
					this.AmountChainlessFactor	= DRUtility.Data.DBIntegerToFloat(rdr.GetInt32(dataColumnIndex)); dataColumnIndex ++; // damageNormalValueRatio
					this.AmountChainBase			= rdr.IsDBNull(dataColumnIndex) ? 0 : (float?)DRUtility.Data.DBIntegerToFloat(rdr.GetInt32(dataColumnIndex)); dataColumnIndex ++; // damageComboBaseValue
					this.AmountChainFactor		= rdr.IsDBNull(dataColumnIndex) ? 0 : (float?)DRUtility.Data.DBIntegerToFloat(rdr.GetInt32(dataColumnIndex)); dataColumnIndex ++; // damageComboComboValue

					if (this.ChainElementFlags != null && this.ChainElementFlags.Length != 6) {
						#if UNITY_EDITOR
						Debug.LogError ("chain element flags' size is not 6! skillID: " + this.ID);
						#endif
					}
					if (this.ChainClassFlags != null && this.ChainClassFlags.Length != 17) {
						#if UNITY_EDITOR
						Debug.LogError ("chain class flags' size is not 17! skillID: " + this.ID);
						#endif
					}
				} else {
					#if UNITY_EDITOR
					Debug.LogWarning("---------- WARNING! DRDataActiveSkillActionEnemyDamage.InitializeFromDB() Can't find Enemy Damage in DB. id: " + this.ID);
					#endif
				}
				rdr.Dispose ();
			} catch (System.Exception e) {
				#if UNITY_EDITOR
				Debug.LogError("---------- ERROR! DRDataActiveSkillActionEnemyDamage.InitializeFromDB() DB Reader Broken! id: " + this.ID + " error: " + e);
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
