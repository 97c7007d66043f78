/*
 * Drives the horizontally scrolling party pages on the party unit select screen and keeps the cost
 * label, unit selection and formation buttons in step with the page in view. OnStartScene uses the
 * base class to spawn page dots and pick the focus index, lays out and binds the pooled pages,
 * shows the focused party's cost including support units, snaps the view to that page and only
 * then sets IsInitialized. From then on, each Update reads the scroll position into
 * NowFocusPartyListID, shows or hides pages, and does the expensive refresh only when that index
 * differs from LastFocusPartyListID. The dissolve and auto support buttons edit
 * DRTemporaryGameData.SelectPartyUnitData at LastFocusPartyListID and then force the same refresh.
 */
using System;
using System.Collections.Generic;

using DRData;
using UnityEngine;

/// @ingroup Sortie
/// <summary>
/// 編成画面パーティー表示制御クラス
/// </summary>
public class DRSelectPartyListManager : DRSelectPartyListManagerBase
{
#region Value

	/// <summary>
	/// RefCostValueLabel
	/// FormationのCost値を表示するLabel
	/// </summary>
	public UILabel RefCostValueLabel;

	/// <summary>
	/// RefUnitSelectUIManager
	/// 出撃するユニットの選択メニューと制御クラス
	/// </summary>
	public DRUnitSelectUIManager RefUnitSelectUIManager;

	/// <summary>
	/// RefSortButtonManager
	/// ソートボタン制御クラス
	/// </summary>
	public DRSortButtonManager RefSortButtonManager;

	/// <summary>
	/// RefPartyDissolveButtonObj
	/// パーティー解除ボタンオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject RefPartyDissolveButtonObj;
	
	/// <summary>
	/// RefSupportDissolveButtonObj
	/// 助っ人解除ボタンオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject RefSupportDissolveButtonObj;

	/// <summary>
	/// RefAutoSupportFormationButtonObj
	/// 助っ人自動編成ボタンオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject RefAutoSupportFormationButtonObj;

	/// <summary>
	/// IsInitialized
	/// 初期化済みフラグ
	/// </summary>
	private bool IsInitialized;

	/// <summary>
	/// RefPartyList
	/// パーティーデータ表示用リスト
	/// </summary>
	[SerializeField]
	private List<DRSelectPartyListData> RefPartyList = new List<DRSelectPartyListData>( );

#endregion
	
#region UnityMethod

	/// <summary>
	/// Update
	/// 更新処理
	/// </summary>
	private void Update( )
	{
		// Until OnStartScene has finished, and again after OnFinishScene, the per-frame work is
		// skipped, so no page or party list is read while it is being built or torn down.
		if( !IsInitialized ) {
			return;
		}

		// The order matters: RefreshPageUI sets NowFocusPartyListID from the list position,
		// CheckDisplayableParty then sets which pages are active, and UpdatePartyData compares Now
		// against Last to decide whether anything must be redrawn.
		RefreshPageUI( );
		CheckDisplayableParty( );

		UpdatePartyData( );
	}

#endregion
	
#region OriginMethod

