/*
 * Shows a quest group's special-point rewards as a grid popup. Each reward is marked earned or
 * not, and a guidance line names the next reward, a looping reward, or completion.
 * SettingSpecialPointReward must run first: it stores the data, the pool and the count, toggles
 * scrolling, and calls Initialize to place the current-points label. Start defers
 * CreateRewardItemData by 0.17 seconds. That method spawns one pooled item per reward that has a
 * RewardSet, laying them out row by row. Update closes the popup on the Android back button.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRSpecialPointRewardConditionPopUp : DRVariablePopUpList
{
	#region Inspecter Properties

	/// <summary>スペシャルポイントのオブジェクト</summary>
	public Transform RefSpecialPointLabelTransform;

	/// <summary>スペシャルポイントのラベル</summary>
	public UILabel RefSpecialPointLabel;

	/// <summary>スペシャルポイント報酬の説明文</summary>
	public UILabel RefNaviMessageLabel;

	/// <summary>変数管理のリスト</summary>
	public List<float> SpecialPointLabelHeightList = new List<float>();
	
	/// <summary>閉じるボタンのスプライト</summary>
	public UISprite RefCloseButtonSprite;
	
	/// <summary>閉じるボタンのラベル</summary>
	public UILabel RefCloseButtonLabel;
	
	/// <summary>スクロール時に重なる画像オブジェクト</summary>
	public GameObject RefScrollCollisionObj;
	
	/// <summary>UIScrollView</summary>
	public UIScrollView RefScrollView;

	#endregion


	#region Private Properties

	/// <summary>クエストグループデータ</summary>
	private DRData.DRDataQuestGroup QuestGroupData;
	
	/// <summary>スペシャルポイント報酬リスト</summary>
	private List<DRData.DRDataQuestGroupSpecialPointTable.PointReward> SpecialPointRewardList;

	/// <summary>ポップアップ表示時の報酬データ</summary>
	private List<DRCountUpRewardItemData> SpecialPointRewardItemDataList = new List<DRCountUpRewardItemData>();
	
	/// <summary>スクロール可否フラグ</summary>
	private bool IsEnableScroll;
	
	/// <summary>ポップアップの優先度</summary>
	private DRCommonPopUpUIBase.EPriorityLevel PopUpPriorityLevel;
	
	#endregion

	///---------------------------------------------
	#region unity function
	///---------------------------------------------

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
		// Invoke finds the method by its name string, so renaming CreateRewardItemData silently
		// stops the grid from being built. The data must be set before this call fires.
		Invoke("CreateRewardItemData", 0.17f);
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// Androidの戻るボタンが押されたかの判定
		if (IsPushingAndroidBackButton() == true)
		{
			// The back button follows the same path as the close button.
			OnPushCloseButton();
		}
	}
	
	#endregion
	

	///---------------------------------------------
	#region original function
	///---------------------------------------------

	/// <summary>デフォルト情報の設定</summary>
	/// <param name="questGroupData"></param>
	public void SettingSpecialPointReward( DRData.DRDataQuestGroup questGroupData )
	{
		QuestGroupData = questGroupData;
		SpecialPointRewardList = questGroupData.SpecialPointTable.PointRewardList;

		// Fetches the pool named by SpawnPoolName, which supplies the list items.
		ListItemPoolData = PathologicalGames.PoolManager.Pools[SpawnPoolName];
		// This count includes entries without a RewardSet, which the layout loop skips.
		ListItemNum = SpecialPointRewardList.Count;

		// Scrolling is enabled only when entries exceed the visible cells. For example, 3 wide and
		// 2 high gives 6 cells, so 7 entries enable scrolling.
		IsEnableScroll = (ListItemNum > WidthLimitCount * HeightLimitCount);

		RefScrollCollisionObj.SetActive( IsEnableScroll );
		RefScrollView.enabled = IsEnableScroll;

		// Must follow the QuestGroupData assignment, because Initialize reads CurrentPoints.
		Initialize();
	}

	#region Processing of a popup open

	/// <summary>ポップアップの初期化</summary>
	protected override void Initialize()
	{
		// After the base setup, the label's y comes from SpecialPointLabelHeightList at
		// VariableIndex, so the list needs an entry at that index. The x and z values are kept.
		base.Initialize();

		// スペシャルポイントの設定
		RefSpecialPointLabelTransform.localPosition = new Vector3(
			RefSpecialPointLabelTransform.localPosition.x,
			SpecialPointLabelHeightList[VariableIndex],
			RefSpecialPointLabelTransform.localPosition.z
		);
		RefSpecialPointLabel.text = string.Format( Localization.Get( "QuestData_SpecialPoint_NowPoint" ), QuestGroupData.SpecialPointTable.CurrentPoints.ToString() );
	}

	/// <summary>報酬の作成</summary>
	private void CreateRewardItemData()
	{
		float posX = GetStartWidth();
		float posY = GetStartHeight();
		// moveX and moveY are the running cell position, starting from the base's start width and
		// height.
		float moveX = posX;
		float moveY = posY;
		// isAllRewardEnable stays true until an unearned or looping reward is met. IsNextReward
		// lets only the first such reward set the guidance text. IsLoopingReward suppresses the
		// completion text.
		bool isAllRewardEnable = true;
		bool IsNextReward = false;
		bool IsLoopingReward = false;
		GameObject popupItemObj;

		int rowItemCount = 0;

		// Clears the earlier data so a rebuild does not keep stale entries.
		SpecialPointRewardItemDataList.Clear();
		for ( int i=0; i < ListItemNum; ++i )
		{
			// 報酬がない場合はスキップ
			if (SpecialPointRewardList[i].RewardSet == null)
			{
				// A skipped entry takes no cell and does not advance rowItemCount.
				continue;
			}

			// rowItemCount counts cells in the current row; after WidthLimitCount items the next item
			// wraps to a new row one DataHeight lower.
			if (rowItemCount >= WidthLimitCount)
			{
				// With WidthLimitCount 3, the fourth placed item resets x to posX and moves down
				// to posY - DataHeight.
				moveX = posX;
				moveY -= DataHeight;
				rowItemCount = 0;
			}
			
			popupItemObj = ListItemPoolData.Spawn( RefListItemTransform ).gameObject;
			popupItemObj.transform.localPosition = new Vector3( moveX, moveY, 0.0f );
			// Scale is reset to one after the item is spawned from the pool.
			popupItemObj.transform.localScale	 = Vector3.one;
			
			DRCountUpRewardItemData itemData = popupItemObj.GetComponent<DRCountUpRewardItemData>();

			bool IsRewardEnable           = false; // 報酬獲得済みフラグ
			bool IsNextRewardMessageEnable = false; // 次の報酬メッセージ表示

			// The first looping reward met before any unearned one becomes the next target and is
			// shown unearned, whatever the points. Its message uses Points, LoopPoints and the
			// name of RewardList[0], so that list must not be empty.
			if ( SpecialPointRewardList[i].IsLooping == true && IsNextReward == false )
			{
				IsRewardEnable        = false;    isAllRewardEnable     = false;
				IsLoopingReward       = true;     IsNextReward          = true;
				IsNextRewardMessageEnable     = true;

				// ループ報酬の説明文を設定
				RefNaviMessageLabel.text = string.Format( Localization.Get( "QuestData_SpecialPoint_LoopReward" ), 
				                                          SpecialPointRewardList[i].Points.ToString() , 
				                                          SpecialPointRewardList[i].LoopPoints.ToString() , 
				                                          DRCommonUIUtility.GetRewardDataName(SpecialPointRewardList[i].RewardSet.RewardList[0]));
			}
			else
			{
				// A reward counts as earned when CurrentPoints reaches its threshold. For example,
				// 100 points against a threshold of 100 is earned.
				if ( QuestGroupData.SpecialPointTable.CurrentPoints >= SpecialPointRewardList[i].Points )
				{
					IsRewardEnable = true;
				}
				else
				{
					IsRewardEnable = false;
				}

				// Only the first unearned reward sets the message and the next-reward flag. Later
				// unearned items are shown plainly.
				if ( IsRewardEnable == false && IsNextReward == false )
				{
					isAllRewardEnable     = false;
					IsNextReward          = true;
					IsNextRewardMessageEnable    = true;

					// 表示対象ではない報酬な場合に、次の報酬の説明文を変更
					RefNaviMessageLabel.text = string.Format( Localization.Get( "QuestData_SpecialPoint_NextReward" ),
					                                          DRCommonUIUtility.GetRewardDataName(SpecialPointRewardList[i].RewardSet.RewardList[0]));
				}
			}

			// Each item gets its reward entry, the earned flag and whether it carries the
			// next-reward marker.
			itemData.SettingItemData( SpecialPointRewardList[i], IsRewardEnable, IsNextRewardMessageEnable );
			itemData.SettingLayer( PopUpPriorityLevel );

			SpecialPointRewardItemDataList.Add( itemData );

			// Advances one cell to the right after each placed item.
			moveX += DataWidth;
			rowItemCount++;
		}

		// The completion text appears when no unearned or looping reward was found. This includes
		// a list where every entry was skipped.
		if ( isAllRewardEnable == true && IsLoopingReward == false )
		{
			// 全報酬を獲得済み
			RefNaviMessageLabel.text = Localization.Get( "QuestData_SpecialPoint_EndReward" );
		}
	}

	#endregion

	#endregion
}
