/*
 * Loads an attack-boosting player skill. It reads target flags, a condition type, a magnification,
 * a duration, whether the user is included and a weakness flag. IsUserOnly is then set when no
 * target flags are stored.
 */
using System;
using System.Text;
using static DRUtility;

namespace DRData
{
	/// <summary>
	/// 再現用アクティブスキルのスキル効果を保持します。
	/// </summary>
	public class DRDataActiveSkillActionPlayerReinforceAttack : DRDataActiveSkillActionPlayer
	{
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="id">スキル効果ID。</param>
		public DRDataActiveSkillActionPlayerReinforceAttack (long id) : base(id)
		{
		}

		// ==================================================
		// 公開プロパティ

		/// <summary>
		/// ユーザーのみフラグ
		/// </summary>
		public bool IsUserOnly
		{
			get ;
			private set ;
		}

		/// <summary>
		/// 味方属性フラグ。
		/// </summary>
		public bool[] TargetElementFlags
		{
			get;
			private set;
		}

		/// <summary>
		/// 味方種別フラグ。
		/// </summary>
		public bool[] TargetClassFlags
		{
			get;
			private set;
		}

		/// <summary>
		/// 状態異常
		/// </summary>
		public EConditionType ConditionType
		{
			get ;
			protected set ;
		}

		/// <summary>
		/// 増加倍率（1.1 が 110%）
		/// </summary>
		public float ReinforceMagnification
		{
			get ;
			private set ;
		}

		/// <summary>
		/// 効果秒数
		/// </summary>
		public float NumSeconds
		{
			get ;
			private set ;
		}

		/// <summary>
		/// 自分自身を含むかフラグ
		/// </summary>
		public bool IsIncludeOneself
		{
			get ;
			private set ;
		}

		/// <summary>
		/// 弱点攻撃状態を設定するフラグ
		/// </summary>
		public bool IsWeakness {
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
				// Seven columns. damage_factor becomes the magnification and dec_turn the seconds,
				// both through DBIntegerToFloat.
				this.CommandStatementBuilder.Append ("SELECT target_class , target_trademark , target_number , damage_factor, dec_turn , addsub_value , weakness ");
				this.CommandStatementBuilder.Append ("FROM unit_skills WHERE id = ");
				this.CommandStatementBuilder.Append (this.ID);

				var reader = mgr.ExecuteQuery (this.CommandStatementBuilder.ToString ());
				if (reader.HasRows) {
					int i = 0;

					reader.Read ();

					// NULL flag columns give null arrays, and the IsUserOnly check below depends
					// on that.
					this.TargetClassFlags = reader.IsDBNull (i) ? null : Data.BoolListStringToArray (reader.GetString (i)); i++;
					this.TargetElementFlags = reader.IsDBNull (i) ? null : Data.BoolListStringToArray (reader.GetString (i)); i++;
					this.ConditionType = reader.IsDBNull( i ) ? EConditionType.Or : (EConditionType)reader.GetInt32( i ); i ++ ;
					this.ReinforceMagnification = Data.DBIntegerToFloat (reader.GetInt32 (i)); i++;
					this.NumSeconds = Data.DBIntegerToFloat (reader.GetInt32 (i)); i++;
					// Any non-NULL addsub_value counts as true, whatever number it holds.
					this.IsIncludeOneself = reader.IsDBNull (i) ? false : true; i++;
					// A NULL weakness gives false.
					this.IsWeakness = reader.IsDBNull (i) ? false : Data.DBIntegerToBool (reader.GetInt32 (i)); i ++;

					// True only when both target_class and target_trademark are NULL. If either
					// holds flags, the result is false.
					if (this.TargetClassFlags == null && this.TargetElementFlags == null)
					{
						this.IsUserOnly = true;
					}
					else
					{
						this.IsUserOnly = false;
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
		}
	}
}
