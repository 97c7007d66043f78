/*
 * Fetches the list of gacha winners at most once per configured interval and stores it in the
 * economy data. Init checks the time saved under "GachaWinnerTime" and either reports success at
 * once or sends the request. A successful response replaces the winner list and saves the server
 * time as the new timestamp. A failed one still goes through the success path, then calls OnFailed
 * if the caller set it, or OnSuccess otherwise.
 */
using UnityEngine;
using System;
using WebApi.Common;
using DRData;

public class DRGetGachaWinnersNetworkCtrl : DRNetworkCtrl
{
	WWWTemplete.GachaWinner template = new WWWTemplete.GachaWinner();
	
	/// <summary>コンストラクタ</summary>
	public DRGetGachaWinnersNetworkCtrl()
	{
	}
	
	/// <summary>初期化</summary>
	public void Init(DRNetworkEventFailed eventData)
	{
		EventData = eventData;
		// This branch runs when the check returns false and skips the request until the interval
		// has passed.
		if(!HasPassedCertainPeriodOfTime()){
			(EventData as DRNetworkEventFailed).OnSuccess();
			OnSuccess(false, false, false);
		}else{
			StartCommunication();
		}
	}

	/// <summary>リトライ</summary>
	public override void Retry()
	{
		base.Retry();
		StartCommunication();
	}

	/// <summary>指定時間が経過しているか？</summary>
	private bool HasPassedCertainPeriodOfTime()
	{
		// With no saved time the request is always due.
		if(!DRPlayerPrefs.HasKey("GachaWinnerTime")){
			return true;
		}

		DateTime oldTime = DateTime.Parse(DRPlayerPrefs.GetString("GachaWinnerTime"));
		DateTime nowTime = DRServerTime.Time;
		TimeSpan diffTime = nowTime - oldTime;
		TimeSpan checkTime = new TimeSpan(0, 0, DRDataManager.Instance.ParameterManager.GachaParameters.GachaWinnerUpdateSecond);

		// Example: with 300 seconds configured, a time saved at 10:00:00 and a server time of
		// 10:04:00 give 240 seconds, so this returns false and Init skips the request.
		return diffTime >= checkTime;
	}

	/// <summary>通信データ送信</summary>
	protected override WWW GetWWW()
	{
		return template.GetWWW();
	}

	/// <summary>デシリアライズ処理</summary>
	protected override WebApi.HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}

	/// <summary>通信成功時処理</summary>
	protected override void Finish()
	{
		if(json != null && json.isOk<WebApi.GetGachaWinner>()){
			SuccessEvent += Success;
			OnSuccess(true, true, true);
		}else{
			SuccessEvent += Failed;
			OnSuccess(true, true, true);
		}
	}

	/// <summary>レコードをアップデートするタイミング</summary>
	private void Success()
	{
		WebApi.GetGachaWinner resp = (WebApi.GetGachaWinner)json;
		// The list is cleared first so winners from an earlier fetch do not remain.
		DRDataManager.Instance.EconomyManager.ResetGachaWinners();
		foreach(GachaWinner winner in resp.winner_users) {
			DRDataManager.Instance.EconomyManager.AddGachaWinner(winner.user_name, winner.base_unit_id);
		}

		// HasPassedCertainPeriodOfTime parses this string back with DateTime.Parse.
		DRPlayerPrefs.SetString("GachaWinnerTime", DRServerTime.Time.ToString());
		DRPlayerPrefs.Save();

		(EventData as DRNetworkEventFailed).OnSuccess();
	}
	private void Failed()
	{
		DRNetworkEventFailed eventData = EventData as DRNetworkEventFailed;
		if(eventData.OnFailed != null){
			eventData.OnFailed();
		}else{
			eventData.OnSuccess();
		}
	}
}
