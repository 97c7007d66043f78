/// <summary>
/// Reads the secret question list for the account transfer support form, before login.
/// </summary>
public class DRGetSecretQuestionsNetworkCtrl : DRNetworkCtrl
{
	// WWW用テンプレート
	private WWWTemplete.GetSecretQuestion template = new WWWTemplete.GetSecretQuestion();

	/** 初期化 */
	public void Init( DRNetworkEventDefault networkEvent )
	{
		this.EventData = networkEvent;
		this.StartCommunication();
	}

	/** リトライ. */
	public override void Retry()
	{
		base.Retry();
		this.StartCommunication();
	}

	protected override UnityEngine.WWW GetWWW()
	{
		return this.template.GetWWW();
	}

	protected override WebApi.HttpResponse DeserializeJSON( UnityEngine.WWW www )
	{
		return this.template.DeserializeJSON( www );
	}

	protected override void Finish()
	{
		if ( this.json != null && this.json.isOk< WebApi.GetSecretQuestion >() )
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
		// "secret_question" は { "id": "質問文", ... } のJSON文字列
		WebApi.GetSecretQuestion resp = ( WebApi.GetSecretQuestion )this.json;
		// The shared dictionary is emptied first so entries from an earlier call or a retry do not
		// remain alongside the new ones.
		DRTemporaryGameData.AccountTransfer.SecretQuestionDict.Clear();
		// If the string does not parse to a JSON object, the cast yields null and the dictionary
		// stays empty, but success is still reported.
		var questions = MiniJSON.Json.Deserialize( resp.secret_question ) as System.Collections.IDictionary;
		if ( questions != null )
		{
			foreach ( string key in questions.Keys )
			{
				// Each key is converted with int.Parse, so "3" becomes 3; a non-numeric key makes
				// int.Parse throw FormatException. Each value is stored as its ToString text.
				DRTemporaryGameData.AccountTransfer.SecretQuestionDict.Add( int.Parse( key ), questions[ key ].ToString() );
			}
		}

		DRNetworkEventDefault eventData = this.EventData as DRNetworkEventDefault;
		if ( eventData.OnSuccess != null )
		{
			// The caller is notified only after the dictionary has been refilled.
			eventData.OnSuccess.Invoke();
		}
	}
}
