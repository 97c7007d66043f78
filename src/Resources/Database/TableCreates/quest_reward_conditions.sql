CREATE TABLE quest_reward_conditions (id INTEGER PRIMARY KEY, name, value);
