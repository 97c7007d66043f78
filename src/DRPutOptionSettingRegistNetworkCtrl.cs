using UnityEngine;
using DRData;
using WebApi;

/// <summary>
/// オプション設定情報登録を行うためのクラス
/// </summary>
public class DRPutOptionSettingRegistNetworkCtrl : DRNetworkCtrl
{
	/// <summary>
	/// デバイス情報取得のタイムアウト時間
	/// </summary>
	private const float WAIT_GET_DEVICE_LIMIT = 0.5f;
	
	/// <summary>
	/// ログインしているかどうか
	/// </summary>
	private bool isLogin;
	
	/// <summary>
	/// 設定種類
	/// </summary>
	private EOptionSettingType SettingType;

	/// <summary>
	/// オプション設定ID
	/// </summary>
	private long OptionID;

	/// <summary>
	/// 値
	/// </summary>
	private int Value;

	/// <summary>
	/// WWWのテンプレート(ログイン)
	/// </summary>
	private WWWTemplete.Login loginTemplate = new WWWTemplete.Login();

	/// <summary>
	/// WWWのテンプレート(オプション情報登録)
	/// </summary>
	private WWWTemplete.OptionRegister optionTemplate = new WWWTemplete.OptionRegister();

	/// <summary>
	/// デバイス情報が取得できるまで、通信を開始する処理を停止させる。
	/// </summary>
	private bool WaitGetDevice;

	/// <summary>
	/// デバイス情報を時間計測（0.5秒でデバイス取得処理を終了させるために）
	/// </summary>
	private float WaitGetDeviceTime;

    /// <summary>
	/// 初期化
	/// </summary>
	/// <param name="type">設定種類</param>
	/// <param name="value">値</param>
	/// <param name="eventData">イベント</param>
	public void Init(EOptionSettingType type, int value, DRNetworkEventFailed eventData)
	{
		// An UnKnown type returns before EventData is set or any request starts, so the caller gets no
		// callback at all.
		if (type == EOptionSettingType.UnKnown)
		{
			return;
		}

		// OptionID is the enum's numeric value. It is sent as the option ID and later written as
		// the third column of the user_options record.
		OptionID = (int)type;
		SettingType = type;
		Value = value;
		EventData = eventData;

		// Only turning push notification on (Enable) refreshes the device token first. Any other
		// setting, or push with any other value, goes straight to the request.
		if (SettingType == DRData.EOptionSettingType.PushNotification && Value == (int)DRData.EOptionSettingValue.Enable)
		{
			// プッシュ通知が有効になったので、デバイス情報を再度取得します
			GetDevice();
		}

		else
		{
			// 通信を開始する
			StartCommunication();
		}
	}

	/// <summary>
	/// 更新
	/// </summary>
	protected void Update()
	{
		// デバイス情報取得待ち合わせ中ならば
		if (WaitGetDevice)
		{
			// Frame times add up until they pass 0.5 seconds, and then the wait counts as failed.
			// For example, frames of 0.2 s give 0.2, 0.4, 0.6, so it fails on the third frame.
			WaitGetDeviceTime += Time.deltaTime;
			if (WaitGetDeviceTime > WAIT_GET_DEVICE_LIMIT)
			{
				// 強制的に終了
				OnFailedGetDevice();
			}
		}
	}

	/// <summary>
	/// デバイス情報を取得する
	/// </summary>
	private void GetDevice()
	{
		// Handlers are attached before Init so that a result raised during Init itself is not
		// missed.
		DRGetDeviceCtrl.Instance.OnSuccessGetDeviceToken += OnSuccessGetDevice;
		DRGetDeviceCtrl.Instance.OnFailedGetDeviceToken += OnFailedGetDevice;
		// WaitGetDevice gates both callbacks and the timeout. Whichever of success, failure or
		// timeout comes first clears it, and any later one returns early.
		WaitGetDevice = true;
		WaitGetDeviceTime = 0.0f;
		DRGetDeviceCtrl.Instance.Init();
	}

	/// <summary>
	/// デバイス情報取得が成功したとき呼ばれる
	/// </summary>
	private void OnSuccessGetDevice()
	{
		if (!WaitGetDevice)
		{
			// 強制解除などされていたら何もしない
			return ;
		}

		WaitGetDevice = false;
		// Detach from the shared instance so later token results do not call back into this
		// controller.
		DRGetDeviceCtrl.Instance.OnSuccessGetDeviceToken -= OnSuccessGetDevice;
		DRGetDeviceCtrl.Instance.OnFailedGetDeviceToken -= OnFailedGetDevice;
		StartCommunication();
	}

