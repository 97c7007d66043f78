CREATE TABLE user_parties (id INTEGER PRIMARY KEY, user_id, order_number, sortie_quest_id, sortie_status, feedback_scheduled_time);
