/*
 * One row of the quest group list. SetQuestGroupData fills the icon, the split name, the event
 * effect text, the status icon and the remaining-time label from a quest group. Selecting the row
 * records the scroll value and the group before changing scene. The remaining time is refreshed
 * every five seconds by a repeating invoke, which is cancelled when the row is disabled or its
 * scene finishes. The hints button fetches and shows an Orca recommend page, using a hash stored
 * when the data was set.
 */
using System;
using UnityEngine;
using System.Collections;
using SpicyPixel;
using SpicyPixel.Threading;
using DRData;

/// <summary>
/// ミッション一つ一つを管理
/// </summary>
public class DRQuestGroupDataWindow : DRQuestDataWindowBase
{
	#region Public Attribute

		/// <summary>
		/// 特殊効果
		/// </summary>
		public UILabel RefSpecialEffectLabel = null;
		
		/// <summary>
		/// 効果時間
		/// </summary>
		public UILabel RefLimitTimeLabel = null;
		
		/// <summary>
		/// New
		/// </summary>
		public UISprite RefStateNewIcon = null;
		
		/// <summary>
		/// クリア
		/// </summary>
		public UISprite RefStateClearIcon = null;
		
		/// <summary>
		/// ランクアップ可能
		/// </summary>
		public UISprite RefStateSpecialClearIcon = null;
		
		/// <summary>
		/// エリアのアイコン
		/// </summary>
		public UISprite RefAreaIconSprite = null;
		public UITexture RefAreaIconTexture = null;

		public GameObject    RefHintsAndTipsButtonObj = null;

	#endregion

	/// <summary>
	/// Set by SetQuestGroupData; most other methods here read it and expect it to be set first.
	/// </summary>
	protected DRDataQuestGroup QuestGroupData;
	/// <summary>
	/// The event active at server time when the data was set, or null. The five-second timer does
	/// not reload it; it only re-reads its end boundary.
	/// </summary>
	protected DRDataQuestEvent QuestEventData;
	
	protected string HintsAndTipsPageHash = string.Empty;

	#region Protected Functions

	protected virtual void OnDisable()
	{
		// Cancels the timer started in SetQuestGroupData so it stops while the row is inactive.
		if( IsInvoking( "CheckQuestTimeConditionData" ) )
		{
			CancelInvoke( "CheckQuestTimeConditionData" );
		}
	}

	protected virtual void OnFinishScene()
	{
		if( IsInvoking( "CheckQuestTimeConditionData" ) )
		{
			CancelInvoke( "CheckQuestTimeConditionData" );
		}
	}

	#endregion


	#region Public Functions

	/// <summary>
	/// クエスト選択
	/// </summary>
	public override void OnSelectQuest()
	{
		// Nothing happens when a date change is detected.
		if( DRDateChangeCheck.Inst.CheckDateChange() == false )
		{
			// The saved scroll value is 0 when the scroll data has zero alpha; otherwise it is the
			// current vertical scrollbar value.
			var nowScrollY = RefListManager.RefScrollData.alpha > 0.0f ? RefListManager.RefScrollView.verticalScrollBar.value : 0.0f;
			DRTemporaryGameData.PreviousScrollData.SettingPreviousScrollValue( nowScrollY, DRTemporaryGameData.PreviousScrollData.ScrollType.QuestGroup );

			DRTemporaryGameData.DRQuestSelectData.SelectQuestGroupData = QuestGroupData;

			RefListManager.SetQuestDataOutMove();

			DRTemporaryGameData.DRQuestSelectData.UpdatePrevSceneName( DRTemporaryGameData.DRSceneNameHistory.NowSceneName );

			RefSceneChanger.OnSceneChange();
		}
	}

	public virtual void SetQuestGroupData( DRData.DRDataQuestGroup inQuestGroupData )
	{
		QuestGroupData = inQuestGroupData;

		// A null ImageIconPath falls back to the element sprite; otherwise the texture object is
		// shown and its texture is loaded asynchronously.
		if( QuestGroupData.ImageIconPath == null )
		{
			RefAreaIconSprite.gameObject.SetActive( true );
			RefAreaIconTexture.gameObject.SetActive( false );
			this.RefAreaIconSprite.spriteName = GetElementAreaIconName( QuestGroupData.Element );
		}
		else
		{
			RefAreaIconSprite.gameObject.SetActive( false );
			RefAreaIconTexture.gameObject.SetActive( true );

			this.StartCoroutine( LoadQuestGroupIconTexture() );
		}
		SettingQuestNameData( QuestGroupData.Name );

		SettingQuestEventData();

		// The label is cleared and filled straight away, so the row shows its time at once instead
		// of after the first five-second tick.
		this.RefLimitTimeLabel.text = string.Empty;
		CheckQuestTimeConditionData();
		// This guard stops a second repeating timer from starting when data is set again on the
		// same row. The first repeat fires five seconds after this call.
		if( !IsInvoking( "CheckQuestTimeConditionData" ) )
		{
			InvokeRepeating( "CheckQuestTimeConditionData", 5.0f, 5.0f );
		}

		SettingQuestStatusData();

		HintsAndTipsPageHash = DRCommonUIUtility.SettingOrca(inQuestGroupData, DRData.DRDataManager.Instance.UserManager.Player, RefHintsAndTipsButtonObj);
	}
	
