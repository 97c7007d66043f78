CREATE TABLE composition_events (id INTEGER PRIMARY KEY, correction, end_at, great_correction, start_at, super_correction);
