CREATE TABLE talk_elements (id INTEGER PRIMARY KEY, serif, talk_chara_id, talk_managed_id);
