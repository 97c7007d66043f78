CREATE TABLE master_player_active_skill_action (id INTEGER PRIMARY KEY, amount);