	public void OnHintsAndTipsButtonClick()
	{
		// showResult is 1 for new or uncleared groups and 2 for cleared or special-cleared ones;
		// any other status keeps 1.
		int showResult = 1;
		
		switch( QuestGroupData.Status )
		{
		case EQuestStatus.New:
		case EQuestStatus.NotCleared:
		{
			showResult = 1; 
		}
			break;
			
		case EQuestStatus.Cleared:
		case EQuestStatus.SpecialCleared:
		{
			showResult = 2; 
		}
			break;
		}

		string optionalData = string.Empty;
		// Without a player, the optional data stays empty. Otherwise it is JSON such as
		// {"OptionalData":{"puid":"123","rank":"45"}}, built from the player ID and level.
		if(DRData.DRDataManager.Instance.UserManager.Player != null)
		{
			string player_open_id = DRData.DRDataManager.Instance.UserManager.Player.ID.ToString();
			string player_level = DRData.DRDataManager.Instance.UserManager.Player.Level.ToString();


			
			optionalData = "{\"OptionalData\":{" +
				"\"puid\":\"" + player_open_id + "\"" +
					",\"rank\":\"" + player_level + "\"" +
					"}}";
		}
		
		
		Orca.GetRecommendPage(HintsAndTipsPageHash, showResult, optionalData);
		// The page is shown only if Orca reports the hash as a recommend page after the request.
		if(!Orca.IsRecommendPage(HintsAndTipsPageHash))
		{
			return;
		}
		
		{
			Orca.ShowRecommendPage( HintsAndTipsPageHash );
		}
	}
	#endregion


	#region Private Functions

	private void SettingQuestEventData()
	{
		// QuestGroupからイベント情報を取得する
		QuestEventData = null;
		// Read once per call at server time, so an event that starts later is not picked up until
		// the data is set again.
		QuestEventData = QuestGroupData.GetActiveEvent( DRServerTime.Time );

		if( QuestEventData != null )
		{
			// An event of a type not listed here leaves the effect label as it was.
			switch( QuestEventData.Type )
			{
				case EQuestEventType.Stamina:
					{
						int denominator = 100;
						// Factor is shown as a reduced fraction over 100. The loop divides by the
						// largest i from 100 down to 2 that divides both numbers. Factor 0.5 gives
						// 50/100 with i = 50, so 1/2. Factor 1.5 gives 150/100, so 3/2. Factor
						// 0.33 shares no divisor with 100 and stays 33/100.
						int numerator = Mathf.FloorToInt( QuestEventData.Factor * 100 );
						for( int i = denominator; i >= 2; --i )
						{
							if( denominator % i != 0 )
							{
								continue;
							}

							if( numerator % i != 0 )
							{
								continue;
							}

							denominator /= i;
							numerator /= i;
							break;
						}
						if( denominator < 0 )
						{
							denominator = -( denominator );
							numerator = -( numerator );
						}

						this.RefSpecialEffectLabel.text = Localization.Format( "Quest_Event_Stamina", numerator, denominator );
						break;
					}
				case EQuestEventType.Drop:
					{
						this.RefSpecialEffectLabel.text = string.Format( Localization.Get( "Quest_Event_Drop" ), QuestEventData.Factor );
						break;
					}
				case EQuestEventType.Gold:
					{
						// Groups with a special point table show the special point text instead of
						// the gold text, using the same factor.
						this.RefSpecialEffectLabel.text = ( QuestGroupData.SpecialPointTable != null ) ? string.Format( Localization.Get( "Quest_Event_SpecialPoint" ), QuestEventData.Factor ) : string.Format( Localization.Get( "Quest_Event_Gold" ), QuestEventData.Factor );
						break;
					}
				case EQuestEventType.Treasure:
					{
						this.RefSpecialEffectLabel.text = string.Format( Localization.Get( "Quest_Event_Treasure" ), QuestEventData.Factor );
						break;
					}
			}
		}
		else
		{
			this.RefSpecialEffectLabel.text = string.Empty;
		}
	}

