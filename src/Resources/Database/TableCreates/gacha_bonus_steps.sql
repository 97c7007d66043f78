CREATE TABLE gacha_bonus_steps (id INTEGER PRIMARY KEY, count, gacha_id, loop_count, name);