	/// <summary>
	/// OnStartScene
	/// シーン開始時のデータ設定
	/// </summary>
	void OnStartScene( ) 
	{
		// 前にフォーカスしていたパーティの番号を初期化
		LastFocusPartyListID = -1;

		// パーティー選択の初期化、初期位置の取得
		int FocusPartyIndex = SettingPartyData( PartyListTypeID.PartyUnitSelect, null, this, null );

		// 編成パーティデータの設定
		InitializeListData( );

		// Viewのクリッピング位置を戻す
		RefScrollListData.ListScrollView.panel.clipOffset = Vector2.zero;
		// Only the x of the clip region is reset to 0, and y, z and w are kept. Together with the
		// zero clip offset above, this puts the view at the first page before RepositionPartyList
		// moves it to the focused one.
		RefScrollListData.ListScrollView.panel.baseClipRegion = new Vector4( 0, RefScrollListData.ListScrollView.panel.baseClipRegion.y, 
		                RefScrollListData.ListScrollView.panel.baseClipRegion.z, RefScrollListData.ListScrollView.panel.baseClipRegion.w );

		// フォーカスされているパーティの情報を暫定データに保存
		DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = PartyOrderedList[FocusPartyIndex];

		// Gathers the filled support slots of every support group of the focused party and skips
		// null slots, so the cost below counts only support units that are actually set.
		List<DRDataPlayerUnitInstance> SupportUnitList = new List<DRDataPlayerUnitInstance>( );
		for( int i = 0 ; i < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[FocusPartyIndex].Count ; ++i ) {
			SupportUnitList.AddRange( DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[FocusPartyIndex][i].SupportUnitList.FindAll
			                          ( unit => null != unit ) );
		}
		// フォーカスされているパーティを単独パーティデータリストから探す
		DRSelectPartyListData SelectPartyListData = RefPartyList.Find( data => data.GetPartyIndex( ) == FocusPartyIndex );
		// パーティのコストを表示
		if( null != SelectPartyListData ) {
			// Uses the page's own unit list when a pooled page currently holds the focused party.
			// When no page holds that index, it falls back to the party data's PlayerUnitList.
			RefreshPartyCost( SelectPartyListData.GetSoloPartyUnitDataList( ), SupportUnitList );
		} else {
			RefreshPartyCost( PartyOrderedList[FocusPartyIndex].PlayerUnitList, SupportUnitList );
		}


		// ビューを位置合わせ
		RepositionPartyList( FocusPartyIndex );

		// LastFocusPartyListID was reset to -1 above, and RefreshPageUI sets Now to 0 or more on
		// the first Update. That difference makes the first UpdatePartyData run in full.
		IsInitialized = true;
	}

	/// <summary>
	/// OnFinishScene
	/// シーン破棄時の処理
	/// </summary>
	void OnFinishScene( )
	{
		// Makes Update return at once, so nothing reads the party data after the scene ends.
		IsInitialized = false;
	}

	/// <summary>
	/// RefreshPartyCost
	/// リフレッシュパーティコスト
	/// 引数のデータをもとにコストを再計算してUI更新を行う
	/// </summary>
	public void RefreshPartyCost( List<DRDataPlayerUnitInstance> partyUnitDataList, List<DRDataPlayerUnitInstance> supportUnitDataList )
	{
		// The cost is the sum of TotalCost over the filled party slots plus Cost over the support
		// units. For example, units of 10 and 12 with one support unit of 8 give 30, which is
		// shown against the player's PartyCostMax.
		int PartyCost = CalculatePartyCost( partyUnitDataList, supportUnitDataList );

		RefCostValueLabel.text = Localization.Format( "Formation_TotalCost_Small_Value", DRCommonUIUtility.GetTotalCostAndMaxCostString( PartyCost, DRDataManager.Instance.UserManager.Player.PartyCostMax ) );
	}

	/// <summary>
	/// RefreshPartyListData
	/// リフレッシュパーティーリストデータ
	/// 出撃ユニットの制限状態などを更新する
	/// </summary>
	public void RefreshPartyListData( )
	{
		// Runs on every pooled page, including pages that show parties other than the focused one,
		// so that unit restrictions set by the current selection appear everywhere.
		for( int i = 0 ; i < RefPartyList.Count ; ++i ) {
			RefPartyList[i].RefreshPartyUnitListOptionData( );
		}
	}

	/// <summary>
	/// RefreshOtherPartyListData
	/// 他のパーティーデータを更新する
	/// </summary>
	/// <param name="partyIndex">Party index.</param>
	public void RefreshOtherPartyListData( int partyIndex )
	{
		// A negative index means that no party is focused yet, as with the -1 initial value.
		if( partyIndex < 0 ) {
			return;
		}

		// Find returns null when no page holds this party index, and then there is nothing to
		// rebuild.
		DRSelectPartyListData partyListData = RefPartyList.Find( data => data.GetPartyIndex( ) == partyIndex );
		if( null == partyListData ) {
			return;
		}
		// Passes the page's own party data back in with the shared UI references. This redraws
		// that page from the current temporary selection data.
		partyListData.SettingPartyData( partyListData.GetSoloPartyData( ), SlideFadeUIData, RefUnitSelectUIManager, 
		                               this, RefSortButtonManager, partyIndex );

	}

