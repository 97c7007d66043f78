CREATE TABLE effective_ranges (id INTEGER PRIMARY KEY, name, positions);
