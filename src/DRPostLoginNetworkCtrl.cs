/// <summary>
/// Logs in to the game server with the platform user id, keeping the session id (saved by the
/// template) and the secret code of this login.
/// </summary>
public class DRPostLoginNetworkCtrl : DRNetworkCtrl
{
	public DRPostLoginNetworkCtrl() {}

	// -- Fields ---------------------------------------

	private bool ForceSuccess;

	// WWW用テンプレート
	private WWWTemplete.Login template = new WWWTemplete.Login();

	// -- Public Methods -------------------------------

	/** 初期化 */
	public void Init( bool forceSuccess, DRNetworkEventDefault networkEvent )
	{
		this.ForceSuccess = forceSuccess;
		this.EventData = networkEvent;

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
		return this.template.GetWWW(
			UniqueIdentifier.GetUniqueIdentifier(),
			DRGetDeviceCtrl.NowDeviceID,
			DRTemporaryGameData.Network.GlobalIpAddress
		);
	}

	/** 通信結果を解析する. */
	protected override WebApi.HttpResponse DeserializeJSON( UnityEngine.WWW www )
	{
		return this.template.DeserializeJSON( www );
	}

	protected override void Finish()
	{
		// 通信に成功した場合
		if ( this.json != null && this.json.isOk< WebApi.PostLogin >() )
		{
			DRTemporaryGameData.Network.SecretCode = ( this.json as WebApi.PostLogin ).secret_code;
			this.SuccessEvent += this.Success;
			this.OnSuccess( true, false, false );
		}
		else if ( this.ForceSuccess )
		{
			this.SuccessEvent += this.Success;
			this.OnSuccess( false, false, false );
		}
		else
		{
			this.OnFailed();
		}
	}

	// -- Private Methods ------------------------------

	private void Success()
	{
		DRNetworkEventDefault eventData = this.EventData as DRNetworkEventDefault;
		if ( eventData.OnSuccess != null )
		{
			eventData.OnSuccess.Invoke();
		}
	}
}
