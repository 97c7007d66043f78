/*
 * Holds one spoken line of a conversation: its text, the talk-managed id it belongs to and the id
 * of the speaking character. LoadFromDB fills a dictionary keyed by element id. The character
 * object is not set while loading. DRDataTalkManager attaches it later through SetTalkCharaData,
 * when it hands out the timeline steps that use this line.
 */
using System;

namespace DRData
{
    /// <summary>
    /// 会話データ
    /// </summary>
    public class DRDataTalkElement : ADRDatabaseInitializedData
    {

        public DRDataTalkElement(long id, long talkID, string serif, long charaID) : base(id)
        {
            this.TalkID = talkID;
            this.Serif = serif;
            this.CharaID = charaID;
        }

        /// <summary>
        /// キャラ情報
        /// </summary>
        public DRDataTalkChara TalkChara { get; set; }

        /// <summary>
        /// TalkID
        /// </summary>
        public long TalkID { get; private set; }

        /// <summary>
        /// セリフ
        /// </summary>
        public string Serif { get; private set; }

        /// <summary>
        /// キャラID
        /// </summary>
        public long CharaID { get; private set; }

        public override void InitializeFromDB()
        {
        }

        /// <summary>
        /// キャラの情報のセット
        /// </summary>
        /// <param name="setCharaData">キャラ情報</param>
        public void SetTalkCharaData(DRDataTalkChara setCharaData)
        {
            // Called each time DRDataTalkManager.GetTalkTimelineData returns a step using this
            // element, replacing any earlier value with a fresh lookup by CharaID.
            this.TalkChara = setCharaData;
        }

        /// <summary>
        /// Load
        /// </summary>
        /// <param name="talkElementDict">格納先の辞書</param>
        public static void LoadFromDB(ref DRDataDictionary<long, DRDataTalkElement> talkElementDict)
        {
            var dbManager = DRDatabaseManager.Instance;
            try
            {
                // レコード取得
                using (var reader = dbManager.ExecuteQuery("SELECT id , talk_managed_id , talk_chara_id , serif FROM talk_elements "))
                {
                    if (reader.HasRows)
                    {

                        while (reader.Read())
                        {
                            // i is the column ordinal; the SELECT lists talk_chara_id before
                            // serif, so the character id is read third and the text fourth.
                            int i = 0;

                            // ID
                            long id = reader.GetInt64(i);
                            ++i;

                            // TalkManagedID
                            long TalkManagedID = reader.GetInt64(i);
                            ++i;

                            // CharaID
                            long CharaID = reader.GetInt64(i);
                            ++i;

                            // Serif
                            string Serif = reader.GetString(i);
                            ++i;

                            // The constructor takes the text before the character id, the reverse
                            // of the column order read above.
                            DRDataTalkElement data = new DRDataTalkElement(id, TalkManagedID, Serif, CharaID);
                            talkElementDict.Add(data.ID, data);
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
