CREATE TABLE special_quest_group_points (increment_amount, is_loop, point, quest_group_id, reward_set_id);
