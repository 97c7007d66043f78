INSERT INTO user_quest_groups VALUES (1,1,9001,1,0,NULL);
