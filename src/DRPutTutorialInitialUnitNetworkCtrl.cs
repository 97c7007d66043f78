/// <summary>
/// Sends the player's chosen starting unit type to the server and, on an OK PutTutorial response,
/// rebuilds local unit and party data from tutorial data bundled as resources. UpdateData runs
/// TutorialInitialUnit, sets tutorial progress to Progress01 and then invokes the caller's
/// OnSuccess, in that order. TutorialInitialUnit empties the unit tables and the owned units,
/// inserts the unit rows that match the chosen type, and gathers the party units and parties. It
/// writes them through UpdateParties and sets the trademark to the chosen type.
/// </summary>
public class DRPutTutorialInitialUnitNetworkCtrl : DRNetworkCtrl
{
	public DRPutTutorialInitialUnitNetworkCtrl() {}

	// -- Fields ---------------------------------------

	DRData.EInitialUnitsType InitialUnitType;

	// WWW用テンプレート
    private WWWTemplete.TutorialInitialUnit template = new WWWTemplete.TutorialInitialUnit();

	// -- Properties -----------------------------------

	// -- Public Methods -------------------------------

	/** 初期化 */
    public void Init( DRData.EInitialUnitsType type, DRNetworkEventDefault eventData )
    {
		this.InitialUnitType = type;
        this.EventData = eventData;

        this.StartCommunication();
    }

	/** リトライ. */
	public override void Retry()
	{
        base.Retry();
		this.StartCommunication();
	}

	// -- Protected Methods ----------------------------

	/** Http通信を処理する. */
	protected override UnityEngine.WWW GetWWW()
	{
		// The request already carries Progress01, matching the progress UpdateData stores locally
		// after success.
		return this.template.GetWWW( ( int )this.InitialUnitType, ( int )DRData.ETutorialProgress.Progress01 );
	}
	/** 通信結果を解析する. */
	protected override WebApi.HttpResponse DeserializeJSON( UnityEngine.WWW www )
	{
		return this.template.DeserializeJSON( www );
	}

	protected override void Finish()
	{
		// 通信に成功した場合
        if ( this.json != null && this.json.isOk< WebApi.PutTutorial >() )
		{
			// 成功時に実行する処理
			this.SuccessEvent += this.UpdateData;
			this.OnSuccess();
		}
		else
		{
			// 失敗時に実行する処理
			this.OnFailed();
		}
	}

	// -- Private Methods ------------------------------

    private void UpdateData()
    {
        // 選択したユニットをセットするチュートリアル
        this.TutorialInitialUnit();

		DRData.DRDataMiscManager miscManager = DRData.DRDataManager.Instance.MiscManager;
        miscManager.SetTutorialProgress( DRData.ETutorialProgress.Progress01 );

        // ここで終わりなのでコールバックを呼び出す。
        (this.EventData as DRNetworkEventDefault).OnSuccess.Invoke();
    }

