CREATE TABLE user_login_board_bonuses (id INTEGER PRIMARY KEY, user_id, login_board_id, current_number, received_at);
