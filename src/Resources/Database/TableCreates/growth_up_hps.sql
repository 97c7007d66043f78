CREATE TABLE growth_up_hps (growth_up_hp_type, level, name, value);
