CREATE TABLE quest_transformations (id INTEGER PRIMARY KEY, clear_count_from, clear_count_to, name, quest_id);
