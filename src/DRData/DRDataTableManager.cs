/*
 * Holds the master tables for unit growth, evolution, support-slot levels and arousal abilities,
 * each in its own dictionary created once in the constructor. InitializeFromDB clears and reloads
 * every dictionary through each record type's static LoadFromDB. LinkDataReferences must run after
 * that load so records can resolve their references, and the getters then serve lookups. The seven
 * growth-up tables share one record type and one loader, told apart only by the table and
 * type-column names passed in. Lookups go through DRGetValue by key, except the support-slot
 * level, which is found by scanning every record.
 */
using UnityEngine;

namespace DRData
{
    /// <summary>
    /// DRDataUnitBaseのマネージャ
    /// </summary>
    public class DRDataTableManager : IDRDatabaseInitialized, IDRDatabaseInitializedManager
    {
        /// <summary>
        /// レベル辞書
        /// </summary>
        private DRDataDictionary<int, DRDataLevelUp> _tableDictLevelUp;
        /// <summary>
        /// 経験値辞書
        /// </summary>
        private DRDataDictionary<int, DRDataGrowthUpTable> _tableDictExp;
        /// <summary>
        /// HP辞書
        /// </summary>
        private DRDataDictionary<int, DRDataGrowthUpTable> _tableDictHP;
        /// <summary>
        /// 攻撃辞書
        /// </summary>
        private DRDataDictionary<int, DRDataGrowthUpTable> _tableDictAttack;
        /// <summary>
        /// リカバリ辞書
        /// </summary>
        private DRDataDictionary<int, DRDataGrowthUpTable> _tableDictRecovery;
        /// <summary>
        /// 合成経験値辞書
        /// </summary>
        private DRDataDictionary<int, DRDataGrowthUpTable> _tableDictCombineExp;
        /// <summary>
        /// 販売価格辞書
        /// </summary>
        private DRDataDictionary<int, DRDataGrowthUpTable> _tableDictPrice;
        /// <summary>
        /// 合成ゴールド辞書
        /// </summary>
        private DRDataDictionary<int, DRDataGrowthUpTable> _tableDictCombineGold;
        /// <summary>
        /// 進化テーブル辞書
        /// </summary>
        private DRDataDictionary<long, DRDataEvolutionTable> _tableDictEvolution;
        /// <summary>
        /// 支援スロットのレベル辞書
        /// </summary>
        private DRDataDictionary<long, DRDataSupportSlotLevelUp> _tableDictSupportSlotLevelUp;
        /// <summary>
		/// 覚醒スロット辞書
		/// </summary>
		private DRDataDictionary<long, DRDataArousalAbility> _tableDictArousalAbility;

        /// <summary>
        /// Creating every dictionary here means the Clear calls in the loaders and the loops in
        /// LinkDataReferences never meet a null field. Getters called before any load simply find
        /// nothing.
        /// </summary>
        public DRDataTableManager()
        {
            _tableDictLevelUp           = new DRDataDictionary<int, DRDataLevelUp>();
            _tableDictExp               = new DRDataDictionary<int, DRDataGrowthUpTable>();
            _tableDictHP                = new DRDataDictionary<int, DRDataGrowthUpTable>();
            _tableDictAttack            = new DRDataDictionary<int, DRDataGrowthUpTable>();
            _tableDictRecovery          = new DRDataDictionary<int, DRDataGrowthUpTable>();
            _tableDictCombineExp        = new DRDataDictionary<int, DRDataGrowthUpTable>();
            _tableDictPrice             = new DRDataDictionary<int, DRDataGrowthUpTable>();
            _tableDictCombineGold       = new DRDataDictionary<int, DRDataGrowthUpTable>();
            _tableDictEvolution         = new DRDataDictionary<long, DRDataEvolutionTable>();
            _tableDictSupportSlotLevelUp = new DRDataDictionary<long, DRDataSupportSlotLevelUp>();
            _tableDictArousalAbility    = new DRDataDictionary<long, DRDataArousalAbility>();
        }

        /// <summary>
        /// DBからデータを取得し保存する。
        /// </summary>
        public void InitializeFromDB()
        {
            // 各テーブルの初期化
            InitializeFromDBLevelUp();
            // No method in this class reads one table while loading another. Linking across tables
            // is left to LinkDataReferences, which expects all of these loads to have finished.
            InitializeFromDBExpTables();
            InitializeFromDBHPTables();
            InitializeFromDBAttackTables();
            InitializeFromDBRecoveryTables();
            InitializeFromDBCombineExpTables();
            InitializeFromDBPriceTables();
            InitializeFromDBCombineGoldTables();
            InitializeFromDBEvolutionTables();
            InitializeFromDBSupportSlotLevelUp();
            InitializeFromDBArousalAbilities();
        }

