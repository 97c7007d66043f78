CREATE TABLE treasures (id INTEGER PRIMARY KEY, name, treasure_group_id);
