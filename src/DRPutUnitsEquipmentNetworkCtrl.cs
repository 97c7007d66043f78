/// <summary>
/// Equips an item on one of the player's units, or changes its equipment, and applies the server's
/// reply to local data. UserEquipID is nullable and is passed to the Equipment template as is. On
/// an OK PutEquipment response, UpdateData stores any new equipment and deletes the previously
/// equipped item when its ID is returned. It then replaces the unit and user records, resets
/// currency, and hands the refreshed unit to the caller.
/// </summary>
public class DRPutUnitsEquipmentNetworkCtrl : DRNetworkCtrl
{
	public DRPutUnitsEquipmentNetworkCtrl() {}

	// -- Fields ---------------------------------------

	long UserUnitID;
	long? UserEquipID;

	// WWW用テンプレート
    private WWWTemplete.Equipment template = new WWWTemplete.Equipment();

	// -- Properties -----------------------------------

	// -- Public Methods -------------------------------

	/** 初期化. */
	public void Init( long userUnitID, long? userEquipID, DRNetworkEvent< DRData.DRDataPlayerUnitInstance > eventData )
	{
		this.UserUnitID = userUnitID;
		this.UserEquipID = userEquipID;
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
		return this.template.GetWWW( this.UserUnitID, this.UserEquipID );
	}
	
	/** 通信結果を解析する. */
	protected override WebApi.HttpResponse DeserializeJSON( UnityEngine.WWW www )
	{
		return this.template.DeserializeJSON( www );
	}

	protected override void Finish()
	{
		// 通信に成功した場合
        if ( this.json != null && this.json.isOk< WebApi.PutEquipment >() )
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
		var result = this.json as WebApi.PutEquipment;

        // A null or empty user_equipment means there is no new equipment row to store.
        if ( !string.IsNullOrEmpty( result.user_equipment ) )
        {
            // 新しい装備品を、装備したユニットに渡す場合
            DRData.DRDataManager.Instance.EquipmentManager.ReplaceUserEquipments( result.user_equipment, true );
        }

        // 今のユニットが装備している装備品
        if ( result.before_user_equipment_id != null )
        {
            // 外して捨てた装備を削除する
            DRData.DRDataManager.Instance.EquipmentManager.DeleteUserEquipments( result.before_user_equipment_id.Value, true );
        }

        // ユニット情報を更新
        DRData.DRDataManager.Instance.UnitManager.ReplacePlayerUnitRecord( result.user_unit );

        // The unit is looked up again by the ID parsed from the returned CSV, so the caller
        // receives the record as it is after replacement.
        long unitId = DRUtility.Data.GetIDFromCsv( result.user_unit );

		// ゴールド更新
        DRData.DRDataManager.Instance.UserManager.ReplacePlayerRecord( result.user );
        // Currency is reset only after the user row has been replaced from the response.
        DRData.DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();
		
		// 更新後の情報を返す
        var unit = DRData.DRDataManager.Instance.UnitManager.GetPlayerUnitOwned( unitId, true );

		( this.EventData as DRNetworkEvent< DRData.DRDataPlayerUnitInstance > ).OnSuccess.Invoke( unit );
    }
}
