CREATE TABLE invites (id INTEGER PRIMARY KEY, description, end_at, event_banner_id, name, start_at, url);
