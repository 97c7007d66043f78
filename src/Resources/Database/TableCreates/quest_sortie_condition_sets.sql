CREATE TABLE quest_sortie_condition_sets (id INTEGER PRIMARY KEY, condition_ids, description, quest_id);
