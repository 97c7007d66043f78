/*
 * Extends the quest group window for special quests. SetQuestGroupData first fills the base, then
 * toggles the event-detail button and shifts the hints button. It shows special points and builds
 * the time-attack and time-limit label. It then starts CheckTimeConditionData, which disables the
 * quest and detail buttons and greys the area icons once the group is unavailable at server time.
 * IsInitialized gates that check, and OnDisable and OnFinishScene both clear it and cancel the
 * repeat. The button handlers open web views or the special-point reward popup.
 */
using System;
using System.Text;
using UnityEngine;

public class DRSpecialQuestGroupDataWindow : DRQuestGroupDataWindow
{
	#region Inspector Properties
	
	/// <summary>スペシャルポイントのオブジェクト</summary>
	public GameObject RefSpecialPointObj;
	
	/// <summary>スペシャルポイントのラベル</summary>
	public UILabel RefSpecialPointLabel;
	
	/// <summary>スペシャルイベント詳細のオブジェクト</summary>
	public GameObject RefSpecialEventDetailButtonObj;
	
	/// <summary>クエストへボタンのUIButtonコンポーネント</summary>
	public UIButton RefQuestUIButton;
	
	/// <summary>クエスト詳細ボタンのUIButtonコンポーネント</summary>
	public UIButton RefDetailUIButton;
	
	/// <summary>次の特定サブクエスト報酬の確認PopUpオブジェクト</summary>
	public GameObject RefSpecialPointRewardPopUpObj;
	
	/// <summary>任意クエストのオブジェクト</summary>
	public GameObject RefTimeQuestObj;

	/// <summary>任意クエストのラベル</summary>
	public UILabel RefTimeQuestLabel;

	/// <summary>任意クエストの枠スプライト</summary>
	public UISprite RefTImeQuestBackgroundSprite;
	
	/// <summary>タイムアタックランキングボタンのオブジェクト</summary>
	public GameObject RefTimeAttackRankingButtonObj;
	
	/// <summary>制限日時</summary>
	private DateTime ? LimitDateTime;

	/// <summary>初期化フラグ</summary>
	private bool IsInitialized;

	#endregion

	#region Unity Function
	
	/// <summary>
	/// Runs the base finish-scene teardown and stops polling, so disabling the window ends the
	/// timer just as finishing the scene does.
	/// </summary>
	protected override void OnDisable()
	{
		base.OnFinishScene();
		IsInitialized = false;

		// CancelInvoke matches by method name, so the string must match CheckTimeConditionData
		// exactly.
		if (IsInvoking("CheckTimeConditionData") == true)
		{
			CancelInvoke("CheckTimeConditionData");
		}
	}

	/// <summary>
	/// Performs the same teardown as OnDisable, so a later SetQuestGroupData call restarts polling
	/// from scratch.
	/// </summary>
	protected override void OnFinishScene()
	{
		base.OnFinishScene();
		IsInitialized = false;
		
		if (IsInvoking("CheckTimeConditionData") == true)
		{
			CancelInvoke("CheckTimeConditionData");
		}
	}

	#endregion

	#region Original Function

	public void OnDetaildButtonPressed()
	{
		// Opens SpecialWebViewURL with a localized title. The button is shown only when that URL
		// is non-empty.
		DRWebViewSceneController.OpenWebViewScene( QuestGroupData.SpecialWebViewURL, Localization.Get("Event_Information"), true );
	}

	public override void SetQuestGroupData( DRData.DRDataQuestGroup inQuestGroupData )
	{
		base.SetQuestGroupData( inQuestGroupData );

		RefSpecialEventDetailButtonObj.SetActive(string.IsNullOrEmpty(QuestGroupData.SpecialWebViewURL) == false);
		if(RefHintsAndTipsButtonObj.activeSelf == true)
		{
			// The hints button sits at x -30 beside the detail button, and at x -115 when the
			// detail button is hidden. Both positions use y 37.
			RefHintsAndTipsButtonObj.transform.localPosition = (RefSpecialEventDetailButtonObj.activeSelf == true) ? new Vector3(-30.0f, 37.0f, 0.0f) : new Vector3(-115.0f, 37.0f, 0.0f);
		}

		SettingSpecialPointRewardData();

		// QuestList内に"TimeLImit"が設定されているクエストがあれば、任意クエストエリアを出す
		bool IsTimeAttackQuest = QuestGroupData.IsTimeAttackQuest();
		// Counts as a regular timed quest when any quest that is not Unavailable has a non-null
		// TimeLimit.
		bool IsRegularQuest = (QuestGroupData.QuestList.Count > 0) && 
			(QuestGroupData.QuestList.Find(data => (data.Status != DRData.EQuestStatus.Unavailable && data.TimeLimit != null)) != null);
		RefTimeQuestObj.SetActive(IsTimeAttackQuest || IsRegularQuest);
		// The ranking button needs both a time-attack group and a non-empty ranking URL.
		RefTimeAttackRankingButtonObj.SetActive(QuestGroupData.IsTimeAttackQuest() && (string.IsNullOrEmpty(QuestGroupData.TimeAttackRankingURL) == false));

		string strTimeAttack = IsTimeAttackQuest ? Localization.Get("QuestData_TimeAttack") : string.Empty;
		string strRegular = IsRegularQuest ? Localization.Get("QuestData_TimeLimit") : string.Empty;
		// The separator is added only when both texts exist. When only one exists, it appears
		// alone.
		string strCenter = (string.IsNullOrEmpty(strTimeAttack) == false && string.IsNullOrEmpty(strRegular) == false) ? " / " : string.Empty;

		// StringBuilderで文字列を作る
		StringBuilder sb = new StringBuilder();
		sb.Append(strTimeAttack);
		sb.Append(strCenter);
		sb.Append(strRegular);
		RefTimeQuestLabel.text = sb.ToString();
		// The frame is 40 wider than the label, using the width measured after the new text was
		// set.
		RefTImeQuestBackgroundSprite.width = RefTimeQuestLabel.width + 40;
		// Set before the immediate check below, which otherwise returns early.
		IsInitialized = true;

		CheckTimeConditionData();
		// Checks once now, then repeats after 1.5 seconds and every 3 seconds. The guard stops
		// repeated calls from stacking timers.
		if(!IsInvoking("CheckTimeConditionData"))
		{
			InvokeRepeating("CheckTimeConditionData", 1.5f, 3f);
		}
	}

