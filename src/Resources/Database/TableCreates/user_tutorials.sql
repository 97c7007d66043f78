CREATE TABLE user_tutorials (id INTEGER PRIMARY KEY, user_id, progress);
