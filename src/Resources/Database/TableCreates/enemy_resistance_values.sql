CREATE TABLE enemy_resistance_values (id INTEGER PRIMARY KEY, kind, set_id, value);
