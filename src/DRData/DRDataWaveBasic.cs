/*
 * Adds two optional links from the waves table to the common wave data: a fever skill for enemies
 * and a helper wave. InitializeFromDB runs the base wave query first and then its own.
 * LinkDataReferences links the base schedule set before it resolves these two IDs through the
 * skill manager and the quest manager.
 */
using System;
using Mono.Data.Sqlite;
using static DRUtility;

namespace DRData
{
    // エリートモンスターとフリーダムナイトの基底クラス
    public abstract class DRDataWaveBasic : DRDataWave
    {
        // コンストラクタ
        public DRDataWaveBasic( long id ) : base( id ) { }

        private DRDataWave _useHelperWave;
        private DRDataActiveSkillEnemy _feverSkill;
        /// <summary>
        /// Each of these is null when its column is NULL. The getters then return null without
        /// trying to link.
        /// </summary>
        private long? _useHelperWaveID;
        private long? _feverSkillID;

        /// <summary>
        /// Each getter calls LinkDataReferences, which relinks everything including the base
        /// schedule set, while its target is still null and its ID is set. A target that cannot be
        /// found is therefore looked up again on every read.
        /// </summary>
        public DRDataWave UseHelperWave { get { if( _useHelperWave == null && _useHelperWaveID != null ) { LinkDataReferences(); } return _useHelperWave; } }
        public DRDataActiveSkillEnemy FeverSkill { get { if( _feverSkill == null && _feverSkillID != null ) { LinkDataReferences(); } return _feverSkill; } }

        // DBから情報を取得して初期化
        public override void InitializeFromDB( ) 
        {
            base.InitializeFromDB();

            DRDatabaseManager dbManager = DRDatabaseManager.Instance;

            try {
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append( "SELECT fever_enemy_skill_id , discreate_wave_id " );
                CommandStatementBuilder.Append( "FROM waves WHERE id = " );
                CommandStatementBuilder.Append( ID );

                SqliteDataReader reader = dbManager.ExecuteQuery( CommandStatementBuilder.ToString() );
                if( reader.HasRows ) {
                    int index = 0;
                    reader.Read();
                    _feverSkillID          = reader.IsDBNull( index ) ? (long?)null : reader.GetInt64( index ); ++index;
                    _useHelperWaveID       = reader.IsDBNull( index ) ? (long?)null : reader.GetInt64( index ); ++index;
                }
                reader.Dispose();
            } catch( Exception ex ) { Exception e = ex; }
        }

        // 関連するデータの参照を保持（生成後1回だけ呼んでください）
        public override void LinkDataReferences( )
        {
            base.LinkDataReferences();

            var manager = DRDataManager.Instance;
            if( _feverSkillID != null ) { _feverSkill = manager.SkillManager.GetEnemyActiveSkill( (long)_feverSkillID ); }
            if( _useHelperWaveID != null ) { _useHelperWave = manager.QuestManager.GetWave( (long)_useHelperWaveID ); }
        }
    }
}
