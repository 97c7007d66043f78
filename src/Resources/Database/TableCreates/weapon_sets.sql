CREATE TABLE weapon_sets (id INTEGER PRIMARY KEY, description, normal_quest_cooldown_time, technical_quest_cooldown_time, weapon_ids);
