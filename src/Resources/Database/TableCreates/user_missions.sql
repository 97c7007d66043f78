CREATE TABLE user_missions (id INTEGER PRIMARY KEY, user_id, mission_id, value, achieved_at);
