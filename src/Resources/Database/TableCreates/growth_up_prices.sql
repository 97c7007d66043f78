CREATE TABLE growth_up_prices (growth_up_price_type, level, name, value);
