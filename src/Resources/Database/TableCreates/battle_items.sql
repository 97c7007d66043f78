CREATE TABLE battle_items (id INTEGER PRIMARY KEY, cool_time, icon_id, kind, max_amount, max_formation_amount, name, order_number, unit_skill_id);
