CREATE TABLE battle_ability_sets (id INTEGER PRIMARY KEY);
