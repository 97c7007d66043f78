/*
 * Builds the scrolling mission list for one of three tabs. When IsQuestTreasureMission is set, it
 * instead lists only the treasure sets linked to the quest chosen in DRTemporaryGameData.
 * OnStartScene selects the condition tab, sets up the saved "skip completed" switch and fills the
 * list. Tab clicks and the switch callback record the choice and then call EndMoveMissionDataList,
 * which passes the slide helper this object and the name ReCreateMissionList, the method that
 * filters and builds again. The filtered data is kept in UseConditionMissionDataList or
 * UseMissionDataList, and OnMissionDataElementVisible reads from the one that matches the current
 * mode. The scroll bar value is saved every frame and restored after each build.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DRMissionDataListManager : MonoBehaviour {
	[System.Serializable]
	public class TabButtonData {
		public UISprite			BackgroundSprite;
		public UISprite			ArrowSprite;
		public GameObject		BadgeIconObj;
	}
	/// <summary>
	/// Chooses the data source for the list: Condition reads mission statuses, and NormalQuest and
	/// SpecialQuest read treasure sets filtered by quest group type.
	/// </summary>
	public enum MissionListType {
		Condition,
		NormalQuest,
		SpecialQuest,
		QuestTreasure,
	}
	
	public DRUIMoveSceneStart			RefSlideFadeUIData;
	/// <summary>
	/// When true, the tabs play no part. The list holds the treasure sets that share a treasure ID
	/// with the selected quest, no badges are computed and the empty-list navi is never shown.
	/// </summary>
	public bool							IsQuestTreasureMission = false;
	/// <summary>
	/// Final position of the empty-list navi. It slides in from x 800 at the same y.
	/// </summary>
	public Vector3						NoMissionNaviPos = Vector3.zero;
	public TabButtonData				RefConditionMissionTabButtonData;
	public TabButtonData				RefNormalQuestMissionTabButtonData;
	public TabButtonData				RefSpecialQuestMissionTabButtonData;
	public DRSwitchButton				RefListSwitchButton;
	/// <summary>
	/// Fixed pool of rows. InitializeListData stacks them one itemSize apart and hides every row
	/// whose index is at or past MissionDataListCount.
	/// </summary>
	public List<DRMissionDataWindow>	RefMissionDataElementList = new List<DRMissionDataWindow>();
	public GameObject					RefNoMissionNaviObj;
	public UILabel						RefNoMissionNaviLabel;
	public Transform					RefListParentTransform;
	public UILabel						RefTitleLabel;
	
	public DRScrollListData				RefMissionDataScrollListData;
	
	/// <summary>
	/// Treasure sets that passed the current filter. Entry i is shown as number i + 1.
	/// </summary>
	private List<DRData.DRDataTreasureSet>		UseMissionDataList				= new List<DRData.DRDataTreasureSet>();
	private List<DRData.DRDataMissionStatus>	UseConditionMissionDataList		= new List<DRData.DRDataMissionStatus>();
	/// <summary>
	/// Size of whichever filtered list was built last. It drives row activation, scroll bar
	/// visibility and the count passed to RefreshList.
	/// </summary>
	private int									MissionDataListCount;
	/// <summary>
	/// Set only by ReCreateMissionList, so InitializeListData restarts just the temporary slide
	/// instead of the full scene slide. It is cleared at the end of every build.
	/// </summary>
	private bool								IsListOnlySlideMove				= false;
	private MissionListType						ViewMissionType;
	
	private void Update() {
		// Saves the scroll position under the Mission key every frame. OnResetScroll reads it back
		// only when the change flag for that key is set.
		DRTemporaryGameData.PreviousScrollData.SettingPreviousScrollValue(this.RefMissionDataScrollListData.ListScrollBar.value,
																		  DRTemporaryGameData.PreviousScrollData.ScrollType.Mission);
	}
	
	private void OnEnable() {
		// The drag notification is added while the object is enabled and removed in OnDisable, so
		// the two stay paired.
		this.RefMissionDataScrollListData.AddDragNotification();
		
	}
	
	private void OnDisable() {
		this.RefMissionDataScrollListData.RemoveDragNotification();
		
	}
	
	private void OnStartScene() {
		// The scene always opens on the condition tab, whatever tab was last viewed.
		this.ViewMissionType = MissionListType.Condition;
		this.SwitchTabButton(this.RefConditionMissionTabButtonData, true);
		this.SwitchTabButton(this.RefNormalQuestMissionTabButtonData, false);
		this.SwitchTabButton(this.RefSpecialQuestMissionTabButtonData, false);
		
		this.CheckTabButtonBadge();
		
		if(this.RefListSwitchButton != null) {
			// The switch state is stored as the text of bool.ToString in
			// OnFinishedSwitchIconSlide. A missing key means false, so all entries are shown.
			// bool.Parse throws FormatException for any other stored text.
			bool IsInitialLastState = DRPlayerPrefs.HasKey(DRCommonUIUtility.MissionListDisplayTypeSaveKey)
										 ? bool.Parse(DRPlayerPrefs.GetString(DRCommonUIUtility.MissionListDisplayTypeSaveKey)) : false;
			this.RefListSwitchButton.Initialize(IsInitialLastState, this.OnFinishedSwitchIconSlide);
		}
		
		// The caution popup shows once. Only the presence of the key is tested, never its value.
		if(!DRPlayerPrefs.HasKey(DRCommonUIUtility.FirstMissionCautionSaveKey)) {
			DRPopUpUtility.CreateAlertPopup(Localization.Get("Mission_First_Caution_Title"),
											Localization.Get("Mission_First_Caution_Message"),
											Localization.Get("Common_Close"),
											DRCommonPopUpFrameBase.EButtonStyle.Blue);
			DRPlayerPrefs.SetString(DRCommonUIUtility.FirstMissionCautionSaveKey, bool.TrueString);
		}
		
		// ViewMissionType was just set to Condition, so this branch runs only in quest-treasure
		// mode.
		if(this.IsQuestTreasureMission || this.ViewMissionType != MissionListType.Condition) {
			if(this.RefTitleLabel != null) {
				this.RefTitleLabel.text = DRTemporaryGameData.DRQuestSelectData.SelectTreasureQuestData.Name;
			}
			
			this.InitializeQuestTreasure();
		}
		else {
			this.InitializeConditionMissionList();
			// Only the condition path records the current scene as the scene to return to after a
			// quest finishes.
			DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName = DRTemporaryGameData.DRSceneNameHistory.NowSceneName;
		}
	}
	
	//=====================================================================
	/// <summary>
	/// ミッションデータスリストのスライド移動を終了
	/// </summary>
	public void EndMoveMissionDataList() {
		// All three tab handlers and the switch callback go through here. Rebuilding is left to
		// ReCreateMissionList, named to the slide helper with this object.
		this.RefSlideFadeUIData.EndTempMoveUIDataMove(this.gameObject, "ReCreateMissionList");
	}
	
	/// <summary>
	/// ミッションデータリストの再作成
	/// </summary>
	public void ReCreateMissionList() {
		// ミッションリストのスライドイン移動する
		this.IsListOnlySlideMove = true;
		// Badges are computed again from fresh data on every rebuild, not only at scene start.
		this.CheckTabButtonBadge();
		
		// リスト再作成する
		if(this.IsQuestTreasureMission || this.ViewMissionType != MissionListType.Condition) {
			this.InitializeQuestTreasure();
		}
		else {
			this.InitializeConditionMissionList();
		}
	}
	//=====================================================================
	
	
	//=====================================================================
	/// <summary>
	/// ミッションタブ ロジックボタン押下イベント
	/// </summary>
	public void OnConditionMissionTabButtonClick() {
		// Clicking the tab that is already active does nothing, so no rebuild or slide starts. The
		// other two tab handlers follow the same pattern.
		if(this.ViewMissionType == MissionListType.Condition) {
			return;
		}
		
		// リストタイプを選択したタブのタイプに記録する
		this.ViewMissionType = MissionListType.Condition;
		
		this.SwitchTabButton(this.RefConditionMissionTabButtonData, true);
		this.SwitchTabButton(this.RefNormalQuestMissionTabButtonData, false);
		this.SwitchTabButton(this.RefSpecialQuestMissionTabButtonData, false);
		
		this.EndMoveMissionDataList();
	}
	
	/// <summary>
	/// ミッションタブ メインクエストボタン押下イベント
	/// </summary>
	public void OnNormalQuestMissionTabButtonClick() {
		if(this.ViewMissionType == MissionListType.NormalQuest) {
			return;
		}
		
		// リストタイプを選択したタブのタイプに記録する
		this.ViewMissionType = MissionListType.NormalQuest;
		
		this.SwitchTabButton(this.RefConditionMissionTabButtonData, false);
		this.SwitchTabButton(this.RefNormalQuestMissionTabButtonData, true);
		this.SwitchTabButton(this.RefSpecialQuestMissionTabButtonData, false);
		
		this.EndMoveMissionDataList();
	}
	
	/// <summary>
	/// ミッションタブ イベントクエストボタン押下イベント
	/// </summary>
	public void OnSpecialQuestMissionTabButtonClick() {
		if(this.ViewMissionType == MissionListType.SpecialQuest) {
			return;
		}
		
		// リストタイプを選択したタブのタイプに記録する
		this.ViewMissionType = MissionListType.SpecialQuest;
		
		this.SwitchTabButton(this.RefConditionMissionTabButtonData, false);
		this.SwitchTabButton(this.RefNormalQuestMissionTabButtonData, false);
		this.SwitchTabButton(this.RefSpecialQuestMissionTabButtonData, true);
		
		this.EndMoveMissionDataList();
	}
	//=====================================================================
	
	
	/// <summary>
	/// ミッション達成条件リストを初期化
	/// </summary>
	private void InitializeConditionMissionList() {
		// With IsAchieved fixed at true, the filter below keeps a mission only when AchievedAt has
		// no value, which means it is not yet achieved.
		bool IsAchieved = true;
		List<DRData.DRDataMissionStatus> TempConditionMissionDataList = DRData.DRDataManager.Instance.EconomyManager.GetMissionStatuses();
		this.UseConditionMissionDataList.Clear();
		// The skip flag is read again on every build, so a change to the switch applies to the
		// next rebuild.
		bool IsSkipCompletedMissionValue = DRPlayerPrefs.HasKey(DRCommonUIUtility.MissionListDisplayTypeSaveKey)
											  ? bool.Parse(DRPlayerPrefs.GetString(DRCommonUIUtility.MissionListDisplayTypeSaveKey)) : false;
		for(int ConditionMissionDataListIndex = 0; ConditionMissionDataListIndex < TempConditionMissionDataList.Count; ConditionMissionDataListIndex++) {
			bool IsDataUse = false;
			// Only the Condition case sets IsDataUse. This method runs only when ViewMissionType
			// is Condition, unless quest-treasure mode routes elsewhere.
			switch(this.ViewMissionType) {
			case MissionListType.Condition:
				if(IsSkipCompletedMissionValue) {
					// Example: with skip on, a mission whose AchievedAt is set is dropped. With
					// skip off, every status is kept in server order.
					IsDataUse = (TempConditionMissionDataList[ConditionMissionDataListIndex].AchievedAt.HasValue != IsAchieved);
				}
				else {
					IsDataUse = true;
				}
				break;
			}
			
			if(IsDataUse) {
				this.UseConditionMissionDataList.Add(TempConditionMissionDataList[ConditionMissionDataListIndex]);
			}
		}
		
		// The shared count must be updated before InitializeListData, which uses it to activate
		// rows.
		this.MissionDataListCount = this.UseConditionMissionDataList.Count;
		this.InitializeListData();
	}
	
	/// <summary>
	/// クエストトレジャーを初期化
	/// </summary>
	private void InitializeQuestTreasure() {
		// Copies the dictionary values, so the list order follows dictionary enumeration.
		List<DRData.DRDataTreasureSet> TempMissionDataList = new List<DRData.DRDataTreasureSet>(DRData.DRDataManager.Instance.EconomyManager.TreasureSetDict.Values);
		this.UseMissionDataList.Clear();
		bool IsSkipCompletedMissionValue = DRPlayerPrefs.HasKey(DRCommonUIUtility.MissionListDisplayTypeSaveKey)
											 ? bool.Parse(DRPlayerPrefs.GetString(DRCommonUIUtility.MissionListDisplayTypeSaveKey)) : false;
		
		for(int MissionDataListIndex = 0; MissionDataListIndex < TempMissionDataList.Count; MissionDataListIndex++) {
			bool IsDataUse = false;
			// In treasure mode a set is kept as soon as any one of its treasure IDs appears in the
			// selected quest's TreasureList. CollectedCount and the skip flag are not checked
			// here.
			if(this.IsQuestTreasureMission) {
				for(int TreasureListIndex = 0; TreasureListIndex < TempMissionDataList[MissionDataListIndex].TreasureList.Count; TreasureListIndex++) {
					if(DRTemporaryGameData.DRQuestSelectData.SelectTreasureQuestData.TreasureList.Find(data => data.ID == TempMissionDataList[MissionDataListIndex].TreasureList[TreasureListIndex].ID) != null) {
						IsDataUse = true;
						break;
					}
				}
			}
			else {
				switch(this.ViewMissionType) {
				case MissionListType.NormalQuest:
				{
					// Every treasure must belong to a Main or Gate group. TrueForAll returns true
					// for an empty list, so a set with no treasures passes. The set also needs
					// CollectedCount > 0. For example, CollectedCount 2 with status
					// CompleteRewardCollected is shown only when skip is off.
					if(!TempMissionDataList[MissionDataListIndex].TreasureList.TrueForAll(data => data.Quest.QuestGroup.Type == DRData.EQuestType.Main
																								|| data.Quest.QuestGroup.Type == DRData.EQuestType.Gate)) {
						// continue skips the Add below. It has the same effect as leaving
						// IsDataUse false.
						continue;
					}
					else {
						if(IsSkipCompletedMissionValue) {
							IsDataUse = TempMissionDataList[MissionDataListIndex].CollectedCount > 0
										  && TempMissionDataList[MissionDataListIndex].Status != DRData.DRDataTreasureSet.EStatus.CompleteRewardCollected;
						}
						else {
							IsDataUse = TempMissionDataList[MissionDataListIndex].CollectedCount > 0;
						}
					}
				}
					break;
				case MissionListType.SpecialQuest:
				{
					// Same rule as NormalQuest, but every treasure must be in a Special group.
					if(!TempMissionDataList[MissionDataListIndex].TreasureList.TrueForAll(data => data.Quest.QuestGroup.Type == DRData.EQuestType.Special)) {
						continue;
					}
					else {
						if(IsSkipCompletedMissionValue) {
							IsDataUse = TempMissionDataList[MissionDataListIndex].CollectedCount > 0
										  && TempMissionDataList[MissionDataListIndex].Status != DRData.DRDataTreasureSet.EStatus.CompleteRewardCollected;
						}
						else {
							IsDataUse = TempMissionDataList[MissionDataListIndex].CollectedCount > 0;
						}
					}
				}
					break;
				}
			}
			
			if(IsDataUse) {
				this.UseMissionDataList.Add(TempMissionDataList[MissionDataListIndex]);
			}
		}
		
		// Sets the count shared with InitializeListData, as in the condition builder.
		this.MissionDataListCount = this.UseMissionDataList.Count;
		this.InitializeListData();
	}
	
	/// <summary>
	/// リストの初期化
	/// </summary>
	private void InitializeListData() {
		// スライド移動を初期化
		this.RefSlideFadeUIData.InitializeMoveUI();
		
		// ミッションデータ数判定処理
		this.CheckMissionDataListNum();
		
		// 初期位置
		float ListDataPosY = 0.0f;
		
		// ミッションデータの分だけクエストミッションデータを配置する
		for(int MissionDataElementIndex = 0; MissionDataElementIndex < this.RefMissionDataElementList.Count; MissionDataElementIndex++) {
			// 使用フラグ判定
			bool ElementActive = MissionDataElementIndex <= this.MissionDataListCount - 1;
			
			// スライド移動オブジェクトを格納する
			this.RefMissionDataElementList[MissionDataElementIndex].gameObject.transform.localPosition = new Vector3(0.0f, ListDataPosY, 0.0f);
			// Row i sits at y = -i × itemSize, so an itemSize of 150 puts row 2 at -300. With a
			// count of 0, every row is hidden but still repositioned.
			this.RefMissionDataElementList[MissionDataElementIndex].gameObject.SetActive(ElementActive);
			// スライド移動データを初期化する
			if(ElementActive) {
				// Each visible row's root slides from x 800 to x 0 at its own y.
				// OnFinishSlideInMove is named on the row object as the finish message.
				Transform					ListDataTransform	= this.RefMissionDataElementList[MissionDataElementIndex].RefRootTransform;
				Vector3						StartPosition		= new Vector3(800.0f, ListDataTransform.localPosition.y, 0.0f);
				Vector3						EndPosition			= new Vector3(0.0f, ListDataTransform.localPosition.y, 0.0f);
				
				this.RefSlideFadeUIData.AddMoveUI(this.RefMissionDataElementList[MissionDataElementIndex].RefRootTransform.gameObject, false,
												  StartPosition, EndPosition,
												  this.RefMissionDataElementList[MissionDataElementIndex].gameObject, "OnFinishSlideInMove",
												  ListDataPosY);
			}
			
			// 次のリストデータ位置を再指定
			ListDataPosY -= RefMissionDataScrollListData.WrapContent.itemSize;
		}
		// The vertical scroll bar is hidden when nothing matched the filter.
		this.RefMissionDataScrollListData.ListScrollView.verticalScrollBar.gameObject.SetActive(this.MissionDataListCount > 0);
		
		// スクロールビューをセットする
		this.RefMissionDataScrollListData.DammyElementWidget.height = 1;
		// RefreshList runs only when data exists. It gets OnMissionDataElementVisible to fill each
		// row with its entry.
		if(this.MissionDataListCount > 0) {
			this.RefMissionDataScrollListData.RefreshList(DRScrollListData.ListType.Vertical,
														  this.MissionDataListCount,
														  this.OnMissionDataElementVisible,
														  true);
		}
		
		// Additionalオブジェクトの高さを設定する
		this.RefSlideFadeUIData.SortingAdditionalUIDataHeight();
		
		// スライド移動開始
		if(!this.IsListOnlySlideMove) {
			// The first build after scene start runs the full scene slide. Rebuilds run only the
			// temporary slide and give it an empty callback name.
			this.RefSlideFadeUIData.StartMoveUI();
		}
		else {
			this.RefSlideFadeUIData.StartTempMoveUIDataMove(string.Empty);
		}
		
		// スクロールをリセットする
		this.RefMissionDataScrollListData.ListScrollView.panel.clipOffset = Vector2.zero;
		// Resets the clip offset and moves the clip region back to the origin while keeping its
		// width and height (z, w). The scroll view also returns to the origin before OnResetScroll
		// sets the bar value.
		this.RefMissionDataScrollListData.ListScrollView.panel.baseClipRegion = new Vector4(0.0f, 0.0f,
																						    this.RefMissionDataScrollListData.ListScrollView.panel.baseClipRegion.z,
																						    this.RefMissionDataScrollListData.ListScrollView.panel.baseClipRegion.w);
		this.RefMissionDataScrollListData.ListScrollView.gameObject.transform.localPosition = Vector3.zero;
		this.OnResetScroll();
		
		// 使い終わったらフラグを落とす
		this.IsListOnlySlideMove = false;
	}
	
	/// <summary>
	/// ミッションデータが見えるところにきたら
	/// </summary>
	/// <param name='elementObject'>
	/// Element object.
	/// </param>
	/// <param name='wrapIndex'>
	/// Wrap index.
	/// </param>
	/// <param name='realIndex'>
	/// Real index.
	/// </param>
	private void OnMissionDataElementVisible(GameObject elementObject, int wrapIndex, int realIndex) {
		// 絶対値に変換する
		realIndex = Mathf.Abs(realIndex);
		
		// Objects without a DRMissionDataWindow are ignored. realIndex was made non-negative
		// above, so -3 and 3 both map to the fourth entry.
		DRMissionDataWindow		MissionDataWindow = elementObject.GetComponent<DRMissionDataWindow>();
		if(MissionDataWindow == null) {
			return;
		}

		if(this.IsQuestTreasureMission || this.ViewMissionType != MissionListType.Condition) {
			// An index past the filtered list leaves the row as it was. Otherwise index 0 is shown
			// as number 1.
			if(realIndex > this.UseMissionDataList.Count - 1) {
				return;
			}

			MissionDataWindow.SetUpQuestMissionData(this, realIndex + 1, this.UseMissionDataList[realIndex]);
		}
		else {
			if(realIndex > this.UseConditionMissionDataList.Count - 1) {
				return;
			}
			
			// Same bounds check and 1-based numbering for the condition list.
			MissionDataWindow.SetUpConditionMissionData(this, realIndex + 1, this.UseConditionMissionDataList[realIndex]);
		}
		
		// サイズが変更されたことを通知する
		this.RefSlideFadeUIData.RefreshAdditionalUIDataPosition(elementObject);
	}
	
	/// <summary>
	/// リストのスクロール位置を初期化
	/// </summary>
	private void OnResetScroll() {
		// スクロール位置を初期化
		DRTemporaryGameData.PreviousScrollData.ScrollType	ScrollType = DRTemporaryGameData.PreviousScrollData.ScrollType.Mission;
		// Restores the saved value only when the change flag for Mission is set; otherwise it uses
		// 0. The flag is then cleared, so the next rebuild uses 0 unless something sets the flag
		// again.
		this.RefMissionDataScrollListData.ListScrollBar.value = DRTemporaryGameData.PreviousScrollData.GetScrollValueChange(ScrollType)
																  ? DRTemporaryGameData.PreviousScrollData.GetPreviousScrollValue(ScrollType) : 0.0f;
		DRTemporaryGameData.PreviousScrollData.SettingScrollValueChange(false, ScrollType);
	}
	
	/// <summary>
	/// ミッションデータ数判定処理
	/// </summary>
	private void CheckMissionDataListNum() {
		// ミッションデータが一つもなければナビを表示をする
		if(this.IsQuestTreasureMission) {
			// Quest-treasure mode never shows the empty-list navi and leaves its object as it is.
			return;
		}

		// && binds tighter than ||, so this reads as (quest tab and no treasure sets) or
		// (condition tab and no statuses).
		if((this.ViewMissionType != MissionListType.Condition) && this.UseMissionDataList.Count <= 0 ||
			(this.ViewMissionType == MissionListType.Condition) && this.UseConditionMissionDataList.Count <= 0) {
			this.RefNoMissionNaviObj.SetActive(true);
			this.RefNoMissionNaviLabel.text = Localization.Get("Mission_Tab_NoMission");
			// The navi is added to the same slide helper as the rows, so it slides in with them.
			this.RefSlideFadeUIData.AddMoveUI(this.RefNoMissionNaviObj, false,
											  new Vector3(800.0f, this.NoMissionNaviPos.y, 0.0f), this.NoMissionNaviPos, this.NoMissionNaviPos.y);
		}
		else {
			this.RefNoMissionNaviObj.SetActive(false);
			this.RefNoMissionNaviLabel.text = string.Empty;
		}
	}
	
	/// <summary>
	/// The selected tab uses the "_Select" sprite and shows its arrow. Null sprites are skipped.
	/// </summary>
	private void SwitchTabButton(TabButtonData buttonData, bool isEnable) {
		if(buttonData.BackgroundSprite != null) {
			buttonData.BackgroundSprite.spriteName = isEnable ? "Shop_LimitButton_Select" : "Shop_LimitButton";
		}
		if(buttonData.ArrowSprite != null) {
			buttonData.ArrowSprite.gameObject.SetActive(isEnable);
		}
	}
	
	/// <summary>
	/// Called by the switch button after its icon slide. It saves the new state as bool text and
	/// rebuilds the current tab, leaving ViewMissionType unchanged.
	/// </summary>
	private void OnFinishedSwitchIconSlide(bool isActive) {
		DRPlayerPrefs.SetString(DRCommonUIUtility.MissionListDisplayTypeSaveKey, isActive.ToString());
		this.EndMoveMissionDataList();
	}
	
	/// <summary>
	/// Uses the same filters as the list builders on all three tabs at once. A tab's badge lights
	/// when any kept entry is new, and for quest tabs also when its reward is available.
	/// </summary>
	private void CheckTabButtonBadge() {
		const bool IsAchieved = true;
		if(this.IsQuestTreasureMission) {
			return;
		}
		
		List<DRData.DRDataMissionStatus>	TempConditionMissionDataList = DRData.DRDataManager.Instance.EconomyManager.GetMissionStatuses();
		List<DRData.DRDataTreasureSet>		TempMissionDataList = new List<DRData.DRDataTreasureSet>(DRData.DRDataManager.Instance.EconomyManager.TreasureSetDict.Values);
		bool IsSkipCompletedMissionValue = DRPlayerPrefs.HasKey(DRCommonUIUtility.MissionListDisplayTypeSaveKey)
											  ? bool.Parse(DRPlayerPrefs.GetString(DRCommonUIUtility.MissionListDisplayTypeSaveKey)) : false;
		
		bool					HasNewConditionMission	= false;
		bool					HasNewNormalQuest		= false;
		bool					HasNewSpecialQuest		= false;
		// Condition badge: uses the same achieved filter as InitializeConditionMissionList, then
		// checks IsNew.
		for(int ConditionMissionDataListIndex = 0; ConditionMissionDataListIndex < TempConditionMissionDataList.Count; ConditionMissionDataListIndex++) {
			bool IsDataUse = false;
			if(IsSkipCompletedMissionValue) {
				IsDataUse = (TempConditionMissionDataList[ConditionMissionDataListIndex].AchievedAt.HasValue != IsAchieved);
			}
			else {
				IsDataUse = true;
			}
			
			if(IsDataUse && TempConditionMissionDataList[ConditionMissionDataListIndex].IsNew) {
				HasNewConditionMission = true;
			}
		}
		
		// A set with an empty TreasureList passes both TrueForAll tests below, so it is checked
		// for both quest badges.
		for(int MissionDataListIndex = 0; MissionDataListIndex < TempMissionDataList.Count; MissionDataListIndex++) {
			bool IsDataUse = false;
			
			// 通常クエスト
			if(TempMissionDataList[MissionDataListIndex].TreasureList.TrueForAll(data => data.Quest.QuestGroup.Type == DRData.EQuestType.Main
																						 || data.Quest.QuestGroup.Type == DRData.EQuestType.Gate)) {
				if(IsSkipCompletedMissionValue) {
					IsDataUse = TempMissionDataList[MissionDataListIndex].CollectedCount > 0
								  && TempMissionDataList[MissionDataListIndex].Status != DRData.DRDataTreasureSet.EStatus.CompleteRewardCollected;
				}
				else {
					IsDataUse = TempMissionDataList[MissionDataListIndex].CollectedCount > 0;
				}
				
				// Example: a kept set with IsNew false but status CompleteRewardAvailable still
				// lights the normal quest badge.
				if(IsDataUse &&
				   (TempMissionDataList[MissionDataListIndex].IsNew || TempMissionDataList[MissionDataListIndex].Status == DRData.DRDataTreasureSet.EStatus.CompleteRewardAvailable)) {
					HasNewNormalQuest = true;
				}
			}
			
			// 期間限定
			if(TempMissionDataList[MissionDataListIndex].TreasureList.TrueForAll(data => data.Quest.QuestGroup.Type == DRData.EQuestType.Special)) {
				if(IsSkipCompletedMissionValue) {
					IsDataUse = TempMissionDataList[MissionDataListIndex].CollectedCount > 0
								  && TempMissionDataList[MissionDataListIndex].Status != DRData.DRDataTreasureSet.EStatus.CompleteRewardCollected;
				}
				else {
					IsDataUse = TempMissionDataList[MissionDataListIndex].CollectedCount > 0;
				}
				
				if(IsDataUse &&
				   (TempMissionDataList[MissionDataListIndex].IsNew || TempMissionDataList[MissionDataListIndex].Status == DRData.DRDataTreasureSet.EStatus.CompleteRewardAvailable)) {
					HasNewSpecialQuest = true;
				}
			}
		}
		
		// Each badge is set to its flag only when its object is assigned.
		if(this.RefConditionMissionTabButtonData.BadgeIconObj != null) {
			this.RefConditionMissionTabButtonData.BadgeIconObj.SetActive(HasNewConditionMission);
		}
		if(this.RefNormalQuestMissionTabButtonData.BadgeIconObj != null) {
			this.RefNormalQuestMissionTabButtonData.BadgeIconObj.SetActive(HasNewNormalQuest);
		}
		if(this.RefSpecialQuestMissionTabButtonData.BadgeIconObj != null) {
			this.RefSpecialQuestMissionTabButtonData.BadgeIconObj.SetActive(HasNewSpecialQuest);
		}
	}
}
