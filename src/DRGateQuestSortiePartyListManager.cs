/*
 * Controls a collapsible, horizontally scrolling strip of dispatch-party slots on quest screens.
 * On scene start it restores the open or closed state from DRPlayerPrefs, using a key chosen by
 * SaveType, and lays out the part-count dots. It then fills the slots from the parties that have a
 * sortie status. The open and close buttons tween the window and save the new state, and IsTween
 * blocks further clicks until the tween's finish handler runs. The class also creates the gate
 * reward popup after a return from battle, and an alert when any dispatched party is past its
 * feedback time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DRData;

/// <summary>
/// ゲート用派遣パーティリスト複数管理クラス.
/// </summary>
public class DRGateQuestSortiePartyListManager : MonoBehaviour
{
	//==============================================================
	/// <summary>
	/// リストの開閉状態の保存タイプ.
	/// </summary>
	public enum ListOpenSaveType
	{
		/// <summary> メインクエスト. </summary>
		MainQuest = 0,
		/// <summary> スペシャルクエスト. </summary>
		SpecialQuest = 1,
		/// <summary> ゲートクエスト. </summary>
		GateQuest = 2,
		/// <summary> 依頼画面. </summary>
		QuestSelect,
	}

	//==============================================================
	/// <summary>
	/// 初期から開いた状態にするか.
	/// </summary>
	[SerializeField]
	bool	IsDefaultOpen = false;

	/// <summary>
	/// リストの開閉状態の保存タイプ.
	/// </summary>
	[SerializeField]
	ListOpenSaveType	SaveType;

	/// <summary>
	/// ウィンドウのトゥイーンポジションクラス.
	/// </summary>
	[SerializeField]
	TweenPosition RefWindowTweenPosition;
	
	/// <summary>
	/// ゲート派遣スロットデータクラスリスト.
	/// </summary>
	[SerializeField]
	List<DRSortiePartySlotData> RefSortiePartySlotDataList = new List<DRSortiePartySlotData>();

	//* generateするゲート派遣スロットデータのプレハブ
	/// <summary>
	/// ゲート派遣スロットデータ．
	/// </summary>
	[SerializeField]
	DRSortiePartySlotData RefSortiePartySlotData;

	/// <summary>
	/// クエスト終了時の強制帰還分のスロットを増やす数値ポップアップを生成する.
	/// </summary>
	[SerializeField]
	bool	IsCreateReturnPartyReportPopUp = false;

	//=====================================================================
	/// <summary>
	/// パーティ出撃状況アイコンの配列.
	/// </summary>
	[SerializeField]
	List<UISprite> RefSortiePartySlotPointSpriteList = new List<UISprite>();

	/// <summary>
	/// パーティ出撃状況アイコンの配列.
	/// </summary>
	[SerializeField]
	List<UISprite> RefSortieStatusSpriteList = new List<UISprite>();

	/// <summary>
	/// タイトルラベルクラス
	/// </summary>
	[SerializeField]
	UILabel	RefTitleLabel;
	
	/// <summary>
	/// 出撃状況表示オブジェクト.
	/// </summary>
	[SerializeField]
	GameObject	RefStatusDataObj;

	/// <summary>
	/// 分割するパーティの配置場所.
	/// </summary>
	[SerializeField]
	Transform	RefListTransform;

	/// <summary>
	/// 開くボタンオブジェクト.
	/// </summary>
	[SerializeField]
	GameObject	RefOpenButtonObj;

	/// <summary>
	/// 閉じるボタンオブジェクト.
	/// </summary>
	[SerializeField]
	GameObject	RefCloseButtonObj;

	/// <summary>
	/// クエスト報酬取得処理のポップアップ.
	/// </summary>
	[SerializeField]
	GameObject	RefGateQuestRewardPopUpObj;

	/// <summary>
	/// ゲートで帰還済みトゥイン用のスケールクラス.
	/// </summary>
	[SerializeField]
	TweenScale RefReturnedTweenScale;
	//=====================================================================
	/// <summary>
	/// スクロールリストデータ.
	/// </summary>
	[SerializeField]
	DRScrollListData	RefScrollListData;

	/// <summary>
	/// 息で使用するポップアップ用設定クラス.
	/// </summary>
	DRPopUpOriginalBox.Settings	PopUpSetting;
	//=====================================================================
	//パーティのアイコンの間隔
	float SlotWidthInterval = 119.0f;
	//一番端数の中移動後のパーティの中央の位置
	float MaxSlotWidthInterval = 238.0f;

	/// <summary>
	/// The x spacing used when placing the per-slot sortie status icons.
	/// </summary>
	float SortieStatusIconWidthInterval = 38.0f;		// 派遣パーティ状態アイコンの幅スパン.

	/// <summary>
	/// The x spacing between the part-count dot icons.
	/// </summary>
	float SortiePartySlotPointIconWidthInterval = 19.0f;		// 派遣パーティポイントアイコンの幅スパン.

	//リストが閉じている時の座標
	Vector3 ClosePosition = new Vector3( 0.0f, -89.0f, 0.0f );

	// 現在派遣中のパーティ数のデータ配列.
	List<DRData.DRDataParty> NowSortiePartyList	= new List<DRData.DRDataParty>();

	// トゥイン再生中かどうか.
	bool IsTween	= false;

	//=====================================================================
	/// <summary>
	/// スクロールさせるためにドラッグ通知処理登録.
	/// </summary>
	void OnEnable()
	{
		// Registered on enable and removed on disable, so dragging only reaches the list while
		// this object is active.
		RefScrollListData.AddDragNotification();
	}

	/// <summary>
	/// スクロールさせるためにドラッグ通知処理除去.
	/// </summary>
	void OnDisable()
	{
		RefScrollListData.RemoveDragNotification();
	}

	//=====================================================================
	//* public
	/// <summary>
	/// シーン開始時の処理
	/// </summary>
	private void OnStartScene()
	{
		// トゥイン無効.
		IsTween = false;

		//* リストの開閉状態の登録確認
		string saveKey = GetOpenSaveKeyString();
		// On first use, the default is written under the key, so the saved string can always be
		// parsed afterwards. TryParse overwrites isOpen and gives false if the stored text is not
		// a boolean.
		bool isOpen = IsDefaultOpen;
		if( DRPlayerPrefs.HasKey( saveKey ) == false )
		{
			DRPlayerPrefs.SetString( saveKey, IsDefaultOpen.ToString() );
		}
		bool.TryParse( DRPlayerPrefs.GetString( saveKey ), out isOpen );

		// パーティリストの表示非表示の制御.
		if( isOpen )
		{
			// The finish handler is called directly to set the buttons without animating, and the
			// window snaps to its final position.
			FinishedOpenTween();
			RefWindowTweenPosition.transform.localPosition = Vector3.zero;
		}
		else
		{
			FinishedCloseTween();
			RefWindowTweenPosition.transform.localPosition = ClosePosition;
		}

		//ステータスアイコンの表示のoff
		for( int i = 0; i < RefSortieStatusSpriteList.Count; i++ )
		{
			// All status icons start hidden. Slot setup in OnSortiePartySlotElementVisible
			// receives the icon for each visible slot.
			RefSortieStatusSpriteList[i].gameObject.SetActive( false );
		}

		// 派遣パーティのスロットアイコンを生成する.
		CreateSortiePartsIcon();

		// リストデータの初期化を行う.
		InitializeListData();
	}

	/// <summary>
	/// 派遣パーティリスト更新処理.
	/// </summary>
	public void RefreshSortiePartySlotData()
	{
		// リストデータの初期化を行う.
		InitializeListData();
	}

	/// <summary>
	/// ゲート帰還済み時のトゥイン設定座標を取得する.
	/// </summary>
	/// <returns> 派遣PartyのScale. </returns>
	public Vector3 GetReturnedTweenScale()
	{
		// Returns the scale currently held by the returned-party tween.
		return RefReturnedTweenScale.value;
	}

	/// <summary>
	/// クエスト成功ポップアップ作成処理.
	/// </summary>
	/// <returns> 生成成功したらtrue. </returns>
	public bool CreateBattleClearPartySortieGateQuestRewardPopUp()
	{
		// 前回のシーンの確認.
		if( DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "BattleScene" &&
			DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "BattleResultFriendScene" ) return false;

		// プレイヤー情報がなかったら生成しない.
		if( DRDataManager.Instance.QuestManager.PlayerCurrentQuest == null || DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Group.Type != DRData.EQuestType.Gate ) return false;

		// 出撃状態がnullで終了する.
		if( !DRDataManager.Instance.UnitManager.PlayerMainParty.SortieStatus.HasValue )
		{
			// A main party without a sortie status has nothing to report. This check also ensures
			// FeedbackScheduledTime.Value is read only for a dispatched party.
			return false;
		}

		// 結果未取得ポップアップ生成も併用で締め切り時間を過ぎていないか.
		bool isLimitTime = DRCommonUIUtility.CheckLimitTime( DRServerTime.Time, DRDataManager.Instance.UnitManager.PlayerMainParty.FeedbackScheduledTime.Value );

		// 報酬ポップアップ.
		GameObject instantiateObj = DRUtility.Instantiate( RefGateQuestRewardPopUpObj, this.gameObject.transform );

		// 設定.
		PopUpSetting = DRPopUpUtility.GetDefaultOriginalPopupSettings();

		// PopUp.
		DRSortieGateQuestRewardPopUp TempGateQuestRewardPopUp	= instantiateObj.GetComponent<DRSortieGateQuestRewardPopUp>();
		// The close handler reads IsGetResultData from the popup. If rewards were collected it
		// moves to BattleResultScene; otherwise it refreshes the slots to show the party's new
		// state.
		DRCommonPopUpUIBase.OnCloseDelegateType popUpCloseProc	= () =>
		{
			// 報酬取得処理を行ったPopUpだった場合は、バトルリザルトシーンに遷移.
			if( TempGateQuestRewardPopUp.IsGetResultData )
			{
				DRCommonUIUtility.ChangeScene( "BattleResultScene" );
			}
			else
			{
				// ゲート報酬ポップアップクローズ時。表示内容を更新.
				RefreshSortiePartySlotData();
			}
		};

		// The popup uses the instantiated prefab's own panel, is not centered, and is placed 15
		// units up.
		PopUpSetting.Panel				= instantiateObj.GetComponent<UIPanel>();
		PopUpSetting.CenterPanel		= false;
		PopUpSetting.Location			= new Vector2( 0, 15 );
		PopUpSetting.OnCloseDelegate	= popUpCloseProc;
		TempGateQuestRewardPopUp.Settings	= PopUpSetting;

		// クエスト報酬取得初期化処理.
		TempGateQuestRewardPopUp.SettingGateQuestRewardCondition( DRDataManager.Instance.UnitManager.PlayerMainParty, isLimitTime );

		// POPUPコンテンツのセット.
		DRPopUpUtility.Add( PopUpSetting );

		// Returns true only after the popup is added. Each earlier exit returns false, so the
		// caller knows whether a popup is showing.
		return true;
	}

	/// <summary>
	/// 強制帰還レポートポップアップ生成処理.
	/// </summary>
	/// <returns> 生成したらtrue. </returns>
	public bool CreateReturnPartyReportPopUp()
	{
		// 生成設定がオフの時は生成しないで終了.
		if( !IsCreateReturnPartyReportPopUp ) return false;
		
		// 派遣状態になっている全パーティを照らし合わせてフィードバック時間を超えているパーティがあるか.
		List<DRData.DRDataParty> sortieResultList = new List<DRData.DRDataParty>(
			DRDataManager.Instance.UnitManager.PlayerPartyOrderedList.FindAll(
				( data ) =>
				{
					// 派遣状態のパーティを探す.
					return ( data.SortieStatus.HasValue && ( DRCommonUIUtility.CheckLimitTime( DRServerTime.Time, data.FeedbackScheduledTime.Value ) == true ) );
				}
			)
		);

		// 派遣したパーティがなかったら生成しないで終了.
		if( sortieResultList == null || sortieResultList.Count <= 0 ) return false;

		// 基底ポップアップ生成.
		DRPopUpUtility.CreateAlertPopup( string.Empty, 30, Localization.Get( "Quest_Gate_Return_Report_Message" ), 25, Localization.Get( "Common_Ok" ), DRCommonPopUpFrameBase.EButtonStyle.Green, DRCommonPopUpUIBase.EPriorityLevel.Game );
		// One alert covers every overdue party, whether there is one or many.
		return true;
	}

	/// <summary>
	/// 開くボタンを押した時のイベントハンドラー
	/// </summary>
	public void OnOpenButtonClick()
	{
		// トゥイン中なら処理しないで終了.
		if( IsTween ) return;
		// IsTween is cleared in FinishedOpenTween, which the tween calls by name when it ends.
		IsTween = true;

		// トゥイン再生処理登録.
		DRCommonUIUtility.PlayTweenPosition( RefWindowTweenPosition,
												0.0f,
												ClosePosition,
												Vector3.zero,
												this.gameObject,
												"FinishedOpenTween" );

		// 開けたという情報保持.
		DRPlayerPrefs.SetString( GetOpenSaveKeyString(), bool.TrueString );

		// アイコン配置数分派遣スロットが配置できるのかを確認.
		// 表示枚数以上の場合はスクロールを中央からにして見やすくしておく.
		if( DRDataManager.Instance.UnitManager.PartySortieCountMyMax >= 5 )
		{
			// With five or more slots, the scroll bar resets to 0 so the strip starts at its first
			// position.
			RefScrollListData.ListScrollBar.value = 0.0f;
		}
	}
	
	/// <summary>
	/// 閉じるボタンを押した時のイベントハンドラー
	/// </summary>
	public void OnCloseButtonClick()
	{
		// トゥイン中なら処理しないで終了.
		if( IsTween ) return;
		// IsTween is cleared in FinishedCloseTween when the tween ends.
		IsTween = true;

		// トゥイン再生処理登録.
		DRCommonUIUtility.PlayTweenPosition( RefWindowTweenPosition,
												0.0f,
												Vector3.zero,
												ClosePosition,
												this.gameObject,
												"FinishedCloseTween" );

		// 閉じたという情報保持.
		DRPlayerPrefs.SetString( GetOpenSaveKeyString(), bool.FalseString );
	}

	//=====================================================================
	//* private
	/// <summary>
	/// リストデータを初期化する
	/// </summary>
	private void InitializeListData()
	{
		// 表示する派遣パーティの枚数を確定させる.
		int activeSlotCount = DRDataManager.Instance.UnitManager.PartySortieCountMyMax;

		//* リストデータの生成
		float generatePosX = 0.0f;
		// Status icons advance by 38 while slots advance by the wrap item size, so the two rows
		// use different spacing.
		float generateStateIconPosX = 0.0f;

		//現在派遣中のデータの格納.
		NowSortiePartyList = new List<DRData.DRDataParty>( DRDataManager.Instance.UnitManager.PlayerPartyOrderedList.FindAll(
			( data ) =>
			{
				// A party counts as dispatched when its SortieStatus has a value. Order follows
				// PlayerPartyOrderedList.
				return ( data.SortieStatus.HasValue == true );
			}
		) );

		for( int i = 0; i < RefSortiePartySlotDataList.Count; i++ )
		{
			// Slots below the player's dispatch maximum are shown. For example, with a maximum of
			// 3, slots 0 to 2 are active and the rest hidden.
			bool active = i <= activeSlotCount - 1;
			RefSortiePartySlotDataList[i].gameObject.transform.localPosition = new Vector3( generatePosX, 0.0f, 0.0f );
			RefSortiePartySlotDataList[i].gameObject.SetActive( active );

			// 派遣状態の表示を指定すっとの座標に移動させる.
			UISprite refSortieIcon	= i < RefSortieStatusSpriteList.Count ? RefSortieStatusSpriteList[ i ] : null ;
			if( refSortieIcon != null )
			{
				// Status icons sit at z −10, which places them in front of the slot row.
				refSortieIcon.transform.localPosition = new Vector3( generateStateIconPosX, 0.0f, -10.0f );
			}

			generatePosX += RefScrollListData.WrapContent.itemSize;
			generateStateIconPosX += SortieStatusIconWidthInterval;
		}

		// The list is rebuilt only when at least one slot is allowed. With zero slots, the wrap
		// content keeps its previous count.
		if( activeSlotCount > 0 )
		{
			// 要素数のアップデートをこのタイミングでしておく.
			RefScrollListData.RefreshList( DRScrollListData.ListType.Horizontal, activeSlotCount, OnSortiePartySlotElementVisible, true );
		}

		//タイトルの表示テキストの更新
		RefTitleLabel.text = Localization.Format( "Quest_Gate_Possible_Party_Num", ( activeSlotCount - NowSortiePartyList.Count ).ToString(), activeSlotCount.ToString() );

		//アイコンが五枚以上出ている時はスクロール位置を0にする
		if( activeSlotCount >= 5 ) 
		{
			// Same reset as in OnOpenButtonClick, applied whenever the list is rebuilt.
			RefScrollListData.ListScrollBar.value = 0.0f;
		}

		// 生成したパーティの数に応じてスクロールの制限をかける.
		RefScrollListData.ListScrollView.enabled = activeSlotCount > 5;

		//各ゲート派遣スロットデータの配置オブジェクトを初期配置する.
		RefScrollListData.ListScrollView.transform.localPosition = Vector3.zero;
		// Resets the scroll view offset and panel clipping, so a rebuilt list does not keep an old
		// scroll position.
		RefScrollListData.ListScrollView.panel.clipOffset = Vector2.zero;

		// 5枚以上の時は左端から表示する、未満の場合は中央に配置.
		float scrollStartWidth = activeSlotCount >= 5 ? -MaxSlotWidthInterval : -( ( activeSlotCount - 1 ) * ( SlotWidthInterval / 2.0f ) );
		RefScrollListData.WrapContent.transform.localPosition = new Vector3( scrollStartWidth, 0.0f, 0.0f );

		// 生成したオブジェクトの再配置.
		RefScrollListData.WrapContent.WrapContent();
	}

	/// <summary>
	/// 派遣パーティスロット要素表示用イベントハンドラー.
	/// </summary>
	/// <param name="elementObject"> 生成オブジェクト. </param>
	/// <param name="wrapIndex"> 格納インデックス番号. </param>
	/// <param name="realIndex"> 実数値. </param>
	void OnSortiePartySlotElementVisible( GameObject elementObject, int wrapIndex, int realIndex )
	{
		// Negative indices are ignored, so after this check realIndex is 0 or more.
		if( realIndex < 0 ) return;
		realIndex = Mathf.Abs( realIndex );

		DRSortiePartySlotData refSlotData	= elementObject.GetComponent<DRSortiePartySlotData>();
		if( refSlotData == null ) return;

		// 派遣枠数内かどうかを確認.
		int activeSlotCount = DRDataManager.Instance.UnitManager.PartySortieCountMyMax;
		// Skips elements beyond the dispatch maximum, which the wrap content may still report.
		if( realIndex > activeSlotCount - 1 ) return;

		// 派遣状態のアイコン表示.
		UISprite refSortieIcon	= realIndex < RefSortieStatusSpriteList.Count ? RefSortieStatusSpriteList[ realIndex ] : null ;

		// 現在派遣中のパーティの数のところまではパーティをセットして表示する.
		if( realIndex <= NowSortiePartyList.Count - 1 )
		{
			// パーティデータを現在派遣中のパーティから設定.
			refSlotData.SetUpUnitData( NowSortiePartyList[ realIndex ], null, this, refSortieIcon );
		}
		else
		{
			// パーティデータがnullだったらパーティがない状態で作成.
			refSlotData.SetUpUnitData( null, null, this, refSortieIcon );
		}
	}

	/// <summary>
	/// 歪みを発生させたゲートを見つけるための出撃マークを生成する
	/// </summary>
	private void CreateSortiePartsIcon()
	{
		// 規定値が生成最大値を超えたら調整する.
		int activeIconCount = DRDataManager.Instance.ParameterManager.UserParameters.SortieNumberUpRequirePartsCount;
		// The required parts count is clamped to the number of dot sprites, so it can never index
		// past the list.
		activeIconCount = activeIconCount > RefSortiePartySlotPointSpriteList.Count ? RefSortiePartySlotPointSpriteList.Count : activeIconCount;

		float generatePosX = 0.0f;
		for( int i = 0; i < RefSortiePartySlotPointSpriteList.Count; i++ )
		{
			// Hidden dots are skipped and do not advance the x position, so the visible dots stay
			// contiguous.
			bool active = i < activeIconCount;
			RefSortiePartySlotPointSpriteList[i].gameObject.SetActive( active );
			if( !active ) continue;

			RefSortiePartySlotPointSpriteList[i].transform.localPosition = new Vector3( generatePosX, 0.0f, 0.0f );
			generatePosX += SortiePartySlotPointIconWidthInterval;				// 	アイコン配置スパンを分だけ位置移動させる.
			// アイコンの状態の設定.
			RefSortiePartySlotPointSpriteList[i].spriteName = ( i < DRDataManager.Instance.EconomyManager.SortieNumberParts ? "Card_Gate_Dot02" : "Card_Gate_Dot01" );
		}
	}

	/// <summary>
	/// 開くトゥインが終了した時のイベントハンドラー
	/// </summary>
	void FinishedOpenTween()
	{
		// トゥイン状態を無効にする.
		IsTween	= false;

		// ボタン表示の変更.
		RefOpenButtonObj.SetActive( false );
		// When open, the list replaces the compact status display. FinishedCloseTween reverses
		// each of these settings.
		RefCloseButtonObj.SetActive( true );

		// 出撃数情報データ非表示.
		RefStatusDataObj.SetActive( false );
	}

	/// <summary>
	/// 閉じるトゥインが終了した時のイベントハンドラー.
	/// </summary>
	void FinishedCloseTween()
	{
		// トゥイン状態を無効にする.
		IsTween	= false;

		// ボタン表示の変更.
		RefOpenButtonObj.SetActive( true );
		RefCloseButtonObj.SetActive( false );

		// 出撃数表示.
		RefStatusDataObj.SetActive( true );
	}

	/// <summary>
	/// 開いているリストかどうかを記録しているキーを取得する処理
	/// 依頼選択時と.
	/// </summary>
	/// <returns>クエストで選択している場所に応じたキー文字列</returns>
	private string GetOpenSaveKeyString()
	{
		// The key stays empty unless a case below assigns one.
		string	saveKey	= string.Empty;
		switch( SaveType )
		{
		case ListOpenSaveType.MainQuest:
			saveKey = DRCommonUIUtility.MainQuestSortiePartyListOpenSaveKey;
			break;

		case ListOpenSaveType.SpecialQuest:
			saveKey = DRCommonUIUtility.SpecialQuestSortiePartyListOpenSaveKey;
			break;
			
		case ListOpenSaveType.GateQuest:
			saveKey = DRCommonUIUtility.GateQuestSortiePartyListOpenSaveKey;
			break;

		// クエスト開始時.
		case ListOpenSaveType.QuestSelect:
			// そのシーンの依頼タイプに応じてキーを決める.
			switch( DRTemporaryGameData.DRQuestSelectData.SelectQuestGroupData.Type )
			{
				case DRData.EQuestType.Main:
					saveKey = DRCommonUIUtility.MainQuestSortiePartyListOpenSaveKey;
					break;
				
				case DRData.EQuestType.Special:
					saveKey = DRCommonUIUtility.SpecialQuestSortiePartyListOpenSaveKey;
					break;
					
				case DRData.EQuestType.Gate:
					saveKey = DRCommonUIUtility.GateQuestSortiePartyListOpenSaveKey;
					break;
			}
			break;
		}
		return saveKey;
	}
}
