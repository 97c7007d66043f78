CREATE TABLE growth_up_exps (growth_up_exp_type, level, name, value);
