CREATE TABLE quest_routes_waves (quest_route_id, wave_id);