	/// <summary>
	/// デバイス情報取得に失敗したとき呼ばれる
	/// </summary>
	private void OnFailedGetDevice()
	{
		if (!WaitGetDevice)
		{
			// 強制解除などされていたら何もしない
			return ;
		}

		WaitGetDevice = false;
		DRGetDeviceCtrl.Instance.OnSuccessGetDeviceToken -= OnSuccessGetDevice;
		DRGetDeviceCtrl.Instance.OnFailedGetDeviceToken -= OnFailedGetDevice;
		// On failure or timeout the option request is never sent. An error popup is shown, the
		// optional failure callback runs, and communication stops.
		StartErrorPopUp(Localization.Get("Option_PushNotice_Request"));

		if ((EventData as DRNetworkEventFailed).OnFailed != null)
			(EventData as DRNetworkEventFailed).OnFailed();
		DRCommunicationManager.StopCommunication(this);
	}

	/// <summary>
	/// 再通信する
	/// </summary>
	public override void Retry()
	{
		// Retry resends whichever request is current: the login until it succeeds, then the option
		// register.
		base.Retry();	
		StartCommunication();
	}

	/// <summary>
	/// WWW取得
	/// </summary>
	/// <returns>WWW</returns>
	protected override WWW GetWWW()
    {
		// ログインしていれば、オプション設定情報を送信
		if (isLogin)
		{
			return optionTemplate.GetWWW (OptionID,Value.ToString());
		}
		// ログインしていなければ、ログイン
		else
		{
			// The first pass logs in using the unique identifier, the current device ID and the
			// global IP. The device ID may just have been refreshed by GetDevice.
			var uniqueIdentifier = UniqueIdentifier.GetUniqueIdentifier();
			var nowDeviceID = DRGetDeviceCtrl.NowDeviceID;
			var globalIpAddress = DRTemporaryGameData.Network.GlobalIpAddress;

			return loginTemplate.GetWWW(uniqueIdentifier, nowDeviceID, globalIpAddress);
		}
	}

	/// <summary>
	/// JSON逆シリアライズ
	/// </summary>
	/// <param name="www">WWW</param>
    /// <returns>JSON</returns>
	protected override HttpResponse DeserializeJSON(WWW www)
	{
		// This must pick the same template as GetWWW, so the response is parsed as the type of the
		// request that was sent.
		if (isLogin)
		{
			return optionTemplate.DeserializeJSON(www);
		}

		else
		{
			return loginTemplate.DeserializeJSON(www);
		}
	}

	/// <summary>
    /// 終了処理
    /// </summary>
    protected override void Finish()
    {
		if (json != null)
		{
			// ログインのレスポンスのとき
			if (json.isOk<PostLogin>())
			{
				// A successful login flips isLogin and sends a second request through this same
				// controller. Finish runs again for that response.
				isLogin = true;
				StartCommunication();
			}
			else if (json.isOk<HttpResponse.EmptyResponse>())
			{
				// The option register answers with an empty response, and only that counts as
				// success.
				SuccessEvent += Success;
				OnSuccess(true, true, true);
			}
			else
			{
				FailedEvent += Failed;
				OnFailed();
			}
		}
		else
		{
			FailedEvent += Failed;
			OnFailed();
		}
    }
	
	/// <summary>
	/// オプション通信に成功(Successイベント)
	/// </summary>
	private void Success()
	{
		// 現在のオプション設定を取得
		long type = DRData.DRDataManager.Instance.MiscManager.PlayerOptionSettingDict[SettingType].ID;
		// The record columns are the existing option row ID, player ID, option ID and value. For
		// example, row 12, player 345, option 3, value 1 gives "12,345,3,1". If SettingType is
		// missing from PlayerOptionSettingDict, the dictionary lookup above throws.
		long userID = DRData.DRDataManager.Instance.UserManager.Player.ID;

		// オプションの設定を書き換える
		string record =	type +","+	userID + "," + OptionID.ToString() + "," + Value.ToString();
		DRData.DRDataManager.Instance.MiscManager.ReplaceRecord("user_options", record);
		(EventData as DRNetworkEventFailed).OnSuccess();
	}
	
	/// <summary>
	/// オプション情報登録に失敗(Failedイベント)
	/// </summary>
	private void Failed()
	{	
		// The failure callback is optional, so it is checked for null before it is called.
		if ((EventData as DRNetworkEventFailed).OnFailed != null)
			(EventData as DRNetworkEventFailed).OnFailed();
	}
}
