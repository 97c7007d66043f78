CREATE TABLE user_hospitality_gifts (id INTEGER PRIMARY KEY);
