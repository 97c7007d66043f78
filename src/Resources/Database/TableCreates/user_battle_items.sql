CREATE TABLE user_battle_items (id INTEGER PRIMARY KEY, user_id, battle_item_id, amount);
