CREATE TABLE initial_units (id INTEGER PRIMARY KEY, trademark, unit_id);
