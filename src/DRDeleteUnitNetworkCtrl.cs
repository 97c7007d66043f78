/// <summary>
/// Sells a list of the player's units through the server and applies the result to local data. Init
/// stores the unit IDs and the event, then either fails at once with MasterUpdate while master data
/// is being updated, or starts the request. GetWWW and DeserializeJSON hand the stored IDs and the
/// response to the UnitSale template. Finish checks the parsed json and, on success, subscribes
/// UpdateData. UpdateData copies the new gold, unit and fragment totals into the users record,
/// deletes the returned equipment and units, and then invokes the caller's OnSuccess.
/// </summary>
public class DRDeleteUnitNetworkCtrl : DRNetworkCtrl
{
	public DRDeleteUnitNetworkCtrl() {}

	// -- Fields ---------------------------------------

	// 売却するユニット
	System.Collections.Generic.List< long > UnitIDList;

	// WWW用テンプレート
    private WWWTemplete.UnitSale template = new WWWTemplete.UnitSale();

	// -- Properties -----------------------------------

	// -- Public Methods -------------------------------

	/** 初期化. */
	public void Init( System.Collections.Generic.List< long > unitIdList, DRNetworkEventDefault eventData )
	{
		// GetWWW reads UnitIDList once the request starts, so both fields must be set before
		// StartCommunication is reached.
		this.UnitIDList = unitIdList;
		this.EventData = eventData;

		if ( this.IsMasterDataUpdate )
		{
			this.OnFailed( NetworkBase.FailMode.MasterUpdate );
		}
		else
		{
			this.StartCommunication();
		}
	}

	/** リトライ. */
	public override void Retry()
	{
        // The base retry handling runs first, then the same request is sent again with the
        // unchanged UnitIDList.
        base.Retry();
		this.StartCommunication();
	}

	// -- Protected Methods ----------------------------

	/** Http通信を処理する. */
	protected override UnityEngine.WWW GetWWW()
	{
		return this.template.GetWWW( this.UnitIDList );
	}
	
	/** 通信結果を解析する. */
	protected override WebApi.HttpResponse DeserializeJSON( UnityEngine.WWW www )
	{
		return this.template.DeserializeJSON( www );
	}

	/// <summary>
	/// A null json and a response that is not an OK DeleteSale both go to OnFailed. UpdateData is
	/// added to SuccessEvent before OnSuccess so that it runs as part of the success handling.
	/// </summary>
	protected override void Finish()
	{
		// 通信に成功した場合
		if ( this.json != null && this.json.isOk< WebApi.DeleteSale >() )
		{
			// 成功時に実行する処理
			this.SuccessEvent += this.UpdateData;
			this.OnSuccess( true, true, true );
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
        // UpdateData is only subscribed from Finish after isOk<WebApi.DeleteSale>() has passed, so
        // json is read as that response.
        var result = ( WebApi.DeleteSale )this.json;
		var user = DRData.DRDataManager.Instance.UserManager;

		// ユーザー情報の更新
		var userRecord = new DRData.DRDataDictionary<string, string>() {
			{ "gold_amount",           result.gold_amount.ToString() },
			{ "unit_amount",           result.unit_amount.ToString() },
			{ "fragment_soul_amount",  result.fragment_soul_amount.ToString() },
		};
		// The three totals come from the response as strings and overwrite the player's row.
		// ResetCurrencyParameters runs after that row is written.
		user.UpdateRecord( "users", DRData.DRDataUserManager.PlayerID, userRecord );

        // ゴールド、のこり枠を更新
        DRData.DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();

        // 装備品
        foreach ( var userEquipmentID in result.user_equipment_ids )
        {
            // Equipment is removed before units, one ID at a time; an empty ID array simply skips
            // its loop.
            DRData.DRDataManager.Instance.EquipmentManager.DeleteUserEquipments( userEquipmentID, true );
        }

		// ユニット
		foreach ( var userUnitId in result.user_unit_ids )
		{
			DRData.DRDataManager.Instance.UnitManager.DeletePlayerUnits( userUnitId );
		}

		// 完了通知
        ( this.EventData as DRNetworkEventDefault ).OnSuccess.Invoke();
    }
}
