CREATE TABLE battle_item_recipes (id INTEGER PRIMARY KEY, battle_item_id, name, order_number);
