/*
 * Ordered set of player active skills. The constructor loads the member skill IDs from
 * master_player_active_skill_set right away, and LinkDataReferences later replaces them with skill
 * objects taken from the skill manager.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace DRData {
	public class DRDataActiveSkillPlayerSet : ADRDatabaseInitializedData {
		public List<DRDataActiveSkillPlayer> ActiveSkillList { get; private set; }
		
		private List<long> _skillIDList = new List<long>();

		public DRDataActiveSkillPlayerSet(long id)
			: base(id)
		{
			ActiveSkillList = new List<DRDataActiveSkillPlayer>();
			InitializeFromDB();
		}
		
		public override void InitializeFromDB ()
		{
			_skillIDList.Clear();
			var db = DRDatabaseManager.Instance;
			try {
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT master_player_active_skill_id FROM master_player_active_skill_set ");
				CommandStatementBuilder.Append("WHERE id=");
				CommandStatementBuilder.Append(ID);
				// Sorting by skill ID fixes the order of ActiveSkillList, which copies
				// _skillIDList index by index.
				CommandStatementBuilder.Append(" ORDER BY master_player_active_skill_id");
				var reader = db.ExecuteQuery(CommandStatementBuilder.ToString());
				if(reader.HasRows) {
					while (reader.Read()) {
						_skillIDList.Add(reader.GetInt64(0));
					}
				} else {
				}
				reader.Dispose();
	 		} catch(Exception) {
			}
		}

		public override void LinkDataReferences()
		{
			// Clearing first means a repeated LinkDataReferences rebuilds the list rather than
			// appending a second copy of every skill.
			ActiveSkillList.Clear();
			var dataMgr = DRDataManager.Instance;
			for(int i = 0; i < _skillIDList.Count; ++i) {
				ActiveSkillList.Add(dataMgr.SkillManager.GetPlayerActiveSkill(_skillIDList[i]));
			}
		}
	}
}
