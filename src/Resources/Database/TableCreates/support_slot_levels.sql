CREATE TABLE support_slot_levels (id INTEGER PRIMARY KEY, level, slot_column_number, slot_row_number);
