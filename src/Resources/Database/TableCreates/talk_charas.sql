CREATE TABLE talk_charas (id INTEGER PRIMARY KEY, chara_name, image_id, image_type);
