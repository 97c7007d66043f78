CREATE TABLE master_player_active_skill_set (id INTEGER PRIMARY KEY, master_player_active_skill_id);
