using UnityEngine;
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// 技能减少
	/// </summary>
	public class DRDataActiveSkillActionEnemyDecreaseSkill : DRDataActiveSkillActionEnemy
	{
		#region Constructors & Destructor

		/// <summary>
		/// Constructor
		/// </summary>
		public DRDataActiveSkillActionEnemyDecreaseSkill (long id): base (id)
		{}

		#endregion
		
		#region Properties
		public bool[] TargetElementFlags { get; private set; }
		
		public bool[] TargetClassFlags { get; private set; }

		public EConditionType ConditionType { get; private set; }

		public float DecreaseAmount { get; private set; }

		public EElement Element { get; private set; }

		public bool[] ChainElementFlags { get; private set; }

		public bool[] ChainClassFlags { get; private set; }

		public int? ChainCount { get; private set; }

		public float AmountChainless { get; private set; }

		public float AmountChainlessFactor { get; private set; }

		public float? AmountChainBase { get; private set; }

		public float? AmountChainFactor { get; private set; }
		
		#endregion
		
		#region Public Methods
		
		public override void InitializeFromDB()
		{
			base.InitializeFromDB ();
			DRDatabaseManager dataBase = DRDatabaseManager.Instance;
			try {
				// build query statement
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append ("SELECT target_unit_class_ids , target_unit_trademark_ids , target_type , target_number , ");
				CommandStatementBuilder.Append ("damage_unit_trademark , damage_normal_value_fixed , damage_normal_value_ratio ");
				CommandStatementBuilder.Append ("FROM enemy_skills WHERE id = ");
				CommandStatementBuilder.Append (this.ID);

				SqliteDataReader rdr = dataBase.ExecuteQuery (CommandStatementBuilder.ToString ());
				if (rdr.HasRows) {
					int dataColumnIndex = 0;
					rdr.Read ();
					
					this.TargetClassFlags		= rdr.IsDBNull(dataColumnIndex) ? null : DRUtility.Data.BoolListStringToArray(rdr.GetString(dataColumnIndex)); dataColumnIndex ++; // targetClassIds
					this.TargetElementFlags		= rdr.IsDBNull(dataColumnIndex) ? null : DRUtility.Data.BoolListStringToArray(rdr.GetString(dataColumnIndex)); dataColumnIndex ++; // targetTrademarkIds
					this.ConditionType			= rdr.IsDBNull(dataColumnIndex) ? EConditionType.None : (EConditionType)rdr.GetInt32(dataColumnIndex); dataColumnIndex ++; // targetType
					this.DecreaseAmount			= rdr.IsDBNull(dataColumnIndex) ? 0 : rdr.GetInt32(dataColumnIndex); dataColumnIndex ++; // targetNumber
					this.Element				= rdr.IsDBNull(dataColumnIndex) ? EElement.None : (EElement)rdr.GetInt32(dataColumnIndex); dataColumnIndex ++; // element
					this.AmountChainless			= rdr.IsDBNull(dataColumnIndex) ? 0 : rdr.GetInt32(dataColumnIndex); dataColumnIndex ++; // damageNormalValueFixed
					this.AmountChainlessFactor	= rdr.IsDBNull(dataColumnIndex) ? 0 : DRUtility.Data.DBIntegerToFloat(rdr.GetInt32(dataColumnIndex)); dataColumnIndex ++; // damageNormalValueRatio

				} else {
					#if UNITY_EDITOR
					Debug.LogWarning("---------- WARNING! DRDataActiveSkillActionEnemyDecreaseSkill.InitializeFromDB() Can't find DecreaseSkill in DB. id: " + this.ID);
					#endif
				}
				rdr.Dispose ();
			} catch (System.Exception e) {
				#if UNITY_EDITOR
				Debug.LogError("---------- ERROR! DRDataActiveSkillActionEnemyDecreaseSkill.InitializeFromDB() DB Reader Broken! id: " + this.ID + " error: " + e);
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
