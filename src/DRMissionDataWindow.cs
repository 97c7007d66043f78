/*
 * One row of the mission list. It is filled either as a condition mission (description, progress
 * count and first reward) or as a treasure set (treasure icons and a receive button styled by
 * status). DRMissionDataListManager calls SetUpConditionMissionData or SetUpQuestMissionData with
 * a 1-based number when the row becomes visible, and each method hides the other layout. On the
 * next Update after a setup with the new flag set, the row reports the mission as accessed or
 * clears the new flag on the set's treasures. Every frame it copies a shared tween alpha onto its
 * new icon. Reward and treasure children get a back reference through MissionData.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DRMissionDataWindow : MonoBehaviour {
	/// <summary>
	/// Layout shown for condition missions. It is switched off by SetUpQuestMissionData.
	/// </summary>
	[System.Serializable]
	/// <summary>
	/// 達成条件ミッションデータ
	/// </summary>
	public class ConditionMissionData {
		public GameObject	ConditionMissionDataObj;
		public UILabel		ConditionDescriptionLabel;
		public UILabel		ConditionProgressLabel;
	}
	
	[System.Serializable]
	/// <summary>
	/// クエストミッションデータ
	/// </summary>
	public class QuestMissionData {
		public GameObject			QuestMissionDataObj;
		public UIDragScrollView		ReceiveButtonDrag;
		public GameObject			ItemReceiveButton;
		public UILabel				ItemReceiveButtonLabel;
		/// <summary>
		/// Fixed slots. SetUpQuestMissionData hides them all and then shows one per treasure by the
		/// same index, so a set with more treasures than slots throws ArgumentOutOfRangeException.
		/// </summary>
		public List<DRMissionTreasure>	TreasureList = new List<DRMissionTreasure>();
	}
	
	public ConditionMissionData		RefConditionMissionData;
	public QuestMissionData			RefQuestMissionData;
	public UIDragScrollView			RefItemButtonDrag;
	public DRMissionReward			RefRewardItem;
	public UILabel					NumberLabel;
	public GameObject				RefItemGetStampObj;
	public UISprite					RefCompleteIcon;
	public UISprite					RefNewIcon;
	public TweenAlpha				RefNewIconAlpha;
	public Transform				RefRootTransform;
	
	/// <summary>
	/// Set by both setup methods. ReCreateMissionDataList depends on it.
	/// </summary>
	[HideInInspector]
	public DRMissionDataListManager		ListManager;
	[HideInInspector]
	public DRData.DRDataTreasureSet		TreasureSetData;
	
	/// <summary>
	/// Stays null until a condition setup. UpdateMissionDataDisplay checks for null before using
	/// it.
	/// </summary>
	private DRData.DRDataMissionStatus	ConditionMission;
	private bool						IsConditionMissionNew			= false;
	private bool						IsQuestMissionNew				= false;
	/// <summary>
	/// Set only by FinishAddSlideData and never reset in this class.
	/// </summary>
	private bool						IsFinishedAdd					= false;

	public bool IsFinishedAddSlideData {
		get {
			return this.IsFinishedAdd;
		}
	}
	
	private void Update() {
		this.UpdateMissionDataDisplay();
	}

	/// <summary>
	/// 達成条件ミッションデータを作る
	/// </summary>
	/// <param name="manager">Manager.</param>
	/// <param name="missionNumber">Mission number.</param>
	/// <param name="conditionMissionData">Condition mission data.</param>
	public void SetUpConditionMissionData(DRMissionDataListManager manager, int missionNumber, DRData.DRDataMissionStatus conditionMissionData) {
		this.RefConditionMissionData.ConditionMissionDataObj.SetActive(true);
		this.RefQuestMissionData.QuestMissionDataObj.SetActive(false);
		
		this.ListManager							= manager;
		this.ConditionMission						= conditionMissionData;
		// Turns literal backslash-n pairs in the description into real line breaks.
		this.RefConditionMissionData.ConditionDescriptionLabel.text	= this.ConditionMission.Mission.Description.Replace("\\n", "\n");
		// Shows current and target counts through the localized fraction format.
		this.RefConditionMissionData.ConditionProgressLabel.text	= Localization.Format("Common_Count_Fraction_Space",
																		this.ConditionMission.CurrentCount.ToString(),
																		this.ConditionMission.Mission.TargetCount.ToString());
		
		this.RefRewardItem.MissionData = this;
		// Only the first reward is shown. An empty RewardList throws.
		this.RefRewardItem.SettingMissionRewardData(this.ConditionMission.Mission.RewardSet.RewardList[0]);
		
		this.NumberLabel.text = string.Format(Localization.Get("MissionData_Number"), missionNumber);
		
		this.RefCompleteIcon.gameObject.SetActive(this.ConditionMission.AchievedAt.HasValue);
		this.RefItemGetStampObj.SetActive(this.ConditionMission.AchievedAt.HasValue);
		this.RefNewIcon.gameObject.SetActive(this.ConditionMission.IsNew);
		// This one-shot flag is consumed in the next Update.
		this.IsConditionMissionNew = this.ConditionMission.IsNew;
	}
	
	/// <summary>
	/// クエストミッションデータを作る
	/// </summary>
	public void SetUpQuestMissionData(DRMissionDataListManager manager, int missionNumber, DRData.DRDataTreasureSet treasureSetData) {
		this.RefConditionMissionData.ConditionMissionDataObj.SetActive(false);
		this.RefQuestMissionData.QuestMissionDataObj.SetActive(true);
		
		this.ListManager							= manager;
		// The drag components on buttons point to the list's scroll view, so dragging on them
		// scrolls the list.
		this.RefQuestMissionData.ReceiveButtonDrag.scrollView	= manager.RefMissionDataScrollListData.ListScrollView;
		this.RefItemButtonDrag.scrollView			= manager.RefMissionDataScrollListData.ListScrollView;
		this.TreasureSetData							= treasureSetData;
		
		for(int TreasureIndex = 0; TreasureIndex < this.RefQuestMissionData.TreasureList.Count; TreasureIndex++) {
			this.RefQuestMissionData.TreasureList[TreasureIndex].RefMissionTreasureObj.SetActive(false);
		}
		
		for(int TreasureIndex = 0; TreasureIndex < this.TreasureSetData.TreasureList.Count; TreasureIndex++) {
			this.RefQuestMissionData.TreasureList[TreasureIndex].RefMissionTreasureObj.SetActive(true);
			this.RefQuestMissionData.TreasureList[TreasureIndex].RefDragContets.scrollView = manager.RefMissionDataScrollListData.ListScrollView;
			this.RefQuestMissionData.TreasureList[TreasureIndex].MissionData = this;
			this.RefQuestMissionData.TreasureList[TreasureIndex].TreasureData = this.TreasureSetData.TreasureList[TreasureIndex];
			this.RefQuestMissionData.TreasureList[TreasureIndex].ChangeTreasureIcon(this.TreasureSetData.TreasureList[TreasureIndex].Collected);
		}
		
		// Incomplete greys out the button and shows the new icon from IsNew.
		// CompleteRewardAvailable enables the button and shows the complete icon.
		// CompleteRewardCollected greys it out, switches to the smaller "collected" label and
		// shows the stamp.
		switch(this.TreasureSetData.Status) {
		case DRData.DRDataTreasureSet.EStatus.Incomplete:
		{ // 未クリア
			DRCommonUIUtility.ChangeButtonGrayOut(true, false, this.RefQuestMissionData.ItemReceiveButton);
			this.RefQuestMissionData.ItemReceiveButtonLabel.fontSize = 26;
			this.RefQuestMissionData.ItemReceiveButtonLabel.text = Localization.Get("MissionData_Recive");
			this.RefCompleteIcon.gameObject.SetActive(false);
			this.RefNewIcon.gameObject.SetActive(this.TreasureSetData.IsNew);
			this.RefItemGetStampObj.SetActive(false);
		}
			break;
		case DRData.DRDataTreasureSet.EStatus.CompleteRewardAvailable:
		{ // 報酬取得可能
			DRCommonUIUtility.ChangeButtonGrayOut(false, true, this.RefQuestMissionData.ItemReceiveButton);
			this.RefQuestMissionData.ItemReceiveButtonLabel.fontSize = 26;
			this.RefQuestMissionData.ItemReceiveButtonLabel.text = Localization.Get("MissionData_Recive");
			this.RefCompleteIcon.gameObject.SetActive(true);
			this.RefNewIcon.gameObject.SetActive(false);
			this.RefItemGetStampObj.SetActive(false);
		}
			break;
		case DRData.DRDataTreasureSet.EStatus.CompleteRewardCollected:
		{ // 報酬取得済み
			DRCommonUIUtility.ChangeButtonGrayOut(true, false, this.RefQuestMissionData.ItemReceiveButton);
			this.RefQuestMissionData.ItemReceiveButtonLabel.fontSize = 24;
			this.RefQuestMissionData.ItemReceiveButtonLabel.text = Localization.Get("MissionData_Collected");
			this.RefCompleteIcon.gameObject.SetActive(true);
			this.RefNewIcon.gameObject.SetActive(false);
			this.RefItemGetStampObj.SetActive(true);
		}
			break;
		}
		// Set from IsNew for every status, even though the new icon shows only for Incomplete.
		this.IsQuestMissionNew = this.TreasureSetData.IsNew;
		
		this.RefRewardItem.MissionData = this;
		this.RefRewardItem.SettingMissionRewardData(this.TreasureSetData.RewardSet.RewardList[0]);
		
		this.NumberLabel.text = string.Format(Localization.Get("MissionData_Number"), missionNumber);
	}
	
	//=====================================================================
	/// <summary>
	/// ミッションリストの再作成
	/// </summary>
	public void ReCreateMissionDataList() {
		// Requires a setup call first, or ListManager is still null.
		this.ListManager.ReCreateMissionList();
	}
	//=====================================================================
	
	//=====================================================================
	/// <summary>
	/// スライドインが終了したことを通知する
	/// </summary>
	public void FinishAddSlideData() {
		IsFinishedAdd = true;
	}

	//=====================================================================
	
	
	//=====================================================================
	
	/// <summary>
	/// ミッションデータの表示を更新する
	/// </summary>
	private void UpdateMissionDataDisplay() {
		// The accessed ID is sent once per setup because the flag is cleared right after.
		if(this.IsConditionMissionNew && this.ConditionMission != null) {
			DRData.DRDataManager.Instance.EconomyManager.AddAccessedMissionID(this.ConditionMission.ID);
			IsConditionMissionNew = false;
		}
		
		// This flag is only set by SetUpQuestMissionData, which also assigns TreasureSetData.
		if(this.IsQuestMissionNew) {
			List<DRData.DRDataTreasure>		treasureList	= this.TreasureSetData.TreasureList;
			for(int TreasureIndex = 0; TreasureIndex < treasureList.Count; TreasureIndex++) {
				DRData.DRDataManager.Instance.EconomyManager.SetTreasureIsNew(treasureList[TreasureIndex], false);
			}
			IsQuestMissionNew = false;
		}
		
		if(DRGlobalCalculateManager.Inst != null) {
			// Every row copies the same global tween value, so all new icons blink in step.
			this.RefNewIcon.alpha = DRGlobalCalculateManager.Inst.RefNewIconHighSpeedSyncTweenAlpha.value;
		}
	}
	//=====================================================================
}
