CREATE TABLE treasure_groups (id INTEGER PRIMARY KEY, description, name, reward_set_id);
