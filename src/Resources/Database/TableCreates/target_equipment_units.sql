CREATE TABLE target_equipment_units (equipment_id, target_base_unit_id);
