/*
 * Loads a push-back player skill. After the base unit_skills columns, it reads the amount column
 * of master_player_active_skill_action for this ID.
 */
using System;
using static DRUtility;

namespace DRData
{
	/// <summary>
	/// 再現用アクティブスキルのスキル効果を保持します。
	/// </summary>
	public class DRDataActiveSkillActionPlayerPushBack : DRDataActiveSkillActionPlayer
	{
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="id">スキル効果ID。</param>
		public DRDataActiveSkillActionPlayerPushBack (long id) : base(id)
		{
		}
		
		// ==================================================
		// 公開プロパティ

		/// <summary>
		/// 増減量
		/// </summary>
		public int Amount {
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
				this.CommandStatementBuilder.Append ("SELECT amount FROM master_player_active_skill_action WHERE id = ");
				this.CommandStatementBuilder.Append (this.ID);
				
				var reader = mgr.ExecuteQuery (this.CommandStatementBuilder.ToString ());
				if (reader.HasRows) {
					reader.Read ();
					// Only the first row is read. With no row, Amount keeps its default of 0.
					this.Amount = reader.GetInt32 (0);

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
