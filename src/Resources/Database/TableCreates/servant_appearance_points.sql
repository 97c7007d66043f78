CREATE TABLE servant_appearance_points (id INTEGER PRIMARY KEY, appearance_point, enemy_id, interval_seconds_per_appearance, none_action_time, servant_id);
