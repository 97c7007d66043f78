CREATE TABLE enemy_react_skills (id INTEGER PRIMARY KEY, enemy_skill_id, group_id, name, unit_skill_kind, unit_trademark);
