CREATE TABLE user_transfers (id INTEGER PRIMARY KEY, user_id, email, password);
