/*
 * Fetches the resource manifest over HTTP and gives the caller a ResultData holding the raw JSON
 * and its "data" dictionary. Init stores the callback and starts the request. StartCommunication
 * either runs the Progress coroutine or, when communication is disabled, answers at once with an
 * empty result. Progress passes a filled result to Success and anything else to Fail, and Retry
 * restarts the request. The internal-download flag hides the communication popups and turns a
 * failure into a success callback with null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// リソースマニフェスト取得
/// </summary>
public class DRGetResourceManifestNetworkCtrl : NetworkBase
{
	//- メンバ変数 ----------------------------------------
	
	// 内部ダウンロードフラグ
	private bool IsInternalDownload;

	//- 変数 ----------------------------------------
	

	//- プロパティ  ----------------------------------------

	//- サブクラス ----------------------------------------
	public class ResultData
	{
		/// <summary>
		/// Top-level "data" object of the parsed JSON. It is an empty dictionary, not null, when
		/// communication is disabled.
		/// </summary>
		public Dictionary<string, object> PathDatas;
		public string JsonData;
	}

	//- 関数 ----------------------------------------
	public void Init(DRNetworkEvent<ResultData> eventData, bool isInternalDownload = false)
	{
		IsInternalDownload = isInternalDownload;
		
		if (IsInternalDownload)
		{
			IgnoreCommunincationWaitPopUp      = true;
			IgnoreCloseSuccessCommunincationPopUp = true;  
		}

		EventData = eventData;
		ConnectionErrorBehavior = EConnectionErrorBehavior.Retry;
		
		// ======================================================================= //
		// リクエスト
		StartCommunication();
		// ======================================================================= //
	}

	public override void Retry()
	{
		base.Retry();

		// リクエスト
		StartCommunication();
	}

	private void StartCommunication()
	{
		if (SysGame.CommunicationEnabled)
		{
			StartCoroutine(Progress());
		}
		else
		{
			var result     = new ResultData();
			result.PathDatas = new Dictionary<string, object>();
			result.JsonData  = string.Empty;
			
			(EventData as DRNetworkEvent<ResultData>).OnSuccess(result);
		}
	}
	
	private IEnumerator Progress()
	{
		var template = new WWWTemplete.Manifest();
		
		ResultData result = null;
		
		using (var www = template.GetWWW())
        {
			yield return StartCoroutine(ResponseCheckForTimeOutWWW(www, TIMEOUT_INTERVAL));
			
			if (www.isDone == true)
			{
				connectionErrorMessage = www.error;
				if (string.IsNullOrEmpty(connectionErrorMessage))
				{
					// A result exists only for a finished request with no error text. Every other
					// outcome leaves it null and leads to Fail.
					result = new ResultData();
					template.DeserializeJSON(www, ref result.JsonData);
				}
			}
		}
		
		if (result != null)
		{
			Success(result);
		}
		else
		{
			Fail();
		}
	}

	private void Success(ResultData result) 
	{
		var dict  = MiniJSON.Json.Deserialize(result.JsonData) as Dictionary<string, object>;
		// The dictionary indexer throws KeyNotFoundException if the JSON has no "data" key. A
		// value there that is not an object gives null.
		result.PathDatas = dict["data"] as Dictionary<string, object>;

		(EventData as DRNetworkEvent<ResultData>).OnSuccess(result);
		OnSuccess(true, false, false);
	}

	private void Fail()
	{
		// For internal downloads the caller receives OnSuccess(null), so it must treat a null
		// result as a failed fetch.
		if (IsInternalDownload)
		{
			(EventData as DRNetworkEvent<ResultData>).OnSuccess(null);
			
			OnSuccess(true, false, false);
		}
		else
		{
			OnFailed();
		}
	}
}
