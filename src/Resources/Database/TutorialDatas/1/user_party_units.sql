INSERT INTO user_party_units VALUES (1001,1,1001,1);
INSERT INTO user_party_units VALUES (2001,1,2001,1);
INSERT INTO user_party_units VALUES (3001,1,3001,1);
