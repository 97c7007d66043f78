CREATE TABLE talks (id INTEGER PRIMARY KEY, purpose_id, purpose_type, talk_managed_id);
