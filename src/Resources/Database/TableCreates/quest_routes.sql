CREATE TABLE quest_routes (id INTEGER PRIMARY KEY, gold_amount_limit, grade, quest_id, reward_set_id);
