/// <summary>
/// Completes a treasure group on the server and turns the returned presents into local data for the
/// caller. Init stores the group ID and the event, and fails with MasterUpdate while master data is
/// being updated. On an OK PutTreasureCompleted response, UpdateData writes each present row and
/// raises the pending present count. It then marks the group's reward as obtained and passes the
/// present list to OnSuccess.
/// </summary>
public class DRPutTreasureGroupCompleteNetworkCtrl : DRNetworkCtrl
{
	public DRPutTreasureGroupCompleteNetworkCtrl() {}

	// -- Fields ---------------------------------------

	private long TreasureGroupID;

	// WWW用テンプレート
    private WWWTemplete.TreasureComplete template = new WWWTemplete.TreasureComplete();

	// -- Properties -----------------------------------

	// -- Public Methods -------------------------------

	/** 初期化. */
	public void Init( long treasureGroupId, DRNetworkEvent< System.Collections.Generic.List< DRData.DRDataPresent > > eventData )
	{
		this.TreasureGroupID = treasureGroupId;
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
        base.Retry();
		this.StartCommunication();
	}

	// -- Protected Methods ----------------------------

	/** Http通信を処理する. */
	protected override UnityEngine.WWW GetWWW()
	{
		return this.template.GetWWW( this.TreasureGroupID );
	}

	/** 通信結果を解析する. */
	protected override WebApi.HttpResponse DeserializeJSON( UnityEngine.WWW www )
	{
		return this.template.DeserializeJSON( www );
	}

	protected override void Finish()
	{
		// 通信に成功した場合
        if ( this.json != null && this.json.isOk< WebApi.PutTreasureCompleted >() )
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
		var result = ( WebApi.PutTreasureCompleted )this.json;
		var economyManager = DRData.DRDataManager.Instance.EconomyManager;

		var presentDataList = new System.Collections.Generic.List< DRData.DRDataPresent >();
		foreach ( var presentCsv in result.user_presents )
		{
			// Each CSV row is written into user_presents before GetPresent reads it back by the ID
			// parsed from that same row, so the list holds the stored presents in response order.
			economyManager.ReplaceData( "user_presents", presentCsv );

			long presentID = DRUtility.Data.GetIDFromCsv( presentCsv );
			presentDataList.Add( economyManager.GetPresent( presentID ) );
		}

		// The count grows by the number of rows returned; for example, 3 presents add 3, and an
		// empty array adds 0.
		DRTemporaryGameData.Network.PresentCount += result.user_presents.Length;

		var treasureSetData = economyManager.TreasureSetDict.DRGetValue( this.TreasureGroupID );
		// When the group is not found locally, no user_treasure_groups row is updated, but the
		// presents are still returned.
		if ( treasureSetData != null )
		{
			var values = new DRData.DRDataDictionary< string, string >();
			values.Add( "reward_obtained", 1.ToString() );
			economyManager.UpdateData(
				"user_treasure_groups",
				treasureSetData.UserTreasureGroupID,
				values);
		}

		( this.EventData as DRNetworkEvent< System.Collections.Generic.List< DRData.DRDataPresent > > ).OnSuccess.Invoke( presentDataList );
	}
}
