/*
 * Loads a charge-adding player skill. It reads target class and element flags, a condition type,
 * the charge amount and whether the user is included, then derives IsUserOnly from whether any
 * flags were stored.
 */
using System;
using System.Text;
using static DRUtility;

namespace DRData
{
	/// <summary>
	/// 再現用アクティブスキルのスキル効果を保持します。
	/// </summary>
	public class DRDataActiveSkillActionPlayerChargeSkill : DRDataActiveSkillActionPlayer
	{
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="id">スキル効果ID。</param>
		public DRDataActiveSkillActionPlayerChargeSkill (long id) : base(id)
		{
		}

		// ==================================================
		// 公開プロパティ

		/// <summary>
		/// ユーザーのみフラグ
		/// </summary>
		public bool IsUserOnly {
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
		/// 加算チャージ量
		/// </summary>
		public int ChargeAmount {
			get ;
			private set ;
		}

		/// <summary>
		/// True when addsub_value is non-NULL. The stored number itself is never read, so even 0
		/// gives true.
		/// </summary>
		public bool IsIncludeOneself
		{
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
				// Five columns, consumed by index in exactly this order by the reads below.
				this.CommandStatementBuilder.Append ("SELECT target_class , target_trademark , target_number , recover , addsub_value ");
				this.CommandStatementBuilder.Append ("FROM unit_skills WHERE id = ");
				this.CommandStatementBuilder.Append (this.ID);

				var reader = mgr.ExecuteQuery (this.CommandStatementBuilder.ToString ());
				if (reader.HasRows) {
					int i = 0;
					reader.Read ();

					// NULL flag columns leave the arrays null, and the IsUserOnly check below
					// depends on that.
					this.TargetClassFlags = reader.IsDBNull (i) ? null : Data.BoolListStringToArray (reader.GetString (i)); i++;
					this.TargetElementFlags = reader.IsDBNull (i) ? null : Data.BoolListStringToArray (reader.GetString (i)); i++;
					this.ConditionType = reader.IsDBNull( i ) ? EConditionType.Or : (EConditionType)reader.GetInt32( i ); i ++ ;
					// The recover column supplies the charge amount for this skill.
					this.ChargeAmount = reader.GetInt32 (i); i++;
					this.IsIncludeOneself = reader.IsDBNull (i) ? false : true; i++;

					// IsUserOnly is true only when both target_class and target_trademark are
					// NULL. A NULL class column with a non-NULL element column still gives false.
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
