/*
 * Loads one user's profile from the local SQLite database and exposes it as read-only properties,
 * with leader units resolved in a second step. The constructor runs InitializeFromDB at once. It
 * reads the users row joined with any account-transfer row, then splits by whether the ID is the
 * current player's. For the current player, client-side values override the invite flag and secret
 * code. For anyone else, it collects that user's unit ids. LinkDataReferences later turns those
 * ids into unit instances through SetLeaderUnitList, and LeaderUnit reads either the main party or
 * that resolved list.
 */
using system = System;
namespace DRData{

    public class DRDataPlayer : ADRDatabaseInitializedData {
        /// <summary>
        /// The base constructor sets ID first, because the query built in InitializeFromDB filters
        /// on this.ID.
        /// </summary>
        public DRDataPlayer(long id) : base(id) {
            InitializeFromDB();
        }

        // 初期化用の方法で代入される値の入れ物
        bool isMyPlayer;

        /// <summary>
        /// Unit ids gathered during the load, but only for other players. The list is cleared at
        /// the start of every load and consumed by LinkDataReferences.
        /// </summary>
        private System.Collections.Generic.List<long> leaderUnitIds = new System.Collections.Generic.List<long>();


        // リーダーユニットのデータ
		private  System.Collections.Generic.List<DRDataPlayerUnitInstance> leaderUnitList = new System.Collections.Generic.List<DRDataPlayerUnitInstance>();

		/// <summary>ユーザーのUUID</summary>
		public string UUID{get; private set;}

		/// <summary>プレイヤー名</summary>
		public string Name{get; private set;}

		/// <summary>ユーザーレベル</summary>
		public int Level{get; private set;}

		/// <summary>スタミナ等の最大値</summary>
		public int LevelMax{get; private set;}

		/// <summary>現在の経験値</summary>
		public int Experience{get; private set;}

		/// <summary>現在のスタミナ</summary>
		public int Stamina{get; private set;}

		/// <summary>スタミナの最大値</summary>
		public int StaminaMax{get; private set;}

		/// <summary>スタミナが前回更新した日付</summary>
		public System.DateTime  StaminaLastUpdate{get; private set;}

		/// <summary>現在選択パーティ</summary>
		public long CurrentSelectParty{get; private set;}

		/// <summary>パーティのコスト上限</summary>
		public int PartyCostMax{get; private set;}

		/// <summary>
		/// Holds the "comment" column after URL-unescaping, or an empty string when the column is
		/// null.
		/// </summary>
		public string Greeting{get; private set;}


        /// <summary>
        /// Kept as the raw integer from the blacklist column, defaulting to 0 when null.
        /// </summary>
        public int IsBlackList{ get; private set; }


		/// <summary>引き継ぎ用メールアドレス</summary>
		public string AccountTransferEmail{get; private set;}



		/// <summary>引き継ぎ用パスワード</summary>
		public string AccountTransferPassword{get; private set;}




		/// <summary>チュートリアル完了日時</summary>
	    public System.DateTime TutorialEndDate{get; private set;}


		/// <summary>最終アクセス日</summary>
		public System.DateTime      LastAccessDate{get; private set;}

	    /// <summary>プラットフォーム</summary>
		public string		PlatformType{get; private set;}




        /// <summary>デバイスID</summary>
		public string		DeviceID{get; private set;}



		/// <summary>アプリケーションバージョン</summary>
		public string		AppVer{get; private set;}


		/// <summary>ユーザーレビューバージョン</summary>
		public string		ReviewVersion{get; private set;}


		/// <summary>UserTransfer表示フラグ</summary>
		public int		    SecretType{get; private set;}

		/// <summary>秘密の呪文コード</summary>
		public string	    SecretCode{get; private set;}


		/// <summary>招待コード </summary>
		public string InviteCode{get; private set;}


		/// <summary>ヘルパー獲得数（フレンド） </summary>
		public int HelperCountFrend{ get; set; }


		/// <summary>ヘルパー獲得数（フレンド以外） </summary>
		public int HelperCountNoFrend{ get; set; }


		/// <summary>招待コード表示フラグ </summary>
		public bool InviteFlag{ get; set; }


