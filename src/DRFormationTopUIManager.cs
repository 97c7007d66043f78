/*
 * Controls the formation top screen. When the scene starts, it schedules a repeating check of the
 * active composition event, runs that check once at once, resets the temporary selection data used
 * by other formation flows, and caches the party list. It also shows an achievement popup if any
 * missions were achieved. When the scene finishes, the repeating check is cancelled. Each button
 * handler configures the shared unit or equipment list UI, then changes scene with the slide-fade
 * data, mostly through UnitSelectSceneChange.
 */
using UnityEngine;
using System;
using System.Linq;
using DRData;


/// <summary>
/// 編成画面UIコントローラー
/// </summary>
public class DRFormationTopUIManager : MonoBehaviour
{
	/// <summary>
	/// 錬成イベント用オブジェクト
	/// </summary>
	public	GameObject	RefSyntheticEventObj;

	/// <summary>
	/// 錬成イベント中表示ラベルで、カウントダウンから残り時間を表すラベルのTween値をアクセスする為にスクリプトにアクセスする用のデータ
	/// </summary>
	public	UILabel	RefSyntheticEventCountDownLabel;

	/// <summary>
	/// 錬成イベント中表示Spriteで、イベント種別を表す画像のTween値をアクセスする為にスクリプトにアクセスする用のデータ
	/// </summary>
	public	UISprite	RefSyntheticEventSprite;

	/// <summary>
	/// パーティコントローラの表示をしているPrefabを扱う部分のオブジェクト
	/// </summary>
	public DRPartyListManager	RefPartyListManager;

	/// <summary>
	/// 達成済みのアチーブメントのポップを表示するprefabオブジェクト
	/// </summary>
	public GameObject	RefAchievementMissionPopUpObj;

	/// <summary>
	/// スライドフェード演出の座標最適化用UIデータ
	/// </summary>
	public DRUIMoveSceneStart	SlideFadeUIData;

	/// <summary>
	/// シーン開始時
	/// </summary>
	private void	OnStartScene()
	{
		// The first repeat comes after 1 second and later repeats every 10 seconds. The direct
		// call right after shows the event state at once. OnFinishScene cancels the repeat by the
		// same method name.
		base.InvokeRepeating( "CheckSyntheticEvent" , 1.0f , 10.0f );
		this.CheckSyntheticEvent();
		
		//錬成、進化などで使用するデータをリセット
		DRTemporaryGameData.ReinforcedSyntheticData.ResetReinforcedSyntheticData();
		DRTemporaryGameData.EvolutionData.ResetEvolutionData();
		DRTemporaryGameData.ReincarnationData.ResetReincarnationData();
		DRTemporaryGameData.SaleUnitData.ResetSaleUnitData();
		// Only the unit detail scroll type is reset here.
		DRTemporaryGameData.PreviousScrollData.ResetPreviousScrollData( DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail );
		DRTemporaryGameData.FormationEquipmentData.ResetPreviousScrollData();
		// Party list data is cached while other temporary data is cleared.
		DRTemporaryGameData.SelectPartyUnitData.CachePartyListData();

		//クエスト報告画面後にアチーブメントが達成されていた場合、ポップ表示を行う
		this.CreateAchievementMissionPopUp();
	}

	/// <summary>
	/// シーン終了時
	/// </summary>
	private void OnFinishScene()
	{
		// The repeat is cancelled only if one is scheduled, so finishing the scene twice is
		// harmless.
		if( base.IsInvoking( "CheckSyntheticEvent" ) == true )
		{
			base.CancelInvoke( "CheckSyntheticEvent" );
		}
	}

	/// <summary>
	/// 部隊編集ボタンが押されたら部隊選択編集シーンへ移行
	/// </summary>
	public void	OnPartyFormationButton()
	{
		// Unlike the other list handlers, this one uses the party list type with a solo-party
		// selection mode.
		DRUnitSelectUIUtility.SetUpUnitSelectUI( DRUnitSelectUIUtility.UITypeID.PartyUnitSelect,
												 DRUnitSelectUIUtility.SelectTypeID.SoloParty,
												 "FormationTopScene",
												 "Formation_UnitSelect_Deck" );
		this.UnitSelectSceneChange();
	}
	
