CREATE TABLE unit_voices (id INTEGER PRIMARY KEY, is_skip_skill_attack_voice, length, set_id, voice_id, voice_type);
