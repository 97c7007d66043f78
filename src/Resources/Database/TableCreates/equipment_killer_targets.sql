CREATE TABLE equipment_killer_targets (equipment_id, target_base_unit_id);