	/// <summary>
	/// サポート編集ボタンが押されたらサポート選択編集シーンへ移行
	/// </summary>
	public void	OnSupportFormationButton()
	{
		// Support formation needs no list setup and goes straight to its scene.
		DRCommonUIUtility.ChangeScene( "SupportFormationScene" ,
                                       this.SlideFadeUIData );
	}
	
	/// <summary>
	/// 装備編集ボタンが押されたら装備選択編集シーンへ移行
	/// </summary>
	public void	OnEquipmentButton()
	{
		// The equipment selection, target unit and back-scene data are all cleared, so the
		// equipment flow always starts fresh from this screen.
		DRTemporaryGameData.FormationEquipmentData.ResetSelectEquipmentData();
		DRTemporaryGameData.FormationEquipmentData.ResetSelectAttachEquipTargetUnitData();
		DRTemporaryGameData.FormationEquipmentData.SetBackSceneData( string.Empty );
		DRDataManager.Instance.EquipmentManager.CheckedUserEquipments( null );
		DREquipmentSelectUIUtility.SetUpEquipmentSelectUI( DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment,
                                                           "FormationTopScene",
                                                           "Formation_EquipmentSelect_Select" );
		DRCommonUIUtility.ChangeScene( "EquipmentSelectScene" ,
                                       this.SlideFadeUIData );
	}

	/// <summary>
	/// 強化（合成）ボタンが押されたら強化（合成）選択編集シーンへ移行
	/// </summary>
	public void	OnReinforcedSyntheticButton()
	{
		DRUnitSelectUIUtility.SetUpUnitSelectUI( DRUnitSelectUIUtility.UITypeID.BaseUnitSelect,
		                                         DRUnitSelectUIUtility.SelectTypeID.ReinforcedSyntheticBase,
		                                         "FormationTopScene",
		                                         "Formation_UnitSelect_Base" );
		this.UnitSelectSceneChange();
	}
	
	/// <summary>
	/// 進化ボタンが押されたら進化編集シーンへ移行
	/// </summary>
	public void	OnEvolutionPatternSelectButton()
	{
		DRUnitSelectUIUtility.SetUpUnitSelectUI( DRUnitSelectUIUtility.UITypeID.BaseUnitSelect,
		                                         DRUnitSelectUIUtility.SelectTypeID.EvolutionBase,
		                                         "FormationTopScene",
		                                         "Formation_UnitSelect_Evolution" );
		this.UnitSelectSceneChange();
	}

	/// <summary>
	/// 売却ボタンが押されたら売却編集シーンへ移行
	/// </summary>
	public void OnUnitSaleButton()
	{
		DRUnitSelectUIUtility.SetUpUnitSelectUI( DRUnitSelectUIUtility.UITypeID.SaleUnitSelect,
		                                         DRUnitSelectUIUtility.SelectTypeID.Sale,
		                                         "FormationTopScene",
		                                         "Formation_UnitSelect_Sale" );
		this.UnitSelectSceneChange();
	}

	/// <summary>
	/// 保有ユニット一覧ボタンが押されたら保有ユニット一覧シーンへ移行
	/// </summary>
	public void OnPossessionUnitListButton()
	{
		DRUnitSelectUIUtility.SetUpUnitSelectUI( DRUnitSelectUIUtility.UITypeID.PossessionUnitList,
		                                         DRUnitSelectUIUtility.SelectTypeID.Posession,
		                                         "FormationTopScene",
		                                         "Formation_UnitSelect_Posession" );

		this.UnitSelectSceneChange();
	}

