CREATE TABLE unit_arousal_abilities (id INTEGER PRIMARY KEY, arousal_type, over_rank, set_id, title, value);
