/*
 * Player skill action that switches the shot to a gun set. InitializeFromDB stores the weapon_id
 * of this skill's unit_skills row in _gunSetID. LinkDataReferences later turns that ID into GunSet
 * through the weapon manager, so it must run after InitializeFromDB.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData {
	public class DRDataActiveSkillActionPlayerShotChange : DRDataActiveSkillActionPlayer {
		private long _gunSetID;

		public DRDataActiveSkillActionPlayerShotChange(long id) : base(id) {	}

		public DRDataGunSet GunSet { get; protected set; }
		
		#region implemented abstract members of header
		public override void InitializeFromDB ()
		{
			base.InitializeFromDB();
			var db = DRDatabaseManager.Instance;
			try {
				// Empties the inherited builder, which the base InitializeFromDB call just before
				// may have filled with its own query.
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT weapon_id FROM unit_skills WHERE id = ");
				CommandStatementBuilder.Append(ID);
				var reader = db.ExecuteQuery(CommandStatementBuilder.ToString());
				if(reader.HasRows) {
					reader.Read();
					_gunSetID = reader.GetInt64(0);
				} else {
				}
				reader.Dispose();
			} catch(Exception) {
			}
		}
		
		public override void LinkDataReferences ()
		{
			base.LinkDataReferences();
			
			GunSet = DRDataManager.Instance.WeaponManager.GetGunSet(_gunSetID);
		}
		#endregion
	}
}
