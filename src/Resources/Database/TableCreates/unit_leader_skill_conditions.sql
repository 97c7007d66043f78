CREATE TABLE unit_leader_skill_conditions (id INTEGER PRIMARY KEY, and_or, target_class, target_trademark);
