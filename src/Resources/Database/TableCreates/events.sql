CREATE TABLE events (id INTEGER PRIMARY KEY, banner_id, body, is_hide_time, platform_type, priority, time_condition_set_id, url);
