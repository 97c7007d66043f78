/*
 * Loads the params text from the user_gachas row whose gacha_id equals this ID and reads draw
 * counts out of it as JSON. GetDrewGachaCount parses Param the first time a given draw size is
 * requested and caches that count. InitializeFromDB empties the cache, so a reload discards the
 * counts parsed before it.
 */
using System;
using System.Collections;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataUserGacha : ADRDatabaseInitializedData
	{
		public DRDataUserGacha( long id ) : base( id )
		{
			this.InitializeFromDB();
		}


		public string Param { get; private set; }


		public int GetDrewGachaCount( int continuous )
		{
			var drewCount = 0;

			// On a cache miss the count is parsed from Param and stored, so each draw size is
			// parsed at most once per load.
			if ( false == this._drewCountDict.TryGetValue( continuous, out drewCount ) )
			{
				drewCount = this.GetDrewGachaCountFromParam( continuous );
				this._drewCountDict.Add( continuous, drewCount );
			}

			return drewCount;
		}


		// 1日に1日のみガチャ(ログインのみ対象)ガチャを引いているかどうか
		public bool IsAlreadyDailyResetGachaDraw()
		{
			var drewDailyResetGachaDraw = false;

			return drewDailyResetGachaDraw;
		}


		/// <summary>
		/// Example: a Param of {"drew_serial_gacha_count_by_draw_count":{"10":3}} gives 3 for
		/// continuous 10 and 0 for continuous 1, because keys are the draw size as a string.
		/// </summary>
		int GetDrewGachaCountFromParam( int continuous )
		{
			var drewCount = 0;
			var json = ( IDictionary )MiniJSON.Json.Deserialize( this.Param );

			if ( null != json )
			{
				var drewCountDict = ( IDictionary )json[ "drew_serial_gacha_count_by_draw_count" ];
				if ( null != drewCountDict )
				{
					var key = continuous.ToString();
					var drewCountValue = drewCountDict[ key ];
					if ( null != drewCountValue )
					{
						// Converting through the string form accepts both numeric and string JSON
						// values.
						drewCount = System.Convert.ToInt32( drewCountValue.ToString() );
					}
				}
			}

			return drewCount;
		}


		public override void InitializeFromDB()
		{
			var instance = DRDatabaseManager.Instance;
			// The cache is emptied first so counts from the previous Param are not returned after
			// a reload.
			this._drewCountDict.Clear();

			try
			{
				this.CommandStatementBuilder.Length = 0;
				this.CommandStatementBuilder.Append( "SELECT params FROM user_gachas WHERE gacha_id = " );
				this.CommandStatementBuilder.Append( this.ID );
				SqliteDataReader reader = instance.ExecuteQuery( this.CommandStatementBuilder.ToString() );

				if ( reader.HasRows )
				{
					var index = 0;

					reader.Read();
					this.Param = reader.GetString( index );
					++index;
				}
				else
				{
					DRDataDebug.LogWarning( string.Format( "could not load DRDataUserGacha data from database for gacha_id=[{0}]", this.ID ) );
				}
				reader.Dispose();
			}
			catch ( System.Exception ex )
			{
				DRDataDebug.LogError( "Exception caught: " + ex );
			}
		}


		public override void LinkDataReferences()
		{
		}


		DRDataDictionary<int, int> _drewCountDict = new DRDataDictionary<int, int>();
	}
}
