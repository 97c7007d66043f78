/*
 * Manages the support user list shown before a quest. At scene start it builds the list of assist
 * users: friends, up to three random others and one random dummy. It sorts the list, slides the
 * visible rows in, and moves the background map to the selected quest. Re-sorting from the sort
 * buttons goes through ReCreateQuestHelperList, which is registered while the object is enabled.
 * The scroll value is saved every frame and restored only when the previous scene was
 * UnitDetailScene.
 */
using UnityEngine;
using System.Collections.Generic;
using SpicyPixel;
using SpicyPixel.Threading;

/// <summary>
/// サポートユーザー選択のリストマネージャー
/// </summary>
public class DRQuestHelperSelectListManager : MonoBehaviour
{
	public GameObject RefQuestUserDataObj;

	/// <summary>
	/// 横移動のマネージャー
	/// </summary>
	public DRUIMoveSceneStart RefSlideFadeUIData;

	/// <summary>
	/// シーンチェンジの移動
	/// </summary>
	public DRSceneChange RefSceneChange;

	/// <summary>
	/// ソートを行うデータ
	/// </summary>
	public DRSortButtonManager RefSortButtonManager;

	/// <summary>
	/// ExcelGash版のリストマネージャー
	/// </summary>
	public DRScrollListData RefScrollListData;

	/// <summary>
	/// Pooled row objects reused by the scroll list; each row's GetNowIndex tells which list entry
	/// it is showing.
	/// </summary>
	public List<DRQuestHelperUserDataWindow> RefHelperUserDataElementList = new List<DRQuestHelperUserDataWindow>();


	#region Private Attribute

	/// <summary>
	/// The sorted assist users; row indices refer to positions in this list.
	/// </summary>
	private List<DRData.DRAssistUser> QuestHelperUserDataList = new List<DRData.DRAssistUser>();

	private int QuestHelperListCount;

	/// <summary>
	/// Replaced by every sort call through its out parameter, so GetUnitFilterDataDictionary
	/// returns the newest one only when called after a re-sort.
	/// </summary>
	Dictionary<long, bool> UnitFilterDataDictionary = new Dictionary<long, bool>();

	/// <summary>
	/// Chooses the partial slide start in InitializeListData, which resets it to false after each
	/// use.
	/// </summary>
	bool IsListOnlySlideMove;

	#endregion


	#region Private Functions

	void Update()
	{
		// Saved under the UnitDetail slot, which OnResetListScroll reads back after a return from
		// UnitDetailScene.
		DRTemporaryGameData.PreviousScrollData.SettingPreviousScrollValue( RefScrollListData.ListScrollBar.value, DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail );
	}

	/// <summary>
	/// コール者登録
	/// </summary>
	void OnEnable()
	{
		// Paired with OnDisable, so the sort delegate and drag notifications are registered only
		// while the object is enabled.
		DRSortUtility.AddStartSortingListDelegate( this.ReCreateQuestHelperList );
		this.RefScrollListData.AddDragNotification();
	}

	/// <summary>
	/// コール者解除
	/// </summary>
	void OnDisable()
	{
		DRSortUtility.RemoveStartSortingListDelegate( this.ReCreateQuestHelperList );
		this.RefScrollListData.RemoveDragNotification();
	}

	/// <summary>
	/// シーンが始まったら
	/// </summary>
	void OnStartScene()
	{
		// The map position is shifted by 512 on both axes and x is negated, so (600, 300) becomes
		// (-88, -212). The result is used as both the start and end of the background move, with
		// OnFinishedMoveMap called on this object.
		Vector2 map_pos = DRTemporaryGameData.DRQuestSelectData.SelectQuestData.MapPosition;
		map_pos.x -= 512.0f;
		map_pos.y -= 512.0f;
		map_pos.x *= -1.0f;
		DRBackgroundUIUtility.EnableMapFocusArrow( true );
		DRBackgroundUIUtility.MoveBackGroundUI( map_pos, map_pos, this.gameObject, "OnFinishedMoveMap" );

		Initialize();

		// Marks the quest select and mission scroll values as changed once the list is set up.
		DRTemporaryGameData.PreviousScrollData.SettingScrollValueChange( true, DRTemporaryGameData.PreviousScrollData.ScrollType.QuestSelect );
		DRTemporaryGameData.PreviousScrollData.SettingScrollValueChange( true, DRTemporaryGameData.PreviousScrollData.ScrollType.Mission );
	}

	/// <summary>
	/// 通信に失敗
	/// </summary>
	void OnFailedCommunication()
	{
		OnPushBuckButton();
	}

