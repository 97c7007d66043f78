CREATE TABLE enemy_drop_items (id INTEGER PRIMARY KEY, effect, get_effect, homing_range_rate, homing_type, kind, value);
