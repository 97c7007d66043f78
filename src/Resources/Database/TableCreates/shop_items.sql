CREATE TABLE shop_items (id INTEGER PRIMARY KEY, shop_id, platform_type, name, consume_type, consume_amount, product_id);
