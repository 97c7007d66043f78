/*
 * Drives one unit icon slot in a party window. SetUpUnitData must be called to fill the slot: it
 * stores the unit, support slots, owning manager, party data and party sortie flag, then refreshes
 * labels, icons, button bindings and asset loading through base-class helpers. Update runs each
 * frame to check for a long press, advance the shared tweens and refresh the returned or returning
 * status sprite. While enabled, the level and sub-data labels follow global tween-start events. A
 * click opens the manager's unit menu only when this party page sits at the scroll origin. The
 * support count button instantiates a popup whose close callback can change scene.
 */
using UnityEngine;
using System.Collections.Generic;

using DRData;


/// <summary>
/// フォーメーション画面:パーティ編成ウィンドウ
/// ユニットアイコンの情報の保持をするスクリプト
/// </summary>
public class DRFormationTopPartyUnitData : DRSelectableUnitIconBase
{
	/// <summary>
	/// 出撃状態判定用のパーティデータ
	/// </summary>
	public DRPartyListData	RefPartyListData;

	/// <summary>
	/// ユニットコスト表示オブジェクト
	/// </summary>
	public GameObject		RefCostLabelObj;

	/// <summary>
	/// このユニットが仲間にしているサポートユニット一覧のダイアログを開く用のオブジェクト
	/// </summary>
	public GameObject	RefSupportUnitPopUpObj;

	/// <summary>
	/// 出撃中アイコン
	/// </summary>
	public UISprite RefSortieStatusIconSprite;

	/// <summary>
	/// 出撃金枠アイコン
	/// </summary>
	public UISprite RefSortieUnitIconSprite;

	/// <summary>
	/// 出撃ロックアイコンオブジェクト
	/// </summary>
	public GameObject RefSortieLockObj;

	/// <summary>
	/// サポートユニット一覧ダイアログ
	/// </summary>
	private DRSupportUnitPopUp	SupportUnitPopUp;

	/// <summary>
	/// サポートユニットのデータ
	/// </summary>
	private List<DRDataSupportSlotInfo>	SupportSlotList = new List<DRDataSupportSlotInfo>();
	
	/// <summary>
	/// パーティリスト管理用スクリプト
	/// </summary>
	private DRPartyListManager	PartyListManager;
	
	/// <summary>
	/// パーティのデータ
	/// </summary>
	private DRPartyListData	PartyListData;

	/// <summary>
	/// このパーティが出撃中かどうか
	/// </summary>
	private bool IsNowPartySortie;

	/// <summary>
	/// パーティ内のユニットが出撃中かどうか
	/// </summary>
	private bool IsNowUnitSortie;
	
	/// <summary>
	/// Update
	/// </summary>
	private void	Update()
	{
		//ユニットのボタンの長押し判定チェック
		this.UnitButtonKeepPress( "UnitSelectScene" );
		// These tween updates run every frame after the long-press check, keeping this icon's
		// labels in step with the shared tween.
		this.UpdateUnitDataTween();
		this.UpdateUnitOptionDataTween();
		// This call is made every frame, so the status sprite follows the party's return state
		// without any separate notification.
		this.CheckReturnedUnit();
	}
	
	/// <summary>
	/// レベルなどの表示を更新するようデリゲートのイベントに追加
	/// </summary>
	private void	OnEnable()
	{
		this.OnEnableObject();

		// OnDisable tests the same flag, so subscriptions are added and removed in matching pairs;
		// icons in have-unit-count mode never follow the tweens.
		if( this.IsEnableHaveUnitCountLabel )
		{
			return;
		}

		// These are static events, so the handlers must be removed in OnDisable, or a disabled or
		// destroyed icon would still be called.
		DRGlobalCalculateManager.OnUnitLevelTweenStart	+= this.SettingLevelLabel;
		DRGlobalCalculateManager.OnUnitSubDataTweenStart	+= this.SettingSubDataLabel;
	}
	
	/// <summary>
	/// レベルなどの表示を更新するようデリゲートのイベントから削除
	/// </summary>
	private void	OnDisable()
	{
		this.OnDisableObject();

		if( this.IsEnableHaveUnitCountLabel )
		{
			return;
		}

		DRGlobalCalculateManager.OnUnitLevelTweenStart	-= this.SettingLevelLabel;
		DRGlobalCalculateManager.OnUnitSubDataTweenStart	-= this.SettingSubDataLabel;
	}
	
