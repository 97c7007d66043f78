/*
 * Drives a two-mode privilege screen: a login bonus calendar and veteran rewards grouped by total
 * login days. On scene start the veteran mode is shown, the login bonus panel is parked off
 * screen, and the sorted bonuses are split into groups of five that a recycling scroll list draws
 * row by row. The switch button flips NowPrivilegeType, updates the labels, slides the current UI
 * out, and then calls the other mode's initializer by its method name. IsListOnlySlideMove picks a
 * temporary move over a full scene move and is reset after each initializer runs.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;
using static DRConstant;

public class DRPrivilegeManager : MonoBehaviour {

	#region Exported Variables

	public GameObject						 						RefLoginBonusParentObj;
	/// <summary>
	/// One entry per login bonus day slot. Slots past the end of the active table are hidden.
	/// </summary>
	public List<DRHomeLoginBonusItem>								RefLoginBonusRewardItemDataList = new List<DRHomeLoginBonusItem>();
	/// <summary>
	/// Pooled row objects. Only the first VeteranRewardGroupDataListCount rows are activated and
	/// slid in.
	/// </summary>
	public List<DRVeteranRewardsGroupData>							RefVeteranRewardDataElementList											= new List<DRVeteranRewardsGroupData>();
	public DRUIMoveSceneStart		RefSlideFadeUIData;
	public UILabel					RefTitleLabel;
	public UILabel					RefSwitchButtonLabel;
	public UILabel					RefTotalLoginDaysLabel;
	public GameObject				RefBannerObj;
	public DRScrollListData			RefScrollListData;
	#endregion

	private List<DRDataLoginTotalBonus>								VeteranRewardDataList															= new List<DRDataLoginTotalBonus>();
	/// <summary>
	/// The key is a group index from 0 to count-1. The value holds up to five bonuses in sorted
	/// order.
	/// </summary>
	private Dictionary<int,List<DRDataLoginTotalBonus>>				VeteranRewardGroupDictionary													= new Dictionary<int, List<DRDataLoginTotalBonus>>();
	private int														VeteranRewardGroupDataListCount;
	/// <summary>
	/// Set to true by the switch methods so the next initializer uses StartTempMoveUIDataMove
	/// instead of StartMoveUI. Each initializer sets it back to false.
	/// </summary>
	private bool													IsListOnlySlideMove;
	private PrivilegeTypeID											NowPrivilegeType;
	/// <summary>
	/// Number of login bonus days already claimed, taken from LastRewardIndex. It is 0 when that
	/// index is null.
	/// </summary>
	private int														UnlockedLoginBonusItemNum;

	#region Enable/Disable

	void OnEnable()
	{
		// Paired with the removal in OnDisable so drag notifications are registered only while
		// this object is enabled.
		RefScrollListData.AddDragNotification();
	}

	void OnDisable()
	{
		RefScrollListData.RemoveDragNotification();
	}

	#endregion

	#region On Touch Functions

	public void OnSwitchRewardsButtonClick()
	{
		// Toggles the mode: from the login bonus it switches to veteran rewards, and from veteran
		// rewards it switches to the login bonus.
		switch (NowPrivilegeType)
		{
			case PrivilegeTypeID.LoginBonus:
				SwitchVeteranRewards();
				break;
			case PrivilegeTypeID.VeteranRewards:
				SwitchLoginBonus();
				break;
		}
	}

	#endregion

	#region Main Functions

	private void OnStartScene()
	{
		IsListOnlySlideMove							= false;
		NowPrivilegeType							= PrivilegeTypeID.VeteranRewards;
		SettingNowPrivilegeType();
		
		// Parks the login bonus panel 800 units to the right until InitializeLoginBonus slides it
		// in to x 0.
		RefLoginBonusParentObj.transform.localPosition	= new Vector3(800,65,0);
		
		InitializeVeteranReward();
		RefTotalLoginDaysLabel.text = Localization.Format("Privilege_Total_Login_Days",DRDataManager.Instance.EconomyManager.LoginTotalCount);
	}

	#region LoginBonus

	/// <summary>
	/// Also invoked by name from SwitchLoginBonus through EndTempMoveUIDataMove, so renaming it
	/// breaks the switch.
	/// </summary>
	private void InitializeLoginBonus()
	{
		RefSlideFadeUIData.InitializeMoveUI();
		
		//初回処理
		SettingLoginBonusRewardItemData();
		
		Vector3 startVec		= new Vector3(800,65,0);
		Vector3 endVec			= new Vector3(0,65,0);
		
		// Slides the panel from x 800 to x 0 at y 65. The empty string means no finish callback is
		// named.
		RefSlideFadeUIData.AddMoveUI(RefLoginBonusParentObj,false,startVec,endVec,RefLoginBonusParentObj,string.Empty,65f);
		if(!IsListOnlySlideMove)
		{
			RefSlideFadeUIData.StartMoveUI();
		}
		else
		{
			RefSlideFadeUIData.StartTempMoveUIDataMove();
		}
		
		IsListOnlySlideMove = false;
	}

	#endregion

	#region VeteranRewards
	
	/// <summary>
	/// Invoked at scene start and, by name, from SwitchVeteranRewards, so renaming it breaks the
	/// switch.
	/// </summary>
	private void InitializeVeteranReward()
	{
		VeteranRewardDataList.Clear();
		VeteranRewardDataList				= new List<DRDataLoginTotalBonus>(DRDataManager.Instance.EconomyManager.GetSortedLoginTotalBonus());
		// Five bonuses per group, rounded up. For example, 12 bonuses give 12/5 = 2.4, which
		// rounds up to 3 groups, and 0 bonuses give 0 groups.
		VeteranRewardGroupDataListCount	= Mathf.CeilToInt(VeteranRewardDataList.Count / 5f);
		
		SettingVeteranRewardGroup();
		
		InitializeListData();
	}
	
	private void InitializeListData()
	{
		RefSlideFadeUIData.InitializeMoveUI();
		
		// True only when there are zero groups. It decides whether the scroll list gets refreshed.
		bool isEmptyOrSingleList	= VeteranRewardGroupDataListCount <= 0;
		
		float yMoveOffset = 0.0f;
		for (int i = 0; i < RefVeteranRewardDataElementList.Count; ++i)
		{
			// Equivalent to i < group count. For example, with 3 groups and 5 pooled rows, rows 0
			// to 2 are active and rows 3 and 4 are hidden.
			bool isActive	= i <= VeteranRewardGroupDataListCount-1;
			RefVeteranRewardDataElementList[i].gameObject.SetActive(isActive);
			
			if(isActive)
			{
				Transform tweenParentTransform	= RefVeteranRewardDataElementList[i].RefTweenParentTransform;
				
				// Each row slides in from 800 units to the right at its own height.
				Vector3 startVec	= new Vector3(800,tweenParentTransform.localPosition.y,0);
				Vector3 endVec		= new Vector3(0,tweenParentTransform.localPosition.y,0);
				
				RefSlideFadeUIData.AddMoveUI(RefVeteranRewardDataElementList[i].RefTweenParentTransform.gameObject,false,startVec,endVec,RefVeteranRewardDataElementList[i].gameObject,"OnFinishSlideInMove",yMoveOffset);
				// The offset falls by one item size per active row, so rows receive offsets 0,
				// -itemSize, -2*itemSize and so on.
				yMoveOffset		-= RefScrollListData.WrapContent.itemSize;
			}
		}
		
		// The scrollbar is shown only when there is at least one group.
		RefScrollListData.ListScrollView.verticalScrollBar.gameObject.SetActive(VeteranRewardGroupDataListCount > 0);

		RefScrollListData.DammyElementWidget.height =1;
		
		// With zero groups the list is never refreshed, so OnVeteranRewardGroupElementVisible is
		// not called.
		if(!isEmptyOrSingleList)
			RefScrollListData.RefreshList(DRScrollListData.ListType.Vertical,VeteranRewardGroupDataListCount,OnVeteranRewardGroupElementVisible,true);

		RefSlideFadeUIData.SortingAdditionalUIDataHeight();
		
		if(!IsListOnlySlideMove)
		{
			RefSlideFadeUIData.StartMoveUI();
		}
		else
		{
			RefSlideFadeUIData.StartTempMoveUIDataMove();
		}
		IsListOnlySlideMove = false;
	}
	
	private void OnVeteranRewardGroupElementVisible(GameObject elementObject,int wrapIndex,int realIndex)
	{
		// The wrap content can report negative real indices for a vertical list. The absolute
		// value maps them to a group index, so -2 becomes group 2.
		realIndex = Mathf.Abs(realIndex);
		DRVeteranRewardsGroupData groupData	= elementObject.GetComponent<DRVeteranRewardsGroupData>();
		
		if(groupData == null)
			return;
		
		// Indices past the last group are ignored, which keeps the dictionary lookup in range.
		if(realIndex > VeteranRewardGroupDictionary.Count-1)
			return;
		
		groupData.SettingRewardData(realIndex,VeteranRewardGroupDictionary[realIndex],RefSlideFadeUIData);
		
		RefSlideFadeUIData.RefreshAdditionalUIDataPosition(elementObject);
	}
	
	#endregion

	private void SettingLoginBonusRewardItemData()
	{
		UnlockedLoginBonusItemNum					= 0;
		
		// LastRewardIndex is nullable. A null value leaves the unlocked count at 0, so no day is
		// stamped.
		if(DRDataManager.Instance.EconomyManager.ActiveLoginBonusTable.LastRewardIndex != null)
			UnlockedLoginBonusItemNum				= (int)DRDataManager.Instance.EconomyManager.ActiveLoginBonusTable.LastRewardIndex;

		// The day order follows the enumeration order of the table's RewardSetDict values.
		List<DRDataRewardSet> currentLoginBonusDataList	= new List<DRDataRewardSet>(DRDataManager.Instance.EconomyManager.ActiveLoginBonusTable.RewardSetDict.Values);
		for (int i = 0; i < RefLoginBonusRewardItemDataList.Count; ++i)
		{
			RefLoginBonusRewardItemDataList[i].RefStamp.SetActive(false);
			
			if(i > currentLoginBonusDataList.Count -1)
			{
				RefLoginBonusRewardItemDataList[i].gameObject.SetActive(false);
			}
			else
			{
				// Stamps days before the unlocked count. For example, an unlocked count of 3
				// stamps slots 0, 1 and 2. It also stamps every shown day when the unlocked count
				// is larger than the table.
				if(i < UnlockedLoginBonusItemNum || UnlockedLoginBonusItemNum > currentLoginBonusDataList.Count)
				{
					RefLoginBonusRewardItemDataList[i].RefNoLabel.gameObject.SetActive(false);
					RefLoginBonusRewardItemDataList[i].RefStamp.SetActive(true);
				}

				if(i < currentLoginBonusDataList.Count)
				{
					// Only the first reward of each set is displayed, and the day number is
					// 1-based.
					RefLoginBonusRewardItemDataList[i].SetUpRewardData(currentLoginBonusDataList[i].RewardList[0],i+1);
				}
				else
				{
					RefLoginBonusRewardItemDataList[i].RefNoLabel.gameObject.SetActive(false);
				}
			}
		}
	}

	private void SettingVeteranRewardGroup()
	{
		VeteranRewardGroupDictionary.Clear();

		for (int i = 0; i < VeteranRewardGroupDataListCount; ++i)
		{
			List<DRDataLoginTotalBonus> groupList				= new List<DRDataLoginTotalBonus>();
			// Group i covers indices 5i to 5i+4. For example, with 12 bonuses group 2 takes
			// indices 10 and 11 and then stops at the end of the list.
			int startIndex										= i*5;
			
			for (int j = startIndex; j < startIndex+5; ++j)
			{
				if(j > VeteranRewardDataList.Count-1)
					break;
				
				groupList.Add(VeteranRewardDataList[j]);
			}
			
			VeteranRewardGroupDictionary.Add(i,groupList);
		}
	}


	private void SwitchLoginBonus()
	{
		IsListOnlySlideMove	= true;
		NowPrivilegeType	= PrivilegeTypeID.LoginBonus;
		
		RefScrollListData.ListScrollBar.gameObject.SetActive(false);
		RefBannerObj.SetActive(false);
		
		SettingNowPrivilegeType();
		
		// With no veteran data there is no list to slide out, so the login bonus is initialized at
		// once instead of after the move ends.
		if(VeteranRewardDataList.Count > 0)
		{
			RefSlideFadeUIData.EndTempMoveUIDataMove(this.gameObject,"InitializeLoginBonus");
		}
		else
		{
			InitializeLoginBonus();
		}
	}

	private void SwitchVeteranRewards()
	{
		IsListOnlySlideMove											= true;
		NowPrivilegeType											= PrivilegeTypeID.VeteranRewards;
		
		RefBannerObj.SetActive(true);
		// The banner is hidden in login bonus mode and placed back at y -410 when veteran rewards
		// return.
		RefBannerObj.transform.localPosition						= new Vector3(0,-410,0);
		
		SettingNowPrivilegeType();
		
		RefSlideFadeUIData.EndTempMoveUIDataMove(this.gameObject,"InitializeVeteranReward");
	}

	/// <summary>
	/// The title names the current mode, and the switch button label names the mode it will switch
	/// to.
	/// </summary>
	private void SettingNowPrivilegeType()
	{
		switch (NowPrivilegeType)
		{
			case PrivilegeTypeID.LoginBonus:
				RefTitleLabel.text					= Localization.Get("Privilege_Title_LoginBonus");
				RefSwitchButtonLabel.text			= Localization.Get("Privilege_VeteranRewards");
				break;
			case PrivilegeTypeID.VeteranRewards:
				RefTitleLabel.text					= Localization.Get("Privilege_Title_VeteranRewards");
				RefSwitchButtonLabel.text			= Localization.Get("Privilege_LoginBonus");
				break;
		}
	}
	
	#endregion
	
	#region Enumerator
	
	public enum PrivilegeTypeID : int
	{
		LoginBonus,
		VeteranRewards,
	}
	
	#endregion
}
