CREATE TABLE battle_schedule_lots (id INTEGER PRIMARY KEY, battle_schedule_id, enemy_count, line, unit_priority);
