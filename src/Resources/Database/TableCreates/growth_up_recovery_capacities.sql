CREATE TABLE growth_up_recovery_capacities (growth_up_recovery_capacity_type, level, name, value);
