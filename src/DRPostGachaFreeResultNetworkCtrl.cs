/*
 * Free-gacha variant of the gacha result request, adding a draw count and a time-service flag. It
 * also saves the free-draw time used for later server-time calculations. Init converts the flag to
 * 1 or 0, then runs the base Init, which takes the lock and checks server state. Success and
 * Failed each save a timestamp before the shared base handling.
 */
using UnityEngine;
using DRData;

public class DRPostGachaFreeResultNetworkCtrl : DRPostGachaResultNetworkCtrlBase {
	int Count;
	int TimeService;

	WWWTemplete.GachaFreeResult Template = new WWWTemplete.GachaFreeResult();

	public DRPostGachaFreeResultNetworkCtrl()
	{
	}
	
	public void Init(long gachaId, int count, bool timeService, DRNetworkEvent<DRPostGachaResultNetworkData> eventData)
	{
		Count = count;
		TimeService = timeService ? 1 : 0;
		Init(gachaId, eventData);
	}
	
	/// <summary>通信データ送信</summary>
	protected override WWW GetWWW()
	{
		return Template.GetWWW(GachaID, Count, TimeService, IsRetry);
	}
	
	/// <summary>デシリアライズ処理</summary>
	protected override WebApi.HttpResponse DeserializeJSON(WWW www)
	{
		return Template.DeserializeJSON(www);
	}

	/// <summary>通信成功時処理</summary>
	protected override void Success()
	{
		WebApi.PostGachaFreeResult resp = (WebApi.PostGachaFreeResult)json;

		// サーバー時間計算用に保存
		if(resp.last_drew_free_gacha_at.HasValue)
			DRDataManager.Instance.EconomyManager.WritePlayerPrefsTimeServiceGachaExecTime(resp.last_drew_free_gacha_at.HasValue ? resp.last_drew_free_gacha_at.Value : DRServerTime.Time);
		
		base.Success();
	}

	/// <summary>失敗時処理</summary>
	protected override void Failed()
	{
		// On the CAE_ADT error, the server's current time from the error response is saved as the
		// draw time, but only when the response carries one.
		if (ErrorEquals(WebApi.ErrorCode.CAE_ADT) && json.current_time.HasValue){
			DRDataManager.Instance.EconomyManager.WritePlayerPrefsTimeServiceGachaExecTime(json.current_time.Value);
		}

		base.Failed();
	}
}
