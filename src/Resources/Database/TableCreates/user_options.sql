CREATE TABLE user_options (id INTEGER PRIMARY KEY, user_id, option_id, value);
