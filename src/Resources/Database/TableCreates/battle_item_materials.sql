CREATE TABLE battle_item_materials (id INTEGER PRIMARY KEY, icon_id, kind, max_amount, name, order_number);
