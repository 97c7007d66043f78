/*
 * Drives the horizontally scrolling party carousel on the quest or dungeon screen. OnStartScene
 * picks the party to focus, lays out the items, resets the scroll, fills the quest window and only
 * then sets IsInitialized. From then on, Update refreshes the page UI, shows only the centred
 * party while a slide is moving, and reacts to focus changes. UpdatePartyData compares
 * NowFocusPartyListID with LastFocusPartyListID, so the -1 set at scene start forces one refresh.
 * The left and right buttons wrap around the item list, and RefreshSortieButton decides whether
 * the sortie button lights.
 */
using UnityEngine;
using System.Collections.Generic;
using GARVONO;
using DRData;

/// <summary>
/// クエスト/ダンジョン画面での編成表示の管理クラス.
/// </summary>
public class DRQuestPartyListManager : DRSelectPartyListManagerBase
{
	/// <summary>
	/// 編成リスト.
	/// </summary>
	[SerializeField]
	private List<DRPartyListData> RefPartyList = new List<DRPartyListData>();

	/// <summary>
	/// 編成ウィンドウ.
	/// </summary>
	[SerializeField]
	private DRQuestWindowData RefQuestWindowData = null;

	/// <summary>
	/// 出撃ボタン.
	/// </summary>
	[SerializeField]
	private DRQuestSortieBottomMenu RefSortieButton = null;

	/// <summary>
	/// ユニットメニューウィンドウ.
	/// </summary>
	[SerializeField]
	private DRUnitMenuButtonsWindow RefUnitMenuButtonsWindow = null;

	/// <summary>
	/// 初期化が行われたかどうかのフラグ.
	/// </summary>
	private bool IsInitialized = false;


	#region Unity関数

	/// <summary>
	/// 更新.
	/// </summary>
	private void Update()
	{
		//初期化されてなかったら処理を行わせない
		if ( IsInitialized == false ) { return; }

		// The page UI and visibility are updated before the focus check, so a focus change is
		// handled on the same frame as the layout it comes from.
		RefreshPageUI();
		CheckDisplayableParty();
		UpdatePartyData();
	}
	#endregion	//Unity関数


	#region シーン処理関数

	/// <summary>
	/// シーンスタートの時の処理を行う.
	/// </summary>
	private void OnStartScene()
	{
		//現在フォーカスが当たっている編成をリセットしておく
		LastFocusPartyListID = -1;

		//0番目の編成データを設定
		int Index = SettingPartyData( PartyListTypeID.Quest, null, this, null );

		//リストデータの初期化
		InitializeListData();

		//ScrollViewのOffSetの設定
		RefScrollListData.ListScrollView.panel.clipOffset = Vector2.zero;
		// With the clip offset and the X of the clip region set to zero, the list starts at its
		// left edge; Y, width and height are kept.
		RefScrollListData.ListScrollView.panel.baseClipRegion = new Vector4
		(
			0.0f,
			RefScrollListData.ListScrollView.panel.baseClipRegion.y,
			RefScrollListData.ListScrollView.panel.baseClipRegion.z,
			RefScrollListData.ListScrollView.panel.baseClipRegion.w
		);

		//中心に編成を持ってくる
		RepositionPartyList( Index );

		//編成データを設定
		RefQuestWindowData.RefreshPartyWindowData( PartyOrderedList[Index] );

		//属性で使用するSpriteの設定
		var ElementSpriteName = DRCommonUIUtility.GetElementSpriteName( DRTemporaryGameData.DRQuestSelectData.SelectQuestData.QuestGroup.Element, false, true );

		//編成に使用するウィンドウを初期化する.
		RefQuestWindowData.Initialize( ElementSpriteName );

		//スクロール位置が変わっているかを判定して、変わっているようであれば前の位置に戻す
		DRTemporaryGameData.PreviousScrollData.SettingScrollValueChange( true, DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail );

		// The flag is set last, so Update never works on a half-built list.
		IsInitialized = true;
	}

	/// <summary>
	/// シーン終了した時の処理を行う.
	/// </summary>
	private void OnFinishScene()
	{
		// Clearing the flag stops all per-frame work once the scene ends.
		IsInitialized = false;
	}

	#endregion	//シーン処理関数

	#region ボタンイベント関数

	/// <summary>
	/// ユニットのメニューを開く.
	/// </summary>
	/// <param name="selectUnit">ユニット.</param>
	/// <param name="unitIcon">ユニットのアイコン画像.</param>
	/// <param name="position">表示したい位置座標.</param>
	/// <param name="isNowPartySortie">出撃中のパーティかどうか.</param>
	/// <param name="isNowUnitSortie">ユニットを出撃に出しているか.</param>
	/// <param name="isHelperUnit">支援ユーザーユニットかどうか.</param>
	public void OpenUnitMenuWindow( DRDataPlayerUnitInstance selectUnit, Texture unitIcon, Vector3 position, bool isNowPartySortie, bool isNowUnitSortie, bool isHelperUnit )
	{
		//ユニットがなかったら処理を行わない
		if ( selectUnit == null ) { return; }

		//編成変更したら切り替えなどのボタンを非表示にする
		bool IsRecognizedDisplay = ( isNowPartySortie == true || isHelperUnit == true || selectUnit.Cost <= 0 || selectUnit.PlayerUnitBase.PartyUnitType == EPartyUnitType.Support );

		//処理終了
		RefUnitMenuButtonsWindow.OpenUnitMenuWindow( selectUnit, unitIcon, position, isNowUnitSortie, false, IsRecognizedDisplay );
	}

