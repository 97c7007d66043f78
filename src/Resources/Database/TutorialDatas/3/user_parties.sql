INSERT INTO user_parties VALUES (1,@user_id,1,NULL,0,NULL);
