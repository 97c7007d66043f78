/// <summary>
/// Checks server state by sending a login request built from the device's unique identifier, its
/// device ID and its global IP address. Init sets the connection-error behaviour to Retry before
/// starting, so connection errors are retried. Finish reports an OK PostLogin through
/// CallbackSuccess. On any other result it routes to the caller's OnFailed through the success path
/// when one is supplied, and otherwise falls back to OnFailed under the retry behaviour.
/// </summary>
public class DRGetServerStateNetworkCtrl : DRNetworkCtrl
{
	public DRGetServerStateNetworkCtrl() {}

	// -- Fields ---------------------------------------

	// WWW用テンプレート
    private WWWTemplete.Login template = new WWWTemplete.Login();

	// -- Properties -----------------------------------

	// -- Public Methods -------------------------------

	/** 初期化 */
    public void Init( DRNetworkEventFailed eventData )
    {
        this.EventData = eventData;

		// リトライによる待機
		this.ConnectionErrorBehavior = NetworkBase.EConnectionErrorBehavior.Retry;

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
		// The identifier is fetched on every GetWWW call, so each retry builds its request afresh.
		string uniqueIdentifier = UniqueIdentifier.GetUniqueIdentifier();
		return this.template.GetWWW(
			uniqueIdentifier,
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
			// 成功時に実行する処理
			this.SuccessEvent += this.CallbackSuccess;
			this.OnSuccess();
		}
        else if ((this.EventData as DRNetworkEventFailed).OnFailed != null)
        {
            // 失敗時に実行する処理
            this.SuccessEvent += this.CallbackFailed;
            // Routing the failure through OnSuccess hands it to the caller's OnFailed instead of
            // to the base failure handling.
            this.OnSuccess();
        }
        else
        {
			// リトライによる待機
            this.OnFailed();
        }
	}

	// -- Private Methods ------------------------------

	private void CallbackSuccess()
	{
        // コールバックを呼び出す。
        if ( ( this.EventData as DRNetworkEventFailed ).OnSuccess != null )
        {
			( this.EventData as DRNetworkEventFailed ).OnSuccess.Invoke();
		}
	}

	private void CallbackFailed()
	{
        // コールバックを呼び出す。
        if ( ( this.EventData as DRNetworkEventFailed ).OnFailed != null )
        {
			( this.EventData as DRNetworkEventFailed ).OnFailed.Invoke();
		}
	}
}
