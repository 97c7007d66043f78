CREATE TABLE user_battle_item_materials (id INTEGER PRIMARY KEY, user_id, battle_item_material_id, amount);
