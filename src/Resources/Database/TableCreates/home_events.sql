CREATE TABLE home_events (id INTEGER PRIMARY KEY, action_type, action_value, banner_id, platform_type, priority, time_condition_set_id);
