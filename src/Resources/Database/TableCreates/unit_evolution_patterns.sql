CREATE TABLE unit_evolution_patterns (element_unit_id, evolution_pattern_id);
