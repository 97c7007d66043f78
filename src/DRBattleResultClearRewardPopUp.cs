/*
 * Shows a result pop-up with one of four panels: a quest group clear reward, an unlocked special
 * clear condition, a present, or a serial code. Each public Setting method first calls
 * ToggleViewReward so only its own panel is active. It then fills that panel's labels and starts
 * an asynchronous icon load. The group reward and present paths also set the saved ticket check
 * value to 0 when the shown reward is a ticket.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DRBattleResultClearRewardPopUp : DRPopUpWindowBase {
	/// <summary>
	/// Serializable so the Inspector can wire its references. It is used for both the group clear
	/// panel and the present panel, and the present path never writes ClearMessageLabel.
	/// </summary>
	[Serializable]
	public class QuestClearRewardData{
		public GameObject QuestClearRewardDataObj = null;
		public UILabel RewardNameLabel = null;
		public UILabel ClearMessageLabel = null;
		public UITexture RewardItemIconTexture = null;
	}
	[Serializable]
	public class OpenSpecialClearConditionData{
		public GameObject OpenSpecialClearConditionObj = null;
		public UILabel ClearMessageLabel = null;
	}

	public QuestClearRewardData RefQuestGroupClearData = null;

	public OpenSpecialClearConditionData RefOpenSpecialClearConditionData = null;

	public QuestClearRewardData RefPresentData = null;

	public GameObject RefSerialCodeObj = null;

	/// <summary>
	/// Only the first entry of rewardDataList is displayed, so the list must hold at least one
	/// reward or the index access throws.
	/// </summary>
	public void SettingQuestGroupClearReward(DRData.DRDataQuestGroup questGroupData, List<DRData.DRReward> rewardDataList){
		this.ToggleViewReward(true, false, false, false);

		RefQuestGroupClearData.RewardNameLabel.text = DRCommonUIUtility.GetRewardDataName(rewardDataList[0]);
		RefQuestGroupClearData.ClearMessageLabel.text = string.Format(Localization.Get("Result_Group_Bonus_P1_Info01"), questGroupData.Name);
		DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexItem, rewardDataList[0], RefQuestGroupClearData.RewardItemIconTexture);

		// For a ticket reward the value stored under TicketGetCheckSaveKey is reset to 0. Other
		// reward types leave it unchanged.
		if( rewardDataList[0].Type == DRData.ERewardType.Ticket ) {
			DRPlayerPrefs.SetInt( DRCommonUIUtility.TicketGetCheckSaveKey, 0 );
		}

	}


	public void SettingOpenSpecialClearCondition(DRData.DRDataQuest questData) {
		ToggleViewReward(false, true, false, false);
		RefOpenSpecialClearConditionData.ClearMessageLabel.text = string.Format(Localization.Get("Result_Group_Bonus_P2_Info01"), questData.Name);
	}

	/// <summary>
	/// Like the group reward path, this shows only the first present and requires a non-empty list.
	/// </summary>
	public void SettingPresent(List<DRData.DRDataPresent> presentDataList) {
		this.ToggleViewReward(false, false, true, false);
		RefPresentData.RewardNameLabel.text = DRCommonUIUtility.GetRewardDataName(presentDataList[0].Reward);
		DRUtility.AsyncLoadAssetBundle( DRConstant.DetailedAssetBundleType.TexItem, presentDataList[0].Reward, RefPresentData.RewardItemIconTexture );

		if( presentDataList[0].Reward.Type == DRData.ERewardType.Ticket ) {
			DRPlayerPrefs.SetInt( DRCommonUIUtility.TicketGetCheckSaveKey, 0 );
		}
	}

	public void SettingSerialCode(){
		ToggleViewReward(false, false, false, true);
	}

	/// <summary>
	/// Each caller passes exactly one true flag. All four objects are set on every call, so a
	/// reused pop-up hides whatever panel it showed before.
	/// </summary>
	private void ToggleViewReward(bool isQuestGroupClear, bool isOpenSpecialClearCondition, bool isPresent, bool isSerialCode){
		RefQuestGroupClearData.QuestClearRewardDataObj.SetActive(isQuestGroupClear);
		RefOpenSpecialClearConditionData.OpenSpecialClearConditionObj.SetActive(isOpenSpecialClearCondition);
		RefPresentData.QuestClearRewardDataObj.SetActive(isPresent);
		RefSerialCodeObj.SetActive(isSerialCode);
	}
}
