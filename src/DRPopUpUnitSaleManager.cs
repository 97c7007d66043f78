/*
 * Shows a confirmation popup for selling every unit in
 * DRTemporaryGameData.SaleUnitData.SaleUnitDataList. Start spawns one pooled tile per unit, adds
 * up the sale price and fragment soul values, resizes the background to the row count and picks
 * the normal or rare title. The next Update then places the tiles in a grid of five per row. Yes
 * sends the unit IDs to the delete-unit communication, but if any unit has the EventSacrifice
 * class a second alert popup must be confirmed first. On success the unit select UI is reset and
 * rebuilt and this popup closes.
 */
using UnityEngine;
using System.Collections.Generic;
using PathologicalGames;

/// <summary>
/// 売却確認ポップアップ
/// </summary>
public class DRPopUpUnitSaleManager : DRPopUpWindowBase
{
	/// <summary>
	/// タイトルラベル
	/// </summary>
	public GameObject RefTitleLabelObj;

	/// <summary>
	/// レアユニットある場合のタイトルラベル
	/// </summary>
	public GameObject RefRareTitleLabelObj;

	/// <summary>
	/// メッセージラベル
	/// </summary>
	public GameObject RefMessageLabelObj;

	/// <summary>
	/// YESボタン
	/// </summary>
	public GameObject RefYesButtonObj;

	/// <summary>
	/// NOボタン
	/// </summary>
	public GameObject RefNoButtonObj;

	/// <summary>
	/// 背景
	/// </summary>
	public GameObject RefBackgroundObj;

	/// <summary>
	/// 背景上部情報
	/// </summary>
	public GameObject RefUpDataObj;

	/// <summary>
	/// 背景下部情報
	/// </summary>
	public GameObject RefBottomDataObj;

	/// <summary>
	/// シーンチェンジャー
	/// </summary>
	public DRSceneChange SceneChange;

	/// <summary>
	/// ユニット売却選択リストユニット
	/// </summary>
	public GameObject RefSaleUnitObj;

	/// <summary>
	/// ユニット編集に戻る前のユニットセレクトUIマネージャー
	/// </summary>
	public DRUnitSelectUIManager UnitSelectUIManager { get; set; }

	// ユニット売却選択データオブジェクトのリスト
	private List<GameObject> SaleUnitDataObjList = new List<GameObject>();

	// ユニット売却データの幅の間隔
	public float SaleUnitWidthInterval = 118f;
	
	// ユニット売却データの高さの間隔
	public float SaleUnitHeightInterval = 110f;

	// ユニット売却画面の背景情報の標準サイズ
	public Vector3 DefaultBackgroundScale = new Vector3( 595f, 360f, 0f );

	// ユニットリスト作成時に強制的に更新するフラグ
	bool createListFirstFrame;

	// 白輝石が含まれるかをチェックするフラグ
	bool IsCreateAlert;

	// ユニット売却を行うかをチェックするフラグ
	bool IsStartSale;

	/// <summary>
	/// 初期化
	/// </summary>
	private void Start()
	{
		// Tiles are only spawned and parked at the origin here; createListFirstFrame defers their
		// grid placement to the next Update.
		InitializeSaleUnitList();
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		// The back button closes the popup and returns early, so the layout pass waits for a later
		// frame.
		if( IsPushingAndroidBackButton() )
		{
			OnNoButtonClick();
			return;
		}

		if ( createListFirstFrame == true ) 
		{
			// Ceiling division gives the row count, e.g. 7 tiles gives 1, plus 1 for the
			// remainder, so 2 rows.
			int loopNumber = SaleUnitDataObjList.Count / 5;

			// 加算する場所が既に作成されている場合は加算しない
			if ( ( SaleUnitDataObjList.Count % 5 ) != 0 ) 
			{
				loopNumber += 1;
			}

			// Y of the top row, centring the block on zero: with 2 rows and an interval of 110 it
			// is 55.
			float resultHeight = ( SaleUnitHeightInterval / 2f ) * ( loopNumber - 1 );
			
			// 他の行を操作する為のループ処理
			for ( int jj = 0; jj < SaleUnitDataObjList.Count; jj++ ) 
			{
				{
					float row = 0;
					{
						// Row is 1-based: for jj = 6, (6+1)/5 = 1 and the remainder is not zero,
						// so row 2 and posHeight = 55 - 110 = -55.
						row = ( jj + 1 ) / 5;
						if ( ( jj + 1 ) % 5 != 0 ) 
						{
							row += 1;
						}
					}
					float posHeight = resultHeight - SaleUnitHeightInterval * ( row - 1 );

					// タイルの列位置を計算
					float resultWidth = 0;
					float calcWidth = 0;
					{
						int iLimit = 0;
						// With more than one row the grid is centred on a full five columns; a
						// single row is centred on the actual unit count.
						if ( loopNumber > 1 ) 
						{
							iLimit = 5;
						}
						else 
						{
							iLimit = DRTemporaryGameData.SaleUnitData.SaleUnitDataList.Count;
						}
						// Left edge of the centred row, e.g. 3 units with a width of 118 gives
						// -118, so the columns sit at -118, 0 and 118.
						calcWidth = -( SaleUnitWidthInterval / 2f ) * ( iLimit - 1 );
						
						int column = 0;
						column = jj % 5;

						resultWidth = calcWidth + SaleUnitWidthInterval * column;
					
						// 計算した座標を更新
						SaleUnitDataObjList[jj].transform.localPosition = new Vector3( resultWidth, posHeight, 0f );
					}
				}
			}
			
			// Cleared so the layout runs once per InitializeSaleUnitList call rather than every
			// frame.
			createListFirstFrame = false;
		}
	}

