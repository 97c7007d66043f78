CREATE TABLE user_quest_group_special_points (id INTEGER PRIMARY KEY, quest_group_id, point, rewarded_point);
