CREATE TABLE messages (id INTEGER PRIMARY KEY, description, end_at, platform_type, start_at);
