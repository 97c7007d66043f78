/*
 * Loads a player skill that shifts allies' ATB counts. It reads element flags, class flags, an
 * optional target count and the amount from unit_skills after the base columns. Linking adds
 * nothing beyond the base.
 */
using System;
using System.Text;
using static DRUtility;

namespace DRData
{
	/// <summary>
	/// 再現用アクティブスキルのスキル効果を保持します。
	/// </summary>
	public class DRDataActiveSkillActionPlayerDelay : DRDataActiveSkillActionPlayer, IDRDataTargetActiveSkill
	{
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="id">スキル効果ID。</param>
		public DRDataActiveSkillActionPlayerDelay (long id) : base(id)
		{
		}
		
		// ==================================================
		// 公開プロパティ

		/// <summary>
		/// ATBカウント数
		/// </summary>
		public int Amount {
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
		/// 対象数
		/// </summary>
		public int? TargetCount {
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
				// Here target_trademark comes before target_class, unlike the sibling loaders, and
				// the reads below follow this order.
				this.CommandStatementBuilder.Append ("SELECT target_trademark , target_class , target_number , addsub_value ");
				this.CommandStatementBuilder.Append ("FROM unit_skills WHERE id = ");
				this.CommandStatementBuilder.Append (this.ID);
				
				var reader = mgr.ExecuteQuery (this.CommandStatementBuilder.ToString ());
				if (reader.HasRows) {
										int i = 0;

										reader.Read ();
										// NULL flag columns leave the arrays null.
										this.TargetElementFlags = reader.IsDBNull (i) ? null : Data.BoolListStringToArray (reader.GetString (i)); i++;
										this.TargetClassFlags = reader.IsDBNull (i) ? null : Data.BoolListStringToArray (reader.GetString (i)); i++;
										// target_number becomes TargetCount. NULL leaves it null
										// rather than 0.
										this.TargetCount = reader.IsDBNull (i) ? null : (int?)reader.GetInt32 (i); i++;
										// addsub_value becomes Amount.
										this.Amount = reader.GetInt32 (i); i++;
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
