/*
 * Keeps the conversation data in four dictionaries: talks keyed by purpose, characters, spoken
 * lines and timeline steps. InitializeFromDB clears and reloads all four, and LinkDataReferences
 * does nothing, so nothing is cross-linked at load time. Instead, GetTalkTimelineData finds the
 * talk for a purpose and collects every timeline step with that talk-managed id. As it returns
 * each step, it attaches the step's spoken line and that line's speaker. HasKey and
 * GetTalkManagedID use the same purpose key as the talks loader, and DebugAllSaveDataDelete clears
 * stored progress once per distinct conversation.
 */
using DRData;
using System.Collections.Generic;

namespace DRData
{
    /// <summary>
    /// 会話データのマネージャ
    /// </summary>
    public class DRDataTalkManager : IDRDatabaseInitialized, IDRDatabaseInitializedManager
    {
        /// <summary>
        /// TalkIDと purposeTypeの辞書
        /// </summary>
        private DRDataDictionary<string, DRDataTalk> _allTalksDict;
        
        /// <summary>
        /// 会話台詞のデータ
        /// </summary>
        private DRDataDictionary<long, DRDataTalkElement> _allTalkElementsDict;

        /// <summary>
        /// 会話シナリオのデータ
        /// </summary>
        private DRDataDictionary<long, DRDataTalkTimeline> _allTalkTimelineDict;

        /// <summary>
        /// 会話キャラクター
        /// </summary>
        private DRDataDictionary<long, DRDataTalkChara> _allTalkCharasDict;

        public DRDataTalkManager()
        {
            this._allTalksDict = new DRDataDictionary<string, DRDataTalk>();
            this._allTalkCharasDict = new DRDataDictionary<long, DRDataTalkChara>();
            this._allTalkElementsDict = new DRDataDictionary<long, DRDataTalkElement>();
            this._allTalkTimelineDict = new DRDataDictionary<long, DRDataTalkTimeline>();
        }

        public void PostInitialization()
        {
        }

        public void InitializeFromNonThreadSafe()
        {
        }

        public void LinkDataReferences()
        {
        }

        /// <summary>
        /// DBから再加工が必要なデータを作成する
        /// </summary>
        public void InitializeFromDB()
        {
            // All four tables must be loaded before GetTalkTimelineData, which is where timelines,
            // lines and characters are joined.
            this.InitializeFromDBTalkID();
            this.InitializeFromDBTalkChara();
            this.InitializeFromDBTalkElement();
            this.InitializeFromDBTalkTimeline();
        }

        /// <summary>
        /// Talk情報初期化
        /// </summary>
        public void InitializeFromDBTalkID()
        {
            this._allTalksDict.Clear();
            DRDataTalk.LoadFromDB(ref this._allTalksDict);
        }

        /// <summary>
        /// エレメント情報を初期化
        /// </summary>
        public void InitializeFromDBTalkElement()
        {
            this._allTalkElementsDict.Clear();
            DRDataTalkElement.LoadFromDB(ref this._allTalkElementsDict);
        }

        /// <summary>
        /// シナリオ情報を初期化
        /// </summary>
        public void InitializeFromDBTalkTimeline()
        {
            this._allTalkTimelineDict.Clear();
            DRDataTalkTimeline.LoadFromDB(ref this._allTalkTimelineDict);
        }

        /// <summary>
        /// 会話キャラクター初期化
        /// </summary>
        public void InitializeFromDBTalkChara()
        {
            this._allTalkCharasDict.Clear();
            DRDataTalkChara.LoadFromDB(ref this._allTalkCharasDict);
        }

        /// <summary>
        /// 会話キャラクター
        /// </summary>
        private DRDataTalkChara GetCharaData(long chara_id)
        {
            return _allTalkCharasDict.DRGetValue(chara_id, true);
        }

