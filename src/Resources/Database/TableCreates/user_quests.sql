CREATE TABLE user_quests (id INTEGER PRIMARY KEY, user_id, quest_id, clear_count, best_record);
