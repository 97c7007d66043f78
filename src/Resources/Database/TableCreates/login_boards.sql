CREATE TABLE login_boards (id INTEGER PRIMARY KEY, end_at, name, start_at);