	/// <summary>スペシャルポイント報酬を表示する</summary>
	public void OnSpecialPointRewardConditionButtonClick()
	{
		CreateSpecialPointRewardPopUp();
	}

	/// <summary>タイムアタックランキング表示ボタンを押した時の処理</summary>
	public void OnTimeAttackRankingButtonClick()
	{
		DRWebViewSceneController.OpenWebViewScene( QuestGroupData.TimeAttackRankingURL, Localization.Get("Common_Ranking"), true );
	}

	/// <summary>制限日時と「クエストへ」ボタンの活性状態を監視します</summary>
	private void CheckTimeConditionData()
	{
		//初期化前なら実行しない
		if(IsInitialized == false)
		{
			return;
		}

		//クエスト情報が無ければ何もしない
		if(QuestGroupData == null)
		{
			return;
		}

		//ボタン活性監視
		bool	IsState		= QuestGroupData.IsAvailable(DRServerTime.Time);
		// Availability is judged at DRServerTime.Time. The label is replaced only when the group
		// is unavailable and is left alone when it is available.
		if(!IsState)
		{
			RefLimitTimeLabel.text = Localization.Get("Quest_RemainingTime_Limit");
		}

		RefQuestUIButton.isEnabled = IsState;
		RefDetailUIButton.isEnabled = IsState;
		// Icons go to 0.5 grey while the group is unavailable and return to white when it becomes
		// available again.
		RefAreaIconSprite.color = IsState ? new Color(1f, 1f, 1f, 1f) : new Color(0.5f, 0.5f, 0.5f, 1f);
		RefAreaIconTexture.color = IsState ? new Color(1f, 1f, 1f, 1f) : new Color(0.5f, 0.5f, 0.5f, 1f);
	}

	/// <summary>現在のスペシャルポイントと一覧画面を設定</summary>
	private void SettingSpecialPointRewardData()
	{
		//スペシャルポイント表示
		if( QuestGroupData.SpecialPointTable != null )
		{
			RefSpecialPointObj.SetActive( true );
			// 表示する数値を取得
			int SpecialPoint = DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.SpecialPoint, QuestGroupData.SpecialPointTable.CurrentPoints);
			RefSpecialPointLabel.text = string.Format( Localization.Get( "SpecialQuest_SpecialPoint" ), SpecialPoint.ToString() );
		}
		else
		{
			// The whole point block is hidden when the group has no special point table.
			RefSpecialPointObj.SetActive( false );
		}
	}

	/// <summary>スペシャルポイント報酬の一覧画面を開く</summary>
	private void CreateSpecialPointRewardPopUp()
	{
		// Without the prefab, nothing is created.
		if( RefSpecialPointRewardPopUpObj == null )
		{
			return;
		}
		
		// The popup is instantiated under this window's transform.
		GameObject PopUpRoot  = DRUtility.Instantiate( RefSpecialPointRewardPopUpObj, gameObject.transform );
		
		DRPopUpOriginalBox.Settings Settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();

		// Uses the instance's own UIPanel, placed at (0,0) without centering, with a dark fade and
		// Game priority.
		Settings.Panel           = PopUpRoot.GetComponent<UIPanel>();
		Settings.CenterPanel     = false;
		Settings.Location        = new Vector2( 0f , 0f );
		Settings.UseDarkFade     = true;
		Settings.PriorityLevel   = DRCommonPopUpUIBase.EPriorityLevel.Game;
		
		DRSpecialPointRewardConditionPopUp Content = PopUpRoot.GetComponent<DRSpecialPointRewardConditionPopUp>();

		// The settings are handed to the content before DRPopUpUtility.Add shows it.
		Content.Settings = Settings;
		
		// This fills the reward data now. The content's own deferred call then builds the items
		// afterwards.
		Content.SettingSpecialPointReward( QuestGroupData );
		DRPopUpUtility.Add( Settings );
	}

	#endregion



}
