CREATE TABLE user_ring_exchange_rewards (id INTEGER PRIMARY KEY, user_id, ring_exchange_reward_id, exchange_count, total_consume_ring);
