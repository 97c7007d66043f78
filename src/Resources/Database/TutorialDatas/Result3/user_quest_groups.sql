INSERT INTO user_quest_groups VALUES (1,@user_id,9001,1,0,NULL);
