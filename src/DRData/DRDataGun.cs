using Mono.Data.Sqlite;
using System;
using System.Text;
using static DRUtility;

namespace DRData
{
    /**
     * @class DRDataGunクラス
     * @brief 銃の動きに関する個別データを定義する
     */
	public class DRDataGun : ADRDatabaseInitializedData
	{
		/// <summary>
		/// Ends with a space so a WHERE clause can be appended directly; column order must match
		/// CreateInstance.
		/// </summary>
		static public readonly string SELECT_ALL = "SELECT id , shot_id , shot_angle , aim_type , first_shot_timing , shot_interval , sign_time , rapid_of_fire_count , rapid_of_fire , shot_count , sign_effect , launching_coordinates_x , launching_coordinates_y , coordinate_type_x , coordinate_type_y FROM weapons ";

		/** @var _shot
         *  @brief バレットデータ
         */
        private DRDataShot _shot; public DRDataShot Shot { get { if( _shot == null ) LinkDataReferences(); return _shot; } }

        /** @var _masterShotID
         *  @brief バレットID
         */
        private long _masterShotID;

        /** @property public float Angle { get; private set; }
         *  @brief バレットを発射する際の射角
         */
        public float Angle { get; private set; }

        /** @property public EAimMode AimMode { get; private set; }
         *  @brief 照準方式
         */
        public EAimMode AimMode { get; private set; }
        /** @property public float FirstFireDelay { get; private set; }
         *  @brief 初回発射までの時間
         */
        public float FirstFireDelay { get; private set; }
        /** @property public float FireInterval { get; private set; }
         *  @brief 発射間隔
         */
        public float FireInterval { get; private set; }
        /** @property public float ChargeTime { get; private set; }
         *  @brief チャージ時間
         */
        public float ChargeTime { get; private set; }
        /** @property public int BurstCount { get; private set; }
         *  @brief 連射回数
         */
        public int BurstCount { get; private set; }
        /** @property public float BurstInterval { get; private set; }
         *  @brief 連射間隔
         */
        public float BurstInterval { get; private set; }
        /** @property public int? FireCount { get; private set; }
         *  @brief 発射回数
         */
        public int? FireCount { get; private set; }
        /** @property public EChargeEffect ChargeEffect { get; private set; }
         *  @brief チャージ表現
         */
        public EChargeEffect ChargeEffect { get; private set; }
        /** @property public ECoordinateType CoordinateXType / CoordinateYType { get; private set; }
         *  @brief 発射オブジェクトを敵キャラの座標に追従させるか
         */
        public ECoordinateType CoordinateXType { get; private set; }
        /// <summary>
        /// Both coordinate types default to 0 when their columns are NULL.
        /// </summary>
        public ECoordinateType CoordinateYType { get; private set; }
        /** @property public float LaunchingCoordinatesX { get; private set; }
         *  @brief 砲発射座標(x)
         */
        public float LaunchingCoordinatesX { get; private set; }
        /** @property public float LaunchingCoordinatesY { get; private set; }
         *  @brief 砲発射座標(y)
         */
        public float LaunchingCoordinatesY { get; private set; }

        /** @fn
         *  @param id DBから読みだしたID
         *  @param shotId DBから読みだしたバレットID
		 *  @param angle DBから読みだした射角
         *  @param aimMode DBから読みだした照準方式
         *  @param firstFireDelay DBから読みだした初回発射までの時間
         *  @param shotInterval DBから読みだした発射間隔
         *  @param chargeTime DBから読みだしたチャージ時間
         *  @param burstCount DBから読みだした連射回数
         *  @param burstInterval DBから読みだした連射間隔
         *  @param fireCount DBから読みだした発射回数
         *  @param chargeEffect DBから読みだしたチャージ表現
         *  @param coordinateXType DBから読みだした座標追従(x)
         *  @param coordinateYType DBから読みだした座標追従(y)
         *  @param launchingCoordinatesX DBから読みだした砲発射座標(x)
         *  @param launchingCoordinatesY DBから読みだした砲発射座標(y)
         *  @brief コンストラクタ
         */
        public DRDataGun( long id, long shotId, float angle, EAimMode aimMode, 
		    float firstFireDelay, float shotInterval, float chargeTime, int burstCount, float burstInterval,
		    int? fireCount, EChargeEffect chargeEffect, 
		    ECoordinateType coordinateXType, ECoordinateType coordinateYType, 
		    float launchingCoordinatesX, float launchingCoordinatesY ) : base(id) {
			// The shot stays unresolved until LinkDataReferences, so guns can load before shots.
			_masterShotID = shotId;
			Angle = angle;
			AimMode = aimMode;
			FirstFireDelay = firstFireDelay;
			FireInterval = shotInterval;
			ChargeTime = chargeTime;
			BurstCount = burstCount;
			BurstInterval = burstInterval;
			// Null means the shot count column was NULL.
			FireCount = fireCount;
			ChargeEffect = chargeEffect;
			LaunchingCoordinatesX = launchingCoordinatesX;
			LaunchingCoordinatesY = launchingCoordinatesY;
			CoordinateXType = coordinateXType;
			CoordinateYType = coordinateYType;
		}