	/// <summary>
	/// OnPartyDissolveButtonClick
	/// パーティー解除ボタンを押したときの処理
	/// </summary>
	public void OnPartyDissolveButtonClick( )
	{
		// The popup is created without being added, so that MessageSize can be changed before
		// DRPopUpUtility.Add shows it. The back key maps to Button2, and the callback acts only on
		// Button1.
		DRCommonPopUpMessageBox.Settings settings = DRPopUpUtility.CreateYesNoPopupNotAdd( Localization.Get( "Formation_Party_Dissolve_Title" ), 
		                                                                                   Localization.Get( "Formation_Party_Dissolve_Description" ), 
		                                                                                   OnPartyDissolvePopUpButtonClick,
		                                                                                   null,
		                                                                                   DRCommonPopUpUIBase.EBackKeyButtonType.Button2 );
		settings.MessageSize = 24;
		DRPopUpUtility.Add( settings );
		
	}
	
	/// <summary>
	/// OnSupportDissolveButtonClick
	/// 助っ人解除ボタンを押したときの処理
	/// </summary>
	public void OnSupportDissolveButtonClick( )
	{
		// Built the same way as the party dissolve popup. The confirming callback clears only
		// support slots.
		DRCommonPopUpMessageBox.Settings settings = DRPopUpUtility.CreateYesNoPopupNotAdd( Localization.Get( "Formation_Party_Support_Dissolve_Title" ), 
		                                                                                   Localization.Get( "Formation_Party_Support_Dissolve_Description" ), 
		                                                                                   OnSupportDissolvePopUpButtonClick,
		                                                                                   null,
		                                                                                   DRCommonPopUpUIBase.EBackKeyButtonType.Button2 );
		settings.MessageSize = 24;
		DRPopUpUtility.Add( settings );
	}

	/// <summary>
	/// OnAutoSupportFormationButtonClick
	/// 助っ人自動編成ボタンが押されたときの処理
	/// </summary>
	public void OnAutoSupportFormationButtonClick( )
	{
		// This needs a focused party: LastFocusPartyListID must be a valid index, which holds once
		// UpdatePartyData has run. The auto formation utility takes the party number as 1-based.
		List<DRDataPlayerUnitInstance> PartyUnitDataList = DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[LastFocusPartyListID];

		// 助っ人の自動編成を開始する
		DRSupportUnitUtility.StartAutoFormation( LastFocusPartyListID + 1, PartyUnitDataList );

		// パーティのコスト計算を行い、助っ人の残りコストを求める
		int PartyCost = 0;
		// Starts from the total cost of the regular units, skipping empty slots. Each support pick
		// below receives the running total, so later picks see the cost already used. For example,
		// with a party cost of 40 and a first pick costing 10, the next call gets 50.
		for( int i = 0 ; i < PartyUnitDataList.Count ; ++i ) {
			if( null == PartyUnitDataList[i] ) {
				continue;
			}
			PartyCost += PartyUnitDataList[i].TotalCost;
		}

		// スロットの数だけ処理を行う
		for( int SlotIndex = 0 ; SlotIndex < 3 ; ++SlotIndex ) {
			// 助っ人自動編成を行ったパーティ分の助っ人枠編成を行う
			for( int PartyIndex = 0 ; PartyIndex < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[LastFocusPartyListID].Count ; ++PartyIndex ) {

				// スロットが解放されていない場合は助っ人編成を行わない
				bool IsRelease = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[LastFocusPartyListID][PartyIndex].IsReleaseSlotList[SlotIndex];
				// The loops fill slot-major: slot 0 for every support group, then slot 1, then
				// slot 2. Slots that are not released keep whatever they already held. A null pick
				// adds nothing to the cost.
				if ( IsRelease ) {

					// 選択する助っ人を決定し、コストを追加
					// 助っ人編成情報の更新
					DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[ LastFocusPartyListID ][ PartyIndex ].SupportUnitList[ SlotIndex ]
						= DRSupportUnitUtility.GetAutoSelectUnitData( PartyIndex, PartyCost );
					
					// 選択した助っ人が誰もいなかった場合は助っ人コストを追加しない
					PartyCost += DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[LastFocusPartyListID][PartyIndex].SupportUnitList[SlotIndex] != null ? 
						DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[LastFocusPartyListID][PartyIndex].SupportUnitList[SlotIndex].Cost : 
						0;
				}
			}
		}

		// リストを更新する
		UpdatePartyData( true );
	}

