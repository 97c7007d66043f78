using System.Text;

/// <summary>
/// Registers the account transfer settings: the mail address, a password made here, and the
/// secret question with its answer. The caller gets all four back once the server accepts them.
/// </summary>
public class DRPutMigrateRegistNetworkCtrl : DRNetworkCtrl
{
	/// <summary>
	/// 登録した引き継ぎ情報
	/// </summary>
	public class Result
	{
		public string Password;
		public string Email;
		public int Question;
		public string Answer;
	}

	/// <summary>
	/// Characters of the password made for the transfer.
	/// </summary>
	private const string PASSWORD_CHARS = "abcdefghijkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ23456789";
	private const int PASSWORD_LENGTH = 8;

	private Result Regist = new Result();

	// WWW用テンプレート
	private WWWTemplete.MigrateRegister template = new WWWTemplete.MigrateRegister();

	/** 初期化 */
	public void Init( string email, int secretQuestionId, string answer, DRNetworkEvent<Result> networkEvent )
	{
		this.EventData = networkEvent;
		this.Regist.Email = email;
		this.Regist.Question = secretQuestionId;
		this.Regist.Answer = answer;
		this.Regist.Password = CreatePassword();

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
		return this.template.GetWWW( this.Regist.Email, this.Regist.Password, this.Regist.Question, this.Regist.Answer );
	}

	protected override WebApi.HttpResponse DeserializeJSON( UnityEngine.WWW www )
	{
		return this.template.DeserializeJSON( www );
	}

	protected override void Finish()
	{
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
		DRNetworkEvent<Result> eventData = this.EventData as DRNetworkEvent<Result>;
		if ( eventData.OnSuccess != null )
		{
			eventData.OnSuccess( this.Regist );
		}
	}

	private static string CreatePassword()
	{
		StringBuilder sb = new StringBuilder();
		for ( int i = 0; i < PASSWORD_LENGTH; i++ )
		{
			sb.Append( PASSWORD_CHARS[ UnityEngine.Random.Range( 0, PASSWORD_CHARS.Length ) ] );
		}
		return sb.ToString();
	}
}