	#endregion


	#region Public Functions

	/// <summary>
	/// 前の画面に戻る
	/// </summary>
	public void OnPushBuckButton()
	{
		// Going back is blocked while the sort window is open.
		if( RefSortButtonManager.IsOpenSortWindow() )
		{
			return;
		}

		// Without a stored previous scene, the scene changer keeps its configured NextSceneName.
		if( string.IsNullOrEmpty( DRTemporaryGameData.DRHelperSelectData.PrevSceneName ) == false )
		{
			RefSceneChange.NextSceneName = DRTemporaryGameData.DRHelperSelectData.PrevSceneName;
		}

		if( DRTemporaryGameData.DRHelperSelectData.bNeedMoveMap )
		{
			DRBackgroundUIUtility.EnableMapFocusArrow( false );
			DRBackgroundUIUtility.MoveBackGroundUI( DRBackgroundUIUtility.GetBackgroundPos(), Vector3.zero, null, string.Empty );
		}

		RefSceneChange.OnSceneChange();
	}

	public Dictionary<long, bool> GetUnitFilterDataDictionary()
	{
		return UnitFilterDataDictionary;
	}

	public GameObject GetHelperData( int index )
	{
		// Returns null when no pooled row is currently showing the index.
		DRQuestHelperUserDataWindow _Data = RefHelperUserDataElementList.Find( ( DRQuestHelperUserDataWindow data ) => { return data.GetNowIndex() == index; } );
		if( _Data == null )
		{
			return null;
		}

		return _Data.gameObject;
	}

	/// <summary>
	/// 再ソート
	/// </summary>
	public void ReCreateQuestHelperList()
	{
		// Rows keep their current index and are refilled from the re-sorted list.
		QuestHelperUserDataList = DRSortUtility.SortQuestHelperListData( RefSortButtonManager.NowSortType, RefSortButtonManager.NowSortOrderType, QuestHelperUserDataList, out UnitFilterDataDictionary );//ソートを行うのでリストの内容も変わる

		for( int i = 0; i < RefHelperUserDataElementList.Count; i++ )
		{
			int _index = RefHelperUserDataElementList[i].GetNowIndex();
			RefHelperUserDataElementList[i].SetUpHelperData( this, QuestHelperUserDataList[_index], _index );
		}
	}
	
	public void ShowCantRequestPopUp()
	{
		// A single Close button at system priority.
		DRCommonPopUpMessageBox.Settings Settings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		Settings.NumberOfButtons	= DRCommonPopUpUIBase.EButtonNumber.One;
		Settings.Message			= Localization.Get("Mission_QuestRequestList_CantRequestAlert");
		Settings.Button1Text		= Localization.Get("Common_Close");
		Settings.Button1Style		= DRCommonPopUpFrameBase.EButtonStyle.Blue;
		Settings.PriorityLevel		= DRCommonPopUpUIBase.EPriorityLevel.System;
		DRPopUpUtility.Add( Settings );
	}

	#endregion


	/// <summary>
	/// サポートリストの初期化
	/// </summary>
	void Initialize()
	{
		RefSlideFadeUIData.IsListPage = true;

		// The user list is rebuilt only when the UnitDetail scroll change flag is false; otherwise
		// the current list is just re-sorted.
		if( DRTemporaryGameData.PreviousScrollData.GetScrollValueChange( DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail ) == false )
		{
			List<DRData.DRAssistUser> friendAssistUserlist = new List<DRData.DRAssistUser>();
			List<DRData.DRAssistUser> otherAssistUserlist = new List<DRData.DRAssistUser>();
			List<DRData.DRAssistUser> dummyAssistUserlist = new List<DRData.DRAssistUser>();
			foreach( DRData.DRAssistUser _User in DRData.DRDataManager.Instance.UserManager.AssistUserDict.Values )
			{
				// The dummy check comes first, so a dummy user never lands in the friend list even
				// if flagged as a friend.
				if( _User.IsDummy )
				{
					dummyAssistUserlist.Add( _User );
				}
				else if( _User.IsFriend == true )
				{
					friendAssistUserlist.Add( _User );
				}
				else
				{
					otherAssistUserlist.Add( _User );
				}
			}

			// Every friend is included. The result list is the friend list itself, which the
			// additions below extend.
			QuestHelperUserDataList = friendAssistUserlist;
			if( otherAssistUserlist.Count > 3 )
			{
				System.Random r = new System.Random();
				List<int> createList = new List<int>();
				// With more than three others, three distinct random indices are drawn, for
				// example 4, 0 and 2 out of five. With three or fewer, all of them are added.
				while( createList.Count < 3 )
				{
					int createNum = r.Next( otherAssistUserlist.Count );
					if( !createList.Contains( createNum ) )
					{
						createList.Add( createNum );
					}
				}
				int tempTargetCount = 0;
				foreach( int setNum in createList )
				{
					if( tempTargetCount >= 3 )
					{
						break;
					}
					QuestHelperUserDataList.Add( otherAssistUserlist[setNum] );
					++tempTargetCount;
				}
			}
			else
			{
				QuestHelperUserDataList.AddRange( otherAssistUserlist );
			}
			if( dummyAssistUserlist.Count > 0 )
			{
				// At most one dummy is added, chosen at random.
				System.Random r = new System.Random();
				int createNum = r.Next( dummyAssistUserlist.Count );
				QuestHelperUserDataList.Add( dummyAssistUserlist[createNum] );
			}
		}

		QuestHelperUserDataList = DRSortUtility.SortQuestHelperListData( RefSortButtonManager.NowSortType, RefSortButtonManager.NowSortOrderType, QuestHelperUserDataList, out UnitFilterDataDictionary );

		QuestHelperListCount = QuestHelperUserDataList.Count;
		InitializeListData();
	}