	/// <summary>
	/// ChangeFormationButtonState
	/// ボタンのアクティブ状態を変更
	/// </summary>
	public void ChangeFormationButtonState( )
	{
		// パーティー
		{
			// For the first party (index 0), or a party whose focus data has a sortie status, the
			// button is always enabled. Otherwise it is enabled only if at least one regular slot
			// is empty. The flag and its inverse are both passed to the gray-out helper.
			List<DRDataPlayerUnitInstance> PartyUnitDataList = DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[ LastFocusPartyListID ];
			// パーティーが単独ではなく、出撃中でない場合
			bool 	IsEnable 	= LastFocusPartyListID != 0 &&
									( null == DRTemporaryGameData.SelectPartyUnitData.FocusPartyData ||
									  null == DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.SortieStatus ) ?
									!PartyUnitDataList.TrueForAll( data => null != data ) == true :	// 1つでも空き枠がある
									true;

			// 各ボタンの状態を設定
			DRCommonUIUtility.ChangeButtonGrayOut( IsEnable, !IsEnable, RefPartyDissolveButtonObj );
		}

		// 助っ人
		{
			
			// The support dissolve and auto formation buttons share one flag: they are enabled
			// when any regular slot of the focused party is empty, whatever the party index or
			// sortie status.
			List<DRDataPlayerUnitInstance> PartyUnitDataList = DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[ LastFocusPartyListID ];
			// パーティーに1つでも空き枠がある場合は解除ボタンを押下可能にする
			bool 	IsEnable 		= !PartyUnitDataList.TrueForAll( data => null != data ) == true;

			// 各ボタンの状態を設定
			DRCommonUIUtility.ChangeButtonGrayOut( IsEnable, !IsEnable, RefSupportDissolveButtonObj );
			DRCommonUIUtility.ChangeButtonGrayOut( IsEnable, !IsEnable, RefAutoSupportFormationButtonObj );
		}

	}

#endregion

#region Override

	/// <summary>
	/// OnLeftButtonClick
	/// 左ボタンが押された時のタッチ処理
	/// </summary>
	public override void OnLeftButtonClick( )
	{
		// スライドして次のページに移る時はクリックボタンが押せないようにする
		if( RefScrollListData.ListScrollView.isDragging ) {
			// Taps are ignored while the scroll view is being dragged, so a tap cannot start a
			// second centering during the drag.
			return;
		}

		// 現在表示しているページ番号を取得
		int SelectIndex = RefPartyList.IndexOf( RefUICenterOfChild.centeredObject.GetComponent<DRSelectPartyListData>( ) );

		// 番号を減らし、0以下にった場合はページの最大数にする
		int NewIndex = SelectIndex - 1;
		// This wraps to the last page, for example from index 0 to 2 with three pages. If the
		// centered object is not in RefPartyList, IndexOf returns -1, and -2 also wraps to the
		// last page.
		if( NewIndex < 0 ) {
			NewIndex = RefPartyList.Count - 1;
		}

		RefUICenterOfChild.CenterOn( RefPartyList[NewIndex].transform );
	}
	
	/// <summary>
	/// OnRightButtonClick
	/// 右ボタンが押された時のタッチ処理
	/// </summary>
	public override void OnRightButtonClick( )
	{
		// スライドして次のページに移る時はクリックボタンが押せないようにする
		if( RefScrollListData.ListScrollView.isDragging ) {
			return;
		}

		// 現在表示しているページ番号を取得
		int SelectIndex = RefPartyList.IndexOf( RefUICenterOfChild.centeredObject.GetComponent<DRSelectPartyListData>( ) );

		// 番号を増やし、ページ数と一致してしまっていた場合は最小ページに戻す
		int NewIndex = SelectIndex + 1;
		// This wraps to the first page, for example from 2 to 0 with three pages. An IndexOf
		// result of -1 gives 0.
		if( NewIndex >= RefPartyList.Count ) {
			NewIndex = 0;
		}

		RefUICenterOfChild.CenterOn( RefPartyList[NewIndex].transform );
	}

