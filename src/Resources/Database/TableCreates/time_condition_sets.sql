CREATE TABLE time_condition_sets (set_id, time_condition_id);