	/// <summary>
	/// 出撃ボタンの点灯状態を設定する.
	/// </summary>
	/// <param name="partyData">編成データ.</param>
	public void RefreshSortieButton( DRDataParty partyData )
	{
		//出撃ボタンを有効にしていいときだけ.
		bool IsEnable = true;

		//現在出撃中だったら出撃ボタンを押せないようにする
		if ( partyData.SortieStatus != null )
		{
			//処理終了
			IsEnable = false;
		}
		else
		{
			//編成内のユニットが一つも入ってなかったら処理を行わない
			bool IsNotSetUnitInParty = partyData.PlayerUnitList.TrueForAll( ( data ) => { return data == null; } );

			//かぶりチェック
			DRDataPlayerUnitInstance UnitResult = partyData.PlayerUnitList.Find( ( data ) =>
			{
				//条件に引っかかってはいけないのでnullだったら弾く
				if ( data == null ) { return false; }

				//すでに出撃している
				return data.PartyList.Find( ( party ) => { return ( party.SortieStatus != null ); } ) != null;
			} );

			//要素が入っていたら処理を行わない
			if ( IsNotSetUnitInParty || UnitResult != null )
			{
				// The button lights only when the party is not on sortie, has at least one unit,
				// and none of its units belongs to a party that is on sortie. TrueForAll is true
				// for an empty slot list, so a party without slots also stays off.
				IsEnable = false;
			}
		}

		//出撃ボタンの点灯状態を設定
		RefSortieButton.SwitchSortieButton( IsEnable );
	}

	/// <summary>
	/// 全部の編成のデータを更新する.
	/// </summary>
	public void RefreshAllPartyData()
	{
		//編成情報を更新
		PartyOrderedList = DRData.DRDataManager.Instance.UnitManager.PlayerPartyOrderedList;

		// Each item keeps its own party index, so rebinding by that index refreshes the shown
		// items without moving them.
		for ( int i = 0 ; i < RefPartyList.Count ; i++ )
		{
			//編成設定
			int PartyIndex = RefPartyList[i].GetPartyIndex();

			//設定
			RefPartyList[i].SettingQuestPartyData( PartyOrderedList[PartyIndex], SlideFadeUIData, this, PartyIndex );
		}
	}

	#endregion		//ボタンイベント関数

	#region メソッド

	/// <summary>
	/// 指定した編成に移動するボタンイベント.
	/// </summary>
	public override void OnLeftButtonClick()
	{
		//動いていたら処理を行わない
		if ( this.RefScrollListData.ListScrollView.isDragging )
		{
			// Presses are ignored during a drag so CenterOn does not fight the drag.
			return;
		}

		//現在の編成リストの位置を取得
		int NowIndex = RefPartyList.IndexOf( RefUICenterOfChild.centeredObject.GetComponent<DRPartyListData>() );

		//0より値が小さくなったがどうか
		int NewIndex = NowIndex - 1;

		// Wraps to the last item; with five items, 0 goes to 4. If the centred object is not in
		// the list, IndexOf gives -1, NewIndex becomes -2, and that also lands on the last item.
		if ( NewIndex < 0 )
		{
			//末尾へセット
			NewIndex = RefPartyList.Count - 1;
		}


		//設定
		this.RefUICenterOfChild.CenterOn( this.RefPartyList[NewIndex].transform );
	}

	/// <summary>
	/// 指定した編成に移動するボタンイベント.
	/// </summary>
	public override void OnRightButtonClick()
	{
		//動いていたら処理を行わない
		if ( this.RefScrollListData.ListScrollView.isDragging )
		{
			// Same drag guard as the left button.
			return;
		}

		//現在の編成リストの位置を取得
		int NowIndex = RefPartyList.IndexOf( RefUICenterOfChild.centeredObject.GetComponent<DRPartyListData>() );

		//編成リスト数より値が大きくなったかどうか
		int NewIndex = NowIndex + 1;

		// Wraps from the last item to 0; an IndexOf result of -1 also gives 0.
		if ( NewIndex >= RefPartyList.Count )
		{
			//先頭へセット
			NewIndex = 0;
		}

		//設定
		this.RefUICenterOfChild.CenterOn( this.RefPartyList[NewIndex].transform );
	}

