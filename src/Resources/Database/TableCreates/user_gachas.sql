CREATE TABLE user_gachas (id INTEGER PRIMARY KEY, user_id, gacha_id, params);
