CREATE TABLE user_equipments (id INTEGER PRIMARY KEY, user_id, equipment_id, equipment_state, created_at);