	/// <summary>
	/// ユニットのデータをセットし、表示に反映する
	/// </summary>
	/// <param name="unitData">ユニットデータ</param>
	/// <param name="slideFadeUIData">スライドフェード演出最適化用の座標データ</param>
	/// <param name="supportSlotList">サポートスロットのリスト</param>
	/// <param name="manager">スクリプト:パーティ編集ウィンドウ内の</param>
	/// <param name="partyListData">スクリプト:パーティ編集ウィンドウ内の</param>
	/// <param name="isNowSortie">パーティが出撃中かどうか</param>
	public void	SetUpUnitData( DRDataPlayerUnitInstance unitData , DRUIMoveSceneStart slideFadeUIData , List<DRDataSupportSlotInfo> supportSlotList , DRPartyListManager manager , DRPartyListData partyListData , bool isNowSortie )
	{
		this.PlayerUnitData    = unitData;
		this.SlideFadeUIData   = slideFadeUIData;
		this.SupportSlotList   = supportSlotList;
		this.PartyListManager  = manager;
		this.PartyListData     = partyListData;
		this.IsNowPartySortie  = isNowSortie;

		// An empty slot (null unit) hides the texture and shows the no-card placeholder instead.
		this.UnitData.UnitIconTexture.gameObject.SetActive( this.PlayerUnitData != null );
		this.UnitData.NoCardDataObj.SetActive( this.PlayerUnitData == null );
		
		// The lists are cleared before being rebuilt, so calling SetUpUnitData again on a reused
		// icon does not pile up entries; the button messages are reread from the select button
		// object.
		this.UnitIconButtonDataList.Clear();
		this.ButtonMessageList.Clear();
		this.ButtonMessageList.AddRange( this.UnitData.UnitSelectButtonObj.GetComponents<UIButtonMessage>() );

		if( this.RefSortieLockObj != null )
		{
			// The lock overlay follows the whole party's sortie state, not the unit's own state.
			this.RefSortieLockObj.SetActive( this.IsNowPartySortie );
		}

		// The gold frame is shown only when this party is not on sortie but the unit belongs to
		// some party with a SortieStatus set. For example, a unit in sortied party A, viewed in
		// idle party B, gets the frame. If B itself is sortied, the lock is shown instead.
		this.IsNowUnitSortie = !this.IsNowPartySortie &&
							   (PlayerUnitData != null && PlayerUnitData.PartyList.Find( data => data.SortieStatus.HasValue == true ) != null);
		if( this.RefSortieUnitIconSprite != null )
		{
			this.RefSortieUnitIconSprite.gameObject.SetActive( this.IsNowUnitSortie );
		}

		this.SettingUnitDataLabel();
		this.SettingEquipmentIcon();
		this.SettingLimitBreakIcon( false );
		this.SettingButtonMessage( "OnUnitSelectButtonClick" , UIButtonMessage.Trigger.OnClick );
		this.SettingIconButton( this.UnitIconButtonDataList );

		// Assets are loaded only for a real unit; empty slots keep the placeholder.
		if( this.PlayerUnitData != null )
		{
			this.SettingUnitAssetBundle( null );
		}
	}

	/// <summary>
	/// ユニットボタンが押された
	/// </summary>
	public void	OnUnitSelectButtonPress()
	{
		this.UnitSelectButtonPress();
	}

	/// <summary>
	/// ユニットボタンがクリック
	/// </summary>
	public void	OnUnitSelectButtonClick()
	{
		// Clicks on an empty slot do nothing.
		if( PlayerUnitData == null )
		{
			return;
		}

		// The scroll view's x plus this party page's x is zero only when the page is centered. For
		// example, -640 + 640 = 0 proceeds, while -600 + 640 = 40 (mid-swipe) is ignored.
		if( Mathf.RoundToInt( this.PartyListManager.GetScrollView().transform.localPosition.x + this.PartyListData.transform.localPosition.x ) != 0 )
		{
			return;
		}

		// The menu is given the unit, its icon texture and this icon's local position.
		this.PartyListManager.OpenUnitMenuWindow( PlayerUnitData , UnitData.UnitIconTexture.mainTexture , base.gameObject.transform.localPosition );
		this.UnitSelectButtonClick();
	}
	