	/// <summary>
	/// InitializeListData
	/// リストデータの初期化
	/// </summary>
	protected override void InitializeListData( )
	{
		// パーティリスト初期化
		float	MoveX	= 0f;
		// Pages are laid side by side one itemSize apart; with 640 they sit at 0, 640 and 1280. A
		// page whose slot number has no party is deactivated, so three pages with two parties
		// leave the third hidden.
		for( int i = 0 ; i < RefPartyList.Count ; ++i ) {
			bool	IsExist	= i <= ( PartyOrderedList.Count - 1 );
			
			RefPartyList[i].gameObject.transform.localPosition	= new Vector3( MoveX, 0, 0 );
			RefPartyList[i].gameObject.SetActive( IsExist );

			// X位置加算
			MoveX	+= RefScrollListData.WrapContent.itemSize;
		}

		// リスト更新
		if( 0 < PartyOrderedList.Count ) {
			// The wrap list is registered only when there is at least one party.
			// OnPartyElementVisible then binds each visible page to its party index.
			RefScrollListData.RefreshList( DRScrollListData.ListType.Horizontal, PartyOrderedList.Count, OnPartyElementVisible, true );
		}
	}
	
	/// <summary>
	/// OnPartyElementVisible
	/// パーティー要素データが表示されたときに呼ばれる
	/// </summary>
	protected override void OnPartyElementVisible( GameObject elementObject, int wrapIndex, int realIndex )
	{
		// The absolute value folds negative indices from the wrap content onto positive ones, for
		// example -2 to 2.
		realIndex	= Mathf.Abs( realIndex );

		// Elements without a page component are left alone.
		DRSelectPartyListData SelectPartyListData = elementObject.GetComponent<DRSelectPartyListData>( );
		if( null == SelectPartyListData ) {
			return;
		}
		
		// An index past the last party leaves the page with its previous data.
		if( realIndex > PartyOrderedList.Count - 1 ) {
			return;
		}

		SelectPartyListData.SettingPartyData( PartyOrderedList[realIndex], SlideFadeUIData, RefUnitSelectUIManager,
		                                     this, RefSortButtonManager, realIndex );
	}

	/// <summary>
	/// UpdatePartyData
	/// パーティーデータ更新
	/// NGUI上のパーティー情報、及びパーティーリスト（ユニット選択）の情報を更新する
	/// </summary>
	void UpdatePartyData( bool isForceUpdate = false )
	{

		// 未変更の場合は何もしない
		if( NowFocusPartyListID == LastFocusPartyListID && !isForceUpdate ) {
			// Without force, this runs only when the focused page has changed since the last run.
			return;	
		}

		// With no pages there is nothing to show the focus on.
		if( 0 >= RefPartyList.Count ) {
			return;
		}

		// 編成パーティが一つもないだけで1番目のパーティオブジェクトが存在してしまっている
		if( 0 >= PartyOrderedList.Count ) {
			// This guard covers the case where a page object exists but there are no parties to
			// bind to it.
			return;
		}

		// １つ前に表示していた編成パーティを保持
		LastFocusPartyListID = NowFocusPartyListID;

		// 更新されると表示しているパーティをパーティ全表示データリスト内から見つける
		DRSelectPartyListData	UpdatePartyListData	= RefPartyList.Find( data => data.GetPartyIndex( ) == LastFocusPartyListID );
		// LastFocusPartyListID is already updated at this point. If no page holds the index, the
		// refresh is skipped until the focus changes again or a forced update arrives.
		if( null == UpdatePartyListData ) {
			return;
		}

		// NowFocusPartyListID equals LastFocusPartyListID here, so the support units match the
		// page found above.
		List<DRDataPlayerUnitInstance> SupportUnitList = new List<DRDataPlayerUnitInstance>( );
		for( int i = 0 ; i < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[NowFocusPartyListID].Count ; ++i ) {
			SupportUnitList.AddRange( DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[NowFocusPartyListID][i].SupportUnitList.FindAll
			                          ( unit => null != unit ) );
		}

		// パーティーコストをリフレッシュする
		RefreshPartyCost( UpdatePartyListData.GetSoloPartyUnitDataList( ), SupportUnitList );

		// 選択中のパーティーの変更
		RefUnitSelectUIManager.ChangeSelectPartyData( UpdatePartyListData.GetSoloPartyData( ), isForceUpdate );

		// 強制更新の場合は選択中ユニットのステータス情報更新などを行う
		if( isForceUpdate ) {
			// A forced refresh redraws the unit list, the party units and every page, and then
			// rebuilds the focused page last so that it reflects the edits just made.
			RefUnitSelectUIManager.RefreshListUnit( );
			RefUnitSelectUIManager.RefreshPartyUnit( );

			RefreshPartyListData( );

			UpdatePartyListData.SettingPartyData( UpdatePartyListData.GetSoloPartyData( ), SlideFadeUIData, RefUnitSelectUIManager,
			                                     this, RefSortButtonManager, LastFocusPartyListID );
		}

		// ボタンのアクティブ状態を設定
		ChangeFormationButtonState( );

		// 矢印ボタンの飛び移動等を制御
		SetArrowButtonMove( );
	}

