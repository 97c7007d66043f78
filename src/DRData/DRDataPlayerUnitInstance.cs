namespace DRData {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using UnityEngine;

	/// <summary>
	/// ユーザが所有するユニットのデータ.
	/// </summary>
	public class DRDataPlayerUnitInstance : ADRDatabaseInitializedData {
		/// <summary>
		/// HP, Attack and Recovery stay 0 until ResettingEquipMent runs, which LinkDataReferences
		/// only does for units whose Cost is not 0.
		/// </summary>
		private int _hp;								// HP. 進化等でパラメータ補正を行った正味のHPを保持する.
														// 値を代入できるのは <see cref="ResettingEquipMent">ResettingEquipMent</see> のみとする.
														// HPを取得する場合は <see cref="HP">HP proparty</see> を使うこと.
		private int _attack;							// Attack. 進化等でパラメータ補正を行った正味のAttack(attack)を保持する.
														// 値を代入できるのは <see cref="ResettingEquipMent">ResettingEquipMent</see> のみとする.
														// Attack(attack)を取得する場合は <see cref="Attack">Attack(attack) proparty</see> を使うこと.
		private int _recovery;							// リカバリ. 進化等でパラメータ補正を行った正味のリカバリ(recovery_capacity)を保持する.
														// 値を代入できるのは <see cref="ResettingEquipMent">ResettingEquipMent</see> のみとする.
														// リカバリ(recovery_capacity)を取得する場合は <see cref="Recovery">リカバリ(recovery_capacity) proparty</see> を使うこと.
		private long _userEquipmentId;					// 装備ID.
		/// <summary>
		/// Taken from the unit_id column; PlayerUnitBase and every value forwarded from it are
		/// looked up by this ID on each access.
		/// </summary>
		private long _masterPlayerUnitBaseID;			// userのユニットのマスタのユニットのID.
		/// <summary>
		/// Compared with DRDataUserManager.PlayerID so that equipment is looked up only for the
		/// current player's own units.
		/// </summary>
		private long _playerID;							// IDで所有ユーザを判定するためにプレイヤーID

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="id">ユーザが所有するユニットのID.</param>
		public DRDataPlayerUnitInstance(long id) : base(id) {
			// The row is read before the party lists exist, so InitializeFromDB must not touch
			// PartyList or SupportUnitPartyList.
			InitializeFromDB();
			PartyList = new List<DRDataParty>();
			SupportUnitPartyList = new List<DRDataParty>();
		}

		/// <summary>
		/// 現在のレベルで入手した日時.
		/// </summary>
		/// <value>利用できない場合は null.</value>
		public DateTime? GetUnitDate { get; private set; }

		/// <summary>
		/// ユニットの現在のレベル.
		/// HP/Attack/Recoveryへの成長値は含まない.
		/// </summary>
		/// <value>The level.</value>
		public int Level { get; private set; }

		/// <summary>
		/// ユニットの最大レベル.
		/// HP/Attack/Recoveryへの成長値は含まない.
		/// </summary>
		/// <value>The level max.</value>
		public int LevelMax {
			get { return PlayerUnitBase.LevelMax; }
		}

		/// <summary>
		/// ユニットの経験値.
		/// 常にLevelの範囲内の値.
		/// LevelMaxを超えた経験値はCombineExperienceに入る.
		/// </summary>
		/// <value>The experience.</value>
		public int Experience { get; private set; }

		/// <summary>
		/// HP.進化等でパラメータ補正を行った正味のHPを返す.
		/// </summary>
		public int HP {
			get { return _hp; }
		}

		/// <summary>
		/// Attack. 進化等でパラメータ補正を行った正味のAttack(attack)を返す.
		/// </summary>
		public int Attack {
			get { return _attack; }
		}

		/// <summary>
		/// リカバリー. 進化等でパラメータ補正を行った正味のリカバリ(recovery_capacity)を返す.
		/// </summary>
		public int Recovery {
			get { return _recovery; }
		}

		/// <summary>
		/// HP.装備グラフィック以外の補正を行った正味のHPを返す.
		/// </summary>
		public int HPBase {
			get { return PlayerUnitBase.HPBase; }
		}

		/// <summary>
		/// Attack. 装備グラフィック以外の補正を行った正味のAttack(attack)を返す.
		/// </summary>
		public int AttackBase {
			get { return PlayerUnitBase.AttackBase; }
		}

		/// <summary>
		/// リカバリー. 装備グラフィック以外の補正を行った正味のリカバリ(recovery_capacity)を返す.
		/// </summary>
		public int RecoveryBase {
			get { return PlayerUnitBase.RecoveryBase; }
		}

		/// <summary>
		/// スキル、装備、オペレーターなどを含めていないHP.
		/// </summary>
		public int HPWithGrown {
			get; private set;
		}

		/// <summary>
		/// スキル、装備、オペレーターなどを含めていないAttack.
		/// </summary>
		public int AttackWithGrown {
			get; private set;
		}

		/// <summary>
		/// スキル、装備、オペレーターなどを含めていないRecovery.
		/// </summary>
		public int RecoveryWithGrown {
			get; private set;
		}

		/// <summary>
		/// 使用済ドーピング数：HP.
		/// </summary>
		/// <value>ドーピング数: HP。</value>
		public int DopingNumHP {
			get; private set;
		}

		/// <summary>
		/// 使用済ドーピング数：Attack.
		/// </summary>
		/// <value>ドーピング数: 攻撃力。</value>
		public int DopingNumAttack {
			get; private set;
		}

		/// <summary>
		/// 使用済ドーピング数：Recovery.
		/// </summary>
		/// <value>ドーピング数：回復力。</value>
		public int DopingNumRecovery {
			get; private set;
		}

		/// <summary>
		/// お気に入りフラグ.
		/// </summary>
		/// <value><c>true</c> if this instance is favorite; otherwise, <c>false</c>.</value>
		public bool Favorite {
			get; private set;
		}

		/// <summary>
		/// 価格.
		/// </summary>
		/// <value>価格.</value>
		public int Price {
			get; private set;
		}

		/// <summary>
		/// スキルレベル.
		/// </summary>
		/// <value>スキルレベル.</value>
		public int SkillLevel {
			get; private set;
		}

		/// <summary>
		/// スキルレベルの最大値
		/// </summary>
		/// <value>スキルレベルの最大値.</value>
		public int SkillLevelMax {
			get { return PlayerUnitBase.SkillLevelMax; }
		}

		/// <summary>
		/// スキルレベル獲得機能取得レベル.
		/// </summary>
		/// <value>スキルレベル獲得機能取得レベル.</value>
		public int SkillGetLevel {
			get { return PlayerUnitBase.SkillGetLevel; }
		}

		/// <summary>
		/// 合体によって増加する経験値.
		/// </summary>
		/// <value>合体時獲得経験値の正味.</value>
		public int CombineExperience {
			get; private set;
		}

		/// <summary>
		/// 合成コストベース値.
		/// コストはベース値と装備補正値の合計値.
		/// </summary>
		public int Cost {
			get { return PlayerUnitBase.Cost; }
		}

		/// <summary>
		/// 次のレベルまでのコスト.
		/// </summary>
		/// <value>The experience max.</value>
		public int ExperienceMax {
			get { return PlayerUnitBase.ExperienceMax; }
		}

		/// <summary>
		/// 次にレベルまでのコストアップカーブ.
		/// </summary>
		/// <value>次のレベルの経験値アップカーブ.</value>
		public DRDataGrowthUpTable ExpsTable {
			get { return PlayerUnitBase.ExpsTable; }
		}

		/// <summary>
		/// HPアップカーブ.
		/// </summary>
		public DRDataGrowthUpTable HPTable {
			get { return PlayerUnitBase.HPTable; }
		}

		/// <summary>
		/// アタックアップカーブ.
		/// </summary>
		public DRDataGrowthUpTable AttackTable {
			get { return PlayerUnitBase.AttackTable; }
		}

		/// <summary>
		/// リカバリーアップカーブ.
		/// </summary>
		public DRDataGrowthUpTable RecoveryTable {
			get { return PlayerUnitBase.RecoveryTable; }
		}

		/// <summary>
		/// ガンセット.
		/// </summary>
		public DRDataGunSet GunSet {
			get { return PlayerUnitBase.GunSet; }
		}

		/// <summary>
		/// 装備データ適応済みガンセット.
		/// </summary>
		public DRDataGunSet GunSetWithEquipmentData {
			get {
				DRDataGunSet gunSet = null;
				// The equipment's gun set replaces the base one only when both the equipment and
				// its gun set exist; otherwise the base gun set is used.
				if (UserEquipment != null && UserEquipment.MasterEquipMent.GunSet != null) {
					gunSet = UserEquipment.MasterEquipMent.GunSet;
				} else {
					gunSet = GunSet;
				}

				return gunSet;
			}
		}

		/// <summary>
		/// スキルのゲージ最大値.
		/// </summary>
		/// <value>スキルのゲージ最大値.</value>
		public int SkillGaugeMax {
			get { return PlayerUnitBase.SkillGaugeMax; }
		}

		/// <summary>
		/// リーダースキル（リーダースキルはリーダースキルクラスで管理）.
		/// </summary>
		/// <value>保有するリーダースキル.</value>
		public DRDataLeaderSkill LeaderSkill {
			get { return PlayerUnitBase.LeaderSkill; }
		}

		/// <summary>
		/// リーダースキルの1,2スロットを合わせたリスト.
		/// </summary>
		/// <value>保有するリーダースキルのリスト.</value>
		public List<DRDataLeaderSkill> LeaderSkills {
			get { return PlayerUnitBase.LeaderSkills; }
		}

		/// <summary>
		/// アクティブスキル（アクティブスキルはアクティブスキルクラスで管理）.
		/// </summary>
		/// <value>保有するアクティブスキル.</value>
		public DRDataActiveSkillPlayer ActiveSkill {
			get { return PlayerUnitBase.ActiveSkill; }
		}

		/// <summary>
		/// 合体獲得経験値.
		/// </summary>
		public int CombineExperienceBase {
			get { return PlayerUnitBase.CombineExperienceBase; }
		}

		/// <summary>
		/// レベルアップ時経験値獲得カーブ.
		/// 上になるほど、レベルアップ時獲得経験値増加
		/// </summary>
		/// <value>レベルアップ時経験値獲得カーブ.</value>
		public DRDataGrowthUpTable CombineExperienceTable {
			get { return PlayerUnitBase.CombineExperienceTable; }
		}

		/// <summary>
		/// 売却値段のベース.
		/// </summary>
		public int SellPriceBase {
			get { return PlayerUnitBase.SellPriceBase; }
		}

		/// <summary>
		/// 売却値段カーブ.
		/// </summary>
		/// <value>売却値段カーブ.</value>
		public DRDataGrowthUpTable SellPriceTable {
			get { return PlayerUnitBase.SellPriceTable; }
		}

		/// <summary>
		/// ドーピング売却後金額.
		/// 売却金額の計算は育てた数値の合計を割合をかける.
		/// 基準となる売却金額を(HP level + Attack level + Recovery level),そのユニットに渡されているドーピング値の合計をdopingとする時、{基準となる売却金額}*{ドーピング売却後金額}*doping が売却金額.
		/// </summary>
		public float SellPriceDopingFactor {
			get { return PlayerUnitBase.SellPriceDopingFactor; }
		}

		/// <summary>
		/// 進化条件のための情報.
		/// </summary>
		public DRDataEvolutionTable EvolutionTable {
			get { return PlayerUnitBase.EvolutionTable; }
		}

		/// <summary>
		/// ドーピングのレベルの最大値を表します.
		/// </summary>
		public int DopingMax {
			get { return PlayerUnitBase.DopingMax; }
		}

		/// <summary>
		/// 合成金額ベース.
		/// </summary>
		public DRDataGrowthUpTable CombineGoldTable {
			get { return PlayerUnitBase.CombineGoldTable; }
		}
		/// <summary>
		/// 表示順.
		/// </summary>
		/// <value>The order.</value>
		public int SortOrder {
			get { return PlayerUnitBase.SortOrder; }
		}

		/// <summary>
		/// ユニットの名称（英語）.
		/// </summary>
		/// <value>The name.</value>
		public string Name {
			get { return PlayerUnitBase.Name; }
		}

		/// <summary>
		/// モデル
		/// </summary>
		public int ModelBodyID {
			get {
				return PlayerUnitBase.ModelBodyID;
			}
		}

		/// <summary>
		/// 固有の顔テクスチャ(サーランダー用)を使用するか
		/// </summary>
		public bool IsUseUniqueModelFaceTexture {
			get {
				return PlayerUnitBase.IsUseUniqueModelFaceTexture;
			}
		}

		/// <summary>
		/// スケルトン
		/// </summary>
		public int SkeletonID {
			get {
				return PlayerUnitBase.SkeletonID;
			}
		}

		/// <summary>
		/// レアリティ.
		/// </summary>
		/// <value>The rank.</value>
		public int Rank {
			get { return PlayerUnitBase.Rank; }
		}

		/// <summary>
		/// 属性.
		/// </summary>
		/// <value>The element.</value>
		public EElement Element {
			get { return PlayerUnitBase.Element; }
		}


		/// <summary>
		/// 属性(サブ).nullable
		/// </summary>
		/// <value>The element.</value>
		public EElement? ElementSub {
			get { return PlayerUnitBase.ElementSub; }
		}

		/// <summary>
		/// クラス.
		/// </summary>
		/// <value>The class.</value>
		public EClass Class {
			get { return PlayerUnitBase.Class; }
		}

		/// <summary>
		/// 絵画像情報フルパス(Resources/texture/unit_fullから).
		/// </summary>
		/// <value>The full image path.</value>
		public StringBuilder ImageFullPath {
			get { return PlayerUnitBase.ImageFullPath; }
		}


		/// <summary>
		/// 顔画像情報フルパス(Resources/texture/unit_faceから).
		/// </summary>
		/// <value>The face image path.</value>
		public StringBuilder ImageFacePath {
			get { return PlayerUnitBase.ImageFacePath; }
		}

		/// <summary>
		/// 説明.
		/// </summary>
		/// <value>The description.</value>
		public string Description {
			get { return PlayerUnitBase.Description; }
		}



		/// <summary>
		/// 編成済みのパーティリスト.
		/// </summary>
		/// <value>編成済みのパーティリスト.</value>
		public List<DRDataParty> PartyList { get; private set; }

		/// <summary>
		/// 支援ユニットとして編成済みのパーティリスト.
		/// </summary>
		/// <value>支援ユニットとして編成済みのパーティリスト.</value>
		public List<DRDataParty> SupportUnitPartyList { get; private set; }

		/// <summary>
		/// ユニットの基礎情報.
		/// 
		/// </summary>
		/// <value>ユニットの基礎情報.</value>
		public DRDataUnitBase UnitBase {
			get { return PlayerUnitBase.UnitBase; }
		}

		/// <summary>
		/// マスターのプレイヤのユニット情報を取得します.
		/// </summary>
		public DRDataPlayerUnitBase PlayerUnitBase {
			// No value is cached here: each call asks the unit manager again, so the forwarded
			// properties always reflect the master data held there.
			get { return DRDataManager.Instance.UnitManager.GetPlayerUnitBase(_masterPlayerUnitBaseID); }
		}

		/// <summary>
		///  1ユニットが持つ合計コスト値.
		///  ユニット単体＋その他装備
		/// </summary>
		/// <value>The cost.</value>
		public int TotalCost {
			get {
				// A unit with no equipment adds 0, so TotalCost equals the base Cost.
				var equipCost = UserEquipment == null ? 0 : UserEquipment.MasterEquipMent.Cost;
				return this.PlayerUnitBase.Cost + equipCost;
			}
		}


		/// <summary>
		/// このユニットに装備しているuberchip.
		/// </summary>
		/// <value>ユニットに装備しているuberchip.</value>
		public DRDataUserEquipment UserEquipment { get; private set;	}

		/// <summary>
		/// キャストモデルかどうか.
		/// </summary>
		/// <value> true if cast model else false.</value>
		public bool IsModelCasting {
			get { return PlayerUnitBase.IsModelCasting; }
		}

		/// <summary>
		/// サポートユニットスキル.
		/// </summary>
		/// <value>保有するサポートスキル.</value>
		public DRDataSupportSkill SupportSkill {
			get { return PlayerUnitBase.SupportSkill; }
		}


		/// <summary>
		/// サポートユニットの計算時に掛ける最小値.
		/// </summary>
		public float SupportUnitLevelCorrection { get; private set; }
		public float SupportUnitSkillLevelCorrection { get; private set; }

		/// <summary>
		/// サポートユニットの計算時に表示する補正値.
		/// </summary>
		public float SupportUnitLevelCorrectionPercent { get; private set; }
		public float SupportUnitSkillLevelCorrectionPercent { get; private set; }

		/// <summary>
		/// 未確認新規入手ユニットのフラグ.
		/// </summary>
		/// <value><c>true</c> if this instance is new; otherwise, <c>false</c>.</value>
		public bool IsNew {
			// The new flag is kept by the unit manager, not in this object, so it can change
			// without reloading the row.
			get { return DRDataManager.Instance.UnitManager.GetPlayerUnitOwnedIsNew(this); }
		}

		/// <summary>
		/// ユニットの欠片の消滅時にカードに還元される量を取得
		/// </summary>
		public int FragmentSoulSellValue {
			// Goes back through the manager by the base unit's ID rather than using PlayerUnitBase
			// directly; the result is the same record's FragmentSoulValue.
			get { return DRDataManager.Instance.UnitManager.GetPlayerUnitBase (PlayerUnitBase.ID).FragmentSoulValue; }
		}

		/// <summary>
		/// データベースからユーザが所有するユニットの情報を取得&セットします.
		/// </summary>
		public override void InitializeFromDB() {
			DRDatabaseManager database = DRDatabaseManager.Instance;

			try {
				// The shared builder is emptied first so no text from an earlier query is left in
				// front of this one.
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT unit_id , user_id , level , exp , hp , attack , recovery_capacity , ");
				CommandStatementBuilder.Append("hp_plus , attack_plus , recovery_plus , favorite , price , skill_level , composition_exp , ");
				CommandStatementBuilder.Append("created_at , user_equipment_id ");
				CommandStatementBuilder.Append("FROM user_units WHERE id = ");
				CommandStatementBuilder.Append(this.ID);

				// SQLiteリーダーをロードする 
				var reader = database.ExecuteQuery(CommandStatementBuilder.ToString());
				// If no row matches, every field keeps its default value: level 0, stats 0, no
				// date, and equipment ID 0 rather than -1.
				if (reader.HasRows) {
					var index = 0;
					reader.Read();
					// Columns are read by position, so this order must match the SELECT list
					// exactly; adding or moving a column means updating both places.
					this._masterPlayerUnitBaseID = reader.GetInt32(index); index++;		// 1
					this._playerID = reader.GetInt32(index); index++;		// 1
					this.Level = reader.GetInt32(index); index++;   // 2
					this.Experience = reader.GetInt32(index); index++;		// 3
					this.HPWithGrown = reader.GetInt32(index); index++;		// 4
					this.AttackWithGrown = reader.GetInt32(index); index++;		// 5
					this.RecoveryWithGrown = reader.GetInt32(index); index++;		// 6
					this.DopingNumHP = reader.GetInt32(index); index++;		// 7
					this.DopingNumAttack = reader.GetInt32(index); index++;		// 8
					this.DopingNumRecovery = reader.GetInt32(index); index++;		// 9
					this.Favorite = DRUtility.Data.DBIntegerToBool(Convert.ToInt32(reader.GetValue(index))); index++;		// 10 (UpdateRecord stores it as text)
					this.Price = reader.GetInt32(index); index++;		// 11
					this.SkillLevel = reader.GetInt32(index); index++;		// 12
					this.CombineExperience = reader.GetInt32(index); index++;		// 13
					// 値が null の場合に備えて null チェックを行う.
					this.GetUnitDate = reader.IsDBNull (index) ? (DateTime?)null : DRUtility.Data.StringToDateTime(reader.GetString(index)); index++;		// 14
					// A NULL user_equipment_id becomes -1 and is passed to the equipment lookup as
					// is.
					this._userEquipmentId = reader.IsDBNull (index) ? -1 : reader.GetInt64(index); index++;		// 15
				} else {
				}
				// The reader is disposed only on the success path; an exception thrown earlier
				// skips this line and is swallowed by the empty catch.
				reader.Dispose();
			} catch (Exception) {
			}
		}

		/// <summary>
		/// Jsonデータからユーザが所有するユニットの情報を取得&セットします.
		/// </summary>
		/// <returns>0:正常終了</returns>
		public int SetData(string jsonString) {
			return 0;
		}

		/// <summary>
		/// データベースから取得した情報に参照の紐付けをします.
		/// </summary>
		public override void LinkDataReferences() {
			var parameterManager = DRDataManager.Instance.ParameterManager;
			// All four corrections are reset first, so a unit whose Cost is 0 always ends with 0
			// and never keeps a value from an earlier link.
			this.SupportUnitLevelCorrection = 0f;
			this.SupportUnitSkillLevelCorrection = 0f;
			this.SupportUnitLevelCorrectionPercent = 0f;
			this.SupportUnitSkillLevelCorrectionPercent = 0f;

			// コストが設定されているユニットのみ
			if (this.Cost != 0) {
				// ユニットのレベルに掛けるパラメータ
				float unitLevelCoefficient = parameterManager.SupportUnitParameters.SupportUnitLevelCoefficient;
				// ユニットのスキルレベルに掛けるパラメータ
				float unitSkillLevelCoefficient = parameterManager.SupportUnitParameters.SupportUnitSkillLevelCoefficient;
				// ユニットレベルの計算式
				float decimalLevel = this.Level * unitLevelCoefficient;
				// Stays 0 when SkillLevelMax is 0, which avoids dividing by zero.
				float decimalSkillLevel = 0f;
				if (this.SkillLevelMax != 0) {
					// ユニットスキルレベルの計算式
					decimalSkillLevel = (float)this.SkillLevel / this.SkillLevelMax * unitSkillLevelCoefficient;
				}
				// 小数点以下第3位までに切りそろえる
				SupportUnitLevelCorrection = CalculateDecimalPlace(decimalLevel, 3);
				// Example: Level 50 with coefficient 0.01234 gives 0.617; SkillLevel 3 of 5 with
				// coefficient 0.5 gives 0.3.
				SupportUnitSkillLevelCorrection = CalculateDecimalPlace(decimalSkillLevel, 3);

				// 補正値の表示用計算
				// 条件：パーセント表示を10進数で第1位まで
				// パーセント表示のため100倍
				float unitLevelPercent = decimalLevel * 100;
				// The percent is computed from the untruncated value. Example: 0.617 becomes
				// 61.7%, with 0.6170 x 100 floored to one decimal place.
				float unitSkillLevelPercent = decimalSkillLevel * 100;

				// 桁数落とす(少数第1位まで)
				SupportUnitLevelCorrectionPercent = CalculateDecimalPlace(unitLevelPercent, 1);
				SupportUnitSkillLevelCorrectionPercent = CalculateDecimalPlace(unitSkillLevelPercent, 1);

				// 装備情報を最終更新
				ResettingEquipMent();
			}
		}

		/// <summary>
		/// パラメータ補正を行う.
		/// 装備情報経由で正味のステータスを取得できるように保持する.
		/// </summary>
		public void ResettingEquipMent() {
			// Cleared first so that a unit that is not the player's own, or whose equipment is not
			// found, never keeps an older equipment reference.
			UserEquipment = null;

			// 装備は自分からのみ検索する
			if (DRDataUserManager.PlayerID == _playerID) {
				UserEquipment = DRDataManager.Instance.EquipmentManager.GetUserEquipment (this._userEquipmentId, false);
			}

			// 装備情報の補正値を加算してパラメータ補正を行う
			if (UserEquipment != null) {
				this._attack = this.AttackWithGrown + UserEquipment.MasterEquipMent.Attack;
				this._hp = this.HPWithGrown + UserEquipment.MasterEquipMent.Hp;
				this._recovery = this.RecoveryWithGrown + UserEquipment.MasterEquipMent.RecoveryCapacity;

				// マイナスにならないようにする.
				this._attack = (this._attack <= 0) ? 0 : this._attack;
				this._hp = (this._hp <= 0) ? 0 : this._hp;
				this._recovery = (this._recovery <= 0) ? 0 : this._recovery;
			} else {
				// Without equipment, no clamp is applied and the grown values are copied
				// unchanged.
				this._attack = this.AttackWithGrown;
				this._hp = this.HPWithGrown;
				this._recovery = this.RecoveryWithGrown;
			}
			
		}


		/// <summary>
		/// 編成情報のリストにパーティデータを追加
		/// </summary>
		/// <param name="party"></param>
		public void PartyAdd(DRDataParty party) {
			if (party != null && !this.PartyList.Contains(party)) {
				this.PartyList.Add(party);
				// The list is rebuilt sorted by Order after each add, so callers holding the old
				// list reference will not see the new entry.
				this.PartyList = this.PartyList.OrderBy(x => x.Order).ToList();
			}
		}

		/// <summary>
		/// 編成情報のリストから指定したパーティデータを削除
		/// </summary>
		/// <param name="party"></param>
		public void PartyRemove(DRDataParty party) {
			// Removing a party that is not in the list, or null, does nothing.
			this.PartyList.Remove(party);
		}

		/// <summary>
		/// 編成情報のリストをクリアする
		/// </summary>
		public void PartyClear() {
			this.PartyList.Clear();
		}

		/// <summary>
		/// サポート編成情報のリストにパーティデータを追加
		/// </summary>
		/// <param name="party"></param>
		public void SupportUnitPartyAdd(DRDataParty party) {
			if (party != null && !this.SupportUnitPartyList.Contains(party)) {
				this.SupportUnitPartyList.Add(party);
				// As in PartyAdd, this replaces the list instance with a sorted copy.
				this.SupportUnitPartyList = this.SupportUnitPartyList.OrderBy(x => x.Order).ToList();
			}
		}

		/// <summary>
		/// サポート編成情報のリストから指定したパーティデータを削除
		/// </summary>
		/// <param name="party"></param>
		public void SupportUnitPartyListRemove(DRDataParty party) {
			this.SupportUnitPartyList.Remove(party);
		}

		/// <summary>
		/// サポート編成情報のリストをクリアする
		/// </summary>
		public void SupportUnitPartyClear() {
			this.SupportUnitPartyList.Clear();
		}

		/// <summary>
		/// 小数点以下の桁数を切りそろえます
		/// </summary>
		/// <returns>切りそろえた結果</returns>
		private float CalculateDecimalPlace(float targetDecimal, float place) {
			// 結果
			float result = 0;

			// 桁数
			float placeNum = Mathf.Pow(10, place);
			// 総合計が０以上
			if( 0 < targetDecimal ) {
				// 少数桁数指定を行いつつ切り落とし
				result = (float)(Math.Floor((decimal)(targetDecimal * placeNum)) / (decimal)placeNum);
			} else {
				// 少数桁数指定を行いつつ繰り上げ
				result =  (float)(Math.Ceiling((decimal)(targetDecimal * placeNum)) / (decimal)placeNum);
			}
			// Truncates toward zero: positive values are floored and negative values are
			// ceilinged, so -1.2345 at 3 places gives -1.234. Decimal is used to avoid float
			// rounding error in the scaling step.
			return result;
		}
	}
}
