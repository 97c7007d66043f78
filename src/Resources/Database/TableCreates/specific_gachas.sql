CREATE TABLE specific_gachas (id INTEGER PRIMARY KEY, additional_draw_count, draw_count, gacha_id, time_condition_set_id);
