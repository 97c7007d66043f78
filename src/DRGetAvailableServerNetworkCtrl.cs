/// <summary>
/// Asks the server which hosts to use for the application, resources and master data, and switches
/// WWWTemplete to them. The static AlreadyGotURL flag is shared by every instance: once one request
/// succeeds, later Init calls invoke OnSuccess and stop without sending a request. Finish has three
/// outcomes. An OK response subscribes Success. A failure with ForceSuccess subscribes Failed but
/// still goes through OnSuccess. Any other failure adds Failed to FailedEvent and calls OnFailed.
/// Each host is turned into a URL by GetUrl.
/// </summary>
public class DRGetAvailableServerNetworkCtrl : DRNetworkCtrl
{
	public DRGetAvailableServerNetworkCtrl() {}

	// -- Fields ---------------------------------------

	private static bool AlreadyGotURL = false;
	private bool ForceSuccess;
	/// <summary>
	/// TimeoutDiration returns this value, so each Init sets the timeout used for its request, 30
	/// unless the caller passes another value.
	/// </summary>
	private float RequestTimeOut;

	// WWW用テンプレート
    private WWWTemplete.AvailableServer template = new WWWTemplete.AvailableServer();

	// -- Properties -----------------------------------

	protected override float? TimeoutDiration { get { return this.RequestTimeOut; } }

	// -- Public Methods -------------------------------

	/** 初期化 */
    public void Init( bool forceSuccess, DRNetworkEventFailed networkEvent, float timeOut = 30f )
    {
		this.ForceSuccess = forceSuccess;
        this.EventData = networkEvent;
		this.RequestTimeOut = timeOut;

		// When the hosts are already known, the caller's OnSuccess runs at once and the controller
		// is stopped through DRCommunicationManager.
		if ( AlreadyGotURL )
		{
			( this.EventData as DRNetworkEventFailed ).OnSuccess.Invoke();
			DRCommunicationManager.StopCommunication( this );
			return;
		}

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
        if ( this.json != null && this.json.isOk< WebApi.GetAvailableServer >() )
		{
			// 成功時に実行する処理
			this.SuccessEvent += this.Success;
			this.OnSuccess();
		}
		else if ( this.ForceSuccess )
		{
            // With ForceSuccess, the failure callback still runs, but the controller finishes
            // through OnSuccess instead of the failure handling.
            this.SuccessEvent += this.Failed;
            this.OnSuccess();
        }
        else
        {
			// 失敗時に実行する処理
			this.FailedEvent += this.Failed;
			this.OnFailed();
        }
	}

	// -- Private Methods ------------------------------

	private void Success()
	{
		WebApi.GetAvailableServer result = ( WebApi.GetAvailableServer )this.json;
		WWWTemplete.ChangeServer( this.FormatApplicationUrl( result.endpoint_app_host ) );
		WWWTemplete.ChangeResourceServer( this.FormatResourceUrl( result.endpoint_resource_host ) );
        WWWTemplete.ChangeMasterServer( this.FormatMasterUrl( result.endpoint_masters_host ) );
		// The flag is set only after all three servers have been changed, and it then stays set
		// for every later instance.
		AlreadyGotURL = true;
        ( this.EventData as DRNetworkEventFailed ).OnSuccess.Invoke();
    }

	private void Failed()
	{
        DRNetworkEventFailed eventData = this.EventData as DRNetworkEventFailed;
        // OnFailed is optional and is skipped when null, whereas Success invokes OnSuccess without
        // a null check.
        if ( eventData.OnFailed != null )
        {
            eventData.OnFailed.Invoke();
        }
    }

	private string FormatApplicationUrl( string domain )
	{
		return this.GetUrl( "https://", domain, "/" );
	}

	private string FormatResourceUrl( string domain )
	{
		return this.GetUrl( "https://", domain, "/" );
	}

    private string FormatMasterUrl(string domain)
    {
        return this.GetUrl("https://", domain, "/");
    }

	private string GetUrl( string head, string domain, string tail )
	{
        if ( string.IsNullOrEmpty( domain ) )
        {
            return domain;
        }

        string result = domain;

        //"test-xx-xx"の末尾の"-xx"を除く
        if(domain.Contains("test"))
        {
            var match = System.Text.RegularExpressions.Regex.Match(domain, "test\\-\\d\\d\\-\\d\\d");
            if(match.Success)
            {
                var index = match.Index;

                // index + 7 keeps "test-" plus the first two digits, and index + 10 skips the
                // following dash and two digits.
                var shortenedDomain = domain.Substring(0, index + 7) + domain.Substring(index + 10);

                var shortMatch = System.Text.RegularExpressions.Regex.Match(domain, "test\\-\\d\\d");
                if(shortMatch.Success)
                {
                    domain = shortenedDomain;
                }
            }
        }

        if ( !string.IsNullOrEmpty( head ) && !domain.StartsWith( head ) )
        {
            result = head + domain;
        }

        if ( !string.IsNullOrEmpty( tail ) && !domain.EndsWith( tail ) )
        {
            result += tail;
        }

        return result;
	}
}