	/** トランザクション中に作成された成立化しているデータをテーブルごと消去した後、初期フォルダのデータをインサートする. */
	private void TutorialInitialUnit()
	{
		// チュートリアルの初期フォルダのディレクトリ
		const string dirPath = "Database/TutorialDatas/1";

		UnityEngine.TextAsset textAsset;
		string[] csvCells;
		string sqlFormat;

		DRData.DRDataManager dataManager = DRData.DRDataManager.Instance;
		// trademark stays 0 when UserManager is null, and in that case the trademark update at the
		// end is skipped too.
		int trademark = 0;
		if ( dataManager.UserManager != null )
		{
			trademark = ( int )this.InitialUnitType;
		}

		DRDatabaseManager.Instance.ClearTable( "user_units" );
		DRDatabaseManager.Instance.ClearTable( "user_party_units" );

		// IDs are collected first and deleted in a second loop, so DeletePlayerUnits is not called
		// while the dictionary is being enumerated.
		var idList = new System.Collections.Generic.List<long>();

		// キャラクター全削除
		foreach (var pair in dataManager.UnitManager.PlayerUnitOwnedDict)
		{
			idList.Add( pair.Value.ID );
		}

		// チュートリアル前のデータを削除
		foreach( var id in idList )
		{
			dataManager.UnitManager.DeletePlayerUnits( id );
		}

		idList.Clear();

		// チュートリアルで保持させるデータを登録する
		textAsset = UnityEngine.Resources.Load( dirPath + "/user_units" ) as UnityEngine.TextAsset;
		if ( textAsset != null && !string.IsNullOrEmpty( textAsset.text ) )
		{
			csvCells = textAsset.text.Split( '\n' );
			for ( int i = 0; i < csvCells.Length; ++i )
			{
                if ( string.IsNullOrEmpty( csvCells[ i ] ) )
				{
					continue;
				}

				// A non-empty line must contain "(", because csvPart[1] is read directly; the
				// first comma-separated value after it is taken as the record ID.
				var csvPart = csvCells[ i ].Split( '(' );
				var csvRow = csvPart[ 1 ].Split( ',' );

				long recordId = long.Parse( csvRow[ 0 ] );
				// 単体キャラURLで1体を参照するため、指定タイプかどうかだけで判定する
				if ( ( recordId / 1000 ) != ( int )this.InitialUnitType && ( recordId / 1000 ) != 4 )
				{
					// Integer division keeps rows whose ID divided by 1000 equals the chosen type
					// or 4. For example, 2015 / 1000 = 2 is kept for type 2, and 3015 is skipped.
					continue;
				}

				sqlFormat = DRUtility.Data.TutorialDeleteSQLFormat( csvCells[ i ] );
				dataManager.UnitManager.ReplacePlayerUnitRecord( sqlFormat );
			}
		}

		// チュートリアルで1体のみ取得
		var partyUserUnitDataList = new System.Collections.Generic.List<string>();
		// Party unit rows are filtered the same way as unit rows but are collected rather than
		// written. This resource and user_parties are read directly, so both must exist.
		textAsset = UnityEngine.Resources.Load( dirPath + "/user_party_units" ) as UnityEngine.TextAsset;
		{
			csvCells = textAsset.text.Split( '\n' );
			for ( int i = 0; i < csvCells.Length; ++i )
			{
				if ( string.IsNullOrEmpty( csvCells[ i ] ) )
				{
					continue;
				}

				var csvPart = csvCells[ i ].Split( '(' );
				var csvRow = csvPart[ 1 ].Split( ',' );

				long recordId = long.Parse( csvRow[ 0 ] );
				if ( ( recordId / 1000 ) != ( int )this.InitialUnitType && ( recordId / 1000 ) != 4 )
				{
					continue;
				}

				sqlFormat = DRUtility.Data.TutorialDeleteSQLFormat( csvCells[ i ] );
				partyUserUnitDataList.Add( sqlFormat );
			}
		}

		// チュートリアル用パーティ
		var userPartyDataList = new System.Collections.Generic.List<string>();
		// Every non-empty party line is kept, with no filtering by type.
		textAsset = UnityEngine.Resources.Load( dirPath + "/user_parties" ) as UnityEngine.TextAsset;
		csvCells = textAsset.text.Split( '\n' );
		for ( int i = 0; i < csvCells.Length; ++i )
		{
			if ( string.IsNullOrEmpty( csvCells[ i ] ) )
			{
				continue;
			}

			sqlFormat = DRUtility.Data.TutorialDeleteSQLFormat( csvCells[ i ] );
			userPartyDataList.Add( sqlFormat );
		}

		// DBの更新
		var unitManager = DRData.DRDataManager.Instance.UnitManager;
		// Parties and party units are written together in one call, after both lists are complete.
		unitManager.UpdateParties(
			userPartyDataList.ToArray(),
			partyUserUnitDataList.ToArray(),
			null,
			true );

		// トレードマークを選んだユニットに更新する
		var values = new DRData.DRDataDictionary< string, string >();
		values.Add( "trademark", trademark.ToString() );
		if ( dataManager.UserManager != null )
		{
			dataManager.UserManager.UpdateRecord(
				"users",
				DRData.DRDataUserManager.PlayerID,
				values );
		}
	}
}
