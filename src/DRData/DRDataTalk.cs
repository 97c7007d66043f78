/*
 * Holds one row of the talks table, which maps a purpose (a type plus an id) to the talk-managed
 * id shared by the timeline rows of one conversation. LoadFromDB reads every row and stores each
 * under a string key made by concatenating the purpose type and purpose id. DRDataTalkManager
 * builds the same form of key in PurposeKey when it looks a talk up.
 */
using System;

namespace DRData
{
    /// <summary>
    /// 会話データ
    /// </summary>
    public class DRDataTalk : ADRDatabaseInitializedData
    {

        public DRDataTalk(long id, long talkManagedID, int purposeType,long purposeID) : base(id)
        {
            this.TalkManagedID = talkManagedID;
            this.PurposeType = purposeType;
            this.PurposeID = purposeID;
        }

        /// <summary>
        /// TalkManagedID
        /// </summary>
        public long TalkManagedID { get; private set; }

        /// <summary>
        /// PurposeType
        /// </summary>
        public int PurposeType { get; private set; }

        /// <summary>
        /// PurposeID
        /// </summary>
        public long PurposeID { get; private set; }

        public override void InitializeFromDB()
        {
            
        }

        public override void LinkDataReferences()
        {
            
            base.LinkDataReferences();
        }

        /// <summary>
        /// Load
        /// </summary>
        /// <param name="talkDict">格納先の辞書</param>
        public static void LoadFromDB(ref DRDataDictionary<string, DRDataTalk> talkDict)
        {
            var dbManager = DRDatabaseManager.Instance;
            // An exception anywhere in the query or the loop is caught and ignored. The dictionary
            // keeps whatever rows were added before it.
            try
            {
                // レコード取得
                using (var reader = dbManager.ExecuteQuery("SELECT id , talk_managed_id , purpose_type , purpose_id FROM talks "))
                {
                    if (reader.HasRows)
                    {

                        while (reader.Read())
                        {
                            // i tracks the column ordinal, so the reads below must stay in the
                            // order of the SELECT list.
                            int i = 0;

                            // ID
                            long id = reader.GetInt32(i);
                            ++i;

                            // TalkManagedID
                            long TalkManagedID = reader.GetInt32(i);
                            ++i;

                            // PurposeType
                            int PurposeType = reader.GetInt32(i);
                            ++i;

                            // PurposeID
                            long PurposeID = reader.GetInt64(i);
                            ++i;

                            DRDataTalk data = new DRDataTalk(id, TalkManagedID, PurposeType, PurposeID);
                            // Purpose type 2 with purpose id 15 gives the key "215".
                            // DRDataTalkManager.PurposeKey must build the identical string for its
                            // lookups to find this entry.
                            string key = data.PurposeType.ToString() + data.PurposeID.ToString();
                            talkDict.Add(key, data);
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
