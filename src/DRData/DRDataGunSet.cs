using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using static DRUtility;

namespace DRData
{
    /**
     * @class DRDataGunSetクラス
     * @brief 銃の基礎データ(Gun)のデータを保持するクラス
     */
	public class DRDataGunSet : ADRDatabaseInitializedData
	{
		/** @var _gunList
         *  @brief DRDataGunのリストです
         */
		private List<DRDataGun> _gunList;
		/** @var _gunIDArray
         *  @brief 銃データ群のIDのリストです
         */
        private long[] _gunIDArray;

		/** @property public List<DRDataGun> GunList { get; private set; }
         *  @brief DRDataGunのリストを返します
         */
        public List<DRDataGun> GunList { get { if(_gunList == null) LinkDataReferences(); return _gunList; } }

        /** @property public string Description { get; private set; }
         *  @brief 説明文
         */
        public string Description { get; private set; }

        /** @property public float NormalAttackCooldownTime { get; private set; }
         *  @brief 通常攻撃クールタイム
         */
        public float NormalAttackCooldownTime { get; private set; }

        /** @property public float TechnicalAttackCooldownTime { get; private set; }
         *  @brief 技輝度攻撃クールタイム
         */
        public float TechnicalAttackCooldownTime { get; private set; }

        /** @fn
         *  @param id DBから読みだした銃データ群の添え番
         *  @param gunIDArray DBから読みだした使用するDRDataGunのIDリストです
         *  @brief コンストラクタ
         */
        public DRDataGunSet( long id, long[] gunIDArray, string description, float normalAttackCooldownTime, float technicalAttackCooldownTime ) : base( id ) 
        {
            // Cooldowns arrive already converted to floats by the loader.
            Description = description;
            _gunIDArray = gunIDArray;
            NormalAttackCooldownTime = normalAttackCooldownTime;
            TechnicalAttackCooldownTime = technicalAttackCooldownTime;
        }

        /** @fn public override void InitializeFromDB( )
         *  @brief DBから情報を取得して初期化
         */
        public override void InitializeFromDB( ) {
        }

        /** @fn public override void LinkDataReferences( )
         *  @brief 関連するデータの参照を保持(生成後1回だけ呼んでください)
         */
        public override void LinkDataReferences( ) {

			// The field is assigned before the loop, so the GunList getter below returns this list
			// and does not recurse.
			_gunList = new List<DRDataGun>();
			var unitManager = DRDataManager.Instance.WeaponManager;
			// One entry per CSV ID, in order; duplicate IDs produce repeated guns.
			for( int i = 0; i < _gunIDArray.Length; ++i ) {
				GunList.Add( unitManager.GetGun( _gunIDArray[i] ) );
			}
        }

        /** @fn public static void LoadFromDB( ref DRDataDictionary<long, DRDataGunSet> gunSetDict )
         *  @param gunSetDict を出力
         *  @brief データベースから全ての情報を読みだす(情報管理側から呼び出し)
         */
		public static void LoadFromDB( ref DRDataDictionary<long, DRDataGunSet> gunSetDict ) {
            DRDatabaseManager dbManager = DRDatabaseManager.Instance;

            try {
                // weapon_ids holds a comma-separated list of gun IDs.
                using( SqliteDataReader reader = dbManager.ExecuteQuery( "SELECT id, weapon_ids , description , normal_quest_cooldown_time , technical_quest_cooldown_time FROM weapon_sets" ) ) {
                    if(reader.HasRows) {
                        while(reader.Read()) {
                            int index = 0;
                            long id = reader.GetInt64(index); ++index;
						    // GetString throws on a NULL weapon_ids, and the catch then ends the
						    // whole load at that row.
						    long[] gunIDArray = DRUtility.Data.StringCSVToLongArray( reader.GetString(index) ); ++index;
						    // The description may be NULL; the cooldown columns may not.
						    string description = reader.IsDBNull(index) ? null : reader.GetString(index); ++index;
						    float normalAttackCooldownTime = reader.GetInt32(index).DBIntegerToFloat(); ++index;
						    float technicalAttackCooldownTime = reader.GetInt32(index).DBIntegerToFloat(); ++index;

						    // A duplicate id throws from Add, which stops loading the remaining
						    // sets.
						    gunSetDict.Add( id, new DRDataGunSet( id, gunIDArray, description, normalAttackCooldownTime, technicalAttackCooldownTime ) );
                        }
                    }
                }
			
            } catch( Exception ex ) { Exception e = ex; }
        }
	}
}
