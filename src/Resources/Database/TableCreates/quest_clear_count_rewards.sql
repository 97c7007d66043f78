CREATE TABLE quest_clear_count_rewards (id INTEGER PRIMARY KEY, clear_count, increment_amount, is_loop, quest_id, reward_set_id);
