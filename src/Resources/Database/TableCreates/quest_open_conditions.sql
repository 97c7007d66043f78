CREATE TABLE quest_open_conditions (id INTEGER PRIMARY KEY, clear_count, quest_id, set_id);
