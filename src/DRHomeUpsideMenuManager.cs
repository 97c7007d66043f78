/*
 * Drives the home screen's top menu: the notice, event, gift box, ranking and mission buttons,
 * their badges, and a chain of popups shown at scene start. OnStartScene lays out the menu and
 * refreshes each badge from the data manager and temporary network data. It then queues
 * event-topic web pages and opens them one at a time, each page's close callback opening the next.
 * When the queue is empty it moves on to achieved-mission popups, which repeat until none remain,
 * and finally to a once-a-day guerrilla schedule notice. Timestamps kept in DRPlayerPrefs decide
 * what counts as new or already shown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using DRData;
using PathologicalGames;

public class DRHomeUpsideMenuManager : MonoBehaviour
{
	public UISprite RefMenuBackgroundSprite													= null;

	public GameObject RefNoticeButtonObj													= null;
	public UISprite RefNoticeIconSprite														= null;
	public GameObject RefEventButtonObj														= null;
	public GameObject RefEventBadgeIconObj													= null;
	public UISprite RefEventIconSprite														= null;
	public GameObject RefGiftBoxButtonObj													= null;
	public GameObject RefGiftBoxBadgeIconObj												= null;
	public UISprite RefGiftBoxIconSprite													= null;
	public GameObject RefRankingButtonObj													= null;

	public GameObject RefNoticePopUpObj														= null;
	public GameObject RefEventPopUpObj														= null;
	public GameObject RefGiftBoxPopUpObj													= null;
	public GameObject RefMainQuestBadgeIconObj												= null;
	public GameObject RefSpecialQuestBadgeIconObj											= null;
	public GameObject RefItemRecipeBadgeIconObj												= null;
	public GameObject RefMissionBadgeIconObj												= null;
	public GameObject RefFirstTipsPopUpObj													= null;
	public GameObject RefAchievementMissionPopUpObj											= null;
	public GameObject RefGuerrillaNoticePopUpObj											= null;

	// Community
	public GameObject RefLobiCommunityButtonObj												= null;

	/// <summary>
	/// Holds the target read from the event popup when it closes.
	/// </summary>
	private string WebPageURL																= string.Empty;
	/// <summary>
	/// Queue consumed front-first by CreateWebViewPopUp during the start-up chain.
	/// </summary>
	private List<WebViewPopUpData> WebViewPopUpDataList										= new List<WebViewPopUpData>();

	private enum WebViewPopUpType																// WebView起動フィールドの種類
	{
		ComeBack			= 0,																// カムバック系
		Campaign													// キャンペーン情報系
	}

	/// <summary>
	/// Title and URL of one event topic page waiting in the start-up queue.
	/// </summary>
	private class WebViewPopUpData
	{
		public string Title			= string.Empty;
		public string Url			= string.Empty;
	}


	// 初期化する
	private void OnStartScene()
	{
		WebPageURL								= string.Empty;

		Initialize();

		// カウント系の更新
		CheckEventDataNum();
		// プレプレゼントボックスに入っているアイテム数を取得
		CheckGiftBoxItemNum();
		// メインクエストバッジの更新
		CheckMainQuestBadge();
		// スペシャルクエストバッジの更新
		CheckSpecialQuestBadge();
		// アイテムレシピバッジの更新
		CheckItemRecipeBadge();
		// ミッションバッジの更新
		CheckMissionBadge();

		// WebViewを開くデータ取得
		WebViewPopUpDataList.Clear();
		// Must run before CreateWebViewPopUp, which consumes the list this fills.
		CheckActiveStartEvent();
		// WebViewを開く
		CreateWebViewPopUp();

		// 戦闘前確認プロセスの事前チェック開始
		DRGlobalCalculateManager.Inst.StartPreCheckFileterUnits();
	}

	// お知らせのボタンを押した時の処理
	public void OnAnnouncementPopUpButtonClick()
	{
		// Opens the announcement page in a web view popup at Game priority with no close callback.
		DRWebViewSceneController.CreateWebViewPopUp(DRCommonUIUtility.AnnouncementsPageUrl, Localization.Get("Common_Notice"), RefNoticePopUpObj, gameObject.transform, true, null, DRCommonPopUpUIBase.EPriorityLevel.Game);
	}

	// イベントのボタンを押した時の処理
	public void OnEventPopUpButtonClick()
	{
		// Updates the saved event date before the popup opens.
		SaveNewEventDate();

		GameObject PopUpObj							= DRUtility.Instantiate(RefEventPopUpObj, gameObject.transform);
		DRPopUpAttachmentBox.Settings PopupSettings	= DRPopUpUtility.GetDefaultPopupAttachmentBoxSettings();
		// On close, the popup's chosen target decides the next step: text containing "http" opens
		// in a web view scene, text containing "GachaTopScene" may force a gacha tab, and any
		// other non-empty value is used as a scene name. For example, "GachaTopScene_2" forces the
		// RareList tab. An empty target does nothing.
		DRCommonPopUpUIBase.OnCloseDelegateType onClose	= delegate()
		{
			WebPageURL = PopUpObj.GetComponent<DREventInformationManager>().WebPageURL;
			if (string.IsNullOrEmpty(WebPageURL)) { return; }

			if (WebPageURL.Contains("http"))
			{
				DRWebViewSceneController.OpenWebViewScene(WebPageURL, Localization.Get("Event_Information"), true);
			}
			else if (WebPageURL.Contains("GachaTopScene"))
			{
				if(WebPageURL.Equals("GachaTopScene_1"))
				{
					DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = (int)DRConstant.GachaFutterButtonType.Friend;
					DRTemporaryGameData.GachaTopData.IsForcingSelectGachaIndex = true;
				}
				else if(WebPageURL.Equals("GachaTopScene_2"))
				{
					DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = (int)DRConstant.GachaFutterButtonType.RareList;
					DRTemporaryGameData.GachaTopData.IsForcingSelectGachaIndex = true;
				}
				else if(WebPageURL.Equals("GachaTopScene_3"))
				{
					DRTemporaryGameData.GachaTopData.StartSceneSelectGachaIndex = (int)DRConstant.GachaFutterButtonType.Ticket;
					DRTemporaryGameData.GachaTopData.IsForcingSelectGachaIndex = true;
				}
				// Other GachaTopScene variants switch scene without forcing a tab.
				DRCommonUIUtility.ChangeScene("GachaTopScene");
			}
			else
			{
				DRCommonUIUtility.ChangeScene(WebPageURL);
			}
		};
		PopupSettings.Panel							= PopUpObj.GetComponent<UIPanel>();
		PopupSettings.CenterPanel					= false;
		PopupSettings.CenterX						= true;
		PopupSettings.NumberOfButtons				= DRCommonPopUpUIBase.EButtonNumber.One;
		PopupSettings.Button1Style					= DRCommonPopUpFrameBase.EButtonStyle.Blue;
		PopupSettings.Button1Text					= Localization.Get("Common_Close");
		PopupSettings.BackButtonType				= DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		PopupSettings.SizeOverride					= new Vector2(593,901);
		PopupSettings.PanelPadding					= new Vector4(30.0f, 70.0f, 30.0f, 30.0f);
		PopupSettings.ButtonPadding					= new Vector4(42.0f, 0.0f, 42.0f, 28.0f);
		PopupSettings.OnCloseDelegate				= onClose;
		// The popup component is given its own settings object.
		PopUpObj.GetComponent<DREventInformationManager>().Settings	= PopupSettings;
		DRPopUpUtility.Add(PopupSettings);
	}

	// ギフトボックスのボタンを押した時の処理
	public void OnGiftPopUpButtonClick()
	{
		// When the date-change check returns true nothing happens; otherwise presents are fetched
		// and PresentBoxScene opens only on success.
		if(DRDateChangeCheck.Inst.CheckDateChange())
		{
			// 日付が変わっているのでなにもしない
			return;
		}

		var networkCtrl		= DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetUserPresents, false, false) as DRGetUserPresentsNetworkCtrl;
		DRNetworkEventDefault networkEvent	= new DRNetworkEventDefault();
		networkEvent.OnSuccess				= OnSuccessGiftBox;
		networkCtrl.Init(networkEvent);
	}

	// ランキングボタンを押した時の処理
	public void OnRankingButtonClick()
	{
		// Opens the time-attack ranking URL from the quest parameters.
		DRWebViewSceneController.OpenWebViewScene(DRDataManager.Instance.ParameterManager.QuestParameters.TimeAttackRankingUrl, Localization.Get("Common_Ranking"), true);
	}

	// ミッションのボタンを押した時の処理
	public void OnMissionButtonClick()
	{
		if(DRDateChangeCheck.Inst.CheckDateChange())
		{
			// 日付が変わっているのでなにもしない
			return;
		}

		// Same pattern as the gift box: a date-change check, then a mission fetch, and
		// MissionScene opens only on success.
		var networkCtrl	= DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetUserMission, false, false) as DRGetUserMissionNetworkCtrl;
		DRNetworkEventDefault networkEvent	= new DRNetworkEventDefault();
		networkEvent.OnSuccess				= OnSuccessMission;
		networkCtrl.Init(networkEvent);
	}

	// LoBiプレイボタンを押した時の処理
	public void OnLobiPlayButtonClick()
	{
	}

	// LoBiコミュニティボタンを押した時の処理
	public void OnLobiCommunityButtonClick()
	{
	}

	// 初期化する
	private void Initialize()
	{
		// The community button is visible only when the layout parameter enables it.
		RefLobiCommunityButtonObj.SetActive(DRData.DRDataManager.Instance.ParameterManager.LayoutParameters.IsLobiCommunityEnable);

		// Background width is 383 when the ranking button is shown and 293 when it is hidden; the
		// next line applies the same condition to the button.
		RefMenuBackgroundSprite.width = DRData.DRDataManager.Instance.ParameterManager.QuestParameters.IsEnableTimeAttackRankingURL() ? 383 : 293;
		RefRankingButtonObj.SetActive(DRData.DRDataManager.Instance.ParameterManager.QuestParameters.IsEnableTimeAttackRankingURL());
	}

	// 数値の確認
	private void CheckEventDataNum()
	{
		// サーバーから付与されたバナーを保持する
		var activeEvents = DRDataManager.Instance.MiscManager.GetActiveEvents();
		// バナーのアイコンボタンの状態
		if (activeEvents.Count >= 1)
		{
			// With at least one active event the icon is full brightness and clickable; otherwise
			// it is dimmed to half grey and its collider is off, so it cannot be pressed.
			RefEventIconSprite.color	= new Color(1.0f, 1.0f, 1.0f, 1.0f);
			RefEventButtonObj.collider2D.enabled = true;
		}
		else
		{
			RefEventIconSprite.color	= new Color(0.5f, 0.5f, 0.5f, 1.0f);
			RefEventButtonObj.collider2D.enabled = false;
		}
	}

	// プレゼントボックスに入っているアイテム数を取得
	private void CheckGiftBoxItemNum()
	{
		// The badge shows when any of the present, Yell or serial-code counts is above zero.
		RefGiftBoxBadgeIconObj.SetActive( DRTemporaryGameData.Network.PresentCount > 0 || DRTemporaryGameData.Network.YellCount > 0 || DRTemporaryGameData.Network.SerialCodeCount > 0);
	}

	private void SaveNewEventDate()
	{
		// With a saved date, it stores the start date of the first active event in list order that
		// began before the saved date, if any. Without a saved date, it stores the latest start
		// date among active events. With neither, nothing is stored.
		if (DRPlayerPrefs.HasKey(DRCommonUIUtility.NewBadgeEventDateSaveKey))
		{
			// The stored value is written with DateTime.ToString in this method and read back with
			// DateTime.Parse.
			var SaveEventDateTime = DateTime.Parse(DRPlayerPrefs.GetString(DRCommonUIUtility.NewBadgeEventDateSaveKey));
			var NewestEventData	  = DRDataManager.Instance.MiscManager.GetActiveEvents().Find(EventData => EventData.GetStartDate() < SaveEventDateTime);
			if (NewestEventData != null)
			{
				DRPlayerPrefs.SetString(DRCommonUIUtility.NewBadgeEventDateSaveKey, NewestEventData.GetStartDate().ToString());
			}
		}
		else if (DRDataManager.Instance.MiscManager.GetActiveEvents().Count > 0)
		{
			var NewestEventData = DRDataManager.Instance.MiscManager.GetActiveEvents()
										.OrderByDescending(EventData => EventData.GetStartDate())
										.ToArray();

			// After the descending sort, index 0 has the latest start date; the Count check above
			// guarantees it exists.
			var NewestDateTime	= NewestEventData[0].GetStartDate();
			DRPlayerPrefs.SetString(DRCommonUIUtility.NewBadgeEventDateSaveKey, NewestDateTime.ToString());
		}
	}

	// メインクエストバッジの確認
	private void CheckMainQuestBadge()
	{
		// The badge is switched off first, and the loop returns at the first group with New
		// status, leaving it on.
		var MainQuestGroupList = new List<DRDataQuestGroup>(DRDataManager.Instance.QuestManager.GetActiveMainQuestGroupList());
		RefMainQuestBadgeIconObj.SetActive(false);
		for (var questIndex = 0; questIndex < MainQuestGroupList.Count; questIndex++)
		{
			if (MainQuestGroupList[questIndex].Status != EQuestStatus.New) { continue; }
			RefMainQuestBadgeIconObj.SetActive(true);
			return;
		}
	}

	// スペシャルクエストバッジの確認
	private void CheckSpecialQuestBadge()
	{
		// Same rule as the main quest badge, applied to active special quest groups.
		var SpecialQuestGroupList = new List<DRDataQuestGroup>(DRDataManager.Instance.QuestManager.GetActiveSpecialQuestGroupList());
		RefSpecialQuestBadgeIconObj.SetActive(false);
		for (var questIndex = 0; questIndex < SpecialQuestGroupList.Count; questIndex++)
		{
			if (SpecialQuestGroupList[questIndex].Status != EQuestStatus.New) { continue; }
			RefSpecialQuestBadgeIconObj.SetActive(true);
			return;
		}
	}

	// アイテムレシピバッジの確認
	private void CheckItemRecipeBadge()
	{
		// Same rule again, lit by any owned recipe flagged IsNew.
		var ItemRecipeList = new List<DRDataBattleItemRecipeOwned>(DRDataManager.Instance.BattleItemManager.GetSortedBattleItemRecipeOwnedList());
		RefItemRecipeBadgeIconObj.SetActive(false);
		for (var recipeIndex = 0; recipeIndex < ItemRecipeList.Count; recipeIndex++)
		{
			if (!ItemRecipeList[recipeIndex].IsNew) { continue; }
			RefItemRecipeBadgeIconObj.SetActive(true);
			return;
		}
	}

	private void CheckMissionBadge()
	{
		// ミッションで達成できるものがあればバッジを出す
		var missionStatusList = DRDataManager.Instance.EconomyManager.GetMissionStatuses();

		// ここからトレジャー
		var treasureSetList = new List<DRDataTreasureSet>(DRDataManager.Instance.EconomyManager.TreasureSetDict.Values);
		// Keeps only treasure sets where at least one treasure has been collected.
		treasureSetList = treasureSetList.FindAll( data => data.TreasureList.Find( treasure => treasure.Collected == true) != null);

		var isMissionBadgeActive = false;

		// The badge is on if any mission status is new, or any kept treasure set is new or has a
		// completion reward available.
		for(var statusIndex = 0; statusIndex < missionStatusList.Count; statusIndex++)
		{
			if(missionStatusList[statusIndex].IsNew)
			{
				isMissionBadgeActive = true;
				break;
			}
		}

		for(var treasureIndex = 0; treasureIndex < treasureSetList.Count; treasureIndex++)
		{
			if (treasureSetList[treasureIndex].IsNew || (treasureSetList[treasureIndex].Status == DRDataTreasureSet.EStatus.CompleteRewardAvailable))
			{
				isMissionBadgeActive = true;
				break;
			}
		}
		RefMissionBadgeIconObj.SetActive(isMissionBadgeActive);
	}

	// WebViewを開くActiveイベントがあるか確認
	private void CheckActiveStartEvent()
	{
		var eventTopicsList			= new List<DRDataEventTopics>(DRDataManager.Instance.MiscManager.GetActiveEventTopics());
		// Empty when no splash date was ever saved; TryParse then fails, so no topic is skipped by
		// the date check.
		var splashDateTimeString	= DRPlayerPrefs.HasKey(DRCommonUIUtility.LastEventStartSplashDateSaveKey) ? DRPlayerPrefs.GetString(DRCommonUIUtility.LastEventStartSplashDateSaveKey) : string.Empty;
		var popUpNum				= 0;

		for (var eventIndex = 0; eventIndex < eventTopicsList.Count; eventIndex++)
		{
			// 最終スプラッシュ起動日と開始日を比較して開始日が古いものは出さない
			DateTime splashDateTime;
			// A topic passes this check only when there is no valid last-splash time or
			// IsAvailable is false for that time.
			if (DateTime.TryParse(splashDateTimeString, out splashDateTime) &&
				eventTopicsList[eventIndex].IsAvailable(splashDateTime)) { continue; }
			// チュートリアル用のイベントであれば初期起動時でなければ振り分けない
			if (eventTopicsList[eventIndex].IsTutorial && (!DRPlayerPrefs.HasKey(DRCommonUIUtility.ViewFirstHomeTipsSaveKey))) { continue; }
			var webViewPopUpData = new WebViewPopUpData();
			webViewPopUpData.Title	= eventTopicsList[eventIndex].Title;
			webViewPopUpData.Url	= eventTopicsList[eventIndex].URL;
			WebViewPopUpDataList.Add(webViewPopUpData);
			popUpNum ++;
		}

		// The key is deleted after the loop, so tutorial topics can pass only on the start where
		// it was set.
		if (DRPlayerPrefs.HasKey(DRCommonUIUtility.ViewFirstHomeTipsSaveKey))
		{
			DRPlayerPrefs.DeleteKey(DRCommonUIUtility.ViewFirstHomeTipsSaveKey);
		}

		// Saves the current server time as the last splash time, which the next start compares
		// against.
		DRPlayerPrefs.SetString(DRCommonUIUtility.LastEventStartSplashDateSaveKey, DRServerTime.Time.ToString());
	}

	// WebViewを開く
	private void CreateWebViewPopUp()
	{
		// An empty queue hands over to the achieved-mission stage.
		if (WebViewPopUpDataList.Count <= 0)
		{
			CreateAchievementMissionPopUp();
			return;
		}
		// Passes itself as the close callback and removes the shown entry. With two queued pages A
		// and B, A opens and is removed; closing A opens B; closing B finds the list empty and
		// moves on.
		DRWebViewSceneController.CreateWebViewPopUp(WebViewPopUpDataList[0].Url, WebViewPopUpDataList[0].Title, RefNoticePopUpObj, gameObject.transform, true, CreateWebViewPopUp, DRCommonPopUpUIBase.EPriorityLevel.Game);
		WebViewPopUpDataList.RemoveAt(0);
	}

	// 達成ミッションのの確認
	private void CreateAchievementMissionPopUp()
	{
		// Passes itself as the close callback, so the ID list is checked again after each popup
		// closes; the guerrilla notice comes once it is empty.
		if (DRTemporaryGameData.Network.AchievedMissionIDs.Count <= 0)
		{
			CheckGuerrillaNotice();
			return;
		}
		DRCommonUIUtility.CreateAchievementMissionPopUp(RefAchievementMissionPopUpObj, gameObject.transform, CreateAchievementMissionPopUp);
	}

	private void CheckGuerrillaNotice()
	{
		// Only shown after the tutorial is finished.
		if (!DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
		{
			return;
		}

		// Goes on only if the current year, month or day is greater than the saved one, checked in
		// that order. For example, a saved 5th and today the 6th of the same month goes on, while
		// the same day returns.
		if (DRPlayerPrefs.HasKey(DRCommonUIUtility.LastDataGuerrillaNoticeSaveKey))
		{
			var isContinue	= false;

			var dateString	= DRPlayerPrefs.GetString(DRCommonUIUtility.LastDataGuerrillaNoticeSaveKey);
			var nowTime		= DRServerTime.Time;
			// Parsed with the same "yyyyMMdd" format that is written at the end of this method.
			var savedDate			= DateTime.ParseExact(dateString, "yyyyMMdd", null);
			var year		= savedDate.Year;
			var month		= savedDate.Month;
			var day			= savedDate.Day;
			if (nowTime.Year > year)
			{
				isContinue = true;
			}
			else if (nowTime.Month > month)
			{
				isContinue = true;
			}
			else if (nowTime.Day > day)
			{
				isContinue = true;
			}

			if (!isContinue)
			{
				return;
			}
		}

		var schedule	= DRDataManager.Instance.QuestManager.GetTodayGuerrillaSchedule();
		// Nothing is shown when today's schedule is empty, and the saved date is then left
		// unchanged.
		if (schedule.ScheduleList.Count <= 0)
		{
			return;
		}

		// スケジュールが有りならポップアップ表示
		var PopUpObj							= DRUtility.Instantiate(RefGuerrillaNoticePopUpObj, gameObject.transform);
		var PopupSettings						= DRPopUpUtility.GetDefaultOriginalPopupSettings();
		PopupSettings.Panel						= PopUpObj.GetComponent<UIPanel>();
		PopupSettings.CenterPanel				= false;
		PopupSettings.Location					= new Vector2(0.0f, 5.0f);
		PopUpObj.GetComponent<DRGuerrillaNoticePopUp>().Settings = PopupSettings;
		DRPopUpUtility.Add(PopupSettings);

		// 今日の表示は済みであると記録
		DRPlayerPrefs.SetString(DRCommonUIUtility.LastDataGuerrillaNoticeSaveKey, DRServerTime.Time.ToString("yyyyMMdd"));
	}


	/*******************
	 * Communication   *
	 *******************/
	// ギフトボックスを開く
	private void OnSuccessGiftBox()
	{
		// Runs only after the presents fetch succeeds.
		DRCommonUIUtility.ChangeScene("PresentBoxScene");
	}

	// ミッションを開く
	private void OnSuccessMission()
	{
		DRCommonUIUtility.ChangeScene("MissionScene");
	}

}
