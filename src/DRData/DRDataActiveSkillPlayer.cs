/*
 * Player active skill record. InitializeFromDB reads kind, gauge cost, max level and the normal,
 * super and group IDs from this skill's unit_skills row, turning nullable columns into null
 * properties. LinkDataReferences then resolves the normal and super action IDs into action objects
 * held by the skill manager.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData {
	public class DRDataActiveSkillPlayer : DRDataActiveSkill {
		public EPlayerSkillType Type { get; private set; }
		public int? GaugeRequired { get; private set; }
		public int? MaxSkillLevel { get; private set; }
		public DRDataActiveSkillAction SuperAction { get; private set; }
		public string SuperActionDescription { get { return SuperAction == null ? null : SuperAction.Description; } }
		public long? UnitSkillGroupID { get; private set; }
		private long? _superActionID = 0L;
		
		public DRDataActiveSkillPlayer(long id)
			: base(id)
		{
		}
		
		public override void InitializeFromDB ()
		{
			base.InitializeFromDB();
			var db = DRDatabaseManager.Instance;
			try {
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT kind , gauge_require , max_skill_level , ");
				CommandStatementBuilder.Append("normal_unit_skill_id , super_unit_skill_id , unit_skill_group_id ");
				CommandStatementBuilder.Append("FROM unit_skills WHERE id = ");
				CommandStatementBuilder.Append(ID);
				var reader = db.ExecuteQuery(CommandStatementBuilder.ToString());

				if(reader.HasRows) {
					var index = 0;
					reader.Read();
					// Columns are read with a running index in the same order as the SELECT list,
					// so adding or moving a column means changing both places together.
					Type = (EPlayerSkillType)reader.GetInt32(index);		index = index+1;
					GaugeRequired = reader.IsDBNull(index) ? (int?) null : reader.GetInt32(index);		index = index+1;
					MaxSkillLevel = reader.IsDBNull(index) ? (int?) null : reader.GetInt32(index);		index = index+1;

					_actionID = reader.IsDBNull(index) ? (long?) null : reader.GetInt64(index);			index = index+1;
					_superActionID = reader.IsDBNull(index) ? (long?) null : reader.GetInt64(index);	index = index+1;
					UnitSkillGroupID = reader.IsDBNull(index) ? (long?) null : reader.GetInt64(index);	index = index+1;
				} else {
				}
				reader.Dispose();
			} catch(Exception) {
			}
		}
		
		public override void LinkDataReferences ()
		{
			base.LinkDataReferences ();

			var dataMgr = DRDataManager.Instance;

			// With a null normal_unit_skill_id, the action stored under this skill's own ID is
			// used. The skill manager builds an action for each unit_skills row whose kind it
			// recognizes, keyed by that row's ID.
			if(_actionID != null) {
				Action = dataMgr.SkillManager.GetPlayerActiveSkillAction(_actionID.Value);
			} else {
				Action = dataMgr.SkillManager.GetPlayerActiveSkillAction(ID);
			}
			// A null super ID gives a null SuperAction, and SuperActionDescription then returns
			// null instead of throwing.
			SuperAction = _superActionID == null ? null : dataMgr.SkillManager.GetPlayerActiveSkillAction(_superActionID.Value);
		}
	}
}
