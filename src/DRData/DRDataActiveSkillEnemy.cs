/*
 * Holds an enemy active skill whose kind and fever flag are loaded lazily. The constructor loads
 * nothing. The first read of Type or IsFeverSkill runs PostInitialize, which queries enemy_skills
 * and then links the enemy skill action from the skill manager. _initialized gates both steps: the
 * properties trigger loading only while it is false, and linking is skipped until it is true.
 */
using System;
using static DRUtility;

namespace DRData
{
	/// <summary>
	/// 敵アクティブスキルのデータを保持します。
	/// </summary>
	public class DRDataActiveSkillEnemy : DRDataActiveSkill
	{
		/// <summary>
		/// 遅延取得完了フラグ。
		/// </summary>
		protected bool _initialized;

		/// <summary>
		/// 種別
		/// </summary>
		private EEnemySkillType _type;

		/// <summary>
		/// フィーバーのフラグ
		/// </summary>
		private bool _isFeverSkill;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="id"></param>
		public DRDataActiveSkillEnemy (long id) : base(id)
		{}

		
		// --------------------------------------------------
		// プロパティ

		/// <summary>
		/// 種別。
		/// </summary>
		public EEnemySkillType Type {
			get {
				// The first access loads and links. Later reads return the stored value.
				if (!this._initialized) { this.PostInitialize(); }
				return this._type;
			}
		}

		/// <summary>
		/// フィーバーフラグ
		/// </summary>
		public bool IsFeverSkill {
			get {
				if (!this._initialized) { this.PostInitialize (); }
				return this._isFeverSkill;
			}
		}

			
			
		// --------------------------------------------------
		// メソッド

		/// <summary>
		/// 後初期化処理。
		/// </summary>
		protected void PostInitialize ()
		{
			// Order matters, because LinkDataReferences returns early until InitializeFromDB has
			// set _initialized.
			this.InitializeFromDB ();
			this.LinkDataReferences ();
		}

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
				this.CommandStatementBuilder.Append ("SELECT kind , is_fever ");
				this.CommandStatementBuilder.Append ("FROM enemy_skills WHERE id = ");
				this.CommandStatementBuilder.Append (this.ID);

				var reader = mgr.ExecuteQuery (this.CommandStatementBuilder.ToString ());
				if (reader.HasRows) {
					int i = 0;
					reader.Read ();
					this._type = (EEnemySkillType)reader.GetInt32 (i); i++;
					// A NULL is_fever gives false.
					this._isFeverSkill = reader.IsDBNull (i) ? false : Data.DBIntegerToBool (reader.GetInt32 (i)); i++;
					
					// When a row exists, the action is looked up by the skill's own ID.
					this._actionID = this.ID;
				}

				reader.Dispose ();
			}
			catch (Exception)
			{
			}

			// This is set even when no row is found or the query throws, so later property reads
			// do not retry the load.
			this._initialized = true;
		}

		/// <summary>
		/// 各データ間の依存性を解決します。
		/// </summary>
		public override void LinkDataReferences ()
		{
			// A call made before loading does nothing. Linking then happens through PostInitialize
			// after loading.
			if (!this._initialized) return;

			base.LinkDataReferences ();

			DRDataManager mgr = DRDataManager.Instance;

			if (this._actionID != null)
			{
				this.Action = mgr.SkillManager.GetEnemyActiveSkillAction (this._actionID.Value);
			}
			else
			{
				// With no _actionID, the skill's own ID is used for the lookup.
				this.Action = mgr.SkillManager.GetEnemyActiveSkillAction(this.ID);
			}
		}
	}
}
