CREATE TABLE reward_sets (id INTEGER PRIMARY KEY, name);
