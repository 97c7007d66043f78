CREATE TABLE user_support_slot_units (id INTEGER PRIMARY KEY, user_party_id, user_unit_id, slot_row_number, slot_column_number);
