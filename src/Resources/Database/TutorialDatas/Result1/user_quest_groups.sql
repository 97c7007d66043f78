INSERT INTO user_quest_groups VALUES (1,1,9001,0,0,NULL);
