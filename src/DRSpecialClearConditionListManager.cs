/*
 * Drives a scrolling list of a quest's special clear conditions. Initialize copies the condition
 * list, writes the cleared-of-total label, lays out the fixed set of row elements and hands the
 * count to DRScrollListData, which calls back to fill each visible row. When set to BattleMenu,
 * the manager initializes itself on enable from the player's current quest. When set to PopUp, it
 * waits for an explicit Initialize call.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

public class DRSpecialClearConditionListManager : MonoBehaviour
{
	[SerializeField]
	private UseDataType						StartUseDataType = UseDataType.PopUp;
	
	[SerializeField]
	private UILabel							RefCompleteConditionNumLabel;
	
	[SerializeField]
	private UISprite						RefAllCompleteSprite;
	
	[SerializeField]
	private List<DRSpecialClearConditionData>	RefSpecialClearConditionDataElementList = new List<DRSpecialClearConditionData>();
	
	[SerializeField]
	private DRScrollListData				RefScrollListData = null;
	
	private List<DRData.DRDataQuestClearConditionReward>	ConditionDataList = new List<DRData.DRDataQuestClearConditionReward>();
	private int								ConditionDataListCount;
	
	void OnEnable()
	{
		// In PopUp mode nothing happens on enable, and the owning popup calls Initialize instead.
		if(StartUseDataType != UseDataType.BattleMenu)
		return;
		
		// データが無い場合は処理を終了
		if (DRDataManager.Instance.QuestManager.PlayerCurrentQuest == null)
		{
			return;
		}
		
		// 初期化
		Initialize(DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest);
	}	
	
	/// <summary>ゲートクエストデータの初期化</summary>
	public void Initialize(DRData.DRDataQuest questData)
	{
		ConditionDataList.Clear();
		// The quest's list is copied, so later changes to it are not reflected until Initialize is
		// called again.
		ConditionDataList = (questData.SpecialClearConditionRewardList != null) ? new List<DRDataQuestClearConditionReward>(questData.SpecialClearConditionRewardList) : new List<DRDataQuestClearConditionReward>();
		ConditionDataListCount = ConditionDataList.Count;
		
		int completeConditionNum = ConditionDataList.FindAll(data => data.Status == DRDataQuest.ESpecialClearConditionStatus.Cleared).Count;
		RefCompleteConditionNumLabel.text = Localization.Format("QuestData_SpecialClear_Condition_Num", completeConditionNum.ToString(), ConditionDataListCount.ToString());
		// With zero conditions, 0 equals 0, so the all-complete sprite is shown.
		RefAllCompleteSprite.gameObject.SetActive((completeConditionNum == ConditionDataListCount) ? true : false);
		
		// その他の再設定
		InitializeListData();
		OnResetListScroll();
	}
	
	/// <summary>リストを初期化する</summary>
	private void InitializeListData()
	{
		float positionY = 0.0f;
		for (int i = 0; i < RefSpecialClearConditionDataElementList.Count; i++)
		{
			// For example, with 3 conditions and 5 elements, elements 0 to 2 are active and 3 to 4
			// are hidden.
			bool isCreateElement = (i <= ConditionDataListCount - 1);
			RefSpecialClearConditionDataElementList[i].gameObject.transform.localPosition = new Vector3(0.0f, positionY, 0.0f);
			RefSpecialClearConditionDataElementList[i].gameObject.SetActive(isCreateElement);
			// Elements are stacked downwards one itemSize apart.
			positionY -= RefScrollListData.WrapContent.itemSize;
		}
		RefScrollListData.ListScrollView.verticalScrollBar.gameObject.SetActive((ConditionDataListCount > 0) ? true : false);
		
		RefScrollListData.DammyElementWidget.height = 1;
		if (ConditionDataListCount > 0)
		{
			// The list is refreshed only when there is at least one condition.
			RefScrollListData.RefreshList(DRScrollListData.ListType.Vertical, ConditionDataListCount, OnConditionElementVisible);
		}
	}
	
	private void OnConditionElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
	{
		// The scroll list can report negative real indices, so the absolute value is used.
		realIndex = Mathf.Abs(realIndex);
		
		DRSpecialClearConditionData conditionData = elementObject.GetComponent<DRSpecialClearConditionData>();
		if (conditionData == null)
		{
			return;
		}

		// Indices past the end leave the row's previous contents unchanged.
		if(realIndex >= ConditionDataList.Count)
		return;

		// realIndex also becomes the row's displayed number, plus one.
		conditionData.Initialize(ConditionDataList[realIndex], realIndex);
	}
	
	/// <summary>スクロールバーを一番上に戻す</summary>
    private void OnResetListScroll()
    {
        RefScrollListData.ListScrollBar.value = 0.0f;
    }

	private enum UseDataType
	{
		PopUp,
		BattleMenu,
	}
}
