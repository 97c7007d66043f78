/*
 * Loads a player skill effect that targets allies chosen by class flags, element flags and a
 * condition type. It also loads a second, delayed set of flags and condition type, plus a delay
 * time, from the same unit_skills row after the base columns. Linking adds nothing beyond the base
 * list.
 */
using System;
using System.Text;
using static DRUtility;

namespace DRData
{
	/// <summary>
	/// 再現用アクティブスキルのスキル効果を保持します。
	/// </summary>
	public class DRDataActiveSkillActionPlayerBreakSkillTime : DRDataActiveSkillActionPlayer
	{
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="id">スキル効果ID。</param>
		public DRDataActiveSkillActionPlayerBreakSkillTime (long id) : base(id)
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
		/// ドロップ倍率 [%]
		/// </summary>
		public int? DropMagnification {
			get;
			private set;
		}

		/// <summary>
		/// 遅延発動の属性フラグ。
		/// </summary>
		public bool[] DelayTargetElementFlags {
			get;
			private set;
		}
		
		/// <summary>
		/// 遅延発動の種別フラグ。
		/// </summary>
		public bool[] DelayTargetClassFlags {
			get;
			private set;
		}

		/// <summary>
		/// 遅延発動の状態異常種類
		/// </summary>
		public EConditionType DelayConditionType {
			get ;
			private set ;
		}

		/// <summary>
		/// 遅延時間
		/// </summary>
		public float DelayTime {
			get;
			private set;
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
				this.CommandStatementBuilder.Append ("SELECT target_class , target_trademark , target_number , addsub_value , ");
				this.CommandStatementBuilder.Append ("extra_target_trademark , extra_target_class , extra_target_number , dec_turn ");
				this.CommandStatementBuilder.Append ("FROM unit_skills WHERE id = ");
				this.CommandStatementBuilder.Append (this.ID);

				var reader = mgr.ExecuteQuery (this.CommandStatementBuilder.ToString ());
				if (reader.HasRows) {
					int i = 0;
					// Defaults for NULL flag columns: 15 class slots and 6 element slots, all
					// false. The same instances serve both the direct and the delayed targets, so
					// when both columns are NULL the two properties share one array.
					var flagsClass = new bool[15];
					var flagsTrademark = new bool[6];
					
					
					reader.Read ();

					// Column mapping: target_class becomes the class flags, target_trademark the
					// element flags, and target_number the condition type, which is Or when NULL.
					this.TargetClassFlags = reader.IsDBNull (i) ? flagsClass : Data.BoolListStringToArray (reader.GetString (i)); i++;
					this.TargetElementFlags = reader.IsDBNull (i) ? flagsTrademark : Data.BoolListStringToArray (reader.GetString (i)); i++;
					this.ConditionType = reader.IsDBNull( i ) ? EConditionType.Or : (EConditionType)reader.GetInt32( i ); i ++ ;
					// addsub_value becomes DropMagnification. NULL leaves it null, so "not set"
					// stays distinct from 0.
					this.DropMagnification = reader.IsDBNull (i) ? null : (int?)reader.GetInt32 (i); i++;
					// extra_target_trademark, extra_target_class and extra_target_number fill the
					// delayed flags and condition, using the same defaults as the direct ones.
					this.DelayTargetElementFlags = reader.IsDBNull (i) ? flagsTrademark : Data.BoolListStringToArray (reader.GetString (i)); i++;
					this.DelayTargetClassFlags = reader.IsDBNull (i) ? flagsClass : Data.BoolListStringToArray (reader.GetString (i)); i++;
					this.DelayConditionType = reader.IsDBNull( i ) ? EConditionType.Or : (EConditionType)reader.GetInt32( i ); i ++ ;
					// dec_turn becomes DelayTime through DBIntegerToFloat, and NULL gives 0.
					this.DelayTime = reader.IsDBNull (i) ? 0 : Data.DBIntegerToFloat (reader.GetInt32 (i)); i++;
					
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
