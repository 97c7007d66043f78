CREATE TABLE growth_up_attacks (growth_up_attack_type, level, name, value);
