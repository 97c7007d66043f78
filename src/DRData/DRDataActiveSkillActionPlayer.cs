/*
 * Shared base for ally active skill effects. The constructor loads the common unit_skills columns
 * for this ID into inherited fields and into Type. LinkDataReferences later turns the stored
 * unit_skill_ids into a list of other player skill actions, fetched from the skill manager. The
 * constructor calls the virtual InitializeFromDB, so a subclass's override runs during base
 * construction, before the subclass's own constructor body. Each override calls this loader first
 * and then queries its own columns through the shared CommandStatementBuilder. Linking must come
 * after loading, because it reads the ID array that loading fills.
 */
using System;
using System.Collections.Generic;
using System.Text;
using static DRUtility;

namespace DRData
{
	/// <summary>
	/// 味方用アクティブスキルのスキル効果を保持します。
	/// </summary>
	public abstract class DRDataActiveSkillActionPlayer : DRDataActiveSkillAction
	{
		/// <summary>
		/// DBから参照するアクティブスキルのIDリストです。
		/// </summary>
		private long[] _activeSkillIDArray;

		// ==================================================
		// 公開メソッド

		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="id">スキル効果ID。</param>
		public DRDataActiveSkillActionPlayer (long id) : base(id)
		{
			// Virtual dispatch sends this call to the most-derived override, so the full column
			// set for the concrete type is loaded here.
			this.InitializeFromDB ();
		}

		// ==================================================
		// 公開プロパティ

		/// <summary>
		/// スキル種類。
		/// </summary>
		public EPlayerSkillType Type {
			get;
			private set;
		}

		/// <summary>
		/// 再現用アクティブスキル効果のリスト。
		/// </summary>
		public List<DRDataActiveSkillActionPlayer> ActiveSkillList {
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
				// The builder is shared by the base and derived loaders, so it is emptied before
				// each new statement is built.
				this.CommandStatementBuilder.Length = 0;
				this.CommandStatementBuilder.Append ("SELECT name , description , kind , skill_effect , skill_motion , damage_resistance_kind , unit_skill_ids , invalid_enemy_react , hit_effect ");
				this.CommandStatementBuilder.Append ("FROM unit_skills WHERE id = ");
				this.CommandStatementBuilder.Append (this.ID);

				var reader = mgr.ExecuteQuery (this.CommandStatementBuilder.ToString ());
				// With no matching row, every field keeps its default. Any exception during the
				// query or the reads is caught below, and the remaining fields are left unset.
				if (reader.HasRows) {
					// i walks the SELECT list in order, so adding or reordering a column means
					// changing the reads below in step.
					int i = 0;
					reader.Read ();
					this._name = reader.IsDBNull (i) ? null : reader.GetString (i); i++;
					this._description = reader.IsDBNull (i) ? null : reader.GetString (i); i++;
					this.Type = (EPlayerSkillType)reader.GetInt32 (i); i++;
					this._effectID = reader.GetInt32 (i); i++;
					this._motion = (ESkillMotion)reader.GetInt32 (i); i++;
					// A NULL damage_resistance_kind gives 0.
					this._damageResistanceKind = reader.IsDBNull (i) ? 0 : reader.GetInt32 (i); i++;
					// A NULL unit_skill_ids leaves the ID array null. LinkDataReferences relies on
					// this to leave ActiveSkillList null.
					this._activeSkillIDArray = reader.IsDBNull (i) ? null : Data.StringCSVToLongArray (reader.GetString (i)); i++;
					this._isInvalidEnemyReact = reader.IsDBNull (i) ? false : Data.DBIntegerToBool (reader.GetInt32 (i)); i++;
					// A NULL hit_effect falls back to Blow.
					this._hitDamageEffectType =
						reader.IsDBNull (i) ? EDamageElementType.Blow : (EDamageElementType)reader.GetInt32 (i);
					i++;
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

			DRDataManager mgr = DRDataManager.Instance;
			// When there are no stored IDs, ActiveSkillList is null rather than an empty list.
			if (this._activeSkillIDArray == null)
			{
				this.ActiveSkillList = null;
			}
			else
			{
				this.ActiveSkillList = new List<DRDataActiveSkillActionPlayer> ();
				int length = this._activeSkillIDArray.Length;
				for (int i = 0; i < length; ++i)
				{
					// Entries keep the order of the stored IDs. Each entry is whatever the skill
					// manager returns for that ID.
					this.ActiveSkillList.Add (DRDataManager.Instance.SkillManager.GetPlayerActiveSkillAction (this._activeSkillIDArray[i]));
				}
			}
		}
	}
}
