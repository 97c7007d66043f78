CREATE TABLE battle_abilities (id INTEGER PRIMARY KEY, battle_ability_set_id, priority, count, enemy_skill_id, skill_time, weapon_set_id, servant_ids);
