CREATE TABLE event_topics (id INTEGER PRIMARY KEY, is_tutorial, time_condition_set_id, title, url);
