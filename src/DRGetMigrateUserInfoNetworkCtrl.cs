/// <summary>
/// Reads the account transfer settings the server holds for this user: whether a mail address is
/// registered, and its secret question.
/// </summary>
public class DRGetMigrateUserInfoNetworkCtrl : DRNetworkCtrl
{
	/// <summary>
	/// 引き継ぎ情報
	/// </summary>
	public class Result
	{
		/// <summary>
		/// True exactly when the server returned a non-empty mail address.
		/// </summary>
		public bool Registed;
		public string EMail;
		/// <summary>
		/// A missing secret_question in the reply is stored as 0.
		/// </summary>
		public int SecretQuestion;
	}

	// WWW用テンプレート
	private WWWTemplete.MigrateUserInfo template = new WWWTemplete.MigrateUserInfo();

	/** 初期化 */
	public void Init( DRNetworkEvent<Result> networkEvent )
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
		if ( this.json != null && this.json.isOk< WebApi.GetMigrateUserInfo >() )
		{
			// Success is not called here; it is attached to SuccessEvent and runs when OnSuccess
			// raises that event.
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
		// The reply is read only after Finish has checked isOk, so this cast matches the checked
		// type.
		WebApi.GetMigrateUserInfo resp = ( WebApi.GetMigrateUserInfo )this.json;
		Result result = new Result();
		// メールアドレスが登録されていれば登録済み
		result.Registed = !string.IsNullOrEmpty( resp.mail_address );
		result.EMail = resp.mail_address;
		// The nullable value is unwrapped, with 0 standing in when it has no value.
		result.SecretQuestion = resp.secret_question.HasValue ? resp.secret_question.Value : 0;

		DRNetworkEvent<Result> eventData = this.EventData as DRNetworkEvent<Result>;
		if ( eventData.OnSuccess != null )
		{
			// The caller receives a new Result object on every success.
			eventData.OnSuccess( result );
		}
	}
}
