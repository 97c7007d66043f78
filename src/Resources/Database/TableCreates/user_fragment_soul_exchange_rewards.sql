CREATE TABLE user_fragment_soul_exchange_rewards (id INTEGER PRIMARY KEY, user_id, fragment_soul_exchange_reward_id, exchange_count, total_consume_fragment_soul);
