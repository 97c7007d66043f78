CREATE TABLE wave_enemies (id INTEGER PRIMARY KEY, enemy_grid, wave_id, enemy_id, level, drop_set_id, drop_unit, reinforcement, fever, reinforcement_when_discreate, fill_reinforcement, boss);
