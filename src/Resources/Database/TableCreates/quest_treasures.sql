CREATE TABLE quest_treasures (quest_id, treasure_id);