	/// <summary>
	/// 図鑑ボタンが押されたら図鑑シーンへ移行
	/// </summary>
	public void OnPictorialBookButton()
	{
		DRUnitSelectUIUtility.SetUpUnitSelectUI( DRUnitSelectUIUtility.UITypeID.PictorialBook,
		                                         DRUnitSelectUIUtility.SelectTypeID.PictorialBook,
		                                         "FormationTopScene",
		                                         "Formation_UnitSelect_PictureBook" );
		this.UnitSelectSceneChange();
	}
	
	/// <summary>
	/// ユニットの部隊編集シーンに移行
	/// </summary>
	public void	UnitSelectSceneChange()
	{
		DRCommonUIUtility.ChangeScene( "UnitSelectScene" ,
                                       this.SlideFadeUIData );
	}

	/// <summary>
	/// 錬成イベント開催中判定関数
	/// </summary>
	private void	CheckSyntheticEvent()
	{
		// The event banner is hidden when no event is active or the tutorial is unfinished.
		if( (DRDataManager.Instance.MiscManager.ActiveCompositionEvent == null) || !DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial )
		{
			this.RefSyntheticEventObj.SetActive( false );
			return ;
		}

		// The banner is shown first and then hidden again for the None type. Any type without a
		// case keeps the sprite and color it last had.
		this.RefSyntheticEventObj.SetActive( true );

		switch( DRDataManager.Instance.MiscManager.ActiveCompositionEvent.EventType )
		{
		case ECompositionEventType.None:
			this.RefSyntheticEventObj.SetActive( false );
			break;
		
		case ECompositionEventType.SkillLevel:
			this.RefSyntheticEventSprite.spriteName = "Card_Txt_SkillUp";
			this.RefSyntheticEventSprite.MakePixelPerfect();
			// These components are 0–1 fractions: a dark blue for skill-level events and an
			// orange-red for experience events.
			this.RefSyntheticEventCountDownLabel.color = new Color( 0.0f , 0.15686275f , 0.6784314f , 1.0f );
			break;
			
		case ECompositionEventType.Experience:
			this.RefSyntheticEventSprite.spriteName = "Card_Txt_SuccessRate";
			this.RefSyntheticEventSprite.MakePixelPerfect();
			this.RefSyntheticEventCountDownLabel.color = new Color( 1.0f , 0.25882354f , 0.0f , 1.0f );
			break;
		}

		// Days, Hours and Minutes are components, not totals. For example, 1 day 5 hours shows "1"
		// days, 3 hours 40 minutes shows "3" hours, and 45 minutes shows "45" minutes. A span that
		// has already passed has no positive day or hour part, so it reaches the minute branch.
		TimeSpan countDownTime = DRDataManager.Instance.MiscManager.ActiveCompositionEvent.DateRange.EndDate - DRServerTime.Time;
		if( countDownTime.Days > 0 )
		{
			this.RefSyntheticEventCountDownLabel.text = string.Format( Localization.Get( "Formation_Event_RemainingTimeDay" ) , countDownTime.Days.ToString() );
		}
		else if( countDownTime.Hours > 0 )
		{
			this.RefSyntheticEventCountDownLabel.text = string.Format( Localization.Get( "Formation_Event_RemainingTimeHour" ) , countDownTime.Hours.ToString() );
		}
		else
		{
			this.RefSyntheticEventCountDownLabel.text = string.Format( Localization.Get( "Formation_Event_RemainingTimeMinute" ) , countDownTime.Minutes.ToString() );
		}
	}
	
	/// <summary>
	/// アチーブメントが達成されていた場合、達成ポップを表示する
	/// </summary>
	private void	CreateAchievementMissionPopUp()
	{
		//達成されたアチーブメントの数が無い場合はなにもしない
		if( DRTemporaryGameData.Network.AchievedMissionIDs.Count <= 0 )
		{
			return;
		}
		
		// The method passes itself as the callback. Whenever that callback is invoked, the count
		// check runs again, and another popup is created only while achieved mission IDs remain.
		DRCommonUIUtility.CreateAchievementMissionPopUp( this.RefAchievementMissionPopUpObj ,
                                                         base.gameObject.transform ,
                                                         CreateAchievementMissionPopUp );
	}
}
