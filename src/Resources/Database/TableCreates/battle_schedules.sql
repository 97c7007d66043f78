CREATE TABLE battle_schedules (id INTEGER PRIMARY KEY, wave_id);