	/// <summary>
	/// リストデータの初期化.
	/// </summary>
	protected override void InitializeListData()
	{
		//初期化オブジェクトの座標のX座標
		float PosX = 0.0f;

		// Items are placed one itemSize apart (for a size of 600: 0, 600, 1200 …). Items past the
		// party count are hidden; with three parties and five items, items 3 and 4 are inactive.
		for ( int i = 0 ; i < RefPartyList.Count ; i++ )
		{
			//設定できる最大数だった場合.
			bool IsDisplayPartyList = ( i <= ( PartyOrderedList.Count - 1 ) );

			RefPartyList[i].gameObject.transform.localPosition = new Vector3( PosX, 0.0f, 0.0f );
			RefPartyList[i].gameObject.SetActive( IsDisplayPartyList );

			//座標をずらす
			PosX += RefScrollListData.WrapContent.itemSize;
		}

		//編成が設定できていたら
		if ( PartyOrderedList.Count > 0 )
		{
			//一覧を作成
			RefScrollListData.RefreshList( DRScrollListData.ListType.Horizontal, PartyOrderedList.Count, OnPartyElementVisible, true );
		}
	}

	/// <summary>
	/// 要素が表示されたときに呼び出すメソッド.
	/// </summary>
	/// <param name="elementObject">要素のゲームオブジェクト.</param>
	/// <param name="wrapIndex">Wrap時の番号.</param>
	/// <param name="realIndex">実際の番号.</param>
	protected override void OnPartyElementVisible( GameObject elementObject, int wrapIndex, int realIndex )
	{
		//マイナスだったら修正をかけておく
		realIndex = Mathf.Abs( realIndex );

		// realIndex has been folded with Mathf.Abs, so -2 is treated as party 2; indices past the
		// last party are ignored below.
		DRPartyListData RefPartyListData = elementObject.GetComponent<DRPartyListData>();

		// Elements without a DRPartyListData component are skipped.
		if ( RefPartyListData == null ) { return; }

		//エラー値だったら処理を行わない
		if ( realIndex > ( PartyOrderedList.Count - 1 ) ) { return; }

		//データ設定
		RefPartyListData.SettingQuestPartyData( PartyOrderedList[realIndex], SlideFadeUIData, this, realIndex );
	}

	/// <summary>
	/// 編成IDによってフォーカスの当たっている編成を変更する.
	/// </summary>
	private void UpdatePartyData()
	{
		//編成IDが変更があるまでは処理を行わせない
		if ( NowFocusPartyListID == this.LastFocusPartyListID ) { return; }

		//データが取得できてなかったら処理を行わない
		if ( RefPartyList.Count <= 0 ) { return; }

		//編成情報がなかったら処理を行わない
		if ( PartyOrderedList.Count <= 0 ) { return; }

		//前回のフォーカス情報を格納
		LastFocusPartyListID = NowFocusPartyListID;

		//フォーカスが当たっている編成リストデータを取得
		DRPartyListData RefPartyListData = RefPartyList.Find( ( data ) => { return ( data.GetPartyIndex() == LastFocusPartyListID ); } );

		// LastFocusPartyListID was already updated, so if no item has that index, nothing is
		// retried until the focus changes again.
		if ( RefPartyListData == null ) { return; }

		//現在のデータを編成データ設定用に使用するデータを設定
		DRDataParty PartyData = RefPartyListData.GetPartyData();
		// The focused party is stored in shared temporary data so other screens can read it; the
		// following call updates the index it keeps.
		DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = PartyData;

		//位置が差し変わった場合は情報を変更する
		DRTemporaryGameData.SelectPartyUnitData.GetNowFocusPartyIndex();

		//出撃ボタンの点灯状態を再設定する
		RefreshSortieButton( PartyData );

		//出撃ウィンドウの設定
		RefQuestWindowData.RefreshPartyWindowData( PartyData );

		//矢印を動かすかを判定
		SetArrowButtonMove();
	}

	/// <summary>
	/// 表示可能な編成を調べる.
	/// </summary>
	protected override void CheckDisplayableParty()
	{
		// The parent slide is counted as stopped when it has no tween. Otherwise both slides must
		// have a disabled tween and sit at local x 0.
		base.CheckDisplayableParty();

		//移動処理が行われている親が移動中かどうか
		bool IsParentSlideStopped = ( RefParentSlideMoveTweenPosition != null ) ? ( RefParentSlideMoveTweenPosition.enabled == false && this.ParentSlideMoveObjTransform.localPosition.x == 0.0f ) : true;

		//移動処理が行われているか
		bool IsSlideStopped = ( RefSlideMoveTweenPosition.enabled == false && this.SlideMoveObjTransform.localPosition.x == 0.0f );

		// While a slide is moving, only the centred item stays active; once both slides rest at x
		// 0, every item is shown. SetActive is called only when the state really changes.
		for ( int i = 0 ; i < RefPartyList.Count ; i++ )
		{
			//センターになっている編成データの前後だけ表示する
			bool RecognizedDisplay = ( RefUICenterOfChild.centeredObject == RefPartyList[i].gameObject ) || ( IsParentSlideStopped && IsSlideStopped == true );

			//表示状態と条件の状態が同じだったら情報を更新しない
			if ( RefPartyList[i].gameObject.activeSelf != RecognizedDisplay )
			{
				//表示状態判定
				RefPartyList[i].gameObject.SetActive( RecognizedDisplay );
			}
		}
	}

	#endregion	//メソッド
}
