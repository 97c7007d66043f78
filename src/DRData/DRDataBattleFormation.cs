/*
 * Loads one wave's enemy placement from the wave_enemies table and turns it into DREnemyBattleInfo
 * objects for battle. The constructor runs InitializeFromDB, which stores each row's columns in
 * thirteen parallel lists sharing one index per row. It then runs LinkDataReferences, which
 * resolves unit and drop-set IDs through DRDataManager, puts each enemy into the 140-slot grid
 * array or the support list, and also indexes it by wave enemy ID. HP and attack start at zero,
 * and UpdateEnemiesParameters fills them later from the unit's level data, using the same
 * quest-based level adjustment.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRData
{
    /// <summary>
    /// 出撃編成のクラス
    /// </summary>
    public class DRDataBattleFormation : ADRDatabaseInitializedData
    {
        /// <summary>
        /// 敵の配置数の仕様
        /// </summary>
        private const int _battlePositionNum = 140;

        /// <summary>
        /// 敵ID
        /// </summary>
        private List<long> _waveEnemyIDList;

        /// <summary>
        /// インデックス
        /// </summary>
        private List<int> _indexList;

        /// <summary>
        /// ユニットID
        /// </summary>
        private List<long> _unitIDList;

        /// <summary>
        /// レベル
        /// </summary>
        private List<int> _unitLevelList;

        /// <summary>
        /// ドロップセットID
        /// </summary>
        private List<long?> _dropSetIDList;

        /// <summary>
        /// ドロップユニット
        /// </summary>
        private List<bool> _dropsUnitList;

        /// <summary>
        /// 支援
        /// </summary>
        private List<bool> _spawnsSupportList;

        /// <summary>
        /// フィーバー
        /// </summary>
        private List<bool> _triggersFeverList;

        /// <summary>
        /// HP連動で出る管理
        /// </summary>
        private List<bool> _triggersHelperWaveList;

        /// <summary>
        /// LB関連
        /// </summary>
        private List<bool> _triggersFillUpEnemyList;

        /// <summary>
        /// ボス
        /// </summary>
        private List<bool> _isBossList;

        /// <summary>
        /// ドロップするアイテムの種類
        /// </summary>
        private List<DREnemyBattleInfo.EDropItemType> _dropsItemList;

        /// <summary>
        /// ドロップするアイテムのID
        /// </summary>
        private List<long> _dropsItemIDList;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="id">出撃編成のID</param>
        public DRDataBattleFormation(long id)
            : base(id)
        {
            // InitializeFromDB must run first: LinkDataReferences reads the parallel lists it
            // fills, and those lists are null until it has run.
            InitializeFromDB();

            LinkDataReferences();
        }

        /// <summary>
        /// 任意のグリッドでの出撃編成アクセッサ
        /// </summary>
        public DREnemyBattleInfo[] EnemyPositionBattleInfoArray
        {
            // Indexed by grid position 0 to 139; a slot that no row of this wave names stays null.
            get;
            private set;
        }

        /// <summary>
        /// 支援にいる出撃編成
        /// </summary>
        public List<DREnemyBattleInfo> SupportBattleInfoList
        {
            // Enemies whose grid index is 140 or more; after LinkDataReferences this property
            // holds a new list sorted by StartingIndex.
            get;
            private set;
        }

        /// <summary>
        /// 敵のIDで敵情報を参照できるDictionary
        /// </summary>
        public DRDataDictionary<long, DREnemyBattleInfo> EnemyBattleInfoDict
        {
            // Keyed by the wave_enemies row id, not the unit id, so two rows using the same enemy
            // unit stay separate entries.
            get;
            private set;
        }

        /// <summary>
        /// DBからの初期化
        /// </summary>
        public override void InitializeFromDB()
        {
            DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

            // Every container is recreated here, so calling InitializeFromDB again drops the
            // previous rows instead of appending to them.
            EnemyPositionBattleInfoArray = new DREnemyBattleInfo[_battlePositionNum];
            SupportBattleInfoList = new List<DREnemyBattleInfo>();
            EnemyBattleInfoDict = new DRDataDictionary<long, DREnemyBattleInfo>();

            _indexList = new List<int>();
            _waveEnemyIDList = new List<long>();
            _unitIDList = new List<long>();
            _unitLevelList = new List<int>();
            _dropSetIDList = new List<long?>();
            _dropsUnitList = new List<bool>();
            _spawnsSupportList = new List<bool>();
            _triggersFeverList = new List<bool>();
            _triggersHelperWaveList = new List<bool>();
            _triggersFillUpEnemyList = new List<bool>();
            _isBossList = new List<bool>();
            _dropsItemList = new List<DREnemyBattleInfo.EDropItemType>();
            _dropsItemIDList = new List<long>();

            // If the query or any read throws, the exception is swallowed and the lists keep
            // whatever rows were added before the throw.
            try
            {
                // The shared builder is emptied before the statement is assembled, so no earlier
                // query text can remain in front of it.
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append("SELECT id , enemy_grid , enemy_id , level , drop_set_id , drop_unit , reinforcement , ");
                CommandStatementBuilder.Append("fever , reinforcement_when_discreate , fill_reinforcement , boss ");
                CommandStatementBuilder.Append("FROM wave_enemies WHERE wave_id=");
                // ID is this formation's own id, matched against the wave_id column, so every row
                // returned belongs to this wave.
                CommandStatementBuilder.Append(ID);

                Mono.Data.Sqlite.SqliteDataReader reader = databaseManager.ExecuteQuery(CommandStatementBuilder.ToString());
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        //隊形テーブルのIDとは違うことに注意すること！
                        int column = 0; //データベースのカラム番号
                        // column moves forward by one after each read, so the reads follow the
                        // SELECT column order exactly; adding or reordering a selected column
                        // needs the same change in this sequence.
                        _waveEnemyIDList.Add(reader.GetInt64((column)));
                        ++column;

                        //敵隊形に並んだ順番の番号
                        _indexList.Add(reader.GetInt32(column));
                        ++column;

                        //敵ユニットのID
                        _unitIDList.Add(reader.GetInt64(column));
                        ++column;

                        //敵ユニットのレベル
                        _unitLevelList.Add(reader.GetInt32(column));
                        ++column;

                        //落とすドロップセットのID
                        _dropSetIDList.Add(reader.IsDBNull(column) ? default(Nullable<long>) : reader.GetInt64((column)));
                        ++column;

                        //倒されたら助っ人として、落とすユニットの有無
                        _dropsUnitList.Add(DRUtility.Data.DBIntegerToBool(reader.GetInt32(column)));
                        ++column;

                        //倒されたら援軍を出す　支援者ならTRUEとかそういうこと
                        _spawnsSupportList.Add(DRUtility.Data.DBIntegerToBool(reader.GetInt32(column)));
                        ++column;

                        //倒されたらフィーバーゲージ発生カウンタを進める
                        _triggersFeverList.Add(DRUtility.Data.DBIntegerToBool(reader.GetInt32(column)));
                        ++column;

                        //倒されたらHPの減り具合にあわせてスポーンさせる敵を出現させるためのフラグ
                        _triggersHelperWaveList.Add(DRUtility.Data.DBIntegerToBool(reader.GetInt32(column)));
                        ++column;

                        //倒されたらフィルアップカウンタをカウントアップする
                        _triggersFillUpEnemyList.Add(DRUtility.Data.DBIntegerToBool(reader.GetInt32(column)));
                        ++column;

                        //最後に倒された時にワールドがクリアとなる
                        _isBossList.Add(DRUtility.Data.DBIntegerToBool(reader.GetInt32(column)));
                        ++column;

                        //ドロップするアイテムの種類
                        _dropsItemList.Add(DREnemyBattleInfo.EDropItemType.None);

                        //ドロップするアイテムのマスターデータID
                        _dropsItemIDList.Add(0);
                    }
                }

                // The reader is disposed only after every row has been copied into the lists,
                // since LinkDataReferences works from the lists and not from the reader.
                reader.Dispose();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 参照の関連付けを行う
        /// </summary>
        public override void LinkDataReferences()
        {
            // Clearing lets a repeated call rebuild the support list and the dictionary rather
            // than add a second copy of each enemy.
            SupportBattleInfoList.Clear();
            EnemyBattleInfoDict.Clear();

            // 出撃敵の情報作成部分プレイして当たり前データ
            DRDataManager manager = DRDataManager.Instance;
            // Each i is one wave_enemies row, read across all the parallel lists at the same
            // index.
            for (int i = 0; i < _indexList.Count; ++i)
            {
                long waveEnemyId = _waveEnemyIDList[i];
                int startingIndex = _indexList[i];
                DRDataEnemyUnit enemyUnit = manager.UnitManager.GetEnemyUnit(_unitIDList[i]);
                int level = _unitLevelList[i];
                // A NULL drop_set_id gives a null drop set and no lookup; otherwise the id is
                // resolved through the unit manager.
                DRDataDropSet dropSet = (_dropSetIDList[i] != null) ? manager.UnitManager.GetDropSet(_dropSetIDList[i].Value) : null;
                bool spawnsSupport = _spawnsSupportList[i];
                bool triggersFever = _triggersFeverList[i];
                bool triggersHelperWave = _triggersHelperWaveList[i];
                bool triggersFillUpEnemy = _triggersFillUpEnemyList[i];
                bool isBoss = _isBossList[i];

                DREnemyBattleInfo.EDropItemType dropsItem = _dropsItemList[i];
                long dropsItemID = _dropsItemIDList[i];

                // The stored drop_unit flag becomes Normal when set and None otherwise.
                DREnemyBattleInfo.EDropUnitType dropsUnit = (_dropsUnitList[i] == true) ? DREnemyBattleInfo.EDropUnitType.Normal : DREnemyBattleInfo.EDropUnitType.None;

                //敵データの生成
                int currentLevel = GetCurrentLevel(level);
                //出現HPとATKとマックスは外部から設定
                int currentHP = 0;
                // These zeros are placeholders; UpdateEnemiesParameters later writes the real HP,
                // attack and maximum HP for the adjusted level.
                int currentATK = 0;
                int MAXHP = 0;

                DREnemyBattleInfo enemyBattleInfo = new DREnemyBattleInfo(waveEnemyId, enemyUnit, currentLevel,
                    currentHP, currentATK, MAXHP, dropSet, dropsUnit,
                    spawnsSupport, triggersFever, triggersHelperWave,
                    triggersFillUpEnemy, isBoss, startingIndex,
                    dropsItem, dropsItemID);

                //支援は別で管理
                if (startingIndex < _battlePositionNum)
                {
                    // Example: a row with index 12 lands in EnemyPositionBattleInfoArray[12],
                    // while index 140 or 150 goes to the support list instead.
                    EnemyPositionBattleInfoArray[startingIndex] = enemyBattleInfo;
                }
                else
                {
                    // Support enemies are collected in row order here and sorted by StartingIndex
                    // after the loop; OrderBy is stable, so equal indices keep row order, and rows
                    // with 152 then 141 end up as 141, 152.
                    SupportBattleInfoList.Add(enemyBattleInfo);
                }

                EnemyBattleInfoDict.Add(waveEnemyId, enemyBattleInfo);
            }
            // 郵便屋さんの順番にするため
            SupportBattleInfoList = SupportBattleInfoList.OrderBy(x => x.StartingIndex).ToList<DREnemyBattleInfo>();
        }

        /// <summary>
        /// 敵のパラメーターを更新する。
        /// </summary>
        public void UpdateEnemiesParameters()
        {
            // Requires LinkDataReferences to have filled EnemyBattleInfoDict, because each row's
            // entry is looked up there by wave enemy id and updated in place.
            DRDataManager manager = DRDataManager.Instance;

            for (int i = 0; i < _indexList.Count; ++i)
            {
                long waveEnemyId = _waveEnemyIDList[i];
                int level = _unitLevelList[i];
                DRDataEnemyUnit enemyUnit = manager.UnitManager.GetEnemyUnit(_unitIDList[i]);

                int currentLevel = GetCurrentLevel(level);

                //出現HP,ATKと上限を記録
                int currentHP = 0;
                int currentATK = 0;
                int MAXHP = 0;
                // The level passes through GetCurrentLevel again, so the stats match the level
                // stored on the enemy at link time as long as the current quest has not changed.
                enemyUnit.GetParametersForLevel(currentLevel, out currentHP, out currentATK, out MAXHP);

                EnemyBattleInfoDict[waveEnemyId].UpdateEnemyParameters(currentLevel, currentHP, currentATK, MAXHP);
            }
        }

        /// <summary>
        /// 現在のレベル取得
        /// </summary>
        /// <param name="defaultLevel">敵設定値</param>
        /// <returns>現在のレベル</returns>
        private int GetCurrentLevel(int defaultLevel)
        {
            int level = defaultLevel;
            // The player's current quest is read on every call, so the result follows whichever
            // quest is active when linking or updating.
            DRDataQuest dQuest = DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest;
            if (dQuest != null)
            {
                // Example: default level 10 with a quest whose IsEnemyLevelUp is true and AddLevel
                // is 5 gives 15; with no quest or the flag off it stays 10.
                if (dQuest.IsEnemyLevelUp)
                {
                    level += dQuest.AddLevel;
                }
            }
            return level;
        }
    }
}
