CREATE TABLE talk_timelines (id INTEGER PRIMARY KEY, black_out, icon_side_type, talk_element_id, talk_managed_id, tap_count, visibility, window_id, window_pos_x, window_pos_y);