	/// <summary>
	/// CheckDisplayableParty
	/// 表示可能なパーティーの確認
	/// </summary>
	protected override void CheckDisplayableParty( )
	{
		// The base call caches the slide transforms read below, so it must run first.
		base.CheckDisplayableParty( );

		// スライド移動が終わっているか
		bool IsParentSlideEnd	= null != RefParentSlideMoveTweenPosition ? 
										!RefParentSlideMoveTweenPosition.enabled && 
										0.0f == ParentSlideMoveObjTransform.localPosition.x :
										true;

		// A slide counts as ended only when its tween is disabled and its x is exactly 0. With no
		// parent tween, the parent side is treated as ended.
		bool IsSlideEnd			= !RefSlideMoveTweenPosition.enabled && 0.0f == SlideMoveObjTransform.localPosition.x;

		// 全パーティの表示確認
		for( int i = 0 ; i < RefPartyList.Count ; ++i ) {
			// The centered page is always active. The other pages become active only after both
			// slides have ended, so they stay hidden while the screen slides in.
			bool IsActive	= RefUICenterOfChild.centeredObject == RefPartyList[i].gameObject 
								|| ( IsParentSlideEnd && IsSlideEnd == true );

			// GameObjectのアクティブが不一致の場合はアクティブ状態を変更する
			if( RefPartyList[i].gameObject.activeSelf != IsActive ) {
				RefPartyList[i].gameObject.SetActive( IsActive );
			}
		}
	}

#endregion

#region Private

	/// <summary>
	/// OnPartyDissolvePopUpButtonClick
	/// パーティ解除ボタンのポップアップが押されたときの処理
	/// </summary>
	private void OnPartyDissolvePopUpButtonClick( DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType )
	{
		// 選択情報を初期化する
		if( buttonType == DRCommonPopUpUIBase.EButtonType.Button1 ) {
			// Button1 confirms. Every regular slot is set to null, but the list keeps its length.
			for( int i = 0 ; i < DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[LastFocusPartyListID].Count ; ++i ) {
				DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[LastFocusPartyListID][i] = null;
			}

			// 助っ人が存在していた場合は解除する
			for( int Index = 0 ; Index < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[LastFocusPartyListID].Count ; ++Index ) {

				// This walks each support group of the focused party.
				for( int i = 0 ; i < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[LastFocusPartyListID][Index].SupportUnitList.Count ; ++i ) {
					bool IsRelease = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[LastFocusPartyListID][Index].IsReleaseSlotList[i];
					// Slots that are not released keep their content. Only released slots are
					// emptied.
					if( ( false == IsRelease ) ) {
						continue;
					}

					DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[LastFocusPartyListID][Index].SupportUnitList[i] = null;
				}
				
			}

			// 所持ユニットのリストを更新する
			UpdatePartyData( true );
		}

		// ポップアップを閉じる
		popupFrame.Close( );
	}
	
	/// <summary>
	/// OnSupportDissolvePopUpButtonClick
	/// 助っ人解除ボタンのポップアップが押されたときの処理
	/// </summary>
	private void OnSupportDissolvePopUpButtonClick( DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType )
	{
		// 選択情報を初期化する
		if( buttonType == DRCommonPopUpUIBase.EButtonType.Button1 ) {

			// This is the same support clearing as in party dissolve, but the regular units are
			// left in place.
			for( int Index = 0 ; Index < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[LastFocusPartyListID].Count ; ++Index ) {

				for( int i = 0 ; i < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[LastFocusPartyListID][Index].SupportUnitList.Count ; ++i ) {
					bool IsRelease = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[LastFocusPartyListID][Index].IsReleaseSlotList[i];
					if( ( false == IsRelease ) ) {
						continue;
					}
					
					DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[LastFocusPartyListID][Index].SupportUnitList[i] = null;
				}

			}
			
			// 所持ユニットのリストを更新する
			UpdatePartyData( true );
		}
		
		// ポップアップを閉じる
		popupFrame.Close( );
	}

#endregion
}
