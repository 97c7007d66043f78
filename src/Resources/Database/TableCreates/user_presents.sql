CREATE TABLE user_presents (id INTEGER PRIMARY KEY, user_id, parent_type, parent_id, amount, message, expired_at, created_at);
