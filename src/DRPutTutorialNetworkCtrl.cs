/// <summary>
/// Records tutorial progress locally and reports it to the server along with a gold amount. Init
/// saves the progress through MiscManager before anything else, so the local value changes even if
/// the request later fails. Once progress reaches Finished or beyond, no request is sent: the
/// caller's OnSuccess runs and the controller is stopped. Otherwise, an OK PutTutorial response
/// invokes the caller's OnSuccess through CallbackSuccess, and anything else goes to OnFailed.
/// </summary>
public class DRPutTutorialNetworkCtrl : DRNetworkCtrl
{
	public DRPutTutorialNetworkCtrl() {}

	// -- Fields ---------------------------------------

	/** 現在のチュートリアル進行状況. */
    DRData.ETutorialProgress TutorialProgress;

	int GoldAmount;

	// WWW用テンプレート
    private WWWTemplete.Tutorial template = new WWWTemplete.Tutorial();

	// -- Properties -----------------------------------

	// -- Public Methods -------------------------------

	/** 初期化 */
    public void Init( DRData.ETutorialProgress progress, int goldAmount, DRNetworkEventDefault eventData )
    {
        this.TutorialProgress = progress;
		this.GoldAmount = goldAmount;
        this.EventData = eventData;

		// チュートリアルの進行状況をユーザーデータに保存しておく.
		var miscManager = DRData.DRDataManager.Instance.MiscManager;
		miscManager.SetTutorialProgress( this.TutorialProgress );

		if ( this.TutorialProgress >= DRData.ETutorialProgress.Finished )
		{
			( this.EventData as DRNetworkEventDefault ).OnSuccess.Invoke();
			DRCommunicationManager.StopCommunication( this );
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
		// Progress is sent as the integer value of the enum, together with the unchanged gold
		// amount.
		return this.template.GetWWW( ( int )this.TutorialProgress, this.GoldAmount );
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
			this.SuccessEvent += this.CallbackSuccess;
			this.OnSuccess();
		}
		else
		{
			// 失敗時に実行する処理
			this.OnFailed();
		}
	}

	// -- Private Methods ------------------------------

	private void CallbackSuccess()
	{
        // コールバックを呼び出す。
        ( this.EventData as DRNetworkEventDefault ).OnSuccess.Invoke();
	}
}
