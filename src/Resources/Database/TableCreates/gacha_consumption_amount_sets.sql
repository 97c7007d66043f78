CREATE TABLE gacha_consumption_amount_sets (id INTEGER PRIMARY KEY, consumption_type, daily_reset, draw_count, gacha_id, loop_type);
