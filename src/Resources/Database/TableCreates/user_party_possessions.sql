CREATE TABLE user_party_possessions (id INTEGER PRIMARY KEY, user_party_id, factor_type, reward_parent_type, reward_parent_id, reward_amount);
