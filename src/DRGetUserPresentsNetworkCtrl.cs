/*
 * Fetches the player's present list and, on success, rebuilds the local present box, serial codes
 * and notification counts from the response. Init sends nothing while master data is being updated
 * and reports FailMode.MasterUpdate instead; otherwise it starts communication, and Retry restarts
 * it. GetWWW and DeserializeJSON hand off to the template. Finish accepts only a non-null
 * GetUserPresentsList response, and attaches Success to SuccessEvent before calling OnSuccess.
 */
using UnityEngine;
using DRData;
using WebApi;

/// <summary>
/// プレゼント情報更新を行うためのクラス
/// </summary>
public class DRGetUserPresentsNetworkCtrl : DRNetworkCtrl
{
	/// <summary>
	/// WWWのテンプレート
	/// </summary>
	private WWWTemplete.UserPresentsList template = new WWWTemplete.UserPresentsList();

	/// <summary>
	/// 初期化
    /// </summary>
	/// <param name="eventData">イベント</param>
	public void Init(DRNetworkEventDefault eventData)
	{
		EventData = eventData;
		if (IsMasterDataUpdate)
		{
			// マスターデータ更新中はプレゼント受取できないため、エラー
			OnFailed(FailMode.MasterUpdate);
		}
		else
		{
			StartCommunication();
		}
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
		return template.GetWWW();
	}

	/// <summary>
	/// JSON逆シリアライズ
	/// </summary>
	/// <param name="www">WWW</param>
    /// <returns>JSON</returns>
	protected override HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}

	/// <summary>
    /// 終了処理
    /// </summary>
    protected override void Finish()
    {
		// A null response or any other response type goes to OnFailed, and Success is never
		// attached.
		if (json != null && json.isOk<GetUserPresentsList>())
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
	/// 通信に成功
	/// </summary>
	private void Success()
	{
		// プレゼントBOXをリセットする
        var economyManager = DRDataManager.Instance.EconomyManager;
		GetUserPresentsList data = json as GetUserPresentsList;
        economyManager.ResetPresentBox(data.user_presents, data.yell_items);

		// シリアルコードをリセットする
		var serialCodes = economyManager.SerialCodes;
		// The list is emptied before it is refilled, so it holds only this response's codes. A
		// response with zero codes leaves it empty.
		serialCodes.Clear ();
		for (int i = 0; i < data.user_collabo_serial_codes.Length; i++)
		{
			var code = data.user_collabo_serial_codes [i];
			serialCodes.Add (new DRData.DRSerialCode (
				code.store_url,
				code.url_scheme,
				code.package_name,
				code.title,
				code.content,
				code.serial_code,
				code.expire_at,
				code.font_size
			));
		}

		// 通知回数を保存
		DRTemporaryGameData.Network.YellCount = data.yell_items.Length;
		DRTemporaryGameData.Network.PresentCount = data.user_presents.Length;
		DRTemporaryGameData.Network.SerialCodeCount = data.user_collabo_serial_codes.Length;

		(EventData as DRNetworkEventDefault).OnSuccess();
	}
}
