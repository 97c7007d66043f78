CREATE TABLE tips (id INTEGER PRIMARY KEY, description);
