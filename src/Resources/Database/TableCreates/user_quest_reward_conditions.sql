CREATE TABLE user_quest_reward_conditions (id INTEGER PRIMARY KEY, user_id, quest_id, quest_reward_condition_id, count);
