CREATE TABLE quest_categories (id INTEGER PRIMARY KEY, kind, name, order_number, time_condition_set_id, url);
