CREATE TABLE user_login_total_bonuses (id INTEGER PRIMARY KEY, user_id, login_total_bonus_id);
