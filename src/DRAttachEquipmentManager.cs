/*
 * Drives the screen that equips or removes equipment on one unit. At scene start it reads the
 * target unit and the chosen equipment from DRTemporaryGameData, then fills the unit panel, both
 * equipment panels, the button states and the gold cost. The equip button first checks gold and
 * party cost, then asks for confirmation. The remove button asks for confirmation straight away.
 * On Yes, a PutUnitsEquipment request is sent, and its success callback stores the unit the server
 * returns. When the popup closes after a Yes, the panels are rebuilt and the equip effect may
 * play. EquipCommunicationType and ButtonClickType carry the choice from the click handlers to the
 * popup callbacks. Update times long presses and makes a shortage of gold flash.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DRData;

/// ====================================
/// <summary>
/// シーンにアタッチする、本マネージャ.
/// </summary>
/// ====================================
public class DRAttachEquipmentManager : MonoBehaviour
{
	#region MinInner classes

	/// <summary>
	/// 処理タイプ ID.
	/// </summary>
	public enum EquipCommunicationTypeID
	{
		/// <summary>
		/// 装備する.
		/// </summary>
		AttachEquipment,

		/// <summary>
		/// 装備を外す.
		/// </summary>
		DiscardEquipment,
	}

	/// <summary>
	/// ユニットパラメータデータ.
	/// </summary>
	[System.Serializable]
	public class UnitParameterData
	{
		/// <summary>
		/// Lvラベル.
		/// </summary>
		public UILabel		LevelLabel;

		/// <summary>
		/// Hpの値ラベル.
		/// </summary>
		public UILabel		HpValueLabel;

		/// <summary>
		/// 攻撃力の値ラベル.
		/// </summary>
		public UILabel		AttackValueLabel;

		/// <summary>
		/// 回復力の値ラベル.
		/// </summary>
		public UILabel		RecoveryValueLabel;

		/// <summary>
		/// コストの値ラベル.
		/// </summary>
		public UILabel		CostValueLabel;

		/// <summary>
		/// 限界突破スプライト.
		/// </summary>
		public UISprite		LimitBreakSprite;

		/// <summary>
		/// ユニットアイコンテクスチャ.
		/// </summary>
		public UITexture	UnitIconTexture;
	}

	/// <summary>
	/// ボタンデータ.
	/// </summary>
	[System.Serializable]
	public class ButtonData
	{
		/// <summary>
		/// ボタン.
		/// </summary>
		public UIButton		Button;

		/// <summary>
		/// ボタンラベル.
		/// </summary>
		public UILabel		ButtonLabel;
	}

	#endregion MinInner classes

	#region Serialize variables

	/// <summary>
	/// スライドフェードUIデータ.
	/// </summary>
	public DRUIMoveSceneStart			RefSlideFadeUIData;

	/// <summary>
	/// 装備エフェクト演出.
	/// </summary>
	public DRAttachEquipmentEffectManager	RefAttachEquipmentEffectManager;

	/// <summary>
	/// 選択中ユニットパラメータデータ.
	/// </summary>
	public UnitParameterData			RefSelectedUnitParameterData;

	/// <summary>
	/// ユニットに装備中の装備品データ.
	/// </summary>
	public DREquipmentWindowData		RefAttachedEquipmentData;

	/// <summary>
	/// 選択装備品データ.
	/// </summary>
	public DREquipmentWindowData		RefSelectEquipmentData;

	/// <summary>
	/// 装備必要Gラベル.
	/// </summary>
	public UILabel						RefAttachEquipNeedMoneyLabel;

	/// <summary>
	/// 装備ボタンデータ.
	/// </summary>
	public ButtonData					RefEquipButtonData;

	/// <summary>
	/// 装備を外すボタンデータ.
	/// </summary>
	public ButtonData					RefDiscardEquipmentButtonData;

	#endregion Serialize variables

	#region Private variables

	/// <summary>
	/// 長押し解除用の待機時間.
	/// </summary>
	private float						WaitCounter;

	/// <summary>
	/// ボタンを押したフラグ.
	/// Update()で使用する.
	/// </summary>
	private bool						IsWaitStartButtonPress;

	/// <summary>
	/// 選択中ユニットデータ.
	/// </summary>
	private DRData.DRDataPlayerUnitInstance				SelectedUnitData;

	/// <summary>
	/// 選択中装備品データ.
	/// </summary>
	private DRData.DRDataUserEquipment						SelectedEquipmentData;

	/// <summary>
	/// 必要Gの情報.
	/// </summary>
	private int							NeedMoneyValue;

	/// <summary>
	/// Gが足りているか判定.
	/// </summary>
	private bool						IsShortageGold;

	/// <summary>
	/// 確認画面の設定.
	/// </summary>
	private DRCommonPopUpMessageBox.Settings		EquipConfirmationSetting;

	/// <summary>
	/// ポップアップのボタンクリックタイプ.
	/// </summary>
	private DRPopUpUtility.ButtonClickType			ButtonClickType;

	/// <summary>
	/// 通信処理のタイプ.
	/// </summary>
	private EquipCommunicationTypeID					EquipCommunicationType;

	#endregion Private variables

	/// <summary>
	/// 更新.
	/// </summary>
	private void Update()
	{
		// Runs the long-press timer every frame, whether or not a press is active.
		SelectUnitButtonKeepPress();

		// While gold is short, this overrides the red set in SettingNeedMoney with a shared tween
		// color every frame, so the label flashes in step with other shortage labels.
		if (IsShortageGold)
		{
			// 足りていなかったら赤く光らせる.
			RefAttachEquipNeedMoneyLabel.color = DRGlobalCalculateManager.Inst.RefInsufficientMoneySyncTweenColor.value;
		}
	}

	/// <summary>
	/// シーン開始処理.
	/// </summary>
	private void OnStartScene()
	{
		// Clears any press left from before, so the timer starts from zero.
		IsWaitStartButtonPress						= false;
		WaitCounter									= 0f;

		// Order matters. The unit must be loaded before the equipped panel and the buttons read
		// its UserEquipment. The select panel must be filled before SettingNeedMoney reads its
		// equipment. For that reason SettingNeedMoney runs again after the call it already makes
		// inside SettingAttachedEquipmentData.
		SettingSelectedUnitData();
		SettingAttachedEquipmentData();
		SettingSelectEquipmentData();
		SettingButtonData();
		SettingNeedMoney();

		DRTemporaryGameData.FormationEquipmentData.ResetPreviousScrollData();
	}

	/// <summary>
	/// シーン終了処理.
	/// </summary>
	private void OnFinishScene()
	{
		NeedMoneyValue	= 0;
	}

	/// <summary>
	/// 選択中ユニットをクリックしたとき.
	/// </summary>
	public void OnSelectedUnitClick()
	{
		// Clearing the flag on click means a short tap never also reaches the long-press scene
		// change in Update.
		IsWaitStartButtonPress						= false;
		WaitCounter									= 0f;

		// The unit can only be changed once an equipment has been picked. Otherwise the tap does
		// nothing.
		if (DRTemporaryGameData.FormationEquipmentData.SelectEquipmentData != null)
		{
			DRUnitSelectUIUtility.SetUpUnitSelectUI(DRUnitSelectUIUtility.UITypeID.BaseUnitSelect,
															DRUnitSelectUIUtility.SelectTypeID.AttachEquipmentBase,
															"AttachEquipScene",
															"Formation_UnitSelect_Equipment_Unit");
			DRCommonUIUtility.ChangeScene( "UnitSelectScene", RefSlideFadeUIData );
		}
	}

	/// <summary>
	/// 選択中ユニットボタンを押したとき.
	/// </summary>
	public void OnSelectedUnitPress()
	{
		// Starts the timer that SelectUnitButtonKeepPress adds to each frame.
		IsWaitStartButtonPress						= true;
		WaitCounter									= 0f;

		SysGame.Sound.PlaySE( "SE_Cmn_Button_Unit" );
	}

	/// <summary>
	/// 装備ボタンをクリックしたとき.
	/// (装備のみ).
	/// </summary>
	public void OnEquipButtonClick()
	{
		// The request type is stored before the checks, so the popup callbacks see it even when an
		// alert ends the click early.
		EquipCommunicationType				= EquipCommunicationTypeID.AttachEquipment;

		// 所持金が足りていなかったら、アラートポップアップ表示して戻る.
		if (IsShortageGold)
		{
			// Gold is checked before party cost. If both fail, only the gold alert appears.
			string	message	= Localization.Get( "Formation_Equipment_InsufficientGoldPopUp_Message" );
			string	button1	= Localization.Get( "Common_Close" );
			DRPopUpUtility.CreateAlertPopup( string.Empty, message, button1, DRCommonPopUpFrameBase.EButtonStyle.Blue, DRCommonPopUpUIBase.EPriorityLevel.Game, null );
			return;
		}

		// コストオーバーしていたら、アラートポップアップを表示して戻る.
		if (CheckPartyCostOver())
		{
			// A one-button popup, with the back key mapped to the close button.
			var fixSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
			fixSettings.Title = Localization.Get( "Formation_Equipment_PartyCostOverPopUp_Title" );
			fixSettings.Message = Localization.Get( "Formation_Equipment_PartyCostOverPopUp_Message" );
			fixSettings.MessageSize = 23;
			fixSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
			fixSettings.Button1Text = Localization.Get( "Common_Close" );
			fixSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
			fixSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
			DRPopUpUtility.Add(fixSettings);
			return;
		}

		// 「装備しますか？」の確認ポップアップを表示する.
		// 装備中だったら「装備している装備と入れ替えしますか？」の文章.
		string alertMessage = SelectedUnitData.UserEquipment != null ? Localization.Get( "Formation_Equipment_AlreadyEquip" ) : Localization.Get( "Formation_Equipment_Equip_Alert" );
		// Yes and No go to OnEquipConfirmationPopUpClick, and closing goes to
		// OnEquipConfirmationPopUpClose. The settings are kept so the callbacks can close this
		// popup.
		EquipConfirmationSetting = DRPopUpUtility.CreateTowButtonMessageBoxPopup( string.Empty, alertMessage,
															Localization.Get( "Common_Yes" ), Localization.Get( "Common_No" ),
															DRCommonPopUpUIBase.EBackKeyButtonType.Button2,
															DRCommonPopUpUIBase.EPriorityLevel.Game,
															OnEquipConfirmationPopUpClick, OnEquipConfirmationPopUpClose );
		DRPopUpUtility.Add( EquipConfirmationSetting );
	}

	/// <summary>
	/// 装備を外すボタンをクリックしたとき.
	/// </summary>
	public void OnDiscardEquipmentButtonClick()
	{
		// Removing skips the gold and cost checks and goes straight to confirmation.
		EquipCommunicationType				= EquipCommunicationTypeID.DiscardEquipment;

		// 装備を外す.
		string alertMessage = Localization.Get( "Formation_Equipment_Discard" );
		// Uses the same callbacks as equipping. EquipCommunicationType tells them apart.
		EquipConfirmationSetting = DRPopUpUtility.CreateTowButtonMessageBoxPopup( string.Empty, alertMessage,
															Localization.Get( "Common_Yes" ), Localization.Get( "Common_No" ),
															DRCommonPopUpUIBase.EBackKeyButtonType.Button2,
															DRCommonPopUpUIBase.EPriorityLevel.Game,
															OnEquipConfirmationPopUpClick, OnEquipConfirmationPopUpClose );
		DRPopUpUtility.Add( EquipConfirmationSetting );
	}


	/// <summary>
	/// ユニットに装着しているデータの再取得.
	/// </summary>
	public void RefreshAttachedEquipmentData()
	{
		// Called by the effect manager at the end of the fade-in, so the equipped panel refreshes
		// with its tween.
		SettingAttachedEquipmentData(true);
	}

	/// <summary>
	/// ユニットデータの設定.
	/// </summary>
	private void SettingSelectedUnitData()
	{
		// Re-read each time, so after a request this picks up the unit stored by the success
		// callback.
		SelectedUnitData				= DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData;

		if (SelectedUnitData.Level >= SelectedUnitData.LevelMax)
		{
			// Lvの最大値
			RefSelectedUnitParameterData.LevelLabel.text			=  Localization.Get( "Common_Max_Level" );
			// At max level the label shows the max-level text in a pale yellow.
			RefSelectedUnitParameterData.LevelLabel.color			=  new Color(1f, 1f, 0.6f, 1f);
		}
		else
		{
			// Lv
			RefSelectedUnitParameterData.LevelLabel.text			= string.Format( Localization.Get( "Common_Now_Level" ), SelectedUnitData.Level.ToString() );
		}

		RefSelectedUnitParameterData.HpValueLabel.text			= SelectedUnitData.HPWithGrown.ToString();
		RefSelectedUnitParameterData.AttackValueLabel.text		= SelectedUnitData.AttackWithGrown.ToString();
		RefSelectedUnitParameterData.RecoveryValueLabel.text	= SelectedUnitData.RecoveryWithGrown.ToString();
		RefSelectedUnitParameterData.CostValueLabel.text		= SelectedUnitData.Cost.ToString();

		// Plaerユニットアイコンテクスチャの設定.
		DRUtility.AsyncLoadAssetBundle( DRConstant.DetailedAssetBundleType.TexUnitFace, SelectedUnitData.PlayerUnitBase, RefSelectedUnitParameterData.UnitIconTexture );

		// 限界突破アイコン
		bool						isLimitBreak = false;
		int							overRank = 0;
		// Limit break is shown only when the base unit's OverRank is above zero.
		isLimitBreak = SelectedUnitData != null && SelectedUnitData.PlayerUnitBase.OverRank > 0;
		overRank = SelectedUnitData != null ? SelectedUnitData.PlayerUnitBase.OverRank : 0;
		DRCommonUIUtility.LimitBreakIcon( RefSelectedUnitParameterData.LimitBreakSprite, isLimitBreak, overRank, 10 );
	}

	/// <summary>
	/// 装備ボタンデータの設定.
	/// </summary>
	private void SettingButtonData()
	{
		// Equip needs a chosen equipment, and remove needs equipment on the unit.
		RefEquipButtonData.Button.isEnabled					= SelectedEquipmentData != null;
		RefDiscardEquipmentButtonData.Button.isEnabled		= SelectedUnitData.UserEquipment != null;

		// A disabled button's label is drawn at half alpha.
		RefEquipButtonData.ButtonLabel.color				= RefEquipButtonData.Button.isEnabled			? Color.white : new Color(1f, 1f, 1f, 0.5f);
		RefDiscardEquipmentButtonData.ButtonLabel.color		= RefDiscardEquipmentButtonData.Button.isEnabled	? Color.white : new Color(1f, 1f, 1f, 0.5f);
	}

	/// <summary>
	/// ユニット選択画面を長押しで遷移する.
	/// </summary>
	private void SelectUnitButtonKeepPress()
	{
		// With no press active, the counter is held at zero.
		if (IsWaitStartButtonPress == false)
		{
			WaitCounter								= 0f;
			return;
		}

		// Frame time adds up while the press is held. The scene changes only once the total is
		// strictly greater than DRConstant.KeepPressing.
		WaitCounter									+= Time.deltaTime;
		if (DRConstant.KeepPressing < WaitCounter)
		{
			// ユニット詳細シーンへ移動.
			IsWaitStartButtonPress					= false;
			// The flag is cleared first, so the detail scene is requested only once per press.
			DRCommonUIUtility.ChangeUnitDetailScene( "AttachEquipScene", DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData, false );
		}
	}

	/// <summary>
	/// ユニットの装備品データの設定.
	/// </summary>
	private void SettingAttachedEquipmentData(bool isTweenRefresh = false)
	{
		// The equipped panel only offers a click that opens its detail.
		List<DRCommonUIUtility.IconButtonData> buttonDataList = new List<DRCommonUIUtility.IconButtonData>();
		buttonDataList.Add( DRCommonUIUtility.SettingButtonMessageData("OnEquipmentDetailButtonClick", UIButtonMessage.Trigger.OnClick) );

		// 装備品情報を設定する.
		RefAttachedEquipmentData.SettingEquipmentData( SelectedUnitData.UserEquipment, buttonDataList );

		if (isTweenRefresh)
		{
			// The tweened refresh is used after a change. A plain refresh is used at scene start.
			RefAttachedEquipmentData.TweenRefreshEquipmentUI();
		}
		else
		{
			RefAttachedEquipmentData.RefreshEquipmentUI();
		}

		// The needed gold is worked out again whenever the equipped panel changes.
		SettingNeedMoney();
	}

	/// <summary>
	/// 選択した装備品データの設定.
	/// </summary>
	private void SettingSelectEquipmentData(bool isTweenRefresh = false)
	{
		SelectedEquipmentData			= DRTemporaryGameData.FormationEquipmentData.SelectEquipmentData;

		// ボタンのメッセージデータの設定.
		List<DRCommonUIUtility.IconButtonData> buttonDataList = new List<DRCommonUIUtility.IconButtonData>();
		// Both cases add the click handler. A press handler for detail is added only when an
		// equipment is chosen.
		if (SelectedEquipmentData == null)
		{
			buttonDataList.Add( DRCommonUIUtility.SettingButtonMessageData("OnSelectAttachEquipmentButtonClick", UIButtonMessage.Trigger.OnClick) );
		}
		else
		{
			buttonDataList.Add( DRCommonUIUtility.SettingButtonMessageData("OnSelectAttachEquipmentButtonClick", UIButtonMessage.Trigger.OnClick) );
			buttonDataList.Add( DRCommonUIUtility.SettingButtonMessageData("OnEquipmentDetailButtonPress", UIButtonMessage.Trigger.OnPress) );
		}

		// 選択している装備品の情報の設定.
		RefSelectEquipmentData.SettingEquipmentData( SelectedEquipmentData, buttonDataList );

		if (isTweenRefresh)
		{
			RefSelectEquipmentData.TweenRefreshEquipmentUI();
		}
		else
		{
			RefSelectEquipmentData.RefreshEquipmentUI();
		}
	}

	/// <summary>
	/// パーティーコストがオーバーしているかチェック.
	/// </summary>
	/// <returns><c>true</c>, if party cost over was checked, <c>false</c> otherwise.</returns>
	private bool CheckPartyCostOver()
	{
		// Returns true if any party holding the selected unit would go over PartyCostMax. It takes
		// its parties from DRTemporaryGameData when both its party and support lists are
		// non-empty, and from the unit's own PartyList otherwise.
		int		allCost		= 0;
		bool	result		= false;
		bool	isPartyUnit	= false;
		// SupportUnitDataList is indexed with the same i as PartyUnitList, so it needs at least as
		// many entries.
		if( DRTemporaryGameData.SelectPartyUnitData.PartyUnitList.Count > 0 && DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList.Count > 0 )
		{
			for (int i = 0; i < DRTemporaryGameData.SelectPartyUnitData.PartyUnitList.Count; i++)
			{
				allCost		= 0;
				result		= false;
				isPartyUnit	= false;
				// Parties that do not contain the selected unit, matched by ID, are skipped.
				if( DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[i].Find( data => data != null && data.ID == SelectedUnitData.ID ) == null )
				{
					continue;
				}

				// ユニットのコストを取得する.
				for (int j = 0; j < DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[i].Count; j++)
				{
					if( DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[i][j] == null ) continue;

					// ユニットのコストを加算.
					allCost				+= DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[i][j].TotalCost;
				}

				// サポートユニットのコストを取得する.
				for (int j = 0; j < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[i].Count; j++)
				{
					// サポートユニットのコストを加算.
					for (int k = 0; k < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[i][j].SupportUnitList.Count; k++)
					{
						if( DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[i][j].SupportUnitList[k] == null ) continue;

						// サポートユニットのコストを加算.
						allCost		+= DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[i][j].SupportUnitList[k].Cost;

						// 編成画面から遷移してきた場合のみ、同じユニットが装備しても良いか判定したいので、
						// 編成しているユニットと同じユニットが装備する際のコスト判定を行っておく.
						if( SelectedUnitData.ID == DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[i][j].SupportUnitList[k].ID )
						{
							isPartyUnit	= true;
						}
					}
				}

				// イベント演出シーンのユニット選択から遷移しているとき、使用していないユニットなので、
				// 装備している装備品のコストを引き、選択した装備品のコストを足す.
				if( isPartyUnit == false )
				{
					// 装備している装備品コストを引く.
					if( SelectedUnitData.UserEquipment != null )
					{
						// Worked example: party units total 75, supports 10, current equipment
						// cost 5, new equipment cost 12. That gives 75 + 10 - 5 + 12 = 92, which
						// is over a PartyCostMax of 90, so the result is true.
						allCost		-= SelectedUnitData.UserEquipment.MasterEquipMent.Cost;
					}

					// 選択している装備品のコストを足す.
					allCost		+= SelectedEquipmentData.MasterEquipMent.Cost;
				}

				// パーティーコストがオーバーしていたらその時点で処理を抜けます.
				if (allCost > DRData.DRDataManager.Instance.UserManager.Player.PartyCostMax)
				{
					result		= true;
				}

				if( result )
				{
					break;
				}
			}
		}
		else
		{
			// A unit in no party can never cause a cost overrun.
			if( SelectedUnitData.PartyList.Count <= 0 )
			{
				return result;
			}

			for (int i = 0; i < SelectedUnitData.PartyList.Count; i++)
			{
				allCost		= 0;
				// SupportSlots[j] belongs to PlayerUnitList[j]. Only released slots that hold a
				// unit add their cost.
				for (int j = 0; j < SelectedUnitData.PartyList[i].PlayerUnitList.Count; j++)
				{
					// ユニットのコストを加算.
					allCost		+= SelectedUnitData.PartyList[i].PlayerUnitList[j].TotalCost;

					// サポートユニットのコストを加算.
					for (int k = 0; k < SelectedUnitData.PartyList[i].SupportSlots[j].Count; k++)
					{
						if( SelectedUnitData.PartyList[i].SupportSlots[j][k].IsReleased == false )
						{
							continue;
						}

						if( SelectedUnitData.PartyList[i].SupportSlots[j][k].DBData.PlayerUnit == null )
						{
							continue;
						}

						// サポートユニットのコストを加算.
						allCost		+= SelectedUnitData.PartyList[i].SupportSlots[j][k].DBData.PlayerUnit.Cost;

						// 編成画面から遷移してきた場合のみ、同じユニットが装備しても良いか判定したいので、
						// 編成しているユニットと同じユニットが装備する際のコスト判定を行っておく.
						if( SelectedUnitData.ID == SelectedUnitData.PartyList[i].SupportSlots[j][k].DBData.PlayerUnit.ID )
						{
							isPartyUnit	= true;
						}
					}
				}

				// イベント演出シーンのユニット選択から遷移しているとき、使用していないユニットなので、
				// 装備している装備品のコストを引き、選択した装備品のコストを足す.
				if( isPartyUnit == false )
				{
					// 装備している装備品コストを引く.
					if( SelectedUnitData.UserEquipment != null )
					{
						allCost		-= SelectedUnitData.UserEquipment.MasterEquipMent.Cost;
					}

					// 選択している装備品のコストを足す.
					allCost		+= SelectedEquipmentData.MasterEquipMent.Cost;
				}

				// パーティーコストがオーバーしていたらその時点で処理を抜けます.
				if (allCost > DRData.DRDataManager.Instance.UserManager.Player.PartyCostMax)
				{
					result		= true;
				}

				if (result)
				{
					break;
				}
			}
		}

		return result;
	}

	/// <summary>
	/// 装備確認ポップアップでボタンをクリックしたとき.
	/// </summary>
	/// <param name="popupBox">Popup box.</param>
	/// <param name="buttonType">Button type.</param>
	private void OnEquipConfirmationPopUpClick(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		// On Yes the popup stays open. The success and fatal-error callbacks close it after the
		// request.
		switch (buttonType)
		{
			// Yes
			case DRCommonPopUpUIBase.EButtonType.Button1:
				// Recorded so the close handler knows a request was made.
				ButtonClickType											= DRPopUpUtility.ButtonClickType.Button1Click;
				var cmd =  DRCommunicationManager.StartCommunication( DRConstant.ECommunicationType.PutUnitsEquipment, false, false ) as DRPutUnitsEquipmentNetworkCtrl;

				// リクエストのイベント設定.
				DRNetworkEvent<DRDataPlayerUnitInstance>	networkEvent	= new DRNetworkEvent<DRDataPlayerUnitInstance>();


				// リクエストの設定.
				switch( EquipCommunicationType )
				{
					// 装備する.
					case EquipCommunicationTypeID.AttachEquipment:
						networkEvent.OnSuccess				= OnSuccessEquip;
						networkEvent.OnCloseFatalPopUp		= OnCloseFatalErrorPopUp;

						cmd.Init(SelectedUnitData.ID, SelectedEquipmentData.ID, networkEvent);
						break;

					// 装備を外す.
					case EquipCommunicationTypeID.DiscardEquipment:
						networkEvent.OnSuccess				= OnSuccessDiscardEquipment;
						networkEvent.OnCloseFatalPopUp		= OnCloseFatalErrorPopUp;

						// A null equipment ID asks the server to remove the unit's equipment.
						cmd.Init(SelectedUnitData.ID, null, networkEvent);
						break;
				}

				break;

			// No
			case DRCommonPopUpUIBase.EButtonType.Button2:
				ButtonClickType											= DRPopUpUtility.ButtonClickType.Button2Click;
				// No closes at once. The close handler then sees Button2Click and does nothing.
				DRPopUpUtility.Close( EquipConfirmationSetting );
				break;
		}
	}

	/// <summary>
	/// 確認ポップアップ終了時処理.
	/// </summary>
	private void OnEquipConfirmationPopUpClose()
	{
		// Any close except one following Yes leaves the screen unchanged.
		if (ButtonClickType != DRPopUpUtility.ButtonClickType.Button1Click)
		{
			return;
		}

		// 装備したユニットのデータを再取得.
		SettingSelectedUnitData();

		switch( EquipCommunicationType )
		{
			// 装備する.
			case EquipCommunicationTypeID.AttachEquipment:
				// 装備移動の演出
				RefAttachEquipmentEffectManager.StartAttachEffect(RefSelectEquipmentData.RefEquipmentParameterData.EquipmentIconTexture, this);
				// The equipped panel is not refreshed here. The effect refreshes it at the end of
				// its fade-in.
				SettingSelectEquipmentData(true);
				break;

			// 装備を外す.
			case EquipCommunicationTypeID.DiscardEquipment:
				// For a removal there is no effect, so the equipped panel refreshes at once.
				SettingAttachedEquipmentData(true);
				break;
		}

		// Buttons follow the new state, so equip turns off once the selection is cleared.
		SettingButtonData();
	}

	/// <summary>
	/// 付け替え成功時の処理.
	/// </summary>
	/// <param name="unitData"></param>
	private void OnSuccessEquip(DRData.DRDataPlayerUnitInstance unitData)
	{
		// The unit returned by the server replaces the stored one, and the chosen equipment is
		// dropped so the select panel comes back empty.
		DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData = unitData;
		DRTemporaryGameData.FormationEquipmentData.ResetSelectEquipmentData();

		DRPopUpUtility.Close( EquipConfirmationSetting );
	}

	private void OnSuccessDiscardEquipment(DRData.DRDataPlayerUnitInstance unitData)
	{
		// Removal keeps the chosen equipment, so it can still be equipped afterwards.
		DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData = unitData;
		DRPopUpUtility.Close( EquipConfirmationSetting );
		SysGame.Sound.PlaySE( "SE_Cmn_Delete_Equip" );
	}

	private void OnCloseFatalErrorPopUp()
	{
		DRPopUpUtility.Close( EquipConfirmationSetting );
	}

	/// <summary>
	/// 必要Gの設定処理.
	/// </summary>
	private void SettingNeedMoney()
	{
		// The cost is the EquippingCost of the equipment in the select panel, or 0 with none
		// chosen.
		NeedMoneyValue											= RefSelectEquipmentData.GetEquipmentData() != null ? RefSelectEquipmentData.GetEquipmentData().MasterEquipMent.EquippingCost : 0;

		// Resets the label first, so a previous shortage color does not carry over.
		RefAttachEquipNeedMoneyLabel.color						= Color.white;
		RefAttachEquipNeedMoneyLabel.alpha						= 1f;
		RefAttachEquipNeedMoneyLabel.text						= NeedMoneyValue.ToString();

		// For example, a cost of 1500 with 1200 gold sets the shortage. A cost equal to the gold
		// does not.
		IsShortageGold											= NeedMoneyValue > DRData.DRDataManager.Instance.EconomyManager.Gold;
		if (IsShortageGold && RefSelectEquipmentData.GetEquipmentData() != null)
		{
			RefAttachEquipNeedMoneyLabel.color					= new Color(1f, 0f, 0f, 1f);
		}
	}
}
