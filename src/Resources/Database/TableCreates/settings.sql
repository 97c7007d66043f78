CREATE TABLE settings (key, value);
