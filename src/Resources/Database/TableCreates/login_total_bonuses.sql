CREATE TABLE login_total_bonuses (id INTEGER PRIMARY KEY, play_day_count, reward_set_id);
