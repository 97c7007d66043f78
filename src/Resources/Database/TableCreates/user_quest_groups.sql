CREATE TABLE user_quest_groups (id INTEGER PRIMARY KEY, user_id, quest_group_id, clear, special_quest_point, entried_ranking_quest_id);
