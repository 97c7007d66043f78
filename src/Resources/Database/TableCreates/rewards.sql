CREATE TABLE rewards (id INTEGER PRIMARY KEY, amount, parent_id, parent_type, reward_set_id);
