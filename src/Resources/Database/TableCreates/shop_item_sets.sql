CREATE TABLE shop_item_sets (id INTEGER PRIMARY KEY, shop_item_id, item_id, amount);
