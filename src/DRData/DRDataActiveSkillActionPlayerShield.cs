/*
 * Loads a shield player skill from unit_skills. It reads an optional fixed or percentage recovery,
 * a duration, element flags and a reduction amount, then derives which recovery kind applies.
 */
using System;
using System.Text;
using static DRUtility;

namespace DRData
{
	/// <summary>
	/// 再現用アクティブスキルのスキル効果を保持します。
	/// </summary>
	public class DRDataActiveSkillActionPlayerShield : DRDataActiveSkillActionPlayer
	{
		/// <summary>
		/// コンストラクタ。
		/// </summary>
		/// <param name="id">スキル効果ID。</param>
		public DRDataActiveSkillActionPlayerShield (long id) : base(id)
		{
		}

		// ==================================================
		// 公開プロパティ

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
		/// 属性フラグ
		/// </summary>
		public bool[] ElementFlags {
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
		/// 減少割合（0.0 〜1.0）
		/// </summary>
		public float ShieldAmount {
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
				this.CommandStatementBuilder.Append ("SELECT recover , recover_percentage , dec_turn , target_trademark , dec_percentage ");
				this.CommandStatementBuilder.Append ("FROM unit_skills WHERE id = ");
				this.CommandStatementBuilder.Append (this.ID);
				
				var reader = mgr.ExecuteQuery (this.CommandStatementBuilder.ToString ());
				if (reader.HasRows) {
					int i = 0;
					
					//回復
					int ? recover = null;
					// Kept nullable so the branches below can tell an absent column from a stored
					// 0.
					float? recoverPercentage = null;
					
					reader.Read ();
					
					recover = reader.IsDBNull (i) ? null : (int?)reader.GetInt32 (i); i++;
					recoverPercentage = reader.IsDBNull (i) ? null : (float?)Data.DBIntegerToFloat (reader.GetInt32 (i)); i++;
					// dec_turn gives the duration through DBIntegerToFloat, with no NULL default.
					this.NumSeconds = Data.DBIntegerToFloat (reader.GetInt32 (i)); i++;
					// target_trademark may be NULL; ElementFlags is then left null.
					this.ElementFlags = reader.IsDBNull (i) ? null : Data.BoolListStringToArray (reader.GetString (i)); i++;
					// dec_percentage gives ShieldAmount, 0 when NULL.
					this.ShieldAmount = reader.IsDBNull (i) ? 0 : Data.DBIntegerToFloat (reader.GetInt32 (i)); i++;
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
						// example, recover 200 with a NULL percentage gives Fixed, Recover 200 and
						// RecoverPercentage 0.
						this.AmountType = EAmountType.Fixed;
						this.Recover = recover.Value;
						this.RecoverPercentage = recoverPercentage.GetValueOrDefault ();
					}
					else
					{
						// Only the percentage is present, so the kind is Ratio and Recover is 0.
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
		}
	}
}