	/// <summary>
	/// サポートユニット数のボタンが押されたら、サポートユニット一覧のダイアログを開く
	/// </summary>
	public void	OnSupportUnitNumButtonClick()
	{
		//ダイアログ用オブジェクトを生成
		GameObject createObj = DRUtility.Instantiate( this.RefSupportUnitPopUpObj , base.gameObject.transform );


		//ダイアログを開く用の設定
		DRPopUpOriginalBox.Settings popupSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		// The popup's panel comes from the freshly instantiated object, and the settings are fully
		// filled before the popup is registered below.
		popupSettings.Panel            = createObj.GetComponent<UIPanel>();
		popupSettings.CenterPanel      = false;
		popupSettings.Location         = new Vector2( 0.0f , 0.0f );
		popupSettings.UseDarkFade      = true;
		popupSettings.PriorityLevel    = DRCommonPopUpUIBase.EPriorityLevel.Game;
		// This callback decides on close whether to leave the scene; see
		// OnCloseSupportUnitPopupDelegate.
		popupSettings.OnCloseDelegate  = this.OnCloseSupportUnitPopupDelegate;


		//ダイアログオブジェクトからスクリプトを取得し、データを送る
		this.SupportUnitPopUp          = createObj.GetComponent<DRSupportUnitPopUp>();
		// The settings are stored on the popup and Initialize runs before DRPopUpUtility.Add, so
		// the popup has its data when it is shown.
		this.SupportUnitPopUp.Settings = popupSettings;
		this.SupportUnitPopUp.Initialize( this.PlayerUnitData , this.SupportSlotList , false );


		//ダイアログを生成
		DRPopUpUtility.Add( popupSettings );
	}

	/// <summary>
	/// ユニットのレベルなどの表示を設定する
	/// </summary>
	private void	SettingUnitDataLabel()
	{
		//スキルレベルの計算
		this.SettingLevelLabel();
		this.SettingSkillLevelLabel();


		//アイコン右下のユニットコスト表示
		int	cost = ( PlayerUnitData != null ) ? PlayerUnitData.TotalCost : 0;
		// An empty slot shows a cost of 0 through the same localized format.
		this.RefCostLabelObj.GetComponent<UILabel>().text = string.Format( Localization.Get( "Formation_Cost" ) , cost.ToString() );
	}

	/// <summary>
	/// 閉じるときにTopシーンに自動遷移する。
	/// もし強制的にTopシーンに戻るのを解除して、ポップアップを閉じる
	/// </summary>
	private void	OnCloseSupportUnitPopupDelegate()
	{
		// Closing does nothing further unless the popup exists and asked to go to support
		// formation.
		if( this.SupportUnitPopUp == null )
		{
			return;
		}
		else if( this.SupportUnitPopUp.IsGoToSupportFormation == false )
		{
			return;
		}

		// This flag picks between the flag-checking scene change and the plain one on the popup's
		// scene-change component.
		if( this.SupportUnitPopUp.IsCheckFormationChange )
		{
			this.SupportUnitPopUp.RefSceneChange.OnFlagCheckSceneChange();
		}
		else
		{
			this.SupportUnitPopUp.RefSceneChange.OnSceneChange();
		}
	}

	/// <summary>
	/// 出撃中かどうかの判定とそれに対する表示
	/// </summary>
	private	void	CheckReturnedUnit()
	{
		// Icons without the lock object or the status sprite skip the check entirely.
		if( this.RefSortieLockObj == null || this.RefSortieStatusIconSprite == null )
		{
			return ;
		}

		// The sprite is only relevant for a real unit in a party that is on sortie.
		if( PlayerUnitData == null || !IsNowPartySortie )
		{
			return ;
		}

		// The return state is read from the inspector-assigned RefPartyListData, not from the
		// PartyListData passed to SetUpUnitData. MakePixelPerfect resizes the sprite to its native
		// size after the swap.
		this.RefSortieStatusIconSprite.spriteName = this.RefPartyListData.IsReturnedParty() ? "Card_Add_GateReturned" : "Card_Add_GateReturning";
		this.RefSortieStatusIconSprite.MakePixelPerfect();
	}
}