	/// <summary>
	/// NOボタンクリック
	/// </summary>
	public void OnNoButtonClick()
	{
		// Closes this popup through the Settings inherited from the base class, without selling
		// anything.
		DRPopUpUtility.Close(Settings);
	}
	
	/// <summary>
	/// YESボタンクリック
	/// </summary>
	public void OnYesButtonClick()
	{
		// IsCreateAlert is set during initialisation when any listed unit is EventSacrifice; the
		// sale then waits for the alert to be confirmed.
		if ( IsCreateAlert ) 
		{
			// アラートがある場合アラートの出力
			CreateAlertPopUp();
			return;
		}

		// 通信確定
		OnCommunicationUnitSale();
	}
	
	/// <summary>
	/// ユニットリストの初期化
	/// </summary>
	private void InitializeSaleUnitList()
	{
		int unitTotalPrice = 0;
		int unitTotalFragmentSoul = 0;
		bool isRareUnit = false;
		// ユニットデータをプールに戻す
		SpawnPool unitDataPool = PoolManager.Pools["SaleUnitDataPool"];
		// Tiles left from an earlier call are cleared and returned to "SaleUnitDataPool" before
		// new ones are spawned.
		for ( int ii = 0; ii < SaleUnitDataObjList.Count; ii++ ) 
		{
			// 全オブジェクトの初期化
			SaleUnitDataObjList[ii].transform.localPosition = Vector3.zero;
			SaleUnitDataObjList[ii].GetComponent<DRSaleUnitData>().ClearUnitData();
			// オブジェクトをプールに戻す
			unitDataPool.Despawn( SaleUnitDataObjList[ii].transform );
		}
		SaleUnitDataObjList.Clear();

		// 追加する列数を計算
		int raiseLineNumber = DRTemporaryGameData.SaleUnitData.SaleUnitDataList.Count / 5;

		// 加算する場所が既に作成されている場合は加算しない
		if ( ( DRTemporaryGameData.SaleUnitData.SaleUnitDataList.Count % 5 ) != 0 ) 
		{
			// Same ceiling division as in Update; the row count drives the background size and the
			// offsets below.
			raiseLineNumber += 1;
		}
		
		// アラートメッセージが既にある状態かをチェック
		IsCreateAlert = false;
		
		// ユニットデータを生成
		Transform saleUnitTrans;
		for ( int kk = 0; kk < DRTemporaryGameData.SaleUnitData.SaleUnitDataList.Count; kk++ ) 
		{
			// ユニットオブジェクトを生成
			saleUnitTrans = unitDataPool.Spawn( RefSaleUnitObj.transform );
			// Held at the origin until Update computes the grid position.
			saleUnitTrans.localPosition = new Vector3( 0, 0, 0 );
			saleUnitTrans.gameObject.GetComponent<DRSaleUnitData>().SetUpUnitData( DRTemporaryGameData.SaleUnitData.SaleUnitDataList[kk] );
			
			// 表示しているタイルデータに追加
			SaleUnitDataObjList.Add( saleUnitTrans.gameObject );
			
			// 計算処理
			unitTotalPrice += DRTemporaryGameData.SaleUnitData.SaleUnitDataList[kk].Price;
			unitTotalFragmentSoul += DRTemporaryGameData.SaleUnitData.SaleUnitDataList[kk].FragmentSoulSellValue;
			// Rank 3 or above switches the popup to the rare title.
			if ( DRTemporaryGameData.SaleUnitData.SaleUnitDataList[kk].Rank >= 3 ) 
			{
				isRareUnit = true;
			}

			// An EventSacrifice unit makes Yes show the extra alert first.
			if ( DRTemporaryGameData.SaleUnitData.SaleUnitDataList[kk].Class == DRData.EClass.EventSacrifice ) 
			{
				IsCreateAlert = true;
			}
		}
		
		// Tells the next Update to lay out the tiles just spawned.
		createListFirstFrame = true;

		// 背景情報の更新
		RefBackgroundObj.GetComponent<UISprite>().SetDimensions( Mathf.RoundToInt( DefaultBackgroundScale.x ), 
		                                                      Mathf.RoundToInt( DefaultBackgroundScale.y + ( raiseLineNumber - 1 ) * SaleUnitHeightInterval ) );

		// The upper and lower info blocks move apart by half the extra height each: 2 rows give a
		// background height of 360 + 110 = 470, with the blocks at +55 and -55.
		RefUpDataObj.transform.localPosition = new Vector3( 0, ( raiseLineNumber - 1 ) * ( SaleUnitHeightInterval / 2f ), 0f );
		RefBottomDataObj.transform.localPosition = new Vector3( 0, -( ( raiseLineNumber - 1 ) * ( SaleUnitHeightInterval / 2f ) ), 0f );

		if ( isRareUnit == true ) 
		{
			RefRareTitleLabelObj.SetActive( true );
			RefTitleLabelObj.SetActive( false );
		} 
		else 
		{
			RefRareTitleLabelObj.SetActive( false );
			RefTitleLabelObj.SetActive( true );
		}

		// メッセージ情報を出力さる
		string messageFormat = Localization.Get("Formation_UnitSale_PopupMessage");
		// The totals are passed as format arguments in the order price, then fragment soul.
		string message = string.Format(messageFormat, unitTotalPrice.ToString(), unitTotalFragmentSoul.ToString());
		RefMessageLabelObj.GetComponent<UILabel>().text = message;
	}

