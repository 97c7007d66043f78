INSERT INTO user_quests VALUES (1,@user_id,900101,1,0);
INSERT INTO user_quests VALUES (2,@user_id,900201,1,0);
INSERT INTO user_quests VALUES (3,@user_id,900301,1,0);
