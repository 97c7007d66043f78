CREATE TABLE items (id INTEGER PRIMARY KEY, body, icon_id, name);
