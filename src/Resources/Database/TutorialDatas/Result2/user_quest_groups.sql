INSERT INTO user_quest_groups VALUES (1,@user_id,9001,0,0,NULL);
