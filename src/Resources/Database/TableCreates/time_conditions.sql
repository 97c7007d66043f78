CREATE TABLE time_conditions (id INTEGER PRIMARY KEY, day_of_week, end_at, end_time, month, start_at, start_time, user_group);
