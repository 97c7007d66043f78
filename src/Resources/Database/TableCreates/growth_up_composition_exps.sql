CREATE TABLE growth_up_composition_exps (growth_up_composition_exp_type, level, name, value);
