/*
 * Represents one step of a conversation to be played. A step holds the talk it belongs to, a tap
 * count, a window id, an optional spoken line and optional display settings for icon side,
 * black-out, visibility and window position. LoadFromDB reads every talk_timelines row, mapping
 * NULL columns to null, and stores the steps by id. The spoken line is attached later by
 * DRDataTalkManager through SetTalkElementData. Black-out and visibility are kept as nullable
 * states and read back through properties that turn null into StateType.None.
 */
using System;

namespace DRData
{
    /// <summary>
    /// 再生する会話データ
    /// </summary>
    public class DRDataTalkTimeline : ADRDatabaseInitializedData
    {
        /// <summary>
        /// The column order here must match the read order in LoadFromDB, which reads columns by
        /// position.
        /// </summary>
        private static string SELECT_ALL = "SELECT id , talk_managed_id , tap_count , window_id , talk_element_id , icon_side_type , black_out , visibility , window_pos_x , window_pos_y FROM talk_timelines ";

        /// <summary>
        /// 状態のタイプ
        /// </summary>
        public enum StateType : int
        {
            /// <summary>
            /// None stands for a NULL column; the BlackOut and Visibility getters return it when no
            /// value was stored.
            /// </summary>
            None = -1,
            False = 0,
            True = 1,

        }

        public DRDataTalkTimeline(
            long id,
            long talkManagedID,
            int tapCount,
            int windowID,
            long? talkElementID,
            int? iconSideType,
            int? blackOut,
            int? visibility,
            int? posX,
            int? posY

            ) : base(id)
        {
            this.TalkManagedID = talkManagedID;
            this.TapCount = tapCount;
            this.WindowID = windowID;
            this.TalkElementID = talkElementID;
            this.IconSideType = iconSideType;
            // The int is cast directly to the enum, so 0 reads as False, 1 as True, and null stays
            // null until a getter maps it to None.
            this._blackOut = (StateType?)blackOut;
            this._visibility = (StateType?)visibility;
            this.PosX = posX;
            this.PosY = posY;
        }

        /// <summary>
        /// 会話データ
        /// </summary>
        public DRDataTalkElement TalkElementData { get; private set; }

        /// <summary>
        /// TalkID
        /// </summary>
        public long TalkManagedID { get; private set; }

        /// <summary>
        /// タップ数
        /// </summary>
        public int TapCount { get; private set; }

        /// <summary>
        /// ウィンドウ番号
        /// </summary>
        public int WindowID { get; private set; }

        /// <summary>
        /// ElementID
        /// </summary>
        public long? TalkElementID { get; private set; }

        /// <summary>
        /// アイコンの左右
        /// </summary>
        public int? IconSideType { get; private set; }
        
        /// <summary>
        /// ブラックアウト
        /// </summary>
        private Nullable<StateType> _blackOut;
        public StateType BlackOut
        {
            get
            {
                // A NULL black_out column gives None; stored 0 and 1 give False and True.
                return _blackOut == null ? StateType.None : (StateType)_blackOut;
            }
        }

        /// <summary>
        /// 表示状態
        /// </summary>
        private Nullable<StateType> _visibility;
        public StateType Visibility
        {
            get
            {
                // Same mapping as BlackOut, applied to the visibility column.
                return _visibility == null ? StateType.None : (StateType)_visibility;
            }
        }

        /// <summary>
        /// PosX
        /// </summary>
        public int? PosX { get; private set; }

        /// <summary>
        /// PosY
        /// </summary>
        public int? PosY { get; private set; }

        public override void InitializeFromDB()
        {
        }

        /// <summary>
        /// エレメントの情報のセット
        /// </summary>
        /// <param name="setTextData">エレメントの情報</param>
        public void SetTalkElementData(DRDataTalkElement setTextData)
        {
            // Replaced on each GetTalkTimelineData call that returns this step.
            this.TalkElementData = setTextData;
        }

        /// <summary>
        /// Load
        /// </summary>
        /// <param name="talkTimelineDict">格納先の辞書</param>
        public static void LoadFromDB(ref DRDataDictionary<long, DRDataTalkTimeline> talkTimelineDict)
        {
            var dbManager = DRDatabaseManager.Instance;
            try
            {
                // レコード取得
                using (var reader = dbManager.ExecuteQuery(SELECT_ALL))
                {
                    if (reader.HasRows)
                    {

                        while (reader.Read())
                        {
                            // i is the column ordinal; the four required columns are read first,
                            // then the six that may be NULL.
                            int i = 0;

                            // ID
                            long id = reader.GetInt64(i);
                            ++i;

                            // TalkManagedID
                            long TalkManagedID = reader.GetInt64(i);
                            ++i;

                            // TapCount
                            int TapCount = reader.GetInt32(i);
                            ++i;

                            // WindowID
                            int WindowID = reader.GetInt32(i);
                            ++i;

                            // TalkElementID
                            long? TalkElementID = reader.IsDBNull(i) ? null : (long?)reader.GetInt64(i);
                            ++i;

                            // IconSideType
                            int? IconSideType = reader.IsDBNull(i) ? null : (int?)reader.GetInt32(i);
                            ++i;

                            // BlackOut
                            int? BlackOut = reader.IsDBNull(i) ? null : (int?)reader.GetInt32(i);
                            ++i;

                            // Visibility
                            int? Visibility = reader.IsDBNull(i) ? null : (int?)reader.GetInt32(i);
                            ++i;

                            // PosX
                            int? posX = reader.IsDBNull(i) ? null : (int?)reader.GetInt32(i);
                            ++i;

                            // PosY
                            int? posY = reader.IsDBNull(i) ? null : (int?)reader.GetInt32(i);
                            ++i;

                            // Optional columns reach the constructor as null when NULL in the row.
                            // A null element id marks a step with no spoken line, and the manager
                            // attaches no line or speaker to it.
                            DRDataTalkTimeline data = new DRDataTalkTimeline(id, TalkManagedID, TapCount, WindowID, TalkElementID, IconSideType, BlackOut, Visibility, posX, posY);
                            talkTimelineDict.Add(data.ID, data);
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }
        }
    }
}
