/// <summary>
/// Downloads the player's mission list and replaces the locally held missions with it. Init fails
/// at once with MasterUpdate while master data is being updated, and otherwise starts the request;
/// a retry sends the same request again. An OK GetUserMission response subscribes
/// UpdateUserMissions, which passes user_missions to EconomyManager.ResetUserMissions and then
/// invokes the caller's OnSuccess. Anything else goes to OnFailed.
/// </summary>
public class DRGetUserMissionNetworkCtrl : DRNetworkCtrl
{
	public DRGetUserMissionNetworkCtrl() {}

	// -- Fields ---------------------------------------

	// WWW用テンプレート
    private WWWTemplete.UserMission template = new WWWTemplete.UserMission();

	// -- Properties -----------------------------------

	// -- Public Methods -------------------------------

	/** 初期化 */
	public void Init( DRNetworkEventDefault eventData )
	{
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
		return this.template.GetWWW();
	}

	/** 通信結果を解析する. */
	protected override WebApi.HttpResponse DeserializeJSON( UnityEngine.WWW www )
	{
		return this.template.DeserializeJSON( www );
	}

	protected override void Finish()
	{
		// 通信に成功した場合
        if ( this.json != null && this.json.isOk< WebApi.GetUserMission >() )
		{
			// 成功時に実行する処理
			this.SuccessEvent += this.UpdateUserMissions;
			this.OnSuccess( true, true, true );
		}
		else
		{
			// 失敗時に実行する処理
			this.OnFailed();
		}
	}

	// -- Private Methods ------------------------------

	private void UpdateUserMissions()
	{
		var result = this.json as WebApi.GetUserMission;

        // ユーザーミッションを更新
		DRData.DRDataManager.Instance.EconomyManager.ResetUserMissions( result.user_missions );
		
        ( this.EventData as DRNetworkEventDefault ).OnSuccess.Invoke();
    }
}
