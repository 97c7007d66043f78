CREATE TABLE user_equipment_records (id INTEGER PRIMARY KEY, user_id, equipment_id);
