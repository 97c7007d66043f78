/// <summary>
/// Moves the account registered for transfer to this device, given its mail address and password.
/// </summary>
public class DRPutMigrateExecuteNetworkCtrl : DRNetworkCtrl
{
	private string MailAddress;
	private string Password;

	// WWW用テンプレート
	private WWWTemplete.MigrateExcute template = new WWWTemplete.MigrateExcute();

	/** 初期化 */
	public void Init( string mailAddress, string password, DRNetworkEventDefault networkEvent )
	{
		this.EventData = networkEvent;
		this.MailAddress = mailAddress;
		this.Password = password;

		// Init sets MailAddress and Password before communication starts, because GetWWW reads
		// them.
		this.StartCommunication();
	}

	/** リトライ. */
	public override void Retry()
	{
		base.Retry();
		// A retry sends the same request again, with the address and password kept from Init.
		this.StartCommunication();
	}

	protected override UnityEngine.WWW GetWWW()
	{
		// Along with the address and password, the request carries this device's identifier, which
		// lets the server move the account here.
		return this.template.GetWWW( this.MailAddress, this.Password, UniqueIdentifier.GetUniqueIdentifier() );
	}

	protected override WebApi.HttpResponse DeserializeJSON( UnityEngine.WWW www )
	{
		return this.template.DeserializeJSON( www );
	}

	protected override void Finish()
	{
		// Only a deserialized response that isOk as an empty response counts as success. A null
		// json and every other reply go to OnFailed.
		if ( this.json != null && this.json.isOk< WebApi.HttpResponse.EmptyResponse >() )
		{
			this.SuccessEvent += this.Success;
			this.OnSuccess( true, false, false );
		}
		else
		{
			this.OnFailed();
		}
	}

	private void Success()
	{
		// The cast relies on EventData being the DRNetworkEventDefault given to Init. Its
		// OnSuccess takes no arguments.
		DRNetworkEventDefault eventData = this.EventData as DRNetworkEventDefault;
		if ( eventData.OnSuccess != null )
		{
			eventData.OnSuccess.Invoke();
		}
	}
}
