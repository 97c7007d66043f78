using UnityEngine;
using System.Collections.Generic;
using DRDataDefine;
using DRData;

/// <summary>
/// Drives a sort button for a single list type. It loads the saved sort and order for that type and
/// shows the current sort, order and filter state on the button's labels.
/// </summary>
public class DRSortButtonManager : MonoBehaviour
{
	// ソートポップアップウィンドウ
	public DRSortPopUpWindow RefSortWindow;
	// ソートタイプ表示のラベル
	public UILabel RefSortTypeLabel;
	public UILabel RefSortTitleLabel;
	// ソートオーダー表示のラベル
	public UILabel RefSortOrderLabel;
	//ボタン背景スプライト、色グレー指定用
	public UISprite RefBackgroundSprite;
	// ソートするリストのタイプ
	public DRSortUtility.ListTypeID ListType;
	// ボタンのコンポーネントへの参照
	public UIButton RefUIButton;
	// タイトルのアルファのTween
	public TweenAlpha RefSortTitleTweenAlpha;
	
	/// <summary>
	/// 今現在のソートの情報
	/// </summary>
	/// <value>The now type of the sort.</value>
	public DRSortUtility.SortTypeID NowSortType
	{
		get{ return SortType; }
		set{ SortType = value; }
	}
	
	/// <summary>
	/// 今現在のリストのオーダー
	/// </summary>
	/// <value>The type of the now sort order.</value>
	public DRSortUtility.ListOrderTypeID NowSortOrderType
	{
		get{ return OrderType; }
		set{ OrderType = value;	}
	}
	
	/// <summary>
	/// リストの配置変更
	/// </summary>
	/// <value><c>true</c> if is list reverse; otherwise, <c>false</c>.</value>
	public bool IsListReverse
	{
		get;set;
	}

	/// <summary>
	/// ソートの候補ボタンのリスト
	/// </summary>
	public List<DRSortUtility.SortTypeID> SortActiveButtonList = new List<DRSortUtility.SortTypeID>();

//--- Private Members -----------------------------
	/// <summary>
	/// ソートタイプ
	/// </summary>
	private DRSortUtility.SortTypeID SortType = DRSortUtility.SortTypeID.Element;
	/// <summary>
	/// ソートのオーダータイプ
	/// </summary>
	private DRSortUtility.ListOrderTypeID OrderType = DRSortUtility.ListOrderTypeID.DescendingOrder;
	
	//--- Override Method -----------------------------
	// Use this for initialization
	void Start ()
	{
		// 登録してる情報の読み込み
		NowSortType = DRSortUtility.GetSaveSortType(ListType);
		NowSortOrderType = DRSortUtility.GetSaveSortOrderType(ListType);

		// Ascending order is shown by reversing the list, and descending order is the unreversed
		// default. Any other order value leaves IsListReverse as it was.
		switch (NowSortOrderType)
		{
		case DRSortUtility.ListOrderTypeID.AscendingOrder:
			IsListReverse = true;
			break;
		case DRSortUtility.ListOrderTypeID.DescendingOrder:
			IsListReverse = false;
			break;	
		}
	}
	
	/// <summary>
	/// The relabel callback is registered only while the object is enabled and removed when it is
	/// disabled, so a disabled button never receives a relabel and the delegate is not left
	/// pointing at a destroyed object.
	/// </summary>
	void OnEnable()
	{
		DRSortUtility.AddStartSortingListDelegate(ChangeSortTypeName);
	}

	void OnDisable()
	{
		DRSortUtility.RemoveStartSortingListDelegate(ChangeSortTypeName);
	}

	/// <summary>
	/// This repeats the load done in Start and then refreshes the labels, because Start alone does
	/// not update the label text.
	/// </summary>
	void OnStartScene()
	{
		// 登録してる情報の読み込み
		NowSortType = DRSortUtility.GetSaveSortType(ListType);
		NowSortOrderType = DRSortUtility.GetSaveSortOrderType(ListType);
		
		switch (NowSortOrderType)
		{
		case DRSortUtility.ListOrderTypeID.AscendingOrder:
			IsListReverse = true;
			break;
		case DRSortUtility.ListOrderTypeID.DescendingOrder:
			IsListReverse = false;
			break;	
		}

		ChangeSortTypeName();
	}
	
	//--- Public Method -----------------------------
	/// <summary>
	/// ボタンが押されたら
	/// </summary>
	public void OnSortButtonClick()
	{
		// ウィンドウの表示
		RefSortWindow.gameObject.SetActive(true);
		// 表示ウィンドウでウィンドウの表示
		RefSortWindow.SettingSortWindow( this );
		// SettingSortWindow runs after SetActive(true), so the window is set up while it is active
		// and before it starts to move.
		RefSortWindow.StartMoveWindow();
	}

	/// <summary>
	/// ソートボタンの有効かを設定
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public void SetSortButtonEnable( bool enable )
	{
		if( enable )
		{
			// The button's BoxCollider2D is required here. If it is missing, GetComponent returns
			// null and the next access throws.
			RefUIButton.GetComponent<BoxCollider2D>().enabled = true;
			RefBackgroundSprite.color = Color.white;
			RefSortTitleLabel.color = Color.white;
			RefSortTypeLabel.color = Color.white;
			RefSortOrderLabel.color = Color.white;
		}
		else
		{
			RefUIButton.GetComponent<BoxCollider2D>().enabled = false;
			// The disabled state is shown by tinting the background and all three labels to 50%
			// grey at full alpha.
			RefBackgroundSprite.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
			RefSortTitleLabel.color = new  Color(0.5f, 0.5f, 0.5f, 1.0f);
			RefSortTypeLabel.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
			RefSortOrderLabel.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
		}
	}
	
