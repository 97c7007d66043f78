CREATE TABLE ring_exchange_rewards (id INTEGER PRIMARY KEY, banner_id, consume_ring, exchange_type, max_exchange_count, priority, reward_set_id, time_condition_set_id);
