CREATE TABLE wave_enemies (id INTEGER PRIMARY KEY, boss, drop_set_id, drop_unit, enemy_grid, enemy_id, fever, fill_reinforcement, level, reinforcement, reinforcement_when_discreate, wave_id);
