CREATE TABLE shop_item_set_bonuses (id INTEGER PRIMARY KEY, add_amount, duration_hour, max_count, original_icon, original_text, shop_item_set_id, start_at);
