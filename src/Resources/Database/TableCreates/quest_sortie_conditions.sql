CREATE TABLE quest_sortie_conditions (id INTEGER PRIMARY KEY, include_helper, include_leader, include_other, target_and_or, target_class, target_number, target_trademark);
