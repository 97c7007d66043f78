CREATE TABLE levels (id INTEGER PRIMARY KEY, exp, level, reward_set_id);
