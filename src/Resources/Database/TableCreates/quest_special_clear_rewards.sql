CREATE TABLE quest_special_clear_rewards (id INTEGER PRIMARY KEY, quest_id, quest_reward_condition_id, reward_set_id);
