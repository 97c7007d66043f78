CREATE TABLE user_friends (id INTEGER PRIMARY KEY, user_id, friend_user_id, favorite, created_at);
