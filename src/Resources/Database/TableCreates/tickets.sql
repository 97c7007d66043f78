CREATE TABLE tickets (id INTEGER PRIMARY KEY, body, expired_at, icon_id, name);
