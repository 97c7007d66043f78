/*
 * Models friend-related players. DRAssistUser wraps a player chosen for assistance, either backed
 * by a friend record or a bare player, and derives friend status, favorite and registration date
 * from it. DRDataFriend and DRDataFriendRequest each load their row by id in the constructor and
 * remember only the other user's id. They get their Player from the user manager in
 * LinkDataReferences, and LeaderUnit reads through Player, so it needs that link step done first.
 */
namespace DRData{

	public class DRAssistUser {

		/// <summary>
		/// Copies friend.Player at construction, so the friend must already be linked or Player is
		/// stored as null.
		/// </summary>
		public DRAssistUser(DRDataFriend friend, bool getPoint){
			Player = friend.Player;
			Friend = friend;
			CanGetPoint = getPoint;
		}
		
		public DRAssistUser(DRDataPlayer other, bool getPoint){
			Player = other;
			Friend = null;
			CanGetPoint = getPoint;
		}

		public DRDataPlayer Player	{get; private set;}
		public bool CanGetPoint		{get; private set;}
		private DRDataFriend Friend	{get; set;}

		public bool                IsFriend => Friend != null;
		public bool                Favorite => IsFriend && Friend.Favorite;
		/// <summary>
		/// A non-friend has no registration date and reports default(DateTime).
		/// </summary>
		public  System.DateTime    RegistDate => IsFriend ? Friend.FriendFixDate : InvalidDate;
		/// <summary>
		/// True when the player's ID is 2000000000 or higher.
		/// </summary>
		public bool                IsDummy => Player.ID >= 2000000000L ;




		private static readonly System.DateTime InvalidDate = default(System.DateTime);


		public string ParametersToString() 
		{
			// Player is checked for null before its ID and Name are read; the other values are
			// read directly.
			return string.Format("UserID=[{0}],Name=[{1}],IsFriend=[{2}],Favorite=[{3}],CanGetPoint=[{4}],RegistDate=[{5}])",
				this.Player == null ? "null" : this.Player.ID.ToString(),
				this.Player == null ? "null" : this.Player.Name,
				this.IsFriend, 
				this.Favorite,
				this.CanGetPoint, 
				this.RegistDate
			);
		}
	}

	public class DRDataFriend : ADRDatabaseInitializedData
	{
		public DRDataFriend(long id) : base(id)
		{
			InitializeFromDB();
		}

		private int userID;

		public DRDataPlayer Player {get; set;}

		public bool    Favorite{get; private set;}

		public System.DateTime FriendFixDate{get; private set;}

		public DRDataPlayerUnitInstance LeaderUnit => this.Player.LeaderUnit ;

		public bool IsNew
		{
			get{
				var dm = DRDataManager.Instance;
				var um = dm.UserManager;

				return um.GetFriendIsNew(this);
			}
		}

		public bool IsYellTransmited{ get; set; } = false;

		public override void InitializeFromDB(){
			
			var dbMgr = DRDatabaseManager.Instance;
			
			try {
				
				this.CommandStatementBuilder.Length = 0;
				this.CommandStatementBuilder.Append("SELECT * FROM user_friends WHERE id = ") ;
				this.CommandStatementBuilder.Append(this.ID);
				
				var dr = dbMgr.ExecuteQuery(this.CommandStatementBuilder.ToString());
				
				if ( dr.HasRows ) {
					
					dr.Read();												

					// The other user's id is read via its string form and narrowed to int.
					userID = System.Convert.ToInt32(dr["friend_user_id"].ToString());
					this.Favorite = false;

					// Favorite is true only when the column is non-null and equals 1; any other
					// value leaves it false.
					if(!dr.IsDBNull(dr.GetOrdinal("favorite"))){
						if(System.Convert.ToInt32(dr["favorite"].ToString()) == 1){
							this.Favorite	= true;
						}
					}

					// A missing created_at becomes DateTime(0), not an exception.
					this.FriendFixDate = !dr.IsDBNull(dr.GetOrdinal("created_at")) ? DRUtility.Data.StringToDateTime(dr["created_at"].ToString()) : new System.DateTime(0);

				} else {
					
				}

				dr.Dispose();
			}
			catch (System.Exception) 
			{
			}
		}
		
		public override void LinkDataReferences(){
			this.Player 	= DRDataManager.Instance.UserManager.GetPlayer(this.userID, true) ;
		}


	}

	public class DRDataFriendRequest : ADRDatabaseInitializedData
	{
		public DRDataFriendRequest(long id) : base(id)
		{
			InitializeFromDB();
		}

		private long userID;

		public DRDataPlayer Player {get; private set;}

		public DRDataPlayerUnitInstance LeaderUnit => this.Player.LeaderUnit ;

		public System.DateTime TimeRequested{get; private set;}

		public bool IsMyRequest { get; private set; }

		public override void InitializeFromDB(){
			
			var dbMgr = DRDatabaseManager.Instance;
			
			try {
				
				this.CommandStatementBuilder.Length = 0;
				this.CommandStatementBuilder.Append("SELECT * FROM user_friend_requests WHERE id = ") ;
				this.CommandStatementBuilder.Append(this.ID);
				
				var dr = dbMgr.ExecuteQuery(this.CommandStatementBuilder.ToString());
				
				if ( dr.HasRows ) {
					
					dr.Read();

					this.TimeRequested = !dr.IsDBNull(dr.GetOrdinal("requested_at")) ? DRUtility.Data.StringToDateTime(dr["requested_at"].ToString()) : new System.DateTime(0);

					var user_id = System.Convert.ToInt64(dr["user_id"].ToString());
					var requested_user_id = System.Convert.ToInt64(dr["requested_user_id"].ToString());

					// A request row may be sent by or to the current player, and userID stores the
					// other side. With user_id 5 as the current player and requested_user_id 9,
					// userID becomes 9 and IsMyRequest is true. If neither side matches, userID
					// stays 0 and IsMyRequest stays false.
					if (user_id == DRDataUserManager.PlayerID )
					{
						userID = requested_user_id;
						IsMyRequest = true;
					}
					else if (requested_user_id == DRDataUserManager.PlayerID )
					{
						userID = user_id;
						IsMyRequest = false;
					}
					else
					{

					}


				} else {
					
				}

				dr.Dispose();
			}
			catch (System.Exception) 
			{
			}
		}
		
		public override void LinkDataReferences(){
			// Resolves whichever user InitializeFromDB chose as the other party; it must run
			// before LeaderUnit is read.
			this.Player 	= DRDataManager.Instance.UserManager.GetPlayer(this.userID, true) ;
		}
	}

}
