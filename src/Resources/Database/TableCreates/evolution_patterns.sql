CREATE TABLE evolution_patterns (id INTEGER PRIMARY KEY, evolution_unit_id, unit_id);
