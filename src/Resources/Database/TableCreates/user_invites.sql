CREATE TABLE user_invites (id INTEGER PRIMARY KEY, user_id, invite_id, invite_count);
