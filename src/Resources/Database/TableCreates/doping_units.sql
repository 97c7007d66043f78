CREATE TABLE doping_units (id INTEGER PRIMARY KEY, unit_id);
