/*
 * Loads a damage-dealing player skill from unit_skills. This covers target filters, fixed and
 * ratio amounts, element, damage factor and minimum, HP-based correction factors, death animation,
 * an optional summon and an optional recovery part. During loading only the effective-range ID is
 * stored. LinkDataReferences resolves that ID to a DRDataEffectivePattern, and
 * PositionEffectiveLevels reads through it. Summon state and the recovery kind are derived from
 * nullable columns once the row has been read.
 */
using System;
using System.Text;
using static DRUtility;

namespace DRData
{
	/// <summary>
	/// 再現用アクティブスキルのスキル効果を保持します。
	/// </summary>
	public class DRDataActiveSkillActionPlayerDamage : DRDataActiveSkillActionPlayer
	{
		/// <summary>
		/// 効果範囲ID
		/// </summary>
		private long? _effectivePatternID;

		/// <summary>
		/// 効果範囲
		/// </summary>
		private DRDataEffectivePattern _effectivePattern;
		
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="id">スキル効果ID。</param>
		public DRDataActiveSkillActionPlayerDamage (long id) : base(id)
		{
		}
		
		// ==================================================
		// 公開プロパティ

		/// <summary>
		/// 影響力値 固定
		/// </summary>
		public int AmountFixed {
			get ;
			private set ;
		}

		/// <summary>
		/// 影響力値 倍率
		/// </summary>
		public float AmountFactor {
			get ;
			private set ;
		}

		/// <summary>
		/// ダメージ属性
		/// </summary>
		public EElement Element {
			get;
			private set;
		}
		
		/// <summary>
		/// ダメージ補正発動フラグ
		/// </summary>
		public bool[] ModifierFlags {
			get ;
			private set ;
		}

		/// <summary>
		/// HP割合低
		/// </summary>
		public float? FactorHPLow {
			get ;
			private set ;
		}

		/// <summary>
		/// HP割合高
		/// </summary>
		public float? FactorHPHigh {
			get ;
			private set ;
		}

		/// <summary>
		/// 死亡演出
		/// </summary>
		public EDeathAnimation DeathAnimation {
			get ;
			private set ;
		}
		
		/// <summary>
		/// 味方属性フラグ。
		/// </summary>
		public bool[] TargetElementFlags {
			get;
			private set;
		}
		
		/// <summary>
		/// 味方種別フラグ。
		/// </summary>
		public bool[] TargetClassFlags {
			get;
			private set;
		}

		/// <summary>
		/// 状態異常
		/// </summary>
		public EConditionType ConditionType {
			get ;
			protected set ;
		}

		/// <summary>
		/// ダメージ倍率
		/// </summary>
		public float? DamageFactor {
			get ;
			private set ;
		}

		/// <summary>
		/// 最低保証
		/// </summary>
		public int DamageMin {
			get;
			private set;
		}

		/// <summary>
		/// 効果範囲レベル
		/// </summary>
		public int[] PositionEffectiveLevels {
			get
			{
				// The pattern is null until LinkDataReferences has run, and it stays null when
				// effective_range_id is NULL.
				if (this._effectivePattern == null) 
				{ 
					return null; 
				}
				return this._effectivePattern.PositionEffectiveLevels;
			}
		}

		/// <summary>
		/// 召喚フラグ
		/// </summary>
		public bool IsSummon {
			get;
			private set;
		}

		/// <summary>
		/// 召喚ID
		/// </summary>
		public int? SummonID {
			get ;
			private set ;
		}

		/// <summary>
		/// 回復量の種類
		/// </summary>
		public EAmountType AmountType {
			get ;
			private set ;
		}
		
		/// <summary>
		/// HP固定回復
		/// </summary>
		public int Recover {
			get ;
			private set ;
		}
		
		/// <summary>
		/// HP割合回復
		/// </summary>
		public float RecoverPercentage {
			get ;
			private set ;
		}

		/// <summary>
		/// HPが0になったときに召喚演出を使用しない
		/// </summary>
		public bool DisableSummonImage {
			get ;
			private set ;
		}

		// --------------------------------------------------
		// メソッド

