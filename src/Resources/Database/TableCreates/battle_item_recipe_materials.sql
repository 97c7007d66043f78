CREATE TABLE battle_item_recipe_materials (id INTEGER PRIMARY KEY, battle_item_material_id, battle_item_recipe_id, material_amount);
