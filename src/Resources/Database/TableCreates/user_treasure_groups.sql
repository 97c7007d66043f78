CREATE TABLE user_treasure_groups (id INTEGER PRIMARY KEY, user_id, treasure_group_id, reward_obtained);
