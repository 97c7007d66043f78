CREATE TABLE growth_up_exp_correction_units (correction, target_unit_id, unit_id);
