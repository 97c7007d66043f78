CREATE TABLE user_treasures (id INTEGER PRIMARY KEY, user_id, treasure_id, amount);
