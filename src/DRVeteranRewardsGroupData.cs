/*
 * One recycled row of the veteran rewards list. DRPrivilegeManager calls SettingRewardData
 * whenever the row shows a group, and the row fills its item slots from that group's bonuses and
 * hides any spare slots. IsFinishedAdd is a one-way flag set by FinishAddSlideData and never
 * cleared here.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;
using static DRConstant;

public class DRVeteranRewardsGroupData : MonoBehaviour {
	
	public Transform						RefTweenParentTransform;
	public List<DRVeteranRewardsItemData>	RefVeteranRewardsItemDataList																			= new List<DRVeteranRewardsItemData>();

	private int								GroupIndex;
	private bool							IsFinishedAdd;
	private List<DRVeteranRewardsItemData>	ActiveRewardItemDataList																				= new List<DRVeteranRewardsItemData>();
	
	public bool IsFinishedAddSlideData
	{
		get
		{
			return IsFinishedAdd;
		}
	}

	public void SettingRewardData(int groupIndex,List<DRDataLoginTotalBonus> rewardDataList,DRUIMoveSceneStart slideFadeUIData)
	{
		GroupIndex											= groupIndex;
		// Cleared on each call because the same row is reused for different groups.
		ActiveRewardItemDataList.Clear();
		
		for (int i = 0; i < RefVeteranRewardsItemDataList.Count; ++i)
		{
			// Slots past the group's data are hidden. For example, a final group of two bonuses
			// shows only slots 0 and 1.
			if(i > rewardDataList.Count-1)
			{
				RefVeteranRewardsItemDataList[i].gameObject.SetActive(false);
			}
			else
			{
				if(!RefVeteranRewardsItemDataList[i].gameObject.activeSelf)
					RefVeteranRewardsItemDataList[i].gameObject.SetActive(true);

				// Only shown slots receive data and are added to the active list.
				RefVeteranRewardsItemDataList[i].SetUpRewardData	(rewardDataList[i]);
				ActiveRewardItemDataList.Add						(RefVeteranRewardsItemDataList[i]);
			}
		}
	}

	public int GetGroupIndex()
	{
		return GroupIndex;
	}

	/// <summary>
	/// This flag is never reset in this class, so once set it stays true even when the row is
	/// reused.
	/// </summary>
	public void FinishAddSlideData()
	{
		IsFinishedAdd					= true;
	}
}
