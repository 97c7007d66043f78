/*
 * Supplies user data for a support contact without sending a request of its own. When the local
 * player is loaded, Init copies the invite code, name and secret code and reports success at once.
 * Otherwise it starts a PostLogin communication, and OnSuccessLogin finishes once login succeeds.
 * Both paths call the caller's OnSuccess before the base OnSuccess.
 */
using System;
using WebApi;


/// <summary>
/// サポート窓口送信に必要なユーザー情報取得
/// </summary>
public class DRGetUserSupportContactNetworkCtrl : NetworkBase
{
	/// <summary>
	/// ユーザーデータ
	/// </summary>
	public class UserData
	{
		/// <summary>
		/// 初期化
		/// </summary>
		public UserData()
		{
			ID = string.Empty;
			Name = string.Empty;
			SecretCode = "999999999999999";
			CurrentTime = DateTime.Now;
		}

		public string ID { get; set; }
		public string Name { get; set; }
		public string SecretCode { get; set; }
		public DateTime CurrentTime { get; set; }
	}

	/// <summary>
	/// Created together with the controller, so CurrentTime is the local time at that moment, not
	/// the time of the callback.
	/// </summary>
	private UserData User = new UserData();

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(
		DRNetworkEvent<UserData> eventData
		)
	{
		//ローカルのデータを利用して、接続および　PostLoginを行わない。
		EventData = eventData;
		if (DRData.DRDataManager.Instance != null &&
			DRData.DRDataManager.Instance.UserManager != null &&
			DRData.DRDataManager.Instance.UserManager.Player != null)
		{
			var player = DRData.DRDataManager.Instance.UserManager.Player;
			// ID carries the player's invite code, not the numeric player ID.
			User.ID = player.InviteCode;
			User.Name = player.Name;
			User.SecretCode = player.SecretCode;
			((DRNetworkEvent<UserData>)EventData).OnSuccess(User);
			OnSuccess(false, false, false);
		}
		else
		{
			var ctrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostLogin, IgnoreCommunincationWaitPopUp, IgnoreCloseSuccessCommunincationPopUp) as DRPostLoginNetworkCtrl;
			DRNetworkEventDefault defaultEvent = new DRNetworkEventDefault();
			defaultEvent.OnSuccess = OnSuccessLogin;
			ctrl.Init(true, defaultEvent);
		}
	}

	void OnSuccessLogin()
	{
		// On this path only SecretCode is filled, from the login result; ID and Name stay the
		// empty strings set by the UserData constructor.
		User.SecretCode = DRTemporaryGameData.Network.SecretCode;
		((DRNetworkEvent<UserData>)EventData).OnSuccess(User);
		OnSuccess(true, false, false);
	}
}
