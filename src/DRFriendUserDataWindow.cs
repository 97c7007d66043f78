/*
 * Fills one friend row of the friend list and handles its buttons. SetUpFriendData passes the
 * friend's player and leader unit to the base window, then sets the new icon, the yell button
 * state, the last-login text, and whether the unit detail button or the invite button shows. The
 * unit detail button sets up DRFriendUnitMenuManager with this friend and activates it. The yell
 * and invite buttons send requests and show popups with the results. Update keeps the base class's
 * number tweens and the new icon's alpha running every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ユーザーデータウィンドウクラス
/// </summary>
public class DRFriendUserDataWindow : DRUserDataWindowBase
{
	/// <summary>
	/// new表示アイコン
	/// </summary>
	[SerializeField]
	private UISprite RefNewIconSprite = null;

	/// <summary>
	/// ユニットのおきに入りとして選択しているかどうかを表示するパネル
	/// </summary>
	[SerializeField]
	private UIPanel RefUnitFavoritePanel = null;

	/// <summary>
	/// イエールボタンのオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject RefYellButtonObj = null;

	/// <summary>
	/// イエールアイコンのスプライト
	/// </summary>
	[SerializeField]
	private UISprite RefYellIconSprite = null;

	/// <summary>
	/// 招待ポップアップ
	/// </summary>
	[SerializeField]
	private GameObject RefInvitePopUpObj = null;

	/// <summary>
	/// ユニット詳細画面への移動ボタンのオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject RefUnitDetailButtonObj = null;

	/// <summary>
	/// 招待ボタンのオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject RefInviteButtonObj = null;

	/// <summary>
	/// Friend shown by this row; set in SetUpFriendData and read by every button handler.
	/// </summary>
	private DRData.DRDataFriend FriendData = null;

	/// <summary>
	/// フレンドマネージャ
	/// </summary>
	protected DRFriendListManager FriendListManager = null;

	// トランスフォームの参照
	private Transform MyTransform = null;

	// シート送りの際にデータが入ったかどうかのフラグ
	private bool IsFinishedAdd = false;

	/// <summary>
	/// Set only when the invite dialog's first button is pressed; the close callback starts the
	/// invite request only when it is true.
	/// </summary>
	private bool IsInviteStart = false;

	/// <summary>
	/// シートスライド用のデータ受け渡しが完了したかどうかを取得する関数
	/// </summary>
	public bool IsFinishedAddSlideData { get { return IsFinishedAdd; } }

	/// <summary>
	/// 起動時処理
	/// </summary>
	private void Start()
	{
		// SetUpFriendData fills the same reference, in case it runs before Start.
		if (MyTransform == null)
		{
			// トランスフォーム参照
			MyTransform = gameObject.transform;
		}
	}

	private void Update()
	{
		// レベル、経験値の数値をTweenで滑らかに補完して更新する処理
		UpdateUnitDataTween();
		// NewアイコンのTween制御
		UpdateNewIconTween();
	}

	/// <summary>
	/// 活性化時処理
	/// </summary>
	private void OnEnable()
	{
		// Handlers are subscribed to the global tween start events while the row is active;
		// OnDisable removes the same handlers so a disabled row stops receiving them.
		DRGlobalCalculateManager.OnUnitLevelTweenStart += this.SettingLevelLabel;
		DRGlobalCalculateManager.OnUnitSubDataTweenStart += this.SettingSubDataLabel;
	}

	/// <summary>
	/// 非活性化時処理
	/// </summary>
	private void OnDisable()
	{
		DRGlobalCalculateManager.OnUnitLevelTweenStart -= this.SettingLevelLabel;
		DRGlobalCalculateManager.OnUnitSubDataTweenStart -= this.SettingSubDataLabel;
	}

	/// <summary>
	/// ユーザーデータ登録
	/// </summary>
	/// <param name="manager">フレンドマネージャ</param>
	public void SetUpFriendData(DRFriendListManager manager, DRUIMoveSceneStart slideFadeUIData, DRData.DRDataFriend inFriendData, int nowListOrderIndex)
	{
		if (MyTransform == null)
		{
			// トランスフォーム参照
			MyTransform = gameObject.transform;
		}

		//マネージャ受け取り
		FriendListManager = manager;

		//フレンドデータ受け取り
		FriendData = inFriendData;
		// These base-class fields come from the list: the row's order index and the manager's sort
		// button manager.
		NowListOrderIndex = nowListOrderIndex;
		SortButtonManager = FriendListManager.RefSortButtonManager;

		//お気に入り登録を受け取る
		IsFavorite = FriendData.Favorite;

		//DRDataFriendを親クラスが扱えるようにList型にする
		List<DRData.DRDataPlayerUnitInstance> leaderUnitList = new List<DRData.DRDataPlayerUnitInstance>();
		// The base class takes a list of units, so the single leader unit is wrapped in a one-item
		// list.
		leaderUnitList.Add(FriendData.LeaderUnit);

		//ユニットデータ設定
		SetUpUnitData(slideFadeUIData, FriendData.Player, leaderUnitList);

		//NewIconの表示設定
		if (RefNewIconSprite != null)
		{
			// The new icon is visible only for friends marked as new.
			RefNewIconSprite.gameObject.SetActive(FriendData.IsNew);
		}

		// イエールボタンを無効・有効化
		DRCommonUIUtility.ChangeButtonGrayOut(FriendData.IsYellTransmited, !(FriendData.IsYellTransmited), RefYellButtonObj);
		// イエールボタンのスプライト色変更
		RefYellIconSprite.color = FriendData.IsYellTransmited ? Color.gray : Color.white;

		// 最終ログイン日
		if (LastLoginDateLabelObj)
		{
			// Time since last access picks days, else hours, else minutes. 1 day 5 hours shows 1
			// day, and 30 seconds raises the minute count of 0 to 1. Any span with no positive day
			// or hour part, even a negative one, ends in the minute branch.
			TimeSpan diffDate = DRServerTime.Time - FriendData.Player.LastAccessDate;
			UILabel lastLoginLabel = LastLoginDateLabelObj.GetComponent<UILabel>();
			if (diffDate.Days > 0)
			{
				lastLoginLabel.text = string.Format(Localization.Get("Common_LastLogin_Date"), diffDate.Days.ToString());
			}
			else if (diffDate.Hours > 0)
			{
				lastLoginLabel.text = string.Format(Localization.Get("Common_LastLogin_Hour"), diffDate.Hours.ToString());
			}
			else
			{
				int diffDateMinute = diffDate.Minutes;
				if (diffDateMinute < 1)
				{
					diffDateMinute = 1;
				}
				lastLoginLabel.text = string.Format(Localization.Get("Common_LastLogin_Minute"), diffDateMinute.ToString());
			}
		}

		// ユーザー情報ボタンと招待ボタンの有効・無効切り替え
		if (DRData.DRDataManager.Instance.UserManager.Player.InviteFlag || (DRData.DRDataManager.Instance.MiscManager.GetActiveInvite().Count <= 0))
		{
			// The unit detail button shows when the player already has the invite flag or no
			// invite is active; otherwise the invite button replaces it.
			RefUnitDetailButtonObj.SetActive(true);
			RefInviteButtonObj.SetActive(false);
		}
		else
		{
			RefUnitDetailButtonObj.SetActive(false);
			RefInviteButtonObj.SetActive(true);
		}
	}

	/// <summary>
	/// フレンドデータ取得
	/// </summary>
	/// <returns>データ</returns>
	public DRData.DRDataFriend GetFriendData()
	{
		return FriendData;
	}

	/// <summary>
	/// ユーザーリストスライドの完了処理
	/// </summary>
	public void FinishAddSlideData()
	{
		IsFinishedAdd = true;
	}

	/// <summary>
	/// ユーザー詳細画面起動ボタンのコールバック関数
	/// </summary>
	public void OnUserDetailButonClick()
	{
		// Unity's boolean check; without a manager the click does nothing.
		if (FriendListManager)
		{
			//参照するプレイヤー本人のデータを一時変数に保存する
			DRTemporaryGameData.FriendMenuPropearty.WatchDetailFriendData = FriendData;

			//ユニットメニューにフレンドデータとお気に入り完了時の処理を設定する
			FriendListManager.RefUnitMenuObj.GetComponent<DRFriendUnitMenuManager>().SetUpFriendData(
				DRTemporaryGameData.FriendMenuPropearty.WatchDetailFriendData,
				FriendListManager.OnSuccessFavorite);

			// Activation must come after SetUpFriendData, because the menu's OnEnable reads the
			// friend's favorite flag.
			FriendListManager.RefUnitMenuObj.SetActive(true);
		}
	}

	/// <summary>
	/// イエールボタンのコールバック関数
	/// </summary>
	public void OnYellButonClick()
	{
		// 送信上限値が0の時、送信不可能通知のポップアップを表示
		if (DRCommonUIUtility.GetRestYellSendNum() <= 0)
		{
			// With no yells left to send, an alert is shown and no request goes out.
			DRPopUpUtility.CreateAlertPopup(string.Empty, Localization.Get("Yell_Transmission_Impossible"), Localization.Get("Common_Close"),
			DRCommonPopUpFrameBase.EButtonStyle.Blue, DRCommonPopUpUIBase.EPriorityLevel.Game);
				return;
		}

		// イエール送信通信
		var comm = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostFriendYell) as DRPostFriendYellNetworkCtrl;
		DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
		networkEvent.OnSuccess = this.OnSuccessYell;
		// Sends the yell for the friend's player ID; OnSuccessYell runs on success.
		comm.Init(FriendData.Player.ID, networkEvent);
	}

	/// <summary>
	/// 招待ボタンのコールバック関数
	/// </summary>
	public void OnInviteButtonClick()
	{
		// A player who already has the invite flag cannot start another invite, so the click is
		// ignored.
		if (DRData.DRDataManager.Instance.UserManager.Player.InviteFlag)
		{
			return;
		}
		// Reset for each dialog so that an earlier OK does not carry over.
		IsInviteStart = false;
		DRCommonPopUpFrameBase.OnClickDelegateType onClickDelegate = delegate(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
		{
			if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
			{
				// OKボタン押下時は招待開始フラグを立てる
				IsInviteStart = true;
			}
			popupBox.Close(); // ダイアログを閉じる
		};

		// ダイアログを閉じた際の処理
		DRCommonPopUpUIBase.OnCloseDelegateType onCloseDelegate = delegate
		{
			// Closing by the second button or the back key leaves the flag false, so no request is
			// sent.
			if (!IsInviteStart)
			{
				return;
			}
			StartInviteCommunication();
		};

		DRPopUpUtility.CreateYesNoPopup(
			Localization.Get("Friend_List_Best_Request"),
			Localization.Format("Friend_Best_Friend_Request_Message", new object[] { FriendData.Player.Name }),
			onClickDelegate,
			onCloseDelegate,
			DRCommonPopUpUIBase.EBackKeyButtonType.Button2);
	}

	/// <summary>
	/// ユニットレベル表示処理
	/// </summary>
	protected override void SettingLevelLabel()
	{
		// Forwards to the base; it runs from DRGlobalCalculateManager.OnUnitLevelTweenStart while
		// the row is enabled.
		base.SettingLevelLabel();
	}

	/// <summary>
	/// ユニットサブデータ表示処理
	/// </summary>
	protected override void SettingSubDataLabel()
	{
		base.SettingSubDataLabel();
	}

	/// <summary>
	/// ユニットレベルの数値表示をスムーズにTweenで加算する関数
	/// </summary>
	protected override void UpdateUnitDataTween()
	{
		base.UpdateUnitDataTween();
	}

	/// <summary>
	/// NewアイコンのTween制御関数
	/// </summary>
	private void UpdateNewIconTween()
	{
		// Without the global manager, the icon's alpha is left as it is.
		if (DRGlobalCalculateManager.Inst == null)
		{
			return;
		}

		if (RefNewIconSprite != null)
		{
			// Copies the alpha of one shared tween, so every new icon pulses in step.
			RefNewIconSprite.alpha = DRGlobalCalculateManager.Inst.RefNewIconLowSpeedSyncTweenAlpha.value;
		}
	}

	// イエール送信成功時処理
	private void OnSuccessYell()
	{
		// ローカルプッシュ登録
		DRCommonUIUtility.RegisterLocalNotification();

		// イエール送信完了ポップアップ表示
		DRPopUpUtility.CreateAlertPopup(Localization.Get("Yell_Send_Title"),
			string.Format(Localization.Get("Yell_Send_Message"), DRData.DRDataManager.Instance.ParameterManager.YellParameters.SenderStaminaRecoveryValue.ToString()),
			Localization.Get("Common_Close"), DRCommonPopUpFrameBase.EButtonStyle.Blue, DRCommonPopUpUIBase.EPriorityLevel.Game);

		// イエールボタンを無効・有効化
		DRCommonUIUtility.ChangeButtonGrayOut(FriendData.IsYellTransmited, !(FriendData.IsYellTransmited), RefYellButtonObj);

		// イエールボタンのスプライト色変更
		RefYellIconSprite.color = FriendData.IsYellTransmited ? Color.gray : Color.white;

		// イエール残数を更新
		FriendListManager.RefreshYellCount();

		// フレンドバッジを制御
		DRSharedUIUtility.ChangeFriendBadge();
	}

	/// <summary>
	/// 招待開始処理
	/// </summary>
	private void StartInviteCommunication()
	{
		DRPostUserInviteRegistNetworkCtrl comm = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostUserInviteRegistNetwork) as DRPostUserInviteRegistNetworkCtrl;
		DRNetworkEvent<DRData.DRDataPlayer> networkEvent = new DRNetworkEvent<DRData.DRDataPlayer>();
		networkEvent.OnSuccess = this.OnSuccessInvite;
		// Registers the invite with the friend's invite code; OnSuccessInvite receives the
		// resulting player.
		comm.Init(FriendData.Player.InviteCode, networkEvent);
	}

	/// <summary>
	/// 招待成功時処理
	/// </summary>
	/// <param name="inviter">招待者</param>
	private void OnSuccessInvite(DRData.DRDataPlayer inviter)
	{
		//　ポップアップ表示
		DRPopUpUtility.CreateAlertPopup(
			Localization.Get("UserInvitation_InvitePopUP_Title"),
			Localization.Format("Friend_Best_Friedn_Send_Request", new object[] { FriendData.Player.Name }),
			Localization.Get("Common_Close"),
			DRCommonPopUpFrameBase.EButtonStyle.Blue,
			DRCommonPopUpUIBase.EPriorityLevel.Game,
			FriendListManager.ReCreateFriendList);
	}
}