        /** @fn
         *  @brief DBから情報を取得して初期化
         */
        public override void InitializeFromDB( ) {
        }

        /** @fn
         *  @brief 関連するデータの参照を保持（生成後1回だけ呼んでください）
         */
        public override void LinkDataReferences( ) {
			// Called lazily from Shot. If GetShot returns null, every access to Shot retries the
			// lookup.
			_shot = DRDataManager.Instance.WeaponManager.GetShot( _masterShotID );
        }

        // データベースから全ての情報を読みだす（情報管理側から呼び出し）
		public static void LoadFromDB( ref DRDataDictionary<long, DRDataGun> gunDict ) {
            // Every weapons row becomes a gun keyed by its id.
            DRDatabaseManager dbManager = DRDatabaseManager.Instance;

            // An exception ends loading; guns added before it remain.
            try {
                using( SqliteDataReader reader = dbManager.ExecuteQuery( SELECT_ALL ) ) {
                    if(reader.HasRows) {

                        while(reader.Read()) {

							DRDataGun gun = CreateInstance( reader );
							gunDict.Add( gun.ID, gun );
                        }
                    }
                }
            } catch( Exception ex ) { Exception e = ex; }
        }


        // データベースから情報を読みだす（情報管理側から呼び出し）
		public static DRDataGun LoadFromDB( long id ) {
            DRDatabaseManager dbManager = DRDatabaseManager.Instance;
			DRDataGun gun = null;

            try {

                // コマンド作成
				StringBuilder commandBuilder = new StringBuilder( SELECT_ALL );
                // No leading space is needed because SELECT_ALL already ends with one.
                commandBuilder.AppendFormat( "WHERE id = {0} ", id );
                
                // データベース使用開始
                using ( SqliteDataReader reader = dbManager.ExecuteQuery( commandBuilder.ToString() ) )
                {
				    if( reader.HasRows ) {

						// If several rows matched, the last one read would win.
						while(reader.Read()) {

							gun = CreateInstance( reader );
						}
				    }
                }
            } catch( Exception ex ) { Exception e = ex; }

			// Null when there is no matching row or the query fails.
			return gun;
        }

        // インスタンスを作る
		static private DRDataGun CreateInstance( SqliteDataReader reader )
        {
            // Reads columns strictly in SELECT_ALL order, and index advances once per column.
            int index = 0;

			long id				= reader.GetInt64(index);					++index;
			long shotId			= reader.GetInt64(index);					++index;
			// Time and angle columns are stored as integers and converted by DBIntegerToFloat.
			float angle			= reader.GetInt32(index).DBIntegerToFloat();	++index;
			EAimMode aimMode	= (EAimMode)reader.GetInt32(index);	++index;
			float firstShotTiming	= reader.GetInt32(index).DBIntegerToFloat();	++index;
			float shotInterval	= reader.GetInt32(index).DBIntegerToFloat();	++index;
			float signTime		= reader.GetInt32(index).DBIntegerToFloat();	++index;
			int rapidOfFireCount	= reader.GetInt32(index);					++index;
			float rapidOfFire	= reader.GetInt32(index).DBIntegerToFloat();	++index;
			// A NULL shot_count stays null rather than 0, so callers can tell the two apart.
			int? shotCount			= reader.IsDBNull(index) ? (int?)null : reader.GetInt32(index);		++index;
			EChargeEffect signEffect = (EChargeEffect)reader.GetInt32(index);++index;
			// NULL launch coordinates and coordinate types fall back to 0.
			float launchingCoordinatesX = reader.IsDBNull(index) ? 0 : reader.GetInt32(index).DBIntegerToFloat();	++index;
			float launchingCoordinatesY = reader.IsDBNull(index) ? 0 : reader.GetInt32(index).DBIntegerToFloat();	++index;
			int coordinateTypeX = reader.IsDBNull(index) ? 0 : reader.GetInt32(index);		++index;
			int coordinateTypeY = reader.IsDBNull(index) ? 0 : reader.GetInt32(index);		++index;

			DRDataGun gun = new DRDataGun( id, shotId,
				angle, aimMode, firstShotTiming, shotInterval, signTime, 
				rapidOfFireCount, rapidOfFire, shotCount,
				signEffect,
				(ECoordinateType)coordinateTypeX,
				(ECoordinateType)coordinateTypeY,
				launchingCoordinatesX, launchingCoordinatesY );
				

            return gun;
        }
	}
}