        /// <summary>
        /// 子から参照される様なデータを初期化する。
        /// </summary>
        public void InitializeFromNonThreadSafe()
        {
        }

        /// <summary>
        /// 子と親のデータを相互に紐づける
        /// </summary>
        public void LinkDataReferences()
        {
            // 進化テーブルのデータを連動させる。
            foreach(DRDataEvolutionTable data in this._tableDictEvolution.Values)
            {
                // Evolution entries and support-slot levels are linked on every run, whatever the
                // preload setting.
                data.LinkDataReferences();
            }

            // 支援スロットのレベルのデーダを連動させる。
            foreach(DRDataSupportSlotLevelUp levelUp in this._tableDictSupportSlotLevelUp.Values)
            {
                levelUp.LinkDataReferences();
            }

            // Level-up and arousal records are linked only when DRDataManager.PreloadData is set;
            // otherwise they stay loaded but unlinked.
            if (DRDataManager.PreloadData)
            {
                foreach (DRDataLevelUp levelUp in this._tableDictLevelUp.Values)
                {
                    levelUp.LinkDataReferences();
                }

                foreach (DRDataArousalAbility arousalAbility in this._tableDictArousalAbility.Values)
                {
                    arousalAbility.LinkDataReferences();
                }
            }
        }

        public void PostInitialization()
        {
        }

        /// <summary>
        /// レベル情報を取得
        /// </summary>
		/// <param name="level">レベル</param>
		/// <returns>レベル情報</returns>
		public DRDataLevelUp GetLevelUp(int level)
        {
            // Level lookups pass false for the flag that GetEvolutionTable exposes as logWarning,
            // while the growth-table getters below pass true.
            return _tableDictLevelUp.DRGetValue(level, false);
        }

        /// <summary>
        /// 経験値テーブルを取得
        /// </summary>
		/// <param name="type">タイプ</param>
		/// <returns>経験値テーブル</returns>
		public DRDataGrowthUpTable GetExpTable(int type)
        {
            // The key is the growth type read from the growth_up_exp_type column when the table
            // was loaded.
            return _tableDictExp.DRGetValue(type, true);
        }

        /// <summary>
        /// HPテーブルを取得
        /// </summary>
		/// <param name="type">タイプ</param>
		/// <returns>HPテーブル</returns>
		public DRDataGrowthUpTable GetHPTable(int type)
        {
            return _tableDictHP.DRGetValue(type, true);
        }

        /// <summary>
        /// 攻撃テーブルを取得
        /// </summary>
		/// <param name="type">タイプ</param>
		/// <returns>攻撃テーブル</returns>
		public DRDataGrowthUpTable GetAttackTable(int type)
        {
            return _tableDictAttack.DRGetValue(type, true);
        }

        /// <summary>
        /// リカバリテーブルを取得
        /// </summary>
		/// <param name="type">タイプ</param>
		/// <returns>リカバリテーブル</returns>
		public DRDataGrowthUpTable GetRecoveryTable(int type)
        {
            return _tableDictRecovery.DRGetValue(type, true);
        }

        /// <summary>
        /// 合成経験値テーブルを取得
        /// </summary>
		/// <param name="type">タイプ</param>
		/// <returns>合成経験値テーブル</returns>
		public DRDataGrowthUpTable GetCombineExpTable(int type)
        {
            return _tableDictCombineExp.DRGetValue(type, true);
        }

        /// <summary>
        /// 販売価格テーブルを取得
        /// </summary>
		/// <param name="type">タイプ</param>
		/// <returns>販売価格テーブル</returns>
		public DRDataGrowthUpTable GetPriceTable(int type)
        {
            return _tableDictPrice.DRGetValue(type, true);
        }

        /// <summary>
        /// 合成ゴールドテーブルを取得
        /// </summary>
		/// <param name="type">タイプ</param>
		/// <returns>合成ゴールドテーブル</returns>
		public DRDataGrowthUpTable GetCombineGoldTable(int type)
        {
            return _tableDictCombineGold.DRGetValue(type, true);
        }

        /// <summary>
        /// 進化テーブルを取得
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="logWarning">データがない場合にワーニングを出すか</param>
        /// <returns>進化テーブル</returns>
        public DRDataEvolutionTable GetEvolutionTable(long id, bool logWarning = true)
        {
            // The caller decides whether a missing id is reported; the default true matches the
            // growth-table getters.
            return _tableDictEvolution.DRGetValue(id, logWarning);
        }

