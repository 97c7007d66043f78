CREATE TABLE user_items (id INTEGER PRIMARY KEY, user_id, item_id, amount);
