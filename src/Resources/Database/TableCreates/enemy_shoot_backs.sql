CREATE TABLE enemy_shoot_backs (battle_ability_id, weapon_set_id);