	/// <summary>
	/// ソートウィンドウが開かれているか
	/// </summary>
	/// <returns><c>true</c>, if sort window was opened, <c>false</c> otherwise.</returns>
	public bool IsOpenSortWindow()
	{
		return RefSortWindow.gameObject.activeSelf;
	}
	
//--- Private Member -----------------------------
	private void ChangeSortTypeName()
	{
		// フィルター情報の取得
		bool isFiltering = DRSortUtility.GetSaveFilterElementType(ListType).FindAll((data) => { return data == bool.TrueString; }).Count > 0
						 ||DRSortUtility.GetSaveFilterClassType(ListType).FindAll((data) => { return data == bool.TrueString; }).Count > 0;
		
		RefSortTitleLabel.text = isFiltering ? Localization.Get("Common_Now_Filtering") : Localization.Get("Formation_Sort_Title");
		if(isFiltering)
		{
			// The tween is reset before playing so the title pulse restarts from the beginning on
			// each relabel, instead of resuming from a stopped state.
			RefSortTitleTweenAlpha.ResetToBeginning();
			RefSortTitleTweenAlpha.Play(true);
		}
		else
		{
			// Stopping the tween alone would leave the label at whatever alpha it had reached, so
			// the alpha is set back to fully opaque.
			RefSortTitleTweenAlpha.enabled = false;
			RefSortTitleLabel.alpha = 1.0f;
		}


		string		sortTypeText = string.Empty;
		// ソートタイプ┃によってて表示されるテキストが変わる
		switch( NowSortType )
		{
		case DRSortUtility.SortTypeID.UnitFavorite:	// landscape_Favorite
		case DRSortUtility.SortTypeID.UserFavorite:
			sortTypeText = Localization.Get("Sort_Favorite");
			break;
		case DRSortUtility.SortTypeID.ObtainingDate:	// Note or Setting Icon
			sortTypeText = Localization.Get("Sort_Obtaining_Date");
			break;
		case DRSortUtility.SortTypeID.Element:	// Elemental Icon
			sortTypeText = Localization.Get("Sort_Element");
			break;
		case DRSortUtility.SortTypeID.Class:	// landscape_Class
			sortTypeText = Localization.Get("Sort_Class");
			break;
		case DRSortUtility.SortTypeID.Level:	// LV
			sortTypeText = Localization.Get("Sort_Level");
			break;
		case DRSortUtility.SortTypeID.Hp:	// H.P
			sortTypeText = Localization.Get("Sort_Hp");
			break;
		case DRSortUtility.SortTypeID.Recovery:	// Recovery
			sortTypeText = Localization.Get("Sort_Recovery");
			break;
		case DRSortUtility.SortTypeID.AttackPower:	// Attack Power
			sortTypeText = Localization.Get("Sort_Attack_Power");
			break;
		case DRSortUtility.SortTypeID.UnitCost:	// Unit Cost
			sortTypeText = Localization.Get("Sort_Unit_Cost");
			break;
		case DRSortUtility.SortTypeID.Rarity:	// Motif of Crow
			sortTypeText = Localization.Get("Sort_Rarity");
			break;
		case DRSortUtility.SortTypeID.FriendRegistrationDate:	// Their date registered as Friend
			sortTypeText = Localization.Get("Sort_Friend_Registration");
			break;
		case DRSortUtility.SortTypeID.LastLoginDate:	// Their last date to login
			sortTypeText = Localization.Get("Sort_Last_Login");
			break;
		case DRSortUtility.SortTypeID.OrderNumber:	// Order Number
			sortTypeText = Localization.Get("Sort_Order_Number");
			break;
		case DRSortUtility.SortTypeID.SellingPrice:	// SellingPrice, can be selected when the User wants to sell out the material.
			sortTypeText = Localization.Get("Sort_Selling_Price");
			break;
		case DRSortUtility.SortTypeID.Experience:	// Exp when Eaten
			sortTypeText = Localization.Get("Sort_Experience");
			break;
		case DRSortUtility.SortTypeID.UserRank:	// User Rank
			sortTypeText = Localization.Get("Sort_UserRank");
			break;
		case DRSortUtility.SortTypeID.EquipmentType:	// Equipment Type 0:Balanced 1:Power 2:Life
			sortTypeText = Localization.Get("Sort_EquipmentType");
			break;
		case DRSortUtility.SortTypeID.SupportCorrection:	// Support Correction ('SupportCorrectionRate' Descending order 1000→100)
			sortTypeText = Localization.Get("Sort_Support_Correction");
			break;
		}
		RefSortTypeLabel.text = sortTypeText;
		
		// 登録してる情報の読み込み
		switch (NowSortOrderType)
		{
		case DRSortUtility.ListOrderTypeID.AscendingOrder:
			RefSortOrderLabel.text = string.Format(Localization.Get("Sort_Option_Order_Button_Title"), 
                Localization.Get("Sort_Option_Ascending_Order"));
			break;
		case DRSortUtility.ListOrderTypeID.DescendingOrder:
			RefSortOrderLabel.text = string.Format(Localization.Get("Sort_Option_Order_Button_Title"), 
                Localization.Get("Sort_Option_Descending_Order"));
			break;
		}
	}
}
