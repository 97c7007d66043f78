/*
 * Holds one player party: its order, sortie state, member units, a 5-column by 3-row grid of
 * support slots and its items, plus the total cost of member and support units. InitializeFromDB,
 * called by the constructor, reads the party row and three child tables into private ID lists.
 * LinkDataReferences then resolves those IDs through the unit, table and economy managers, fills
 * the public lists, recomputes Cost and calls the party-add methods on each member and support
 * unit. SupportSlots and PossessionList stay empty until LinkDataReferences has run, and
 * SortieQuest and SortieTime look the quest up again on every read.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

namespace DRData
{
    /// <summary>
    /// パーティクラス。
    /// </summary>
    public class DRDataParty : ADRDatabaseInitializedData
    {
        /// <summary>
        /// サポートスロットで、パーティに選択可能なユニットの上限値（行、3 × 5 ）。
        /// </summary>
        public const int SupportSlotRowMax = 3;

        /// <summary>
        /// サポートスロットで、パーティに選択可能なユニットの上限値（列、3 × 5 ）。
        /// </summary>
        public const int SupportSlotColumnMax = 5;

        /// <summary>
        /// Null when the party row has no sortie quest; SortieQuest then returns null.
        /// </summary>
        private long? _sortieQuestId;
        private List<long> _playerUnitIDList = new List<long>();
        private List<long> _supportSlotIDList = new List<long>();
        /// <summary>
        /// Parallel to _supportSlotIDList: index i holds the unit placed in slot i, or null for an
        /// empty slot.
        /// </summary>
        private List<long?> _supportPlayerUnitIDList = new List<long?>();
        private List<long> _possessionIDList = new List<long>();

        /// <summary>
        /// パーティクラスのデフォルトコンストラクタ。
        /// </summary>
        public DRDataParty(long id) : base(id)
        {
            Cost = 0;
            Order = 0;
            PlayerUnitList = new List<DRDataPlayerUnitInstance>();
            SupportSlots = new List<List<DRDataSupportSlotInfo>>();
            PossessionList = new List<DRDataPartyPossession>();

            InitializeFromDB();
        }

        /// <summary>
        /// パーティコストプロパティ。
        /// </summary>
        public int Cost { get; private set; }

        /// <summary>
        /// パーティのオーダープロパティ。
        /// </summary>
        public int Order { get; private set; }

        /// <summary>
        /// パーティに所属するユニットの一覧プロパティ。
        /// </summary>
        public List<DRDataPlayerUnitInstance> PlayerUnitList { get; private set; }

        /// <summary>
        /// サポートスロットのユニット一覧プロパティ
        /// </summary>
        public List<List<DRDataSupportSlotInfo>> SupportSlots { get; private set; }

        /// <summary>
        /// パーティのアイテム一覧プロパティ
        /// </summary>
        public List<DRDataPartyPossession> PossessionList { get; private set; }

        /// <summary>
        /// 出撃クエストプロパティ。
        /// </summary>
        public DRDataQuest SortieQuest
        {
            get
            {
                if (_sortieQuestId.HasValue)
                {
                    // Looked up from the quest manager on each access rather than cached.
                    return DRDataManager.Instance.QuestManager.GetQuest(_sortieQuestId.Value);
                }
                return null;
            }
        }

        /// <summary>
        /// 出撃ステータスプロパティ。
        /// </summary>
        public ESortieStatus? SortieStatus { get; set; }

        /// <summary>
        /// 出撃時間。
        /// </summary>
        public DateTime? SortieTime
        {
            get
            {
                if (FeedbackScheduledTime.HasValue && SortieQuest != null)
                {
                    // Departure is the return time moved back by one hour per point of
                    // StaminaRequired; for example, a return at 18:00 with StaminaRequired 3 gives
                    // 15:00.
                    return FeedbackScheduledTime.Value.AddHours(-SortieQuest.StaminaRequired);
                }
                return null;
            }
        }

        /// <summary>
        /// 帰還予定時間。
        /// </summary>
        public DateTime? FeedbackScheduledTime { get; set; }

        /// <summary>
        /// 特定の列の、サポートスロットにセットしたユニットの能力UP補正値の合計を取得する。
        /// </summary>
        /// <param name="columnNumber">列番号。</param>
        /// <returns>能力UP補正値の合計値。</returns>
        public float CalculateSupportUnitCorrectionSum(int columnNumber)
        {
            float sum = 0f;

            // SupportSlots is indexed column first, so this walks the three rows of one column.
            // columnNumber must be 0 to 4, and before LinkDataReferences the outer list is empty,
            // so any index throws.
            List<DRDataSupportSlotInfo> thisColList = SupportSlots[columnNumber];
            foreach (DRDataSupportSlotInfo slotInfo in thisColList)
            {
                // Only released slots holding a unit contribute, and each adds both its level
                // correction and its skill-level correction.
                if (slotInfo.IsReleased && slotInfo.DBData.PlayerUnit != null)
                {
                    sum += slotInfo.DBData.PlayerUnit.SupportUnitLevelCorrection;
                    sum += slotInfo.DBData.PlayerUnit.SupportUnitSkillLevelCorrection;
                }
            }

            return sum;
        }

        public override void InitializeFromDB()
        {
            // The ID lists are cleared so that a repeated load replaces their contents rather than
            // appending to them.
            _playerUnitIDList.Clear();
            _supportSlotIDList.Clear();
            _supportPlayerUnitIDList.Clear();
            _possessionIDList.Clear();

            DRDatabaseManager db = DRDatabaseManager.Instance;

            // 出撃クエスト、順番、出撃状態、帰還予定時間。
            try
            {
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append("SELECT order_number , sortie_quest_id , sortie_status , feedback_scheduled_time ");
                CommandStatementBuilder.Append("FROM user_parties WHERE id = ");
                CommandStatementBuilder.Append(ID);

                SqliteDataReader reader = db.ExecuteQuery(CommandStatementBuilder.ToString());

                if (reader.HasRows)
                {
                    int col = 0;
                    reader.Read();

                    // Columns are read in SELECT order, and only the first row is used; if there
                    // is no row, Order and the sortie fields keep their current values.
                    Order = reader.GetInt32(col); col++;
                    // The quest ID is read as a 32-bit integer and widened to long.
                    _sortieQuestId = reader.IsDBNull(col) ? (long?)null : (long)reader.GetInt32(col); col++;
                    SortieStatus = reader.IsDBNull(col) ? (ESortieStatus?)null : (ESortieStatus)reader.GetInt32(col); col++;
                    // The time is stored as text and parsed by StringToDateTime.
                    FeedbackScheduledTime = reader.IsDBNull(col) ? (DateTime?)null : DRUtility.Data.StringToDateTime(reader.GetString(col)); col++;

                }
                reader.Dispose();
            }
            catch (Exception)
            {
                // A failure here returns before any child table is read, leaving all four ID lists
                // empty.
                return;
            }

            // ユニットID
            try
            {
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append("SELECT user_unit_id FROM user_party_units ");
                CommandStatementBuilder.Append("WHERE user_party_id = ");
                CommandStatementBuilder.Append(ID);
                // ORDER BY句で並び順も指定。
                CommandStatementBuilder.Append(" ORDER BY order_number");

                SqliteDataReader reader = db.ExecuteQuery(CommandStatementBuilder.ToString());

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Rows with a NULL user_unit_id are skipped, so the list can be shorter
                        // than the number of rows.
                        if (!reader.IsDBNull(0))
                        {
                            _playerUnitIDList.Add(reader.GetInt64(0));
                        }
                    }
                }
                reader.Dispose();

                // サポートスロットのユニット情報の取得
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append("SELECT id , user_unit_id FROM user_support_slot_units ");
                CommandStatementBuilder.Append("WHERE user_party_id = ");
                CommandStatementBuilder.Append(ID);

                reader = db.ExecuteQuery(CommandStatementBuilder.ToString());

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        int col = 0;
                        long userSupportSlotID = reader.GetInt64(col); col++;
                        long? playerUnitID = reader.IsDBNull(col) ? (long?)null : reader.GetInt64(col); col++;

                        // Both lists get one entry per row, including empty slots, so their
                        // indexes stay aligned.
                        _supportSlotIDList.Add(userSupportSlotID);
                        _supportPlayerUnitIDList.Add(playerUnitID);
                    }
                }

                reader.Dispose();

                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append("SELECT id FROM user_party_possessions ");
                CommandStatementBuilder.Append("WHERE user_party_id = ");
                CommandStatementBuilder.Append(ID);

                reader = db.ExecuteQuery(CommandStatementBuilder.ToString());

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        int col = 0;
                      
                        long userPossessionID = reader.GetInt64(col); 
                        col++;

                        _possessionIDList.Add(userPossessionID);
                    }
                }

                reader.Dispose();
            }
            catch (Exception)
            {
                // Any failure in the three child queries ends loading there; lists already filled
                // keep their entries and later ones stay empty.
                return;
            }
        }

        public override void LinkDataReferences()
        {
            DRDataUnitManager unitManager = DRDataManager.Instance.UnitManager;
            DRDataTableManager tableManager = DRDataManager.Instance.TableManager;
            DRDataEconomyManager economyManager = DRDataManager.Instance.EconomyManager;

            PlayerUnitList.Clear();
            SupportSlots.Clear();
            PossessionList.Clear();

            // Cost is recomputed from zero on every link: member unit costs are added first, then
            // support unit costs.
            Cost = 0;
            if (_playerUnitIDList.Count <= 0)
            {
                // empty PlayerUnitList. fill pad.
                for (int i = 0; i < 5; i++)
                {
                    PlayerUnitList.Add(null);
                }
            }
            else
            {
                for (int i = 0; i < _playerUnitIDList.Count; i++)
                {
                    DRDataPlayerUnitInstance unit = unitManager.PlayerUnitOwnedDict.DRGetValue(_playerUnitIDList[i], true);
                    PlayerUnitList.Add(unit);
                    // PartyAdd is called with this party for each member unit.
                    unit.PartyAdd(this);

                    Cost += unit.Cost;
                }
            }

            #region サポートスロットユニット情報の設定
            // Builds an empty 5×3 grid first; each cell's capacity comes from the table manager
            // for its row and column.
            for (int colNo = 0; colNo < SupportSlotColumnMax; ++colNo)
            {
                List<DRDataSupportSlotInfo> colList = new List<DRDataSupportSlotInfo>();

                for (int rowNo = 0; rowNo < SupportSlotRowMax; ++rowNo)
                {
                    int maxSlots = tableManager.GetSlotNumberLevel(rowNo, colNo);
                    DRDataSupportSlotInfo slotInfo = new DRDataSupportSlotInfo(maxSlots);

                    colList.Add(slotInfo);
                }
                SupportSlots.Add(colList);
            }

            for (int i = 0; i < _supportSlotIDList.Count; ++i)
            {
                DRDataSupportSlot supportSlot = unitManager.GetSupportSlot(_supportSlotIDList[i]);
                int rowNumber = supportSlot.SlotRowNumber;
                int colNumber = supportSlot.SlotColumnNumber;

                // Placement comes from the slot's own row and column numbers, not from query
                // order; the indexer is [column][row].
                SupportSlots[colNumber][rowNumber].SetSuppotSlot(supportSlot);

                // サポートスロットにユニットが未セットだと、この値はnull。
                long? playerID = _supportPlayerUnitIDList[i];
                if (playerID.HasValue)
                {
                    DRDataPlayerUnitInstance unit = unitManager.PlayerUnitOwnedDict.DRGetValue(playerID.Value, true);
                    // SupportUnitPartyAdd is called with this party and the unit's cost is added
                    // to Cost, but support units are not put into PlayerUnitList.
                    unit.SupportUnitPartyAdd(this);

                    Cost += unit.Cost;
                }
            }
            #endregion

            #region パーティアイテムの設定
            for (int index = 0; index < _possessionIDList.Count; index++)
            {
                // Each possession ID is resolved by the economy manager and added in query order.
                DRDataPartyPossession partyPossession = economyManager.GetPartyPossession(_possessionIDList[index]);

                PossessionList.Add(partyPossession);
            }
            #endregion
        }
    }
}
