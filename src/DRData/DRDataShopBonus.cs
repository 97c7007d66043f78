/*
 * Describes a time-limited purchase bonus for a shop item set: its start, its length in hours, how
 * many purchases it allows, and its text, icon and added amount. The constructor loads the master
 * row and the user's buy count. The active window starts at the later of the table start and the
 * player's tutorial end date and lasts DurationHour hours. It is worked out again from player data
 * on each read.
 */
using System;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataShopBonus : ADRDatabaseInitializedData
	{
		public DRDataShopBonus(long id)
			: base(id)
		{
			InitializeFromDB();
		}

		/// <summary>
		/// プレイヤーのチュートリアル終了日時とテーブルの開始日時を比べて長い日付をこの属性の開始日時とする
		/// </summary>
		public DateTime DateStart {
			get
			{
				DateTime dateTime = DRDataManager.Instance.UserManager.Player.TutorialEndDate;
				// Example: a table start on day 1 with the tutorial ended on day 5 gives a start
				// of day 5.
				return _startDate < dateTime ? dateTime : _startDate;
			}
		}
		/// <summary>
		/// 開始日にデータ上の継続時間を加えた日付
		/// </summary>
		public DateTime DateEnd
		{
			get
			{
				return DateStart.AddHours(DurationHour);
			}
		}
		
		public int DurationHour{ get; private set; }

		private int _imageID;
		/// <summary>
		/// 画像パスをStringBuilder形式でファイル名拡張子を含む形で返却する
		/// </summary>
		public System.Text.StringBuilder ImagePath{
			get{
				if(_imagePath==null){
					_imagePath = new System.Text.StringBuilder();
					_imagePath.Append("texture/item/tex_item_");
					// An id of zero or less falls back to image 0001; others are zero-padded, so
					// 12 gives tex_item_0012.bin. The builder is cached, and later reads return
					// the same instance.
					_imagePath.Append((_imageID <= 0) ? "0001" : _imageID.ToString("D4"));
					_imagePath.Append(".bin");
				}
				return _imagePath;
			}
		}
		private System.Text.StringBuilder _imagePath;
		
		/// <summary>
		/// 購入可能な残り回数を現在の購入回数との差分を演算し返却する。
		/// </summary>
		public int PurchaseCount{
			get{
				int count = _maxCount - _nowPurchaseCount;
				// Clamped at zero: a max of 3 with 5 bought returns 0, not -2.
				return (count< 0)?0:count;
			}
		}
		
		private int _maxCount;
		
		private int _nowPurchaseCount;

		public string BonusText{ get; private set; }

		/// <summary>
		/// データテーブルから取得した開始日時
		/// </summary>
		private DateTime _startDate = new DateTime();
		public int AddAmount{get; private set;}

		public override void InitializeFromDB()
		{
			var manager = DRDatabaseManager.Instance;

			try
			{
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT start_at , duration_hour , max_count , ");
				CommandStatementBuilder.Append("original_text , original_icon , add_amount ");
				CommandStatementBuilder.Append("FROM shop_item_set_bonuses WHERE id = ");
				CommandStatementBuilder.Append(ID);
				SqliteDataReader reader = manager.ExecuteQuery(CommandStatementBuilder.ToString());
				if (reader.HasRows == true)
				{
					int col = 0;
					reader.Read();

					_startDate = DRUtility.Data.StringToDateTime (reader.GetString (col));
					++col;
					DurationHour = reader.GetInt32(col);
					++col;
					_maxCount = reader.GetInt32(col);
					++col;
					BonusText = reader.IsDBNull(col) == true ? string.Empty : reader.GetString(col);
					++col;
					_imageID = reader.GetInt32(col);
					++col;
					AddAmount = reader.GetInt32(col);
					++col;
				}
				else
				{
				}
				reader.Dispose();

				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT buy_count ");
				CommandStatementBuilder.Append("FROM user_shop_item_set_bonuses WHERE shop_item_set_bonus_id = ");
				CommandStatementBuilder.Append(ID);
				reader = manager.ExecuteQuery(CommandStatementBuilder.ToString());

				// Defaults to 0, so a user with no purchase row has the full max count left.
				_nowPurchaseCount = 0;
				if (reader.HasRows == true)
				{
					reader.Read();
					int col = 0;
					_nowPurchaseCount = reader.IsDBNull(col)==true ? 0 : reader.GetInt32(col);
					++col;
				}

				reader.Dispose();


			}
			catch (Exception)
			{
			}
		}

		public bool IsActive (DateTime checkTime)
		{
			// Start inclusive, end exclusive: with a 24 hour duration, start plus exactly 24 hours
			// is already inactive.
			return checkTime >= DateStart && checkTime < DateEnd;
		}

		public override void LinkDataReferences()
		{
		}
	}
}
