/*
 * Changes the player's profile comment. Init stores the text, fails with MasterUpdate when master
 * data needs an update, and otherwise sends it. Finish accepts any non-null response that is not
 * an error. Success then writes the comment that was sent, not a value from the response, into the
 * player's users row before calling the caller back.
 */
using WebApi;

/// <summary>
/// ユーザーコメント変更の通信クラス
/// </summary>
public class DRPutUserCommentNetworkCtrl : DRNetworkCtrl {
	/// <summary>
	/// Empty until Init sets it, then read by GetWWW on every attempt, retries included.
	/// </summary>
	string Comment = string.Empty;

	WWWTemplete.UserComment template = new WWWTemplete.UserComment();

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="comment"></param>
	public void Init(
		string comment
		, DRNetworkEventDefault eventData
		) {

		Comment = comment;
		EventData = eventData;
		
		if (IsMasterDataUpdate)
		{
			OnFailed(FailMode.MasterUpdate);
			return;
		}

		StartCommunication();
	}

	/// <summary>
	/// リトライ
	/// </summary>
	public override void Retry() {
		base.Retry();
		StartCommunication();
	}

	/// <summary>
	/// WWWを取得します
	/// </summary>
	protected override UnityEngine.WWW GetWWW() {
		return template.GetWWW(Comment);
	}

	/// <summary>
	/// JSONのデシリアライズ
	/// </summary>
	protected override WebApi.HttpResponse DeserializeJSON(UnityEngine.WWW www) {
		return template.DeserializeJSON(www);
	}

	/// <summary>
	/// 終了
	/// </summary>
	protected override void Finish() {
		// This check only requires that the response is not an error; it does not check the
		// response type with isOk.
		if (json != null && !json.isError())
		{
			SuccessEvent += Success;
			OnSuccess(true, true, true);
		}
		else
		{
			OnFailed();
		}
	}

	/// <summary>
	/// 成功時の処理
	/// </summary>
	private void Success() {
		DRData.DRDataDictionary<string, string> dict = new DRData.DRDataDictionary<string, string>();
		dict.Add("comment", Comment);

		long userId = DRData.DRDataManager.Instance.UserManager.Player.ID;
		DRData.DRDataManager.Instance.UserManager.UpdateRecord("users", userId, dict);

		(EventData as DRNetworkEventDefault).OnSuccess();
	}
}
