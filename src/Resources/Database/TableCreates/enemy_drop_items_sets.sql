CREATE TABLE enemy_drop_items_sets (enemy_drop_item_id, numbering, set_id);
