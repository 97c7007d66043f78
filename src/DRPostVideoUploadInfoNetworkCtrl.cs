using UnityEngine;
using DRData;
using WebApi;

/// <summary>
/// 動画アップロード情報をサーバーに送信するクラス
/// </summary>
public class DRPostVideoUploadInfoNetworkCtrl : DRNetworkCtrl
{
	/// <summary>
	/// クエストID
	/// </summary>
	private long QuestID;

	/// <summary>
	/// Youtube共有したか
	/// </summary>
	private bool ShareYoutube;

	/// <summary>
	/// Nicovideo共有したか
	/// </summary>
	private bool ShareNicovideo;

	/// <summary>
	/// Twitter共有したか
	/// </summary>
	private bool ShareTwitter;

	/// <summary>
	/// Facebook共有したか
	/// </summary>
	private bool ShareFacebook;

	/// <summary>
	/// WWWのテンプレート
	/// </summary>
	private WWWTemplete.PostVideoUploadInfo template = new WWWTemplete.PostVideoUploadInfo();

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public DRPostVideoUploadInfoNetworkCtrl()
	{
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name='questID'>クエストID</param>
	/// <param name='shareYoutube'>Youtube共有したか</param>
	/// <param name='shareNicovideo'>Nicovideo共有したか</param>
	/// <param name='shareTwitter'>Twitter共有したか</param>
	/// <param name='shareFacebook'>Facebook共有したか</param>
	/// <param name='eventData'>イベント</param>
	public void Init(long questID, bool shareYoutube, bool shareNicovideo, bool shareTwitter, bool shareFacebook, DRNetworkEventDefault eventData)
	{
		QuestID = questID;
		ShareYoutube = shareYoutube;
		ShareNicovideo = shareNicovideo;
		ShareTwitter = shareTwitter;
		ShareFacebook = shareFacebook;
		EventData = eventData;
		StartCommunication();
	}

	/// <summary>
	/// 再通信する
	/// </summary>
	public override void Retry()
	{
		base.Retry();	
		StartCommunication();
	}
	
	/// <summary>
	/// WWW取得
	/// </summary>
	/// <returns>WWW</returns>
	protected override WWW GetWWW()
	{
		return template.GetWWW(QuestID, ShareYoutube, ShareNicovideo, ShareTwitter, ShareFacebook);
	}
	
	/// <summary>
	/// JSON逆シリアライズ
	/// </summary>
	/// <param name="www">WWW</param>
    /// <returns>HTTP応答の共通項目</returns>
	protected override HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}

	/// <summary>
    /// 終了処理
    /// </summary>
    protected override void Finish()
    {
		// The response is not checked here; the success path runs whenever Finish is reached.
		SuccessEvent += Success;
		OnSuccess(true, true, true);
    }

	/// <summary>
	/// 通信成功
	/// </summary>
	private void Success()
	{
		// The callback runs only when the event data is a DRNetworkEventDefault with OnSuccess
		// set.
		if (EventData != null)
		{
			DRNetworkEventDefault eventData = EventData as DRNetworkEventDefault;
			if (eventData != null && eventData.OnSuccess != null)
			{
				eventData.OnSuccess();
			}
		}
	}
}
