/*
 * Describes a character who speaks in conversations: its name, an icon id and an icon image type.
 * LoadFromDB fills a dictionary keyed by record id from the talk_charas table. DRDataTalkManager
 * reads that dictionary when it attaches speakers to spoken lines. GetCharaUnitData reuses the
 * icon id as a player unit-base id to fetch unit data from the unit manager.
 */
using System;

namespace DRData
{
    /// <summary>
    /// 会話キャラクターのデータ
    /// </summary>
    public class DRDataTalkChara : ADRDatabaseInitializedData
    {
        public DRDataTalkChara(long id, string name, long iconID, ETalkCharaIconType imageType) : base(id)
        {
            this.Name = name;
            this.IconId = iconID;
            this.ImageType = imageType;
        }

        /// <summary>
        /// キャラ名
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// アイコンID
        /// </summary>
        public long IconId { get; private set; }

        /// <summary>
        /// 画像タイプ
        /// </summary>
        public ETalkCharaIconType ImageType { get; private set; }

        public override void InitializeFromDB()
        {
        }

        /// <summary>
        /// キャラの情報取得
        /// </summary>
        public DRDataUnit GetCharaUnitData()
        {
            DRDataUnitManager dataUnitManager = DRDataManager.Instance.UnitManager;
            // The icon id is passed as the unit-base id, so for this lookup the image_id column is
            // read as a player unit id.
            return dataUnitManager.GetPlayerUnitBase(IconId);
        }

        /// <summary>
        /// Load
        /// </summary>
        /// <param name="talkCharaDict">格納先の辞書</param>
        public static void LoadFromDB(ref DRDataDictionary<long, DRDataTalkChara> talkCharaDict)
        {
            var dbManager = DRDatabaseManager.Instance;
            try
            {
                // レコード取得
                using (var reader = dbManager.ExecuteQuery("SELECT id , chara_name , image_id , image_type FROM talk_charas"))
                {
                    if (reader.HasRows)
                    {

                        while (reader.Read())
                        {
                            // i is the column ordinal, so the reads follow the SELECT list order:
                            // id, chara_name, image_id, image_type.
                            int i = 0;

                            // ID
                            long id = reader.GetInt64(i);
                            ++i;

                            // Name
                            string name = reader.GetString(i);
                            ++i;

                            // ImageID
                            long imageID = reader.GetInt64(i);
                            ++i;

                            // ImageType
                            ETalkCharaIconType imageType = (ETalkCharaIconType)reader.GetInt32(i);
                            // image_type is stored as an int and cast straight to
                            // ETalkCharaIconType without a range check.
                            ++i;

                            DRDataTalkChara data = new DRDataTalkChara(id, name, imageID, imageType);
                            talkCharaDict.Add(data.ID, data);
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
