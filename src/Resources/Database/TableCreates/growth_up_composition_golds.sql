CREATE TABLE growth_up_composition_golds (growth_up_composition_gold_type, level, name, value);
