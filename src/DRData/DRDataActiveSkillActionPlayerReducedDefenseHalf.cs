/*
 * Loads a player skill that lowers defense for a number of seconds. It targets allies chosen by
 * flags and a condition type. It also loads a second set of flags, a condition type and a damage
 * factor for the damage side. All values come from one unit_skills row, read after the base
 * columns.
 */
using System;
using System.Text;
using static DRUtility;

namespace DRData
{
	/// <summary>
	/// 再現用アクティブスキルのスキル効果を保持します。
	/// </summary>
	public class DRDataActiveSkillActionPlayerReducedDefenseHalf : DRDataActiveSkillActionPlayer
	{
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="id">スキル効果ID。</param>
		public DRDataActiveSkillActionPlayerReducedDefenseHalf (long id) : base(id)
		{
		}

		// ==================================================
		// 公開プロパティ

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
		/// 減少倍率（0.0〜1.0）
		/// </summary>
		public float ReducedMagnification {
			get ;
			private set ;
		}

		/// <summary>
		/// 秒数
		/// </summary>
		public float NumSeconds {
			get ;
			private set ;
		}

		/// <summary>
		/// 自身を含むかのフラグ
		/// </summary>
		public bool IsIncludeOneself {
			get ;
			private set ;
		}

		/// <summary>
		/// ダメージ属性フラグ。
		/// </summary>
		public bool[] DamageTargetElementFlags {
			get;
			private set;
		}

		/// <summary>
		/// ダメージ種別フラグ。
		/// </summary>
		public bool[] DamageTargetClassFlags {
			get;
			private set;
		}

		/// <summary>
		/// ダメージ状態異常種類
		/// </summary>
		public EConditionType DamageConditionType {
			get ;
			protected set ;
		}

		/// <summary>
		/// ダメージ倍率
		/// </summary>
		public float DamageFactor {
			get ;
			protected set ;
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
				// Ten columns, read by index in exactly this order.
				this.CommandStatementBuilder.Append ("SELECT target_class , target_trademark , target_number , damage_factor , dec_turn , addsub_value , ");
				this.CommandStatementBuilder.Append ("extra_target_trademark , extra_target_class , extra_target_number , damage_value_ratio ");
				this.CommandStatementBuilder.Append ("FROM unit_skills WHERE id = ");
				this.CommandStatementBuilder.Append (this.ID);

				var reader = mgr.ExecuteQuery (this.CommandStatementBuilder.ToString ());
				if (reader.HasRows) {
					int i = 0;
					// Defaults for NULL flag columns: 15 class slots and 6 element slots, all
					// false. These two instances are reused for the damage-side flags, so when
					// both matching columns are NULL the properties share one array.
					var flagsClass = new bool[15];
					var flagsTrademark = new bool[6];
					
					
					reader.Read ();

					this.TargetClassFlags = reader.IsDBNull (i) ? flagsClass : Data.BoolListStringToArray (reader.GetString (i)); i++;
					this.TargetElementFlags = reader.IsDBNull (i) ? flagsTrademark : Data.BoolListStringToArray (reader.GetString (i)); i++;
					this.ConditionType = reader.IsDBNull( i ) ? EConditionType.Or : (EConditionType)reader.GetInt32( i ); i ++ ;

					// damage_factor gives the reduction magnification, 0 when NULL. dec_turn then
					// gives NumSeconds through DBIntegerToFloat.
					this.ReducedMagnification = reader.IsDBNull (i) ? 0 : Data.DBIntegerToFloat (reader.GetInt32 (i)); i++;
					this.NumSeconds = Data.DBIntegerToFloat (reader.GetInt32 (i)); i++;
					// addsub_value only signals inclusion: any non-NULL value, even 0, gives true.
					this.IsIncludeOneself = reader.IsDBNull (i) ? false : true; i++;
					// The extra_target_* columns fill the damage-side flags and condition type,
					// with the same defaults as the direct targets.
					this.DamageTargetElementFlags = reader.IsDBNull (i) ? flagsTrademark : Data.BoolListStringToArray (reader.GetString (i)); i++;
					this.DamageTargetClassFlags = reader.IsDBNull (i) ? flagsClass : Data.BoolListStringToArray (reader.GetString (i)); i++;
					this.DamageConditionType = reader.IsDBNull( i ) ? EConditionType.Or : (EConditionType)reader.GetInt32( i ); i ++ ;
					// damage_value_ratio gives DamageFactor, 0 when NULL.
					this.DamageFactor = reader.IsDBNull (i) ? 0 : Data.DBIntegerToFloat (reader.GetInt32 (i)); i++;
					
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
		}
	}
}
