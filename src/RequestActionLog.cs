/*
 * Gathers one battle's records through the Set_ methods and turns them into a single JSON object
 * in GetActionLog. Most Set_ methods append a new entry to their own list, but
 * Set_Damage_from_player_skill overwrites a slot in a fixed six-slot list, Set_gameover_wave
 * overwrites one shared object, and Set_Reason_of_death overwrites an int. GetActionLog reads
 * every list in insertion order and emits one key per list, so the Set_ calls may come in any
 * order before it. Nothing is ever cleared, so a second GetActionLog call also includes everything
 * recorded before the first.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class RequestActionLog {

	protected class Damage_of_player{
		public long wave_id;
		public int damage;
	};
	protected class Total_time_of_each_unit{
		public long user_unit_id;
		public double time;
	};
	protected class Dead_line{
		public long wave_id;
		public int count;
	};
	protected class Damage_from_enemy{
		public long wave_id;
		/// <summary>
		/// Starts empty, but Set_Damage_from_enemy replaces it with the caller's list by reference,
		/// so later changes to that list show up in GetActionLog; a null list makes GetActionLog
		/// throw NullReferenceException when it reads Count.
		/// </summary>
		public List<Wave_enemy> wave_enemy= new List<Wave_enemy>();
	};
	/// <summary>
	/// Public so callers can build the per-wave list passed to Set_Damage_from_enemy; each entry
	/// becomes an object with enemy_grid and damage.
	/// </summary>
	public class Wave_enemy{
		public int enemy_grid;
		public int damage;
	};
	protected class Continue{
		public long wave_id;
		public int count;
	};
	protected class RemainHp{
		public long wave_id;
		public int remain_hp;
	};
	protected class Skill_history{
		public long wave_id;
		/// <summary>
		/// Both lists are replaced by reference in Set_skill_history, so the caller's later edits
		/// are visible at serialization time, and a null list throws in GetActionLog.
		/// </summary>
		public List<Wave> wavePlayer = new List<Wave>();
		public List<Wave> waveEnemy = new List<Wave>();
	};
	/// <summary>
	/// Shared entry type for both the player and enemy sides of a skill history; each becomes an
	/// object with id, skill_id and count.
	/// </summary>
	public class Wave{
		public long id;
		public long skill_id;
		public int count;
	};
	protected class Killed_by{
		public long wave_id;
		public int grid_id;
	};
	protected class Gameover_wave{
		public long route_id;
		public long wave_id;
	};
	protected class Party_unit{
		public long user_unit_id;
		public long unit_id;
		public int hp;
		public int attack;
	};
		
	List<Damage_of_player> damage_of_playerList = new List<Damage_of_player>();
	List<Total_time_of_each_unit> total_time_of_each_unitList = new List<Total_time_of_each_unit>();
	List<Dead_line> dead_lineList = new List<Dead_line>();
	List<Damage_from_enemy> damage_from_enemyList = new List<Damage_from_enemy>();
	/// <summary>
	/// Fixed at six slots, indexes 0 to 5, each starting at 0. GetActionLog always emits all six,
	/// so a slot that was never set is sent as 0.
	/// </summary>
	List<int> damage_from_player_skillList = new List<int>{
		0,
		0,
		0,
		0,
		0,
		0
	};
	List<long> fullboko_wave_idList = new List<long>();
	List<RemainHp> remain_hpList = new List<RemainHp>();
	List<Continue> continueList = new List<Continue>();
	List<Skill_history> skill_historyList = new List<Skill_history>();
	List<Killed_by> killed_byList = new List<Killed_by>();
	/// <summary>
	/// A single instance created with both ids at 0; it is serialized even if Set_gameover_wave is
	/// never called, giving route_id 0 and wave_id 0.
	/// </summary>
	Gameover_wave gameover_wave= new Gameover_wave();
	/// <summary>
	/// Sent as the enum's integer value, from byShot = 0 to byItemHP = 7, so inserting or
	/// reordering members changes the numbers the receiver gets.
	/// </summary>
	public enum ReasonOFDeath{
		byShot,	//敵の攻撃
		byDeadLine,	        //デッドラインに到着
		bySpecialShot,	    //ジェットストライム、ターン攻撃などでやられた場合もここに当たる
		byMyFieldShot,	    //自分のフィールドの攻撃でやられた場合
		byPenaltyDamage,    //装備の干上がりでやられた場合
		byTimeLimit,    //制限時間切れ
		byMySkill,	    //自分のスキルでやられた場合（ない可能性もあり）
		byItemHP	    //回復アイテムで倒された場合
	};
	
	public ReasonOFDeath death;
	
	List<Party_unit> party_unitList = new List<Party_unit>{};
	
	/// <summary>
	/// Defaults to 0, which is the same value as byShot, so a log with no Set_Reason_of_death call
	/// looks like a death by shot.
	/// </summary>
	public int reasone_of_death;
	
	public RequestActionLog () {
		
	}
	
	public void Set_Damage_of_player(long wave_id, int damage){
		Damage_of_player damage_of_player = new Damage_of_player();
		
		damage_of_player.wave_id = wave_id;
		damage_of_player.damage = damage;
		
		damage_of_playerList.Add(damage_of_player);
	}
	
	public void Set_Total_time_of_each_unit(long user_unit_id, double time){
		Total_time_of_each_unit total_time_of_each_unit = new Total_time_of_each_unit();
		
		total_time_of_each_unit.user_unit_id = user_unit_id;
		total_time_of_each_unit.time = time;
		
		total_time_of_each_unitList.Add(total_time_of_each_unit);
	}
	
	public void Set_Dead_line(long wave_id, int count){
		Dead_line dead_line = new Dead_line();
		
		dead_line.count = count;
		dead_line.wave_id = wave_id;
		
		dead_lineList.Add(dead_line);
	}

	/// <summary>
	/// Stores the caller's list itself rather than a copy; one entry is added per call, and
	/// repeated wave ids are kept as separate entries.
	/// </summary>
	public void Set_Damage_from_enemy(long wave_id, List<Wave_enemy> wave_enemy){
		Damage_from_enemy damage_from_enemy = new Damage_from_enemy();
				
		damage_from_enemy.wave_id = wave_id;
		damage_from_enemy.wave_enemy = wave_enemy;
		
		damage_from_enemyList.Add(damage_from_enemy);
	}
	
	/// <summary>
	/// Overwrites rather than appends, so the last damage set for an index wins. An index below 0
	/// or above 5 throws ArgumentOutOfRangeException because the list never grows.
	/// </summary>
	public void Set_Damage_from_player_skill(int index, int damage){
		damage_from_player_skillList[index] = damage;
	}
	
	/// <summary>
	/// Duplicate ids are kept, so the same wave recorded twice appears twice in the array.
	/// </summary>
	public void Set_fullboko_wave_id(long id){
		fullboko_wave_idList.Add(id);
	}
	
	public void Set_remain_hp(long wave_id, int hp){
		RemainHp remain_hp = new RemainHp();
		
		remain_hp.wave_id = wave_id;
		remain_hp.remain_hp = hp;
		
		remain_hpList.Add(remain_hp);
	}
	
	public void Set_Continue(long wave_id, int count){
		Continue continue_log = new Continue();

		continue_log.count = count;
		continue_log.wave_id = wave_id;;
		
		continueList.Add(continue_log);
	}
	
	public void Set_skill_history(long wave_id, 
	                              List <Wave> wavePlayer,
	                              List <Wave> waveEnemy){
	Skill_history skill_history = new Skill_history();
	
	skill_history.wave_id = wave_id;
	skill_history.wavePlayer = wavePlayer;
	skill_history.waveEnemy = waveEnemy;

	skill_historyList.Add(skill_history);
	}
	
	public void Set_killed_by (long wave_id, int grid_id){
		Killed_by killed_by = new Killed_by();
		
		killed_by.wave_id = wave_id;
		killed_by.grid_id = grid_id;
		
		killed_byList.Add(killed_by);
	}
	
	/// <summary>
	/// Overwrites the one shared object, so only the most recent route and wave pair is sent.
	/// </summary>
	public void Set_gameover_wave (long route_id, long wave_id) {
		gameover_wave.wave_id = wave_id;
		gameover_wave.route_id = route_id;
	}
	
	/// <summary>
	/// Stores only the integer, for example byTimeLimit becomes 5; the public death field is not
	/// changed by this method.
	/// </summary>
	public void Set_Reason_of_death(ReasonOFDeath death){
		reasone_of_death = (int)death;
	}
	
	public void Set_party_unit(long user_unit_id, long unit_id, int hp, int attack){
		Party_unit party_unit = new Party_unit();
		
		party_unit.user_unit_id = user_unit_id;
		party_unit.unit_id = unit_id;
		party_unit.hp = hp;
		party_unit.attack = attack;
		
		party_unitList.Add(party_unit);
	}
	
	/// <summary>
	/// Builds a new JSONObject on each call from the current list contents without clearing them.
	/// Empty lists still produce their keys with empty arrays, so the payload always has the same
	/// set of keys.
	/// </summary>
	public JSONObject GetActionLog(){
		JSONObject action_log = new JSONObject();
		
		JSONArray party_unitArray = new JSONArray();
		{
			for(int i=0; i<party_unitList.Count; i++){
				JSONObject party_unit_log = new JSONObject();
				
				party_unit_log.Add("user_unit_id", party_unitList[i].user_unit_id);
				party_unit_log.Add("unit_id", party_unitList[i].unit_id);
				party_unit_log.Add("hp", party_unitList[i].hp);
				party_unit_log.Add("attack", party_unitList[i].attack);
				
				party_unitArray.Add(party_unit_log);
			}
		}
		// The party list is emitted under "client_units", a key that differs from the list's own
		// name.
		action_log.Add("client_units", party_unitArray);
		
		JSONArray damage_of_playerArray = new JSONArray();
		{
			for(int i=0; i<damage_of_playerList.Count; i++){
				JSONObject damage_of_player_log = new JSONObject();
				
				damage_of_player_log.Add("wave_id", damage_of_playerList[i].wave_id);
				damage_of_player_log.Add("damage", damage_of_playerList[i].damage);
				
				damage_of_playerArray.Add(damage_of_player_log);
			}
		}
		action_log.Add("damage_of_player", damage_of_playerArray);
		
		JSONArray total_time_of_each_unitArray = new JSONArray();
		{
			for(int i=0; i<total_time_of_each_unitList.Count; i++){
				JSONObject total_time_of_each_unit_log = new JSONObject();
				
				total_time_of_each_unit_log.Add("user_unit_id", total_time_of_each_unitList[i].user_unit_id);
				total_time_of_each_unit_log.Add("time", total_time_of_each_unitList[i].time);
				
				total_time_of_each_unitArray.Add(total_time_of_each_unit_log);
			}
		}
		action_log.Add("total_time_of_each_unit", total_time_of_each_unitArray);
		
		
		JSONArray dead_lineArray = new JSONArray();
		{
			for(int i=0; i<dead_lineList.Count; i++){
				JSONObject dead_line_log = new JSONObject();
				
				dead_line_log.Add("wave_id", dead_lineList[i].wave_id);
				dead_line_log.Add("count", dead_lineList[i].count);
				
				dead_lineArray.Add(dead_line_log);
			}
		}
		action_log.Add("dead_line", dead_lineArray);
		
		JSONArray damage_from_enemyArray = new JSONArray();
		{
			for(int i=0; i<damage_from_enemyList.Count; i++){
				JSONObject damage_from_enemy_log = new JSONObject();
				// Each wave gets its own nested array of enemy_grid and damage objects, built
				// before the wave_id is added to the wave object.
				JSONArray wave_enemyArray = new JSONArray();
				{
					for(int j=0; j<damage_from_enemyList[i].wave_enemy.Count; j++){
						JSONObject wave_enemy_log = new JSONObject();
						
						wave_enemy_log.Add("enemy_grid", damage_from_enemyList[i].wave_enemy[j].enemy_grid);
						wave_enemy_log.Add("damage", damage_from_enemyList[i].wave_enemy[j].damage);
						
						wave_enemyArray.Add(wave_enemy_log);
					}
				}
				damage_from_enemy_log.Add("wave_id", damage_from_enemyList[i].wave_id);
				damage_from_enemy_log.Add("wave_enemy", wave_enemyArray);

				damage_from_enemyArray.Add(damage_from_enemy_log);
			}
		}
		action_log.Add("damage_from_enemy", damage_from_enemyArray);
		
		JSONArray damage_from_player_skillArray = new JSONArray();
		{
			// Always emits exactly six plain numbers, in slot order, rather than objects.
			for(int i=0; i<damage_from_player_skillList.Count; i++){
				damage_from_player_skillArray.Add(damage_from_player_skillList[i]);
			}
		}
		action_log.Add("damage_from_player_skill", damage_from_player_skillArray);
		
		JSONArray fullboko_wave_idArray = new JSONArray();
		{
			// Emitted as a flat array of ids, not objects.
			for(int i=0; i<fullboko_wave_idList.Count; i++){
				fullboko_wave_idArray.Add(fullboko_wave_idList[i]);
			}
		}
		action_log.Add("fullboko_wave_id", fullboko_wave_idArray);

		JSONArray remain_hpArray = new JSONArray();
		{
			for(int i=0; i<remain_hpList.Count; i++){
				JSONObject remain_hp_log = new JSONObject();
				
				remain_hp_log.Add("wave_id", remain_hpList[i].wave_id);
				remain_hp_log.Add("remain_hp", remain_hpList[i].remain_hp);
				
				remain_hpArray.Add(remain_hp_log);
			}
		}
		action_log.Add("remain_hp", remain_hpArray);
		
		JSONArray continueArray = new JSONArray();
		{
			for(int i=0; i<continueList.Count; i++){
				JSONObject continue_log = new JSONObject();
				
				continue_log.Add("wave_id", continueList[i].wave_id);
				continue_log.Add("count", continueList[i].count);
				
				continueArray.Add(continue_log);
			}
		}
		action_log.Add("continue", continueArray);

		JSONArray skill_historyArray = new JSONArray();
		{
			for(int i=0; i<skill_historyList.Count; i++){
				JSONObject skill_history_log = new JSONObject();
				
				// Player and enemy entries are written into separate arrays under "player" and
				// "enemy", each keeping the order of the list the caller passed in.
				JSONArray playerArray = new JSONArray();
				for(int j=0; j< skill_historyList[i].wavePlayer.Count; j++){
					JSONObject player = new JSONObject();
					player.Add("id", skill_historyList[i].wavePlayer[j].id);
					player.Add("skill_id", skill_historyList[i].wavePlayer[j].skill_id);
					player.Add("count", skill_historyList[i].wavePlayer[j].count);
					
					playerArray.Add(player);
				}

				JSONArray enemyArray = new JSONArray();
				for(int j=0; j< skill_historyList[i].waveEnemy.Count; j++){
					JSONObject enemy = new JSONObject();
					enemy.Add("id", skill_historyList[i].waveEnemy[j].id);
					enemy.Add("skill_id", skill_historyList[i].waveEnemy[j].skill_id);
					enemy.Add("count", skill_historyList[i].waveEnemy[j].count);
					
					enemyArray.Add(enemy);
				}
				
				skill_history_log.Add("wave_id", skill_historyList[i].wave_id);
				skill_history_log.Add("player", playerArray);
				skill_history_log.Add("enemy", enemyArray);

				skill_historyArray.Add(skill_history_log);
			}
		}
		// The key is emitted exactly as spelled here, so any change to its text changes what the
		// receiver sees.
		action_log.Add("skill_hisory", skill_historyArray);
		
		JSONArray killed_byArray = new JSONArray();
		{
			for(int i=0; i<killed_byList.Count; i++){
				JSONObject killed_by_log = new JSONObject();
				
				killed_by_log.Add("wave_id", killed_byList[i].wave_id);
				killed_by_log.Add("grid_id", killed_byList[i].grid_id);
				
				killed_byArray.Add(killed_by_log);
			}
		}
		action_log.Add("killed_by", killed_byArray);
		
		// Always added as a single object, not an array, with whatever values Set_gameover_wave
		// last stored or the default zeros.
		JSONObject gameover_wave_log = new JSONObject();
		gameover_wave_log.Add("route_id", gameover_wave.route_id);
		gameover_wave_log.Add("wave_id", gameover_wave.wave_id);
		
		action_log.Add("gameover_wave", gameover_wave_log);
		
		// Written as a plain integer, not the enum member's name.
		action_log.Add("reason_of_death", reasone_of_death);
		
		return action_log;
		
	}
}
