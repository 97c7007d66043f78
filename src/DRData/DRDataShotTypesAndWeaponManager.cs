/*
 * Loads weapon data from the shots table, one class for each shot kind. Each subclass first runs
 * the base InitializeFromDB, then selects its own columns for the row whose id equals ID and
 * converts the stored integers through DRUtility helpers. DRDataWeaponManager keeps dictionaries
 * of gun sets, guns and shots. Its InitializeFromDB clears and refills them, and its
 * LinkDataReferences then links every entry. GetShot and GetGun load and cache an entry on a cache
 * miss. DRDataShotOption turns its stored gun set IDs into objects through the manager, so those
 * IDs must be read from the database before linking.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DRData
{
	/// <summary>
	/// ホーミングレーザーのショットデータクラスです
	/// </summary>
	public class DRDataShotHomingLaser : DRDataShot
	{
		/// <param name="id">ID値</param>
		public DRDataShotHomingLaser(long id)
			: base(id)
		{
		}
		public EShotHomingLaserEffect Effect { get; protected set; }
		public float HomingCoefficient { get; protected set; }
		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			//--------------------------
			// 初期化開始
			//--------------------------
			DRDatabaseManager dbMgr = DRDatabaseManager.Instance;
			try
			{
				// The inherited builder is reused for every query, so it is emptied first; without
				// this, the new SELECT would be appended to the previous statement text.
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT effect_shot , lock_power FROM shots WHERE id = ");
				// The numeric ID is written directly into the SQL text as the WHERE value.
				CommandStatementBuilder.Append(ID);
				Mono.Data.Sqlite.SqliteDataReader reader = dbMgr.ExecuteQuery(CommandStatementBuilder.ToString());
				if (reader.HasRows)
				{
					int columnIndex = 0;

					// Only the first matching row is read. Column indexes follow the SELECT order,
					// so a change to that list must be matched here.
					reader.Read();
					// effect_shot holds a list string, and only its first value becomes the
					// effect.
					Effect = (EShotHomingLaserEffect)DRUtility.Data.IntListStringToArray(reader.GetString(columnIndex))[0];
					columnIndex++;
					// A NULL lock_power falls back to DRConstant.DefaultHomingCoefficient, not to
					// 0.
					HomingCoefficient = reader.IsDBNull(columnIndex) ? DRConstant.DefaultHomingCoefficient : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(columnIndex));
					columnIndex++;
				}
				else
				{
				}
				reader.Dispose();
			}
			catch (System.Exception)
			{
			}
		}
		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
		}
	}

	/// <summary>
	/// レーザーのショットデータクラスです
	/// </summary>
	public class DRDataShotLaser : DRDataShot
	{
		/// <param name="id">ID値</param>
		public DRDataShotLaser(long id)
			: base(id)
		{
		}
		public float Duration { get; protected set; }
		public float HitListResetInterval { get; protected set; }
		public bool IsDefenseIgnoring { get; protected set; }
		public bool IsSingleHitLaser { get; protected set; }

		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			//--------------------------
			// 初期化開始
			//--------------------------
			DRDatabaseManager dbMgr = DRDatabaseManager.Instance;
			int hitDetectResetTimeMS = 0;

			try
			{
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT effect_shot , hit_detect_laser_effective_time , hit_detect_reset_time , anti_guard ");
				CommandStatementBuilder.Append("FROM shots WHERE id = ");
				CommandStatementBuilder.Append(ID);
				Mono.Data.Sqlite.SqliteDataReader reader = dbMgr.ExecuteQuery(CommandStatementBuilder.ToString());
				if (reader.HasRows)
				{
					int columnIndex = 0;

					reader.Read();
					columnIndex++;	// Effect_shotは必要ないので飛ばす
					Duration = reader.IsDBNull(columnIndex) ? 0 : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(columnIndex));
					columnIndex++;
					// The reset time is kept as the raw stored integer so the zero check below can
					// run before the value is converted.
					hitDetectResetTimeMS = reader.IsDBNull(columnIndex) ? 0 : reader.GetInt32(columnIndex);
					columnIndex++;
					// anti_guard is read without an IsDBNull check, so the table must hold a value
					// there.
					IsDefenseIgnoring = DRUtility.Data.DBIntegerToBool(reader.GetInt32(columnIndex));
					columnIndex++;

					if (hitDetectResetTimeMS == 0)
					{
						// リセットタイムがなければ常に判定
						IsSingleHitLaser = true;
						// Both a NULL and a 0 reset time reach this branch. A stored 500 instead
						// takes the else branch, giving IsSingleHitLaser false and an interval of
						// DBIntegerToFloat(500).
						HitListResetInterval = 0;
					}
					else
					{
						IsSingleHitLaser = false;
						HitListResetInterval = DRUtility.Data.DBIntegerToFloat(hitDetectResetTimeMS);
					}
				}
				else
				{
				}
				reader.Dispose();
			}
			catch (System.Exception)
			{
			}
		}
		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
		}
	}

	/// <summary>
	/// ロックレーザーのショットデータクラスです
	/// </summary>
	public class DRDataShotLockLaser : DRDataShot
	{
		/// <param name="id">ID値</param>
		public DRDataShotLockLaser(long id)
			: base(id)
		{
		}
		public EShotLockLaserEffect EffectLockOn { get; protected set; }
		public EShotLockLaserEffect EffectLaser { get; protected set; }
		public float CollisionRadiusLaser { get; protected set; }
		public float LockDamageMultiplier { get; protected set; }
		public bool IsDefenseIgnoring { get; protected set; }
		public float LockDamageShotFireInterval { get; protected set; }
		public float Range { get; protected set; }
		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			//--------------------------
			// 初期化開始
			//--------------------------
			DRDatabaseManager dbMgr = DRDatabaseManager.Instance;
			int[] effectArray = null;				// エフェクト用
			try
			{
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT effect_shot , hit_detect_range_impact , lock_power , anti_guard , blast_interval , range ");
				CommandStatementBuilder.Append("FROM shots WHERE id = ");
				CommandStatementBuilder.Append(ID);
				Mono.Data.Sqlite.SqliteDataReader reader = dbMgr.ExecuteQuery(CommandStatementBuilder.ToString());
				if (reader.HasRows)
				{
					int columnIndex = 0;

					reader.Read();
					// The CSV is kept in a local variable, and the enum assignments happen after
					// the reader is finished.
					effectArray= DRUtility.Data.StringCSVToIntArray(reader.GetString(columnIndex));
					columnIndex++;
					// The column names differ from the properties they fill:
					// hit_detect_range_impact sets CollisionRadiusLaser, lock_power sets
					// LockDamageMultiplier, and blast_interval sets LockDamageShotFireInterval.
					// None of these three is checked for NULL.
					CollisionRadiusLaser = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(columnIndex));
					columnIndex++;
					LockDamageMultiplier = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(columnIndex));
					columnIndex++;
					IsDefenseIgnoring = DRUtility.Data.DBIntegerToBool(reader.GetInt32(columnIndex));
					columnIndex++;
					LockDamageShotFireInterval = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(columnIndex));
					columnIndex++;
					// range is the only column in this query that treats NULL as 0.
					Range = reader.IsDBNull(columnIndex) ? 0 : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(columnIndex));
					columnIndex++;
				}
				else
				{
				}
				reader.Dispose();
			}
			catch (System.Exception)
			{
			}
			// Skipped when the query failed or returned no row, because effectArray then stays null.
			// Needs at least two CSV entries: lock-on effect first, laser effect second.
			if (effectArray != null)
			{
				this.EffectLockOn = (EShotLockLaserEffect)effectArray[0];
				this.EffectLaser = (EShotLockLaserEffect)effectArray[1];
			}
		}
		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
		}
	}

	/// <summary>
	/// ノーマルショットのデータクラスです
	/// </summary>
	public class DRDataShotNormal : DRDataShot
	{
		/// <param name="id">ID値</param>
		public DRDataShotNormal(long id)
			: base(id)
		{
		}
		public EShotNormalEffect Effect { get; protected set; }
		public float Range { get; protected set; }
		public bool IsPenetrating { get; protected set; }
		public bool IsDefenseIgnoring { get; protected set; }
		public bool IsMultihit { get; protected set; }
		public float MultihitInterval { get; protected set; }
		public float PenetratingSubRate { get; protected set; }
		public int MaxPenetratingCount { get; protected set; }
		public EEnemyShotAttribute EnemyShotAttribute { get; protected set; }
		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			//--------------------------
			// 初期化開始
			//--------------------------
			DRDatabaseManager dbMgr = DRDatabaseManager.Instance;
			try
			{
				CommandStatementBuilder.Length = 0;
				// The assignment order below follows this column list. anti_guard is read before
				// armor_piercing, even though the properties are declared the other way round.
				CommandStatementBuilder.Append("SELECT effect_shot , range , anti_guard , armor_piercing , multi_hit , multi_hit_decision_time , penetrating_sub_rate , max_penetrating_count , enemy_shot_attribute ");
				CommandStatementBuilder.Append("FROM shots WHERE id = ");
				CommandStatementBuilder.Append(ID);
				Mono.Data.Sqlite.SqliteDataReader reader = dbMgr.ExecuteQuery(CommandStatementBuilder.ToString());
				if (reader.HasRows)
				{
					int columnIndex = 0;

					reader.Read();
					Effect = (EShotNormalEffect)DRUtility.Data.StringCSVToIntArray(reader.GetString(columnIndex))[0];
					columnIndex++;
					Range = reader.IsDBNull(columnIndex) ? 0 : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(columnIndex));
					columnIndex++;
					// anti_guard fills IsDefenseIgnoring and armor_piercing fills IsPenetrating.
					IsDefenseIgnoring = DRUtility.Data.DBIntegerToBool(reader.GetInt32(columnIndex));
					columnIndex++;
					IsPenetrating = DRUtility.Data.DBIntegerToBool(reader.GetInt32(columnIndex));
					columnIndex++;
					IsMultihit = DRUtility.Data.DBIntegerToBool(reader.GetInt32(columnIndex));
					columnIndex++;
					MultihitInterval = reader.IsDBNull(columnIndex) ? 0 : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(columnIndex));
					columnIndex++;
					PenetratingSubRate = reader.IsDBNull(columnIndex) ? 0 : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(columnIndex));
					columnIndex++;
					MaxPenetratingCount = reader.IsDBNull(columnIndex) ? 0 : reader.GetInt32(columnIndex);
					columnIndex++;
					// A NULL enemy_shot_attribute defaults to EEnemyShotAttribute.Purple. Other
					// values are cast to the enum unchanged.
					EnemyShotAttribute = reader.IsDBNull(columnIndex) ? EEnemyShotAttribute.Purple : (EEnemyShotAttribute)reader.GetInt32(columnIndex);
					columnIndex++;
				}
				else
				{
				}
				reader.Dispose();
			}
			catch (System.Exception)
			{
			}
		}
		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
		}
	}

	/// <summary>
	/// オプションショットデータクラスです
	/// </summary>
	public class DRDataShotOption : DRDataShot
	{
		/// <summary>
		/// ガンセットリストのID記録変数
		/// </summary>
		long[] _gunSetIDArray;
		/// <summary>
		/// ガンセットリスト
		/// </summary>
		List<DRDataGunSet> _gunSetList;
		/// <param name="id">ID値</param>
		public DRDataShotOption(long id)
			: base(id)
		{
		}
		public EShotHomingLaserEffect Effect { get; protected set; }
		public EOptionType OptionType { get; protected set; }
		public int Count { get; protected set; }
		public List<DRDataGunSet> GunSetList
		{
			get
			{
				// If the list has not been linked yet, it is built on first access, so a caller
				// never receives null from this property.
				if (_gunSetList == null)
				{
					LinkDataReferences();
				}
				return _gunSetList;
			}
		}
		public override void InitializeFromDB()
		{
			base.InitializeFromDB();
			//--------------------------
			// 初期化開始
			//--------------------------
			DRDatabaseManager dbMgr = DRDatabaseManager.Instance;
			try
			{
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT effect_shot , option_type , option_amount , shot_setting ");
				CommandStatementBuilder.Append("FROM shots WHERE id = ");
				CommandStatementBuilder.Append(ID);
				Mono.Data.Sqlite.SqliteDataReader reader = dbMgr.ExecuteQuery(CommandStatementBuilder.ToString());
				if (reader.HasRows)
				{
					int columnIndex = 0;

					reader.Read();
					Effect = (EShotHomingLaserEffect)DRUtility.Data.IntListStringToArray(reader.GetString(columnIndex))[0];
					columnIndex++;
					OptionType = (EOptionType)reader.GetInt32(columnIndex);
					columnIndex++;
					Count = reader.GetInt32(columnIndex);
					columnIndex++;
					// shot_setting is a CSV of gun set IDs. Only the IDs are stored here;
					// LinkDataReferences turns them into objects.
					_gunSetIDArray = DRUtility.Data.StringCSVToLongArray(reader.GetString(columnIndex));
					columnIndex++;
				}
				else
				{
				}
				reader.Dispose();
			}
			catch (System.Exception)
			{
			}
		}
		public override void LinkDataReferences()
		{
			base.LinkDataReferences();

			// A new list replaces the old one on every call, so linking again does not duplicate
			// entries.
			_gunSetList = new List<DRDataGunSet>();

			DRDataWeaponManager dataMgr = DRDataManager.Instance.WeaponManager;
			// The list stays empty if InitializeFromDB found no row or failed, because
			// _gunSetIDArray then stays null.
			for (int i = 0; _gunSetIDArray != null && i < _gunSetIDArray.Length; i++)
			{
				// Each ID is resolved through the manager's gun set dictionary. The list keeps the
				// CSV order, and it also keeps duplicate IDs.
				_gunSetList.Add(dataMgr.GetGunSet(_gunSetIDArray[i]));
			}
		}
	}

	/// <summary>
	/// 反射する誘導レーザーのショットデータクラスです
	/// </summary>
	public class DRDataShotReflectionHomingLaser : DRDataShot
	{
		/// <param name="id">ID値</param>
		public DRDataShotReflectionHomingLaser(long id)
			: base(id)
		{
		}
		public EShotReflectionHomingLaserEffect Effect { get; protected set; }
		/// <summary>
		/// 反射倍率
		/// </summary>
		public float ReflectionCoefficient { get; protected set; }
		/// <summary>
		/// 反射の固定量
		/// </summary>
		public float ReflectionFixed { get { return Damage; } }
		public float HomingCoefficient { get; protected set; }
		/// <summary>
		/// ReflectionFixed has no column of its own because it returns the base Damage, so only the
		/// effect, ReflectionCoefficient and HomingCoefficient come from this query.
		/// </summary>
		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			//--------------------------
			// 初期化開始
			//--------------------------
			DRDatabaseManager dbMgr = DRDatabaseManager.Instance;
			try
			{
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT effect_shot , reflection_coefficient , lock_power FROM shots WHERE id = ");
				CommandStatementBuilder.Append(ID);
				Mono.Data.Sqlite.SqliteDataReader reader = dbMgr.ExecuteQuery(CommandStatementBuilder.ToString());
				if (reader.HasRows)
				{
					int columnIndex = 0;

					reader.Read();
					// The literal index 0 is the same column that columnIndex points to at this
					// moment.
					Effect = (EShotReflectionHomingLaserEffect)DRUtility.Data.IntListStringToArray(reader.GetString(0))[0];
					columnIndex++;
					ReflectionCoefficient = reader.IsDBNull(columnIndex) ? 0 : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(columnIndex));
					columnIndex++;
					// As with the homing laser, a NULL lock_power uses the default homing
					// coefficient.
					HomingCoefficient = reader.IsDBNull(columnIndex) ? DRConstant.DefaultHomingCoefficient : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(columnIndex));
					columnIndex++;
				}
				else
				{
				}
				reader.Dispose();
			}
			catch (System.Exception)
			{
			}
		}
		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
		}
	}

	/// <summary>
	/// 反射レーザーのショットデータクラスです
	/// </summary>
	public class DRDataShotReflectionLaser : DRDataShot
	{
		/// <param name="id">ID値</param>
		public DRDataShotReflectionLaser(long id)
			: base(id)
		{
		}
		public int MaxPenetratingCount { get; protected set; }
		/// <summary>
		/// 反射角度
		/// </summary>
		public float ReflectionAngle { get; protected set; }
		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			//--------------------------
			// 初期化開始
			//--------------------------
			DRDatabaseManager dbMgr = DRDatabaseManager.Instance;
			try
			{
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT max_penetrating_count , reflection_angle FROM shots WHERE id = ");
				CommandStatementBuilder.Append(ID);
				Mono.Data.Sqlite.SqliteDataReader reader = dbMgr.ExecuteQuery(CommandStatementBuilder.ToString());
				if (reader.HasRows)
				{
					int columnIndex = 0;

					reader.Read();
					// This query reads no effect_shot column. Both NULL columns default to 0.
					MaxPenetratingCount = reader.IsDBNull(columnIndex) ? 0 : reader.GetInt32(columnIndex);
					columnIndex++;
					ReflectionAngle = reader.IsDBNull(columnIndex) ? 0 : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(columnIndex));
					columnIndex++;
				}
				else
				{
				}
				reader.Dispose();
			}
			catch (System.Exception)
			{
			}
		}
		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
		}
	}

	/// <summary>
	/// 斬撃弾のショットデータクラスです
	/// </summary>
	public class DRDataShotSlash : DRDataShot
	{
		/// <param name="id">ID値</param>
		public DRDataShotSlash(long id)
			: base(id)
		{
		}
		public EShotSlash Effect { get; protected set; }
		public bool IsDefenseIgnoring { get; protected set; }
		public override void InitializeFromDB()
		{
			base.InitializeFromDB();

			//--------------------------
			// 初期化開始
			//--------------------------
			DRDatabaseManager dbMgr = DRDatabaseManager.Instance;
			try
			{
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT effect_shot , anti_guard ");
				CommandStatementBuilder.Append("FROM shots WHERE id = ");
				CommandStatementBuilder.Append(ID);
				Mono.Data.Sqlite.SqliteDataReader reader = dbMgr.ExecuteQuery(CommandStatementBuilder.ToString());
				if (reader.HasRows)
				{
					int columnIndex = 0;

					reader.Read();
					// The effect is the first value of the effect_shot CSV.
					Effect = (EShotSlash)DRUtility.Data.StringCSVToIntArray(reader.GetString(columnIndex))[0];
					columnIndex++;
					// anti_guard is read without a NULL check, so it must hold a value.
					IsDefenseIgnoring = DRUtility.Data.DBIntegerToBool(reader.GetInt32(columnIndex));
					columnIndex++;
				}
				else
				{
				}
				reader.Dispose();
			}
			catch (System.Exception)
			{
			}
		}
		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
		}
	}

	/// <summary>
	/// ゲーム内で変更可能な武器の管理クラスです
	/// </summary>
	public class DRDataWeaponManager : IDRDatabaseInitialized, IDRDatabaseInitializedManager
	{
		/// <summary>
		/// ガンセットデータ一覧
		/// </summary>
		DRDataDictionary<long, DRDataGunSet> _gunSetDict;
		/// <summary>
		/// 砲台データ一覧
		/// </summary>
		DRDataDictionary<long, DRDataGun> _gunDict;
		/// <summary>
		/// ショットデータ一覧
		/// </summary>
		DRDataDictionary<long, DRDataShot> _shotDict;

		/// <summary>
		/// 新しいインスタンスを生成します
		/// </summary>
		public DRDataWeaponManager()
		{
			_gunSetDict = new DRDataDictionary<long, DRDataGunSet>();
			_gunDict = new DRDataDictionary<long, DRDataGun>();
			_shotDict = new DRDataDictionary<long, DRDataShot>();
		}
		/// <summary>
		/// その他のデータの情報をリンク状態にします
		/// </summary>
		public void LinkDataReferences()
		{
			// When PreloadData is false, nothing is linked here. That includes the gun sets, which
			// InitializeFromDBGunSets loads either way.
			if (DRDataManager.PreloadData)
			{
				// Gun sets are linked first, then guns, then shots.
				foreach (DRDataGunSet data in _gunSetDict.Values)
				{
					data.LinkDataReferences();
				}
				foreach (DRDataGun data in _gunDict.Values)
				{
					data.LinkDataReferences();
				}
				foreach (DRDataShot data in _shotDict.Values)
				{
					data.LinkDataReferences();
				}
			}
		}
		/// <summary>
		/// ショットデータを取得します。
		/// </summary>
		/// <param name="id">取得したいデータのID値</param>
		public DRDataShot GetShot(long id)
		{
			// On a cache miss, the shot is loaded and cached. For example, a first call with id 5
			// runs LoadFromDB(5) and adds the result under its ID, and later calls return that
			// cached object.
			DRDataShot data = _shotDict.DRGetValue(id);			// ロード済みかを調べる
			if (data == null)
			{
				data = DRDataShot.LoadFromDB(id);				// データベースから読み込む
				_shotDict.Add(data.ID, data);
			}
			return data;
		}
		/// <summary>
		/// ガンセットデータを取得します。
		/// </summary>
		/// <param name="id">取得したいデータのID値</param>
		public DRDataGunSet GetGunSet(long id)
		{
			// Unlike GetShot and GetGun, this method has no LoadFromDB fallback; gun sets are
			// filled by InitializeFromDBGunSets.
			return _gunSetDict.DRGetValue(id, true);
		}
		/// <summary>
		/// 砲台データを取得します。
		/// </summary>
		/// <param name="id">取得したいデータのID値</param>
		public DRDataGun GetGun(long id)
		{
			DRDataGun data = _gunDict.DRGetValue(id);			// ロード済みかを調べる
			if (data == null)
			{
				// When PreloadData is false, guns load one at a time through this path.
				data = DRDataGun.LoadFromDB(id);					// データベースから読み込む
				_gunDict.Add(data.ID, data);
			}
			return data;
		}
		/// <summary>
		/// データベースからデータを初期化します
		/// </summary>
		public void InitializeFromDB()
		{
			// 各ガンセットデータロード
			InitializeFromDBGunSets();
			// 各砲台データロード
			InitializeFromDBGuns();
			// 各ショットデータロード
			InitializeFromDBShots();
		}

		/// <summary>
		/// スレッドから呼び出されない初期化処理
		/// </summary>
		public void InitializeFromNonThreadSafe()
		{
		}

		void InitializeFromDBGunSets()
		{
			// Clearing first means a repeated InitializeFromDB replaces the gun sets rather than
			// merging them.
			_gunSetDict.Clear();
			DRDataGunSet.LoadFromDB(ref _gunSetDict);
		}
		void InitializeFromDBGuns()
		{
			_gunDict.Clear();
			// Guns and shots are preloaded only when PreloadData is set. Otherwise their
			// dictionaries stay empty until GetGun or GetShot fills them.
			if (DRDataManager.PreloadData)
			{
				DRDataGun.LoadFromDB(ref _gunDict);
			}
		}
		void InitializeFromDBShots()
		{
			_shotDict.Clear();
			// The shot dictionary is cleared even when nothing is preloaded, so shots cached
			// earlier are dropped on a reload.
			if (DRDataManager.PreloadData)
			{
				DRDataShot.LoadFromDB(ref _shotDict);
			}
		}
		
		/// <summary>
		/// すべてのデーターベースの初期化が終わった事を通知する
		/// </summary>
		public void PostInitialization()
		{
		}
	}
}
