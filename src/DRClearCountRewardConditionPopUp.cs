/*
 * Shows a grid of one quest's clear count rewards and picks one guidance message.
 * SettingClearCountRewardCondition copies the quest's rewards into point rewards and decides
 * whether the list can scroll. It then calls the list's Initialize and shows the current clear
 * count. Start spawns the items 0.17 seconds later through CreateRewardItemData, so
 * SettingPopUpLayer must run before then for the items to get the right layer.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pop-up listing the clear count rewards of one quest, with the current clear count and a
/// message for the next, repeating, just earned or finished reward.
/// </summary>
public class DRClearCountRewardConditionPopUp : DRVariablePopUpList
{
	#region Inspecter Properties

	/// <summary>クリア回数のラベル</summary>
	public UILabel RefClearCountLabel;

	/// <summary>クリア回数報酬の説明文</summary>
	public UILabel RefNaviMessageLabel;

	/// <summary>スクロール時に重なる画像オブジェクト</summary>
	public GameObject RefScrollCollisionObj;

	/// <summary>UIScrollView</summary>
	public UIScrollView RefScrollView;

	#endregion


	#region Private Properties

	/// <summary>クエストデータ</summary>
	private DRData.DRDataQuest QuestData;

	/// <summary>クリア回数報酬リスト（回数を報酬のポイントとして持つ）</summary>
	private List<DRData.DRDataQuestGroupSpecialPointTable.PointReward> ClearCountRewardList = new List<DRData.DRDataQuestGroupSpecialPointTable.PointReward>();

	/// <summary>報酬を獲得した直後の表示か</summary>
	private bool IsAchieved;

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
		// As in the special point pop-up, the items are spawned once the settings calls that
		// follow the instantiation have run.
		Invoke("CreateRewardItemData", 0.17f);
	}

	#endregion


	///---------------------------------------------
	#region original function
	///---------------------------------------------

	/// <summary>
	/// クリア回数報酬の設定
	/// </summary>
	/// <param name="questData">クエストデータ</param>
	/// <param name="isAchieved">報酬を獲得した直後か</param>
	public void SettingClearCountRewardCondition( DRData.DRDataQuest questData, bool isAchieved )
	{
		QuestData = questData;
		IsAchieved = isAchieved;

		// Cleared first so that a second call does not add the rewards again.
		ClearCountRewardList.Clear();
		if( questData.QuestClearCountRewardList != null )
		{
			foreach( DRData.DRDataQuestClearCountReward reward in questData.QuestClearCountRewardList )
			{
				// The clear count is stored as the reward's points, so later checks compare
				// QuestData.ClearCount against Points.
				ClearCountRewardList.Add( new DRData.DRDataQuestGroupSpecialPointTable.PointReward( reward.ClearCount, reward.IsLooping, reward.LoopPoints, reward.RewardSet ) );
			}
		}

		ListItemPoolData = PathologicalGames.PoolManager.Pools[SpawnPoolName];
		ListItemNum = ClearCountRewardList.Count;

		// Scrolling is enabled only when the rewards overflow one page of WidthLimitCount by
		// HeightLimitCount; with a 3 by 2 page, 7 rewards scroll and 6 do not.
		bool isEnableScroll = (ListItemNum > WidthLimitCount * HeightLimitCount);
		RefScrollCollisionObj.SetActive( isEnableScroll );
		RefScrollView.enabled = isEnableScroll;

		Initialize();
		RefClearCountLabel.text = string.Format( Localization.Get( "QuestData_ClearCount_NowCount" ), QuestData.ClearCount.ToString() );
	}

	/// <summary>
	/// ポップアップの表示階層を設定
	/// </summary>
	/// <param name="priorityLevel">ポップアップの優先度</param>
	public void SettingPopUpLayer( DRCommonPopUpUIBase.EPriorityLevel priorityLevel )
	{
		// Read in CreateRewardItemData, which runs after the delayed Invoke.
		PopUpPriorityLevel = priorityLevel;
	}

	/// <summary>報酬の作成</summary>
	private void CreateRewardItemData()
	{
		float posX = GetStartWidth();
		float moveX = posX;
		float moveY = GetStartHeight();
		bool isAllRewardEnable = true;
		bool isNextReward = false;
		bool isLoopingReward = false;
		int rowItemCount = 0;
		DRData.DRDataQuestGroupSpecialPointTable.PointReward lastEarnedReward = null;

		// Rewards without a RewardSet are skipped before they take a grid slot, so rowItemCount
		// counts only spawned items.
		for( int i = 0; i < ListItemNum; ++i )
		{
			DRData.DRDataQuestGroupSpecialPointTable.PointReward reward = ClearCountRewardList[i];
			if( reward.RewardSet == null )
			{
				continue;
			}

			// Wraps to a new row; with WidthLimitCount 3, the fourth item goes back to posX and
			// one DataHeight lower.
			if( rowItemCount >= WidthLimitCount )
			{
				moveX = posX;
				moveY -= DataHeight;
				rowItemCount = 0;
			}

			GameObject popupItemObj = ListItemPoolData.Spawn( RefListItemTransform ).gameObject;
			popupItemObj.transform.localPosition = new Vector3( moveX, moveY, 0.0f );
			popupItemObj.transform.localScale = Vector3.one;

			bool isRewardEnable = false;
			bool isNextRewardMessageEnable = false;
			// The reward is named by the first entry of its set.
			string rewardName = DRCommonUIUtility.GetRewardDataName( reward.RewardSet.RewardList[0] );

			// The first looping reward met before any unearned one becomes the next reward, and it
			// is never marked as earned. A looping reward that comes after the next reward goes to
			// the count check below instead.
			if( reward.IsLooping == true && isNextReward == false )
			{
				isAllRewardEnable = false;
				isLoopingReward = true;
				isNextReward = true;
				isNextRewardMessageEnable = true;
				RefNaviMessageLabel.text = string.Format( Localization.Get( "QuestData_ClearCount_LoopReward" ), reward.Points.ToString(), reward.LoopPoints.ToString(), rewardName );
			}
			else
			{
				// A reward is earned when ClearCount >= Points; with 5 clears, rewards at 3 and 5
				// are earned and a reward at 10 is not. The last earned reward in list order is
				// kept.
				isRewardEnable = (QuestData.ClearCount >= reward.Points);
				if( isRewardEnable == true )
				{
					lastEarnedReward = reward;
				}
				else if( isNextReward == false )
				{
					// Only the first unearned reward gets the next reward message.
					isAllRewardEnable = false;
					isNextReward = true;
					isNextRewardMessageEnable = true;
					RefNaviMessageLabel.text = string.Format( Localization.Get( "QuestData_ClearCount_NextReward" ), rewardName );
				}
			}

			DRCountUpRewardItemData itemData = popupItemObj.GetComponent<DRCountUpRewardItemData>();
			itemData.SettingItemData( reward, isRewardEnable, isNextRewardMessageEnable );
			itemData.SettingLayer( PopUpPriorityLevel );

			moveX += DataWidth;
			rowItemCount++;
		}

		// A just-earned reward message wins over the others. Otherwise the message set inside the
		// loop stays, unless every reward was earned.
		if( IsAchieved == true && lastEarnedReward != null )
		{
			// Right after a battle the message names the reward that has just been earned.
			RefNaviMessageLabel.text = string.Format( Localization.Get( "QuestData_ClearCount_GetReward" ), DRCommonUIUtility.GetRewardDataName( lastEarnedReward.RewardSet.RewardList[0] ) );
		}
		else if( isAllRewardEnable == true && isLoopingReward == false )
		{
			// Shown only when nothing was unearned and nothing loops, which includes a list with
			// no rewards.
			RefNaviMessageLabel.text = Localization.Get( "QuestData_ClearCount_EndReward" );
		}
	}

	#endregion
}