	/// <summary>
	/// アラートポップアップ生成
	/// </summary>
	private void CreateAlertPopUp()
	{
		// Reset on each alert so that closing it by any path other than Button1 never starts a
		// sale.
		IsStartSale = false;

		DRCommonPopUpMessageBox.Settings PopupSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();

		DRCommonPopUpFrameBase.OnClickDelegateType OnClickDelegate = ( DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType ) =>
		{
			// Button1 is the green Yes; every button click closes the alert, and the close
			// callback decides whether to sell.
			if ( buttonType == DRCommonPopUpUIBase.EButtonType.Button1 )
			{
				IsStartSale = true;
			}

			DRPopUpUtility.Close(PopupSettings);
		};

		DRCommonPopUpUIBase.OnCloseDelegateType OnCloseDelegate = () =>
		{
			// The sale starts only after the alert has fully closed, not inside the click handler.
			if ( IsStartSale ) 
			{
				// 通信確定
				OnCommunicationUnitSale();
			}
		};
		
		PopupSettings.Location = new Vector2( 0, 0 );
		PopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		PopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
		PopupSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
		PopupSettings.Button1Text = Localization.Get("Common_Yes");
		PopupSettings.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		PopupSettings.Button2Text = Localization.Get("Common_No");
		// The back key acts as Button2 (No), so it never confirms the sale.
		PopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
		PopupSettings.Message = Localization.Get("Formation_UnitSale_Popup_AlertMessage");
		PopupSettings.MessageSize = 24f;
		PopupSettings.OnClickDelegate = OnClickDelegate;
		PopupSettings.OnCloseDelegate = OnCloseDelegate;
		
		DRPopUpUtility.Add(PopupSettings);
		return;
	}

	/// <summary>
	/// ユニット売却通信
	/// </summary>
	private void OnCommunicationUnitSale()
	{
		// 売却通信の開始
		DRDeleteUnitNetworkCtrl comm = DRCommunicationManager.StartCommunication( DRConstant.ECommunicationType.DeleteUnit, false, false ) as DRDeleteUnitNetworkCtrl;
		
		// 共通処理のイベントを生成
		DRNetworkEventDefault Event = new DRNetworkEventDefault();

		// 各通信の成功時の処理
		Event.OnSuccess = OnDeleteUnitSuccess;
		// A fatal communication error closes this popup.
		Event.OnCloseFatalPopUp = OnCloseFatalErrorPopUp;

		// 通信を開始
		List<long> saleUnitDataIDList = new List<long>();

		// The IDs are collected in the same order as the temporary sale list.
		for ( int ii = 0; ii < DRTemporaryGameData.SaleUnitData.SaleUnitDataList.Count; ii++ ) 
		{
			saleUnitDataIDList.Add( DRTemporaryGameData.SaleUnitData.SaleUnitDataList[ii].ID );
		}

		comm.Init( saleUnitDataIDList, Event );
	}

	/// <summary>
	/// ユニット売却成功時
	/// </summary>
	private void OnDeleteUnitSuccess()
	{
		// The selection is reset and the unit list rebuilt so the sold units disappear, before
		// this popup closes.
		UnitSelectUIManager.OnSelectedUnitResetButton();
		UnitSelectUIManager.ReCreateUnitList();

		//背景情報を消去
		DRPopUpUtility.Close(Settings);
		
		// ユニット売却処理の完了
		SysGame.Sound.PlaySE("SE_Cmn_Sell", null);
	}

	/// <summary>
	/// 致命的なエラー発生時の処理.
	/// </summary>
	private void OnCloseFatalErrorPopUp()
	{
		// Closes this popup after the fatal error popup is dismissed.
		DRPopUpUtility.Close(Settings);
	}

	/// <summary>
	/// リトライしても失敗した場合
	/// </summary>
	private void OnFailed()
	{
	}

	/// <summary>
	/// シーンリトライ
	/// </summary>
	private void OnRetry()
	{
	}
	
	/// <summary>
	/// 更新時
	/// </summary>
	private void OnProgress( float progress )
	{
	}
}
