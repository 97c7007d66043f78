INSERT INTO user_unit_records VALUES (1,@user_id,201,2);