        /// <summary>
        /// エレメントを返す
        /// </summary>
        private DRDataTalkElement GetTalkElementData(long talk_element_id)
        {
            return _allTalkElementsDict.DRGetValue(talk_element_id, true);
        }
        
        /// <summary>
        /// 用途による会話の取得
        /// </summary>
        public List<DRDataTalkTimeline> GetTalkTimelineData(ETalkPurposeType purpose_type, long purpose_id)
        {
            // Starts empty and stays empty when no talk exists for the purpose.
            List<DRDataTalkTimeline> talkTimelineList = new List<DRDataTalkTimeline>();

            DRDataTalk talkManaged;
            bool isContainsKey = false;
            string purposeKey = PurposeKey(purpose_type, purpose_id);
            // TryGetValue is used here rather than DRGetValue, so an unknown purpose just yields
            // an empty list.
            isContainsKey = _allTalksDict.TryGetValue(purposeKey, out talkManaged);
            if (isContainsKey)
            {
                // Every timeline step is scanned. Steps come back in the order the dictionary
                // enumerates them; no sort by id or tap count is applied.
                foreach (DRDataTalkTimeline data in _allTalkTimelineDict.Values)
                {
                    if (data.TalkManagedID == talkManaged.TalkManagedID)
                    {
                        // Steps with a null element id get no line or speaker attached here.
                        if (data.TalkElementID != null)
                        {
                            // The line and its speaker are set on the cached objects themselves,
                            // so every later caller sees them too; repeat calls reassign the same
                            // lookups.
                            data.SetTalkElementData(this.GetTalkElementData(data.TalkElementID.Value));
                            data.TalkElementData.SetTalkCharaData(this.GetCharaData(data.TalkElementData.CharaID));
                        }

                        talkTimelineList.Add(data);
                    }
                }
            }

            return talkTimelineList;
        }

        /// <summary>
        /// 会話の検索
        /// </summary>
        public long GetTalkManagedID(ETalkPurposeType purpose_type, long purpose_id)
        {
            string purposeKey = PurposeKey(purpose_type, purpose_id);

            DRDataTalk talkManaged = null;
            // Passes false so an absent purpose is not reported. HasKey performs the same lookup
            // and returns whether one exists.
            talkManaged = _allTalksDict.DRGetValue(purposeKey, false);

            return talkManaged.TalkManagedID;
        }

        /// <summary>
        /// 会話があるか検索
        /// </summary>
        public bool HasKey(ETalkPurposeType purpose_type, long purpose_id)
        {
            string purposeKey = PurposeKey(purpose_type, purpose_id);

            DRDataTalk talkManaged = null;
            talkManaged = _allTalksDict.DRGetValue(purposeKey, false);

            // A null result from the lookup counts as no conversation for this purpose.
            if (talkManaged == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// デバック用全データのセーブデータの削除
        /// </summary>
        public void DebugAllSaveDataDelete()
        {
            List<long> deleteManagedIDs = new List<long>();
            foreach(DRDataTalk talk in this._allTalksDict.Values)
            {
                // Several talks can share one talk-managed id. This check keeps each id once, so
                // an id used by three purposes is deleted a single time.
                if (deleteManagedIDs.FindIndex(managedID => managedID == talk.TalkManagedID)!=-1)
                {
                    continue;
                }
                deleteManagedIDs.Add(talk.TalkManagedID);
            }

            deleteManagedIDs.ForEach(t => {
                // Called once per distinct talk-managed id collected above.
                DRTalkSystemPlayerPrefs.Delete(t);
            }
            );
        }

        /// <summary>
        /// 検索時につかう会話のKey
        /// </summary>
        private string PurposeKey(ETalkPurposeType purpose_type, long purpose_id)
        {
            // Purpose type 3 with id 100 gives "3100". This must match the key
            // DRDataTalk.LoadFromDB builds from PurposeType and PurposeID.
            return ((long)purpose_type).ToString() + purpose_id.ToString();
        }
    }
}