		/// <summary>
		/// データベースからデータを初期化します。
		/// </summary>
		public override void InitializeFromDB ()
		{
			base.InitializeFromDB ();
			
			DRDatabaseManager mgr = DRDatabaseManager.Instance;
			try
			{
				this.CommandStatementBuilder.Length = 0;
				// Seventeen columns, read strictly in this order by the index i below.
				this.CommandStatementBuilder.Append ("SELECT target_class , target_trademark , target_number , ");
				this.CommandStatementBuilder.Append ("damage_value_fixed , damage_value_ratio , damage_trademark , damage_factor , damage_characteristic , damage_minimum , ");
				this.CommandStatementBuilder.Append ("effective_range_id , correction_pinch_hp , correction_enough_hp , death_motion , god_summon_id , ");
				this.CommandStatementBuilder.Append ("recover , recover_percentage , disable_summon_image ");
				this.CommandStatementBuilder.Append ("FROM unit_skills WHERE id = ");
				this.CommandStatementBuilder.Append (this.ID);
				
				var reader = mgr.ExecuteQuery (this.CommandStatementBuilder.ToString ());
				if (reader.HasRows) {
					int i = 0;

					//回復
					int? recover = null;
					// The recovery values stay nullable until the kind is chosen, so a missing
					// column can be told apart from a stored 0.
					float? recoverPercentage = null;

					reader.Read ();
					// NULL flag columns leave the target arrays null. ConditionType falls back to
					// Or.
					this.TargetClassFlags = reader.IsDBNull (i) ? null : Data.BoolListStringToArray (reader.GetString (i)); i++;
					this.TargetElementFlags = reader.IsDBNull (i) ? null : Data.BoolListStringToArray (reader.GetString (i)); i++;
					this.ConditionType = reader.IsDBNull( i ) ? EConditionType.Or : (EConditionType)reader.GetInt32( i ); i ++ ;

					// damage_value_fixed and damage_value_ratio become the two amounts. The ratio
					// goes through DBIntegerToFloat.
					this.AmountFixed = reader.GetInt32 (i); i++;
					this.AmountFactor = Data.DBIntegerToFloat (reader.GetInt32 (i)); i++;
					// damage_trademark is cast straight to EElement.
					this.Element = (EElement)reader.GetInt32 (i); i++;
					 
					this.DamageFactor = reader.IsDBNull (i) ? null : (float?)Data.DBIntegerToFloat ( reader.GetInt32 ( i ) ); i ++;
					// damage_characteristic holds the modifier flags.
					this.ModifierFlags = Data.BoolListStringToArray (reader.GetString (i)); i++;
					// A NULL damage_minimum gives a minimum of 1.
					this.DamageMin = reader.IsDBNull (i) ? 1 : reader.GetInt32 (i); i++;
					// Only the ID is kept here. The pattern object is looked up in
					// LinkDataReferences.
					this._effectivePatternID = reader.IsDBNull (i) ? null : (long?)reader.GetInt64 (i); i++;
					// correction_pinch_hp and correction_enough_hp map to the low and high HP
					// factors. NULL keeps each of them null.
					this.FactorHPLow = reader.IsDBNull (i) ? null : (float?)Data.DBIntegerToFloat (reader.GetInt32 (i)); i++;
					this.FactorHPHigh = reader.IsDBNull (i) ? null : (float?)Data.DBIntegerToFloat (reader.GetInt32 (i)); i++;
					this.DeathAnimation = (EDeathAnimation)reader.GetInt32 (i); i++;
					// god_summon_id. A non-null value makes IsSummon true below.
					this.SummonID = reader.IsDBNull (i) ? null : (int?)reader.GetInt32 (i); i++;
					recover = reader.IsDBNull (i) ? null : (int?)reader.GetInt32 (i); i++;
					recoverPercentage = reader.IsDBNull (i) ? null : (float?)Data.DBIntegerToFloat (reader.GetInt32 (i)); i++;
					// A NULL disable_summon_image gives false.
					this.DisableSummonImage = reader.IsDBNull (i) ? false : Data.DBIntegerToBool (reader.GetInt32 (i)); i++;

					//召喚の場合の処理
					this.IsSummon = SummonID != null ? true : false;

					//回復量種類の算出
					if(recover == null && recoverPercentage == null) 
					{
						// Neither recovery column is set, so the kind is None and both amounts are
						// 0.
						this.AmountType = EAmountType.None;
						this.Recover = 0;
						this.RecoverPercentage = 0;
					}
					else if(recover != null)
					{
						// A fixed amount wins when present, and any percentage is still kept. For
						// example, recover 500 with a NULL recover_percentage gives Fixed, Recover
						// 500 and RecoverPercentage 0.
						this.AmountType = EAmountType.Fixed;
						this.Recover = recover.Value;
						this.RecoverPercentage = recoverPercentage.GetValueOrDefault ();
					}
					else
					{
						// Only the percentage is set, so the kind is Ratio and Recover is 0.
						this.AmountType = EAmountType.Ratio;
						this.Recover = 0;
						this.RecoverPercentage = recoverPercentage.Value;
					}
				}
				
				reader.Dispose ();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// 各データ間の依存性を解決します。
		/// </summary>
		public override void LinkDataReferences ()
		{
			base.LinkDataReferences ();

			DRDataSkillManager mgr = DRDataManager.Instance.SkillManager;

			// InitializeFromDB must already have stored the ID. A null ID leaves no pattern, and
			// PositionEffectiveLevels then returns null.
			this._effectivePattern = this._effectivePatternID == null ? null : mgr.GetEffectivePattern ((long)this._effectivePatternID);
		}
	}
}
