/*
 * Runs the drop-item reveal on the battle result screen. Initialize places icons in rows of five,
 * gives each its DropInfo and this rendition, and slides the three groups in. WaitStartItemRotate
 * starts the icons' flip tweens with staggered delays. IsPauseItemRotate is state shared with
 * every DRBattleResultDropItemData, which polls it each frame. When this scene starts again after
 * an acquisition scene, OnStartScene resumes the waiting flips, or shows the equipment list and
 * then the next button if none are waiting.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class DRBattleResultGetDropItemRendition : MonoBehaviour {
	[SerializeField]
	private List<DRBattleResultDropItemData> RefBattleResultDropItemDataList = new List<DRBattleResultDropItemData>();
	[SerializeField]
	private DRBattleResultBaseRenditionGroup RefBattleResultBaseRenditionGroup = null;
	/// <summary>
	/// Starting x for a single row, indexed by drop count minus one. It is used only for five or
	/// fewer drops, so it needs entries for counts 1 to 5.
	/// </summary>
	[SerializeField]
	private List<float> RefTopGroupWidthList = new List<float>();
	
	[SerializeField]
	private TweenPosition RefTopGroupTweenPosition = null;
	[SerializeField]
	private TweenPosition RefCenterGroupTweenPosition = null;
	[SerializeField]
	private TweenPosition RefBottomGroupTweenPosition = null;

	[SerializeField]
	private GameObject RefScreenNextButtonObj = null;
	[SerializeField]
	private GameObject RefScreenSkipButtonObj = null;

	[SerializeField]
	private GameObject RefGetEquipmentDataListPopUpObj = null;

	/// <summary>
	/// Read by each icon's Update through CheckPaugeItemRotate. While it is true, every icon
	/// disables its tween.
	/// </summary>
	private bool IsPauseItemRotate = false;
	/// <summary>
	/// Keeps the skip button hidden when the rotation coroutine is restarted after a skip.
	/// </summary>
	private bool IsSkipRotate = false;
	private DRPutQuestResultNetworkData.DropInfo NewDropItemData;
	private List<DRPutQuestResultNetworkData.DropInfo> DropItemList = new List<DRPutQuestResultNetworkData.DropInfo>();
	private List<DRBattleResultDropItemData> RotateDropItemDataList = new List<DRBattleResultDropItemData>();
	/// <summary>
	/// With more than five drops each row starts at -204 and steps by ListWidth 102, giving x
	/// positions -204, -102, 0, 102 and 204.
	/// </summary>
	private float StartWidth = -204;
	private float ListWidth = 102;
	private float WaitInterval = 0.5f;

	private void OnStartScene(){
		if(DRTemporaryGameData.DRSceneNameHistory.PrevSceneName == "BattleScene"){
			return;
		}
		//戦闘が終わって、この報酬のシーンに来た場合は以下の処理は通らない.
		//PauseがTrueになるのは新規を獲得し、獲得シーンにシーン遷移しているとき.
		//それ以外の操作でまたGetDropシーンに戻ってきたら、Pauseは解かれているはず.

		if(!this.IsPauseItemRotate){
			return;   //戦闘から来た場合はここを通るのでそのままの流れに任せる.
		}
		SysGame.Sound.PlaySE("SE_UI_Slide");
		
		this.IsSkipRotate = false;

		bool IsPaused = true;
		// Items that have left Wait are turned face-on with their icon shown. The loop stops at
		// the first waiting item, which means some flips are still to do.
		for(int i = 0; i < this.RotateDropItemDataList.Count; i++){
			if(this.RotateDropItemDataList[i].RotateType != DRBattleResultDropItemData.RotateTypeID.Wait){
				this.RotateDropItemDataList[i].gameObject.transform.eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
				this.RotateDropItemDataList[i].ActiveUnitIcon();
				continue;
			}
			IsPaused = false;
			break;
		}

		// No item is still waiting, so the reveal is over and the equipment list or the next
		// button follows.
		if(IsPaused){
			this.CreateGetEquipmentListPopUp();
			this.SwitchScreenSkipButton(false);
			return;
		}

		this.StartItemIconRotate();
	}

	public void Initialize(List<DRPutQuestResultNetworkData.DropInfo> dropItemList){

		this.DropItemList = dropItemList;

		//初期化.
		this.IsPauseItemRotate = false;
		this.IsSkipRotate = false;
		this.RotateDropItemDataList.Clear();
		this.SwitchScreenNextButton(false);
		this.SwitchScreenSkipButton(false);
		ResetGroupDataPosition();
		this.ResetItemGroupList();
		
		// With no drops, nothing is laid out or slid in.
		if((this.DropItemList.Count) <= 0){
			return;
		}

		//５体以下か以上かで、左上座標が変わる.
		bool IsFiveOrLess = this.DropItemList.Count <= 5;
		// Example: three drops start at RefTopGroupWidthList[2]. Seven drops start at -204, and
		// index 5 resets x to -204 for a second row.
		float Xpos = IsFiveOrLess ? this.RefTopGroupWidthList[this.DropItemList.Count - 1] : this.StartWidth;
		int LastIndex = this.DropItemList.Count - 1;
		
		for(int i = 0; i < this.DropItemList.Count; i++){
			if(i != 0 && (i % 5) == 0){
				Xpos = this.StartWidth;
			}
			
			// Only the final index is flagged, so only that icon swaps the skip button for the
			// next button when it finishes.
			bool IsLastItem = i >= LastIndex;
			this.RefBattleResultDropItemDataList[i].gameObject.SetActive(true);
			this.RefBattleResultDropItemDataList[i].SettingDropItemData(this.DropItemList[i], this, IsLastItem);
			this.RefBattleResultDropItemDataList[i].gameObject.transform.localPosition = new Vector3(Xpos, 0.0f, 0.0f);
			this.RefBattleResultDropItemDataList[i].gameObject.transform.eulerAngles = new Vector3(0.0f, 179.0f, 0.0f);   //数値が180ちょうどだと勝手にyが0になるので179で.
			this.RotateDropItemDataList.Add(this.RefBattleResultDropItemDataList[i]);
			Xpos = Xpos + this.ListWidth;
		}

		this.StartMoveItemLineGroup();
	}

	/// <summary>
	/// Reset Item group list.
	/// </summary>
	public void ResetItemGroupList(){
		
		for(int i = 0; i < this.RefBattleResultDropItemDataList.Count; i++){
			this.RefBattleResultDropItemDataList[i].ResetData();
			this.RefBattleResultDropItemDataList[i].gameObject.SetActive(false);
		}
	}

	public void ResetGroupDataPosition(){
		// Parks all three groups at x 800 before the slide-in.
		this.RefTopGroupTweenPosition.gameObject.transform.localPosition = new Vector3(800, 0, 0);
		this.RefCenterGroupTweenPosition.gameObject.transform.localPosition = new Vector3(800, 0, 0);
		this.RefBottomGroupTweenPosition.gameObject.transform.localPosition = new Vector3(800, 0, 0);
	}

	public void StartItemIconRotate(){
		this.IsPauseItemRotate = false;
		// Started by name so OnSkipButtonClick can stop it with StopCoroutine using the same name.
		this.StartCoroutine("WaitStartItemRotate", false);
	}

	public void PauseItemIconRotate(){
		this.IsPauseItemRotate = true;
		for(int i = 0; i < this.RotateDropItemDataList.Count; i++){
			// The item that started the scene change keeps its tween running.
			if(this.RotateDropItemDataList[i].IsChangingScene){
				continue;
			}
			
			this.RotateDropItemDataList[i].ItemTweenRotation.enabled = false;
		}
	}

	public bool CheckPaugeItemRotate(){
		return this.IsPauseItemRotate;
	}

	public void SwitchScreenNextButton(bool enable){
		this.RefScreenNextButtonObj.SetActive(enable);
	}

	public void SwitchScreenSkipButton(bool enable){
		this.RefScreenSkipButtonObj.SetActive(enable);
	}

	public void OnSkipButtonClick(){
		// Ignored while paused, which covers the time a new-item scene change is under way.
		if(this.IsPauseItemRotate){
			return;
		}
		//Skip処理フラグを立てておこう.
		this.IsSkipRotate = true;
		
		this.SwitchScreenSkipButton(false);
		this.StopCoroutine("WaitStartItemRotate");
		
		this.IsPauseItemRotate = true;	//Pauseは回転の停止だけでいいはずだが、今後修正を防ぐためそのまま.
		bool IsFoundNewDropItem = false;
		int Index = 0;
		for(int i = 0; i < this.RotateDropItemDataList.Count; i++){
			// Items in the middle of a flip keep their tween so they can finish. All other items
			// are frozen.
			if(this.RotateDropItemDataList[i].RotateType == DRBattleResultDropItemData.RotateTypeID.DuringRotation){
				//停止してはいけない.
			}else{
				this.RotateDropItemDataList[i].ItemTweenRotation.enabled = false;
			}

			// Only the first unfinished new item is chosen. Later new items wait for the next skip
			// or for the resume in OnStartScene.
			if(IsFoundNewDropItem){
				continue;
			}
			
			if(this.RotateDropItemDataList[i].RotateType == DRBattleResultDropItemData.RotateTypeID.FinishedRotate){
				continue;
			}
			
			if(this.RotateDropItemDataList[i].IsNewFindItem()){
				this.NewDropItemData = this.RotateDropItemDataList[i].GetDropItemData();
				IsFoundNewDropItem = true;
				Index = i;
			}
		}

		// No new item remains, so rotation is unpaused and every waiting item flips at once with
		// no delay.
		if(!IsFoundNewDropItem){
			this.IsPauseItemRotate = false;
			this.StartCoroutine("WaitStartItemRotate", true);
			return;
		}

		// Everything up to and including the chosen new item is marked finished, which also counts
		// each one into the header.
		for(int i = 0; i <= Index; i++){
			this.RotateDropItemDataList[i].FinishItemIconRotate();
		}

		switch(this.NewDropItemData.Type) {
			case DRPutQuestResultNetworkData.EDropType.Unit:
				DRItemAcquisitionSceneUtility.Change(NewDropItemData.Unit, this.ItemAcquisitionSceneChangeScene, DRFadeManager.FadeType.WhiteFade);
				break;
			case DRPutQuestResultNetworkData.EDropType.Equipment:
				DRItemAcquisitionSceneUtility.Change(NewDropItemData.Equipment, this.ItemAcquisitionSceneChangeScene, DRFadeManager.FadeType.WhiteFade);
				break;
		}
		
		// Keeps the pause flag set, so icons stay frozen and further skips are ignored until
		// OnStartScene resumes them.
		this.PauseItemIconRotate();
	}
	
	public void OnNextButtonClick(){
		this.RefBattleResultBaseRenditionGroup.OnGetDropItemRenditionScreenClick();
		this.RefScreenNextButtonObj.SetActive(false);
	}

	/// <summary>
	/// Start Move item line group.
	/// </summary>
	private void StartMoveItemLineGroup() {
		this.RefTopGroupTweenPosition.ResetToBeginning();
		this.RefTopGroupTweenPosition.Play(true);
		this.RefCenterGroupTweenPosition.ResetToBeginning();
		this.RefCenterGroupTweenPosition.Play(true);
		this.RefBottomGroupTweenPosition.ResetToBeginning();
		this.RefBottomGroupTweenPosition.Play(true);
	}

	private IEnumerator WaitStartItemRotate(bool isIgnoreDelay){
		if(!this.IsSkipRotate){
			this.SwitchScreenSkipButton(true);
		}

		if(!isIgnoreDelay){
			yield return new WaitForSeconds(0.3f);
		}
		
		// Each waiting item's delay grows by WaitInterval: 0, 0.5 and 1.0 seconds for the first
		// three. Finished and mid-flip items do not advance the delay.
		float NowDelay = 0-0f;
		for(int i = 0; i < this.RotateDropItemDataList.Count; i++){
			if(this.RotateDropItemDataList[i].RotateType == DRBattleResultDropItemData.RotateTypeID.FinishedRotate){
				this.RotateDropItemDataList[i].gameObject.transform.eulerAngles = Vector3.zero;
				continue;
			}
			
			if(this.RotateDropItemDataList[i].RotateType == DRBattleResultDropItemData.RotateTypeID.DuringRotation){
				continue;
			}
			
			this.RotateDropItemDataList[i].ItemTweenRotation.delay = (!isIgnoreDelay) ? NowDelay : 0; 
			// Clearing the finish callback means completion triggers nothing. Progress is read
			// instead by each item's Update.
			this.RotateDropItemDataList[i].ItemTweenRotation.eventReceiver = null;
			this.RotateDropItemDataList[i].ItemTweenRotation.callWhenFinished = string.Empty;
			this.RotateDropItemDataList[i].ItemTweenRotation.ResetToBeginning();
			this.RotateDropItemDataList[i].ItemTweenRotation.Play(true);
			NowDelay += this.WaitInterval;
		}
	}

	private void ItemAcquisitionSceneChangeScene(){
		DRCommonUIUtility.ChangeScene("BattleResultScene");
	}

	/// <summary>
	/// Collects the equipment among all laid-out drops. With none, the next button appears at once;
	/// otherwise it appears when the list pop-up closes.
	/// </summary>
	private void CreateGetEquipmentListPopUp(){
		List<DRData.DRDataEquipment> dataEquipmentList = new List<DRData.DRDataEquipment>();
		bool isGetEquipmentListPopUpInstantiate = false;

		for( int i = 0; i < this.RotateDropItemDataList.Count; ++i ){
			if(this.RotateDropItemDataList[i].GetDropItemData().Type != DRPutQuestResultNetworkData.EDropType.Equipment){
				continue;
			}
			dataEquipmentList.Add(this.RotateDropItemDataList[i].GetDropItemData().Equipment);
			isGetEquipmentListPopUpInstantiate = true;
		}

		if(!isGetEquipmentListPopUpInstantiate){
			SwitchScreenNextButton(true);
			return;
		}
		
		var displayGetEquipmentListPopUpObj = DRUtility.Instantiate(RefGetEquipmentDataListPopUpObj, gameObject.transform);
		var popupSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		popupSettings.Panel = displayGetEquipmentListPopUpObj.GetComponent<UIPanel>();
		popupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
		popupSettings.CenterPanel = false;
		popupSettings.Location = new Vector2(0.0f, 5.0f);
		popupSettings.OnCloseDelegate = OnCloseGetEquipmentListPopUp;
		DRPopUpGetEquipmentList popUpGetEquipmentList = displayGetEquipmentListPopUpObj.GetComponent<DRPopUpGetEquipmentList>();
		popUpGetEquipmentList.Settings = popupSettings;
		popUpGetEquipmentList.Initialize(dataEquipmentList);

		DRPopUpUtility.Add(popupSettings);
	}

	private void OnCloseGetEquipmentListPopUp() {
		SwitchScreenNextButton(true);
	}
}
