CREATE TABLE quest_events (id INTEGER PRIMARY KEY, correction_drop_rate, correction_drop_treasure_rate, correction_gold, correction_stamina, quest_group_ids, time_condition_set_id);