        /// <summary>
        /// スロット番号のレベルを取得する
        /// </summary>
        public int GetSlotNumberLevel(int slotRowNumber, int slotColumnNumber)
        {
            // Stays 0 when no record has this row and column, so 0 also means no level is defined
            // for that slot.
            int returnLevel = 0;

            // A linear scan over every record, since this lookup is by row and column rather than
            // by the dictionary key.
            foreach (DRDataSupportSlotLevelUp slotLevelUp in _tableDictSupportSlotLevelUp.Values)
            {

                if (slotLevelUp.SlotRowNumber == slotRowNumber &&
                    slotLevelUp.SlotColumnNumber == slotColumnNumber)
                {

                    // There is no break, so if several records share the same row and column, the
                    // one visited last wins. For example, if records with levels 5 and 10 match
                    // row 2, column 3 in that order, the result is 10.
                    returnLevel = slotLevelUp.Level;
                }

            }
            return returnLevel;
        }

        /// <summary>
        /// 覚醒スロット取得
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="logWarning">データがない場合にワーニングを出すか</param>
        /// <returns>覚醒スロット</returns>
        public DRDataArousalAbility GetArousalAbility(long id, bool logWarning = true)
        {
            return this._tableDictArousalAbility.DRGetValue(id,logWarning);
        }

        /// <summary>
        /// レベル辞書を初期化
        /// </summary>
		private void InitializeFromDBLevelUp()
        {
            // Clearing first means a repeat InitializeFromDB replaces the previous contents
            // instead of adding to them.
            _tableDictLevelUp.Clear();
            DRDataLevelUp.LoadFromDB(ref _tableDictLevelUp);
        }

        /// <summary>
        /// 経験値テーブル辞書を初期化
        /// </summary>
		private void InitializeFromDBExpTables()
        {
            _tableDictExp.Clear();
            // The table name and the column holding the type key are all that separate the growth
            // tables; all seven use this same loader.
            DRDataGrowthUpTable.LoadFromDB(ref _tableDictExp, "growth_up_exps", "growth_up_exp_type");
        }

        /// <summary>
        /// HPテーブル辞書を初期化
        /// </summary>
		private void InitializeFromDBHPTables()
        {
            _tableDictHP.Clear();
            DRDataGrowthUpTable.LoadFromDB(ref _tableDictHP, "growth_up_hps", "growth_up_hp_type");
        }

        /// <summary>
        /// 攻撃テーブル辞書を初期化
        /// </summary>
		private void InitializeFromDBAttackTables()
        {
            _tableDictAttack.Clear();
            DRDataGrowthUpTable.LoadFromDB(ref _tableDictAttack, "growth_up_attacks", "growth_up_attack_type");
        }

        /// <summary>
        /// リカバリテーブル辞書を初期化
        /// </summary>
		private void InitializeFromDBRecoveryTables()
        {
            _tableDictRecovery.Clear();
            DRDataGrowthUpTable.LoadFromDB(ref _tableDictRecovery, "growth_up_recovery_capacities", "growth_up_recovery_capacity_type");
        }

        /// <summary>
        /// 合成経験値テーブル辞書を初期化
        /// </summary>
		private void InitializeFromDBCombineExpTables()
        {
            _tableDictCombineExp.Clear();
            DRDataGrowthUpTable.LoadFromDB(ref _tableDictCombineExp, "growth_up_composition_exps", "growth_up_composition_exp_type");
        }

        /// <summary>
        /// 販売価格テーブル辞書を初期化
        /// </summary>
		private void InitializeFromDBPriceTables()
        {
            _tableDictPrice.Clear();
            DRDataGrowthUpTable.LoadFromDB(ref _tableDictPrice, "growth_up_prices", "growth_up_price_type");
        }

        /// <summary>
        /// 合成ゴールドテーブル辞書を初期化
        /// </summary>
		private void InitializeFromDBCombineGoldTables()
        {
            _tableDictCombineGold.Clear();
            DRDataGrowthUpTable.LoadFromDB(ref _tableDictCombineGold, "growth_up_composition_golds", "growth_up_composition_gold_type");
        }

        /// <summary>
        /// 進化テーブル辞書を初期化
        /// </summary>
		private void InitializeFromDBEvolutionTables()
        {
            _tableDictEvolution.Clear();
            DRDataEvolutionTable.LoadFromDB(ref _tableDictEvolution);
        }

        /// <summary>
        /// 支援スロットのレベルデータを初期化
        /// </summary>
        private void InitializeFromDBSupportSlotLevelUp()
        {
            _tableDictSupportSlotLevelUp.Clear();
            DRDataSupportSlotLevelUp.LoadFromDB(ref _tableDictSupportSlotLevelUp);
        }

        /// <summary>
		/// 覚醒スロットマスタ初期化
		/// </summary>
		private void InitializeFromDBArousalAbilities()
        {
            this._tableDictArousalAbility.Clear();
            // Arousal records loaded here are linked in LinkDataReferences only when preloading is
            // on.
            DRDataArousalAbility.LoadFromDB(ref this._tableDictArousalAbility);
        }
    }
}
