using UnityEngine;
using Mono.Data.Sqlite;

namespace DRData
{
	/// <summary>
	/// 护罩
	/// </summary>
	public class DRDataActiveSkillActionEnemyBarrier : DRDataActiveSkillActionEnemy
	{
		#region Private Fields

		// decompress from integer
		private int _barrierLifeFixed;
		private float _barrierLifeCoefficient1;
		private float _barrierLifeCoefficient2;
		private int _barrierDefenseFixed;
		private float _barrierDefenseCoefficient1;
		private float _barrierDefenseCoefficient2;

		#endregion

		#region Constructors & Destructor

		/// <summary>
		/// Constructor
		/// </summary>
		public DRDataActiveSkillActionEnemyBarrier (long id): base (id)
		{ }
		#endregion

		#region Properties

		public float EffectiveTime { get; private set; }

		public EBarrierPositionType BarrierPositionType { get; private set; }

		public float BarrierRadius { get; private set; }

		public float OffsetX { get; private set; }

		public float OffsetY { get; private set; }

		public float EffectSize { get; private set; }

		public bool IsEndlessEffectiveTime { get; private set; }

		public bool IsUnbreakable { get; private set; }

		#endregion

		#region Public Methods

		public override void InitializeFromDB()
		{
			base.InitializeFromDB ();
			DRDatabaseManager dataBase = DRDatabaseManager.Instance;
			try {
				// build query statement
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append ("SELECT effective_time , barrier_life_fixed , barrier_life_coefficient_1 , barrier_life_coefficient_2 , ");
				CommandStatementBuilder.Append ("barrier_defense_fixed , barrier_defense_coefficient_1 , barrier_defense_coefficient_2 , barrier_position_type , barrier_radius , ");
				CommandStatementBuilder.Append ("barrier_offset_x , barrier_offset_y , effect_size ");
				CommandStatementBuilder.Append ("FROM enemy_skills WHERE id = ");
				CommandStatementBuilder.Append (this.ID);

				SqliteDataReader rdr = dataBase.ExecuteQuery (CommandStatementBuilder.ToString ());
				if (rdr.HasRows) {
					int dataColumnIndex = 0;
					rdr.Read ();

					int effectiveTimeInt = rdr.GetInt32 (dataColumnIndex);
					dataColumnIndex++; // effectiveTime
					this._barrierLifeFixed = rdr.GetInt32 (dataColumnIndex);
					dataColumnIndex++; // barrierLifeFixed
					this._barrierLifeCoefficient1 = DRUtility.Data.DBIntegerToFloat (rdr.GetInt32 (dataColumnIndex));
					dataColumnIndex++; // barrierLifeCoefficient1
					this._barrierLifeCoefficient2 = DRUtility.Data.DBIntegerToFloat (rdr.GetInt32 (dataColumnIndex));
					dataColumnIndex++; // barrierLifeCoefficient2
					this._barrierDefenseFixed = rdr.GetInt32 (dataColumnIndex);
					dataColumnIndex++; // barrierDefenseFixed
					this._barrierDefenseCoefficient1 = DRUtility.Data.DBIntegerToFloat (rdr.GetInt32 (dataColumnIndex));
					dataColumnIndex++; // barrierDefenseCoefficient1
					this._barrierDefenseCoefficient2 = DRUtility.Data.DBIntegerToFloat (rdr.GetInt32 (dataColumnIndex));
					dataColumnIndex++; // barrierDefenseCoefficient2
					this.BarrierPositionType = (EBarrierPositionType)rdr.GetInt32 (dataColumnIndex);
					dataColumnIndex++; // barrierPositionType
					this.BarrierRadius = DRUtility.Data.DBIntegerToFloat (rdr.GetInt32 (dataColumnIndex));
					dataColumnIndex++; // barrierRadius
					this.OffsetX = DRUtility.Data.DBIntegerToFloat (rdr.GetInt32 (dataColumnIndex));
					dataColumnIndex++; // offsetX
					this.OffsetY = DRUtility.Data.DBIntegerToFloat (rdr.GetInt32 (dataColumnIndex));
					dataColumnIndex++; // offsetY
					this.EffectSize = DRUtility.Data.DBIntegerToFloat (rdr.GetInt32 (dataColumnIndex));
					dataColumnIndex++; // effectSize
					this.EffectiveTime = DRUtility.Data.DBIntegerToFloat (effectiveTimeInt);
					if (effectiveTimeInt == 0) {
						this.IsEndlessEffectiveTime = true;
					} else {
						this.IsEndlessEffectiveTime = false;
					}
					if (_barrierLifeFixed == 0) {
						this.IsUnbreakable = true;
					} else {
						this.IsUnbreakable = false;
					}
				} else {
					#if UNITY_EDITOR
					Debug.LogWarning("---------- WARNING! DRDataActiveSkillActionEnemyBarrier.InitializeFromDB() Can't find Barrier in DB. id: " + this.ID);
					#endif
				}
				rdr.Dispose ();
			} catch (System.Exception e) {
				#if UNITY_EDITOR
				Debug.LogError("---------- ERROR! DRDataActiveSkillActionEnemyBarrier.InitializeFromDB() DB Reader Broken! id: " + this.ID + " error: " + e);
				#endif
			}
		}

		public override void LinkDataReferences()
		{
			base.LinkDataReferences ();
		}

		/// <summary>
		/// 获取护罩生命
		/// </summary>
		public int GetBarrierLife(int enemyLevel)
		{
			// GetBarrierLife =						(int)amount	 
			//	(int)amount:Barrier HP（取得比例按照小数点计算）

			float ans = 0.0f;
			ans = this._barrierLifeFixed * this._barrierLifeCoefficient1 + (enemyLevel - 1) * this._barrierLifeFixed * this._barrierLifeCoefficient2;

			return (int)ans;
		}

		/// <summary>
		/// 获取护罩防御
		/// </summary>
		public int GetBarrierDefense(int enemyLevel)
		{
			// GetBarrierDefense =					(int)amount	 
			//	(int)amount:Barrier 防御力（取得比例按照小数点计算）

			float ans = 0.0f;
			ans = this._barrierDefenseFixed - 1.0f + this._barrierDefenseCoefficient1 + (enemyLevel - 1) * _barrierDefenseCoefficient2 * (this._barrierDefenseFixed - 1.0f);

			return (int)ans;
		}
		#endregion
	}

}