		/// <summary>最後の対戦日 </summary>
		public system.DateTime? LastTakeBattleDate{get; private set;}


		/// <summary>ユーザーの属性</summary>
		public EElement Element{get; private set;}


        /// <summary>代表ユニット</summary>
		public DRDataPlayerUnitInstance LeaderUnit{
			// Chooses its source by isMyPlayer, which stays false if the load found no row.
			get{
				DRDataPlayerUnitInstance targetUnit = null;

				// 自分の場合はメインパーティから持ってくる
				if(isMyPlayer == true){
					// The current player's leader is the first unit of the main party. An empty
					// party gives null instead of an index error.
					if( 0 < DRDataManager.Instance.UnitManager.PlayerMainParty.PlayerUnitList.Count){
						targetUnit = DRDataManager.Instance.UnitManager.PlayerMainParty.PlayerUnitList[0] ;
					}

				// そうじゃない場合はユーザーデータに入ってるやつを持ってくる
				}else{
					// Another player's leader is the first resolved unit. The result is null until
					// LinkDataReferences has filled the list, or when no id resolved to a unit.
					targetUnit = (this.leaderUnitList.Count == 0) ? null : this.leaderUnitList[0] ;
				}

				return targetUnit;
			}
		}

		/// <summary>
		/// Returns the list object itself, not a copy. SetLeaderUnitList clears and refills this
		/// same instance, so callers holding it see those changes.
		/// </summary>
		public System.Collections.Generic.List<DRDataPlayerUnitInstance> LeaderUnits
		{
			get { return this.leaderUnitList; }
		}

		/// <summary>ボイス発言最大回数</summary>
		public int MaxYellTransmissionNumber{get; private set;}

		/// <summary>ボイス発言追加回数</summary>
		public int AddYellTransmissionNumber{get; private set;}

		/// <summary>マジックコインフィードバックポップアップ出した回数</summary>
		public int MagicCoinFeedbackNumber{get; private set;}

		/// <summary>ロビレクID</summary>
		public string LobiRecExID{get; private set;}

		/// <summary>ロビレク暗号鍵</summary>
		public string LobiRecEncIv{get; private set;}


