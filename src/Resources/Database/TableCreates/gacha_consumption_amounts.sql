CREATE TABLE gacha_consumption_amounts (id INTEGER PRIMARY KEY, consumption_amount, gacha_consumption_amount_set_id, number_of_trials);