	void InitializeListData()
	{
		this.RefSlideFadeUIData.InitializeMoveUI();

		float addY = 0.0f;
		for( int i = 0; i < RefHelperUserDataElementList.Count; ++i )
		{
			// Only the first QuestHelperListCount rows are active, and each active row slides from
			// x 800 to 0 at its own y.
			bool _IsMove = ( ( i <= QuestHelperListCount - 1 ) );
			RefHelperUserDataElementList[i].gameObject.SetActive( _IsMove );
			
			if( _IsMove )
			{
				Transform _Tran = RefHelperUserDataElementList[i].GetTweenParentTransform();
				Vector3 startPos = new Vector3( 800.0f, _Tran.localPosition.y, 0.0f );
				Vector3 endPos = new Vector3( 0.0f, _Tran.localPosition.y, 0.0f );
				this.RefSlideFadeUIData.AddMoveUI( RefHelperUserDataElementList[i].GetTweenParentTransform().gameObject, false, startPos, endPos, RefHelperUserDataElementList[i].gameObject, "OnFinishSlideInMove", addY );
				
				// The offset passed for each row drops by one item size, giving 0, -100, -200 for
				// an item size of 100.
				addY -= RefScrollListData.WrapContent.itemSize;
			}
		}

		// The scroll bar is shown, and the scroll list refreshed, only when there is at least one
		// entry.
		RefScrollListData.ListScrollView.verticalScrollBar.gameObject.SetActive( ( QuestHelperListCount > 0 ) );

		RefScrollListData.DammyElementWidget.height = 1;
		if( QuestHelperListCount > 0 )
		{
			RefScrollListData.RefreshList( DRScrollListData.ListType.Vertical, QuestHelperListCount, OnQuestHelperElementVisible, true );
		}

		RefSlideFadeUIData.SortingAdditionalUIDataHeight();

		if( !IsListOnlySlideMove )
		{
			RefSlideFadeUIData.StartMoveUI();
		}
		else
		{
			RefSlideFadeUIData.StartTempMoveUIDataMove( string.Empty );

		}
		IsListOnlySlideMove = false;

		OnResetListScroll();
	}

	void OnQuestHelperElementVisible( GameObject elementObject, int wrapIndex, int realIndex )
	{
		// Taking the absolute value maps negative real indices from the wrap content onto list
		// positions.
		realIndex = Mathf.Abs( realIndex );

		DRQuestHelperUserDataWindow Window = elementObject.GetComponent<DRQuestHelperUserDataWindow>();
		if( Window == null )
		{
			return;
		}

		// Rows beyond the end of the list are left as they are.
		if( realIndex >= QuestHelperUserDataList.Count )
		{
			return;
		}

		Window.SetUpHelperData( this, QuestHelperUserDataList[realIndex], realIndex );
		this.RefSlideFadeUIData.RefreshAdditionalUIDataPosition( elementObject );
	}

	private void OnResetListScroll()
	{
		// Only a return from UnitDetailScene restores the saved scroll value; any other previous
		// scene starts at the top.
		var isChangeScrollPos = ( DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "UnitDetailScene" );
		this.RefScrollListData.ListScrollBar.value = isChangeScrollPos
			? 0.0f
			: DRTemporaryGameData.PreviousScrollData.GetPreviousScrollValue( DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail );
	}
}