	private void CheckQuestTimeConditionData()
	{
		// The event's end time takes precedence; the group's own period is used only when the
		// event gives none.
		var eventResult = SettingQuestEventTimeConditionData();
		if( eventResult == false )
		{
			this.RefLimitTimeLabel.text = string.Empty;

			SettingQuestGroupTimeConditionData();
		}
	}

	private bool SettingQuestEventTimeConditionData()
	{
		if( QuestEventData == null )
		{
			return false;
		}

		if( QuestEventData.TimeConditionGroupSet == null )
		{
			return false;
		}
		
		DateTime? _EventPeriodEndDateTime = QuestEventData.TimeConditionGroupSet.GetPeriodBoundary( DRServerTime.Time, DRDataTimeCondition.EPeriodBoundaryType.End );
		// No end boundary for the event returns false, so the caller falls back to the group's
		// period.
		if( !_EventPeriodEndDateTime.HasValue )
		{
			return false;
		}

		TimeSpan _Time = _EventPeriodEndDateTime.Value - DRServerTime.Time;
		this.RefLimitTimeLabel.text = DRCommonUIUtility.GetRemainingDateTimeString( _Time, "Quest_RemainingTime", "Quest_RemainingTimeHour", "Quest_RemainingTimeMinute" );


		return true;
	}

	private void SettingQuestGroupTimeConditionData()
	{
		// With no group or no time set, the label stays empty, because the caller has already
		// cleared it.
		if( QuestGroupData == null )
		{
			return;
		}

		if( QuestGroupData.TimeConditionGroupSet == null )
		{
			return;
		}

		DateTime? _QuestGroupPeriodEndDateTime = QuestGroupData.TimeConditionGroupSet.GetPeriodBoundary( DRServerTime.Time, DRDataTimeCondition.EPeriodBoundaryType.End );
		if( !_QuestGroupPeriodEndDateTime.HasValue )
		{
			// A group that has a time set but no end boundary shows the fixed limit text instead
			// of a countdown.
			this.RefLimitTimeLabel.text = Localization.Get( "Quest_RemainingTime_Limit" );
			return;
		}

		TimeSpan _Time = _QuestGroupPeriodEndDateTime.Value - DRServerTime.Time;
		// The remaining time is the end time minus server time, formatted with the three
		// Quest_RemainingTime keys.
		this.RefLimitTimeLabel.text = DRCommonUIUtility.GetRemainingDateTimeString( _Time, "Quest_RemainingTime", "Quest_RemainingTimeHour", "Quest_RemainingTimeMinute" );
	}

	private void SettingQuestStatusData()
	{
		// Each status icon's alpha tween is rewound before the icons are hidden, so whichever icon
		// is shown starts its tween from the beginning.
		TweenAlpha _Alpha = this.RefStateNewIcon.GetComponent<TweenAlpha>();
		if( _Alpha )
		{
			_Alpha.ResetToBeginning();
		}

		_Alpha = this.RefStateClearIcon.GetComponent<TweenAlpha>();
		if( _Alpha )
		{
			_Alpha.ResetToBeginning();
		}
		
		_Alpha = this.RefStateSpecialClearIcon.GetComponent<TweenAlpha>();
		if( _Alpha )
		{
			_Alpha.ResetToBeginning();
		}

		this.RefStateNewIcon.gameObject.SetActive( false );
		this.RefStateClearIcon.gameObject.SetActive( false );
		this.RefStateSpecialClearIcon.gameObject.SetActive( false );

		// At most one icon is shown, and NotCleared shows none.
		switch( QuestGroupData.Status )
		{
			case EQuestStatus.New:
			{
				this.RefStateNewIcon.gameObject.SetActive( true );
			} break;

			case EQuestStatus.Cleared:
			{
				this.RefStateClearIcon.gameObject.SetActive( true );
			} break;

			case EQuestStatus.SpecialCleared:
			{
				this.RefStateSpecialClearIcon.gameObject.SetActive( true );
			} break;
		}
	}
	
	private IEnumerator LoadQuestGroupIconTexture()
	{
		// Clearing the texture first lets the loop detect when the load assigns a new one. The
		// load request is issued again every frame until then.
		RefAreaIconTexture.mainTexture = null;
		while( RefAreaIconTexture.mainTexture == null )
		{
			DRUtility.AsyncLoadAssetBundle( DRConstant.DetailedAssetBundleType.TexQuestGroup, QuestGroupData, RefAreaIconTexture, null, false );
			yield return 0;
		}
	}
	#endregion
}
