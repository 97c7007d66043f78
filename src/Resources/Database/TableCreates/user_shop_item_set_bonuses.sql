CREATE TABLE user_shop_item_set_bonuses (id INTEGER PRIMARY KEY, shop_item_set_bonus_id, buy_count);
