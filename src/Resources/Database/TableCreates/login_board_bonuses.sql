CREATE TABLE login_board_bonuses (login_board_id, number, reward_set_id);