        /// <summary>
        /// プレイヤーデータを初期化
        /// </summary>
        public override void InitializeFromDB() {

            // リストクリアをする
            this.leaderUnitIds.Clear();

            // sqlite接続
            DRDatabaseManager dbMgr = DRDatabaseManager.Instance;

            try {
                // Resetting the shared builder's length stops text left from a previous statement
                // from prefixing this query.
                this.CommandStatementBuilder.Length = 0;

                this.CommandStatementBuilder.Append("SELECT users.*, email, password ");
                // The outer join keeps users who have no transfer row. Their email and password
                // come back null and are stored below as empty strings.
                this.CommandStatementBuilder.Append("FROM users LEFT OUTER JOIN user_transfers ON users.id = user_transfers.user_id ");
                this.CommandStatementBuilder.Append("WHERE users.id = ");
                this.CommandStatementBuilder.Append(this.ID);

                // データベース検索
                var dr = dbMgr.ExecuteQuery(this.CommandStatementBuilder.ToString());

                // 検索結果の取得
                if (dr.HasRows) {
                    // Reads only the first row, since the query matches a single users.id.
                    dr.Read();
                    
                    // The Nullable parsing helpers are given a fallback (empty string or 0) for
                    // null columns; the plain ParseTo helpers get none.
                    UUID			= dr.ParseToNullableString("uuid", string.Empty);
                    Name			= dr.ParseToNullableString("name", string.Empty);
                    // The stored integer is cast straight to EElement with no range check, so an
                    // unknown number becomes an unnamed enum value.
                    Element			= (EElement)dr.ParseToNullableInt("trademark", 0);
                    Level			= dr.ParseToInt("level");
                    LevelMax		= dr.ParseToNullableInt("level_limit", 0);
                    Experience		= dr.ParseToInt("exp");
                    Stamina			= dr.ParseToInt("stamina");
                    StaminaMax		= dr.ParseToInt("max_stamina");
                    StaminaLastUpdate = dr.ParseToNullableDateTime("stamina_recovered_at");
                    CurrentSelectParty = dr.ParseToLong("current_user_party_id");
                    PartyCostMax	= dr.ParseToInt("party_cost");
                    Greeting = dr.ParseToNullableString("comment", string.Empty);
                    IsBlackList = dr.ParseToNullableInt("blacklist", 0);
                    AccountTransferEmail = dr.ParseToNullableString("email", string.Empty);
                    AccountTransferPassword	= dr.ParseToNullableString("password", string.Empty);
                    
                    TutorialEndDate          = dr.ParseToNullableDateTime("tutorial_ended_at");
                    LastAccessDate           = dr.ParseToNullableDateTime("accessed_at");
                    
                    PlatformType             = dr.ParseToNullableString("platform_type", string.Empty);
                    DeviceID                 = dr.ParseToNullableString("device_id", string.Empty);
                    AppVer						= dr.ParseToString("app_version");
					
					ReviewVersion				= dr.ParseToString("user_review_version");					
					SecretType               = dr.ParseToNullableInt("secret_type", 0);
					SecretCode               = dr.ParseToNullableString("secret_code", string.Empty);

					InviteCode                  = dr.ParseToNullableString("invite_code", string.Empty);

					MaxYellTransmissionNumber = dr.ParseToNullableInt("max_yell_transmission_number", 0);
					AddYellTransmissionNumber = dr.ParseToNullableInt("yell_addition_current_day", 0);
					MagicCoinFeedbackNumber	  = dr.ParseToNullableInt("magic_coin_feedback_count", 0);					

                    LobiRecExID = dr.ParseToNullableString("lobi_rec_id", string.Empty);
                    LobiRecEncIv = dr.ParseToNullableString("lobi_rec_enc_iv", string.Empty);
                    // 自分のユーザーか？
                    this.isMyPlayer = (this.ID == DRDataUserManager.PlayerID);
                    
                    // Name and greeting are stored percent-escaped, so "a%20b" becomes "a b".
                    // Unescaping runs after the fallbacks, so an empty string stays empty.
                    this.Name = system.Uri.UnescapeDataString(this.Name);
                    this.Greeting = system.Uri.UnescapeDataString(this.Greeting);

					// The current player's invite flag always comes from client data, whatever the
					// row held.
					if(isMyPlayer == true ){
						// データの値を正常化したデータが入っている前提のため「クライアント」の値から再設定
						InviteFlag = DRTemporaryGameData.DataSystem.InvitedFlag ;

						// The database secret code is kept when the client value is null or empty.
						if (!string.IsNullOrEmpty(DRTemporaryGameData.Network.SecretCode)) {
							SecretCode = DRTemporaryGameData.Network.SecretCode;
						}

					}else{
						// Coop用データを持っている場合、ユーザーのリーダーデータを取得する


						var unitReader = dbMgr.ExecuteQuery("SELECT id FROM user_units WHERE user_id = " + this.ID);
						if(unitReader.HasRows){
							while(unitReader.Read()) {
								// Column 0 is the id selected above.
								this.leaderUnitIds.Add(unitReader.GetInt64(0));
							}
						}
						unitReader.Dispose();
					}
                } else {

                }

                dr.Dispose();
            }
            catch (System.Exception) {
            }
        }




        #region Function

        /// <summary>
        /// Rebuilds the leader list from the given ids in order and silently skips ids the unit
        /// manager can't resolve. For example, ids [10, 11, 12] with 11 unresolved leave units 10
        /// and 12, and LeaderUnit is unit 10.
        /// </summary>
        public void SetLeaderUnitList(System.Collections.Generic.List<long> user_unit_ids) {
            this.leaderUnitList.Clear();

            foreach (long userUnitId in user_unit_ids) {
                var leaderUnit = DRDataManager.Instance.UnitManager.GetOtherPlayerUnit(userUnitId, true);
                if (leaderUnit != null) {
					this.leaderUnitList.Add (leaderUnit);
				}
            }
        }


        #endregion



        /// <summary>
        /// LinkDataReferences
        /// </summary>
        public override void LinkDataReferences() {
            // For the current player leaderUnitIds was cleared and never refilled, so this empties
            // leaderUnitList; that player's LeaderUnit uses the main party instead.
            this.SetLeaderUnitList(this.leaderUnitIds);

        }

	}


}
