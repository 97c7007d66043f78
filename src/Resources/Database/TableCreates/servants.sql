CREATE TABLE servants (id INTEGER PRIMARY KEY, behavior, effective_range_id, enemy_count, enemy_id, interval_seconds_per_appearance, interval_seconds_per_enemy, is_use_skill, max_appearance_count);
