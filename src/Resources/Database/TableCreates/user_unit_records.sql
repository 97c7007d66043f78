CREATE TABLE user_unit_records (id INTEGER PRIMARY KEY, user_id, base_unit_id, status);
