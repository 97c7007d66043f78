/*
 * Describes one enemy placed in a battle wave: its master unit, scaled stats, drop configuration
 * and flags for the events it triggers, all set by the constructor. Afterwards, the stats can be
 * replaced only together, through UpdateEnemyParameters. The drop unit type and drop item fields
 * have public setters and can be overwritten directly. ToString renders the fields for logging and
 * shows referenced units and drop sets by their IDs.
 */
using System;

namespace DRData
{
    /////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 敵ユニットクラス
    /// </summary>
    public class DREnemyBattleInfo
    {
        /// <summary>
        /// None is 0, so it is also the value a default-initialized field holds.
        /// </summary>
        public enum EDropUnitType
        {
            None = 0,
            Normal = 1, // 通常ドロップ。
            Doped = 2, // ドーピング薬効果を上書きしたドロップ。
        }

        // ドロップアイテム
        public enum EDropItemType
        {
            /// <summary>
            /// As with EDropUnitType, None is 0 and is the default value.
            /// </summary>
            None = 0,
            Equipment = 1, // 装備
            Item = 2, // アイテム
        }

        /// <summary>
        /// Stores every argument as given, with no validation. A null enemyUnit or dropSet is
        /// accepted, and ToString prints it as empty.
        /// </summary>
        public DREnemyBattleInfo(
            long waveEnemyID,
            DRDataEnemyUnit enemyUnit,
            int level,
            int hp,
            int attack,
            int defense,
            DRDataDropSet dropSet,
            EDropUnitType dropUnitType,
            bool spawnsSupport,
            bool triggersFever,
            bool triggersHelperWave,
            bool triggersFillUpEnemy,
            bool isBoss,
            int startingIndex,
            EDropItemType dropItemValue,
            long dropItemID)
        {
            this.WaveEnemyID = waveEnemyID;
            this.EnemyUnit = enemyUnit;
            this.Level = level;
            this.HP = hp;
            this.Attack = attack;
            this.Defense = defense;
            this.DropSet = dropSet;
            this.DropUnitType = dropUnitType;
            // The four trigger flags are stored as given; this class never reads them itself.
            this.SpawnsSupport = spawnsSupport;
            this.TriggersFever = triggersFever;
            this.TriggersHelperWave = triggersHelperWave;
            this.TriggersFillUpEnemy = triggersFillUpEnemy;
            // IsBoss and StartingIndex are plain values kept here for callers; nothing in this
            // class interprets them.
            this.IsBoss = isBoss;
            this.StartingIndex = startingIndex;
            // The dropItemValue argument fills the dropItem property. Both drop item properties
            // are publicly settable, so callers can change the drop after construction.
            this.dropItem = dropItemValue;
            this.dropItemID = dropItemID;
        }

        /// <summary>
        /// ウェーブ指定敵ID
        /// </summary>
        public long WaveEnemyID { get; private set; }

        /// <summary>
        /// 敵ユニット
        /// </summary>
        public DRDataEnemyUnit EnemyUnit { get; private set; }

        /// <summary>
        /// Lv
        /// </summary>
        public int Level { get; private set; }

        /// <summary>
        /// HP
        /// </summary>
        public int HP { get; private set; }

        /// <summary>
        /// Attack
        /// </summary>
        public int Attack { get; private set; }

        /// <summary>
        /// Defense
        /// </summary>
        public int Defense { get; private set; }

        /// <summary>
        /// ドロップセット
        /// </summary>
        public DRDataDropSet DropSet { get; private set; }

        /// <summary>
        /// ドロップするユニット設定
        /// </summary>
        public EDropUnitType DropUnitType { get; set; }

        /// <summary>
        /// サポートユニットフラグ
        /// </summary>
        public bool SpawnsSupport { get; private set; }

        /// <summary>
        /// フィーバーフラグ
        /// </summary>
        public bool TriggersFever { get; private set; }

        /// <summary>
        /// ヘルパーワーブ出現フラグ
        /// </summary>
        public bool TriggersHelperWave { get; private set; }

        /// <summary>
        /// フィルアップ行動フラグ
        /// </summary>
        public bool TriggersFillUpEnemy { get; private set; }

        /// <summary>
        /// Enemy Boss
        /// </summary>
        public bool IsBoss { get; private set; }

        /// <summary>
        /// Enemy Index
        /// </summary>
        public int StartingIndex { get; private set; }

        // ドロップアイテムの種類
        public EDropItemType dropItem { get; set; }

        // ドロップアイテムID
        public long dropItemID { get; set; }

        public override string ToString()
        {
            // Shows EnemyUnit and DropSet by ID, or empty text when null, so logging does not
            // dereference a missing reference. WaveEnemyID is not printed.
            return string.Format("EnemyUnit=[{0}],Level=[{1}],HP=[{2}],Attack=[{3}],Defense=[{4}],DropSet=[{5}],DropUnitType=[{6}],SpawnsSupport=[{7}],TriggersFever=[{8}],TriggersHelperWave=[{9}],TriggersFillUpEnemy=[{10}],IsBoss=[{11}],StartingIndex=[{12}],dropItemRate=[{13}],dropItemID=[{14}]",
                                this.EnemyUnit != null ? this.EnemyUnit.ID.ToString() : string.Empty,
                                this.Level,
                                this.HP,
                                this.Attack,
                                this.Defense,
                                this.DropSet != null ? this.DropSet.ID.ToString() : string.Empty,
                                this.DropUnitType,
                                this.SpawnsSupport,
                                this.TriggersFever,
                                this.TriggersHelperWave,
                                this.TriggersFillUpEnemy,
                                this.IsBoss,
                                this.StartingIndex,
                                this.dropItem,
                                this.dropItemID);
        }

        /// <summary>
        /// Replaces the four stats together; all other fields, including drops and flags, stay
        /// unchanged.
        /// </summary>
        public void UpdateEnemyParameters(int level, int hp, int attack, int defense)
        {
            this.Level = level;
            this.HP = hp;
            this.Attack = attack;
            this.Defense = defense;
        }
    }
}
