CREATE TABLE missions (id INTEGER PRIMARY KEY, description, name, next_mission_id, reward_set_id, target_count);
