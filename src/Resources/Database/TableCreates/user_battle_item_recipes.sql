CREATE TABLE user_battle_item_recipes (id INTEGER PRIMARY KEY, user_id, battle_item_recipe_id, status);
