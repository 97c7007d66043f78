CREATE TABLE user_friend_requests (id INTEGER PRIMARY KEY, user_id, requested_user_id, status, requested_at);
