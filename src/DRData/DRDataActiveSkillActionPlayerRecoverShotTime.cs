/*
 * Loads a player skill that restores a percentage to allies, selected by class flags, element
 * flags and a condition type. The values are read from unit_skills after the base columns.
 */
using System;
using System.Text;
using static DRUtility;

namespace DRData
{
	public class DRDataActiveSkillActionPlayerRecoverShotTime : DRDataActiveSkillActionPlayer
	{
		/// <summary>
		/// Loading already happens in the base constructor through the virtual InitializeFromDB, so
		/// this body has nothing to do.
		/// </summary>
		public DRDataActiveSkillActionPlayerRecoverShotTime (long id) : base(id)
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
		/// 割合回復量
		/// </summary>
		public float RecoverPercentage {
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
				this.CommandStatementBuilder.Append ("SELECT target_class , target_trademark , target_number , recover_percentage ");
				this.CommandStatementBuilder.Append ("FROM unit_skills WHERE id = ");
				this.CommandStatementBuilder.Append (this.ID);

				var reader = mgr.ExecuteQuery (this.CommandStatementBuilder.ToString ());
				if (reader.HasRows) {
					int i = 0;
					reader.Read ();

					// NULL flag columns leave the arrays null here, rather than using the
					// all-false defaults that some sibling loaders use.
					this.TargetClassFlags = reader.IsDBNull (i) ? null : Data.BoolListStringToArray (reader.GetString (i)); i++;
					this.TargetElementFlags = reader.IsDBNull (i) ? null : Data.BoolListStringToArray (reader.GetString (i)); i++;
					// target_number becomes the condition type, which is Or when NULL.
					this.ConditionType = reader.IsDBNull( i ) ? EConditionType.Or : (EConditionType)reader.GetInt32( i ); i ++ ;
					// recover_percentage is converted with DBIntegerToFloat and has no NULL
					// default.
					this.RecoverPercentage = Data.DBIntegerToFloat (reader.GetInt32 (i)); i++;
					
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
