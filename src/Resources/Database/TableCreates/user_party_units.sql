CREATE TABLE user_party_units (id INTEGER PRIMARY KEY, user_party_id, user_unit_id, order_number);
