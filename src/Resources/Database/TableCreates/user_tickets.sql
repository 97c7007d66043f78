CREATE TABLE user_tickets (id INTEGER PRIMARY KEY, user_id, ticket_id, amount);
