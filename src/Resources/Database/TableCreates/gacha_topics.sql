CREATE TABLE gacha_topics (id INTEGER PRIMARY KEY, gacha_id, image_id, order_number, unit_id);
