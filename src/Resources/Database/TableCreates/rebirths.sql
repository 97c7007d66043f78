CREATE TABLE rebirths (id INTEGER PRIMARY KEY, end_at, name, start_at);
