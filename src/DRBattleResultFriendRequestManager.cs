/*
 * After a solo battle result, waits 0.16 seconds and then builds a friend request pop-up and
 * registers it with the pop-up system. When the pop-up closes, the next scene is chosen from its
 * IsFriendLimit and IsNextScene flags. A friend limit sends the player to the limit scene.
 * Otherwise a scene change happens only when IsNextScene is true.
 */
using UnityEngine;
using System.Collections;


public class DRBattleResultFriendRequestManager : MonoBehaviour {
	public GameObject RefSoloFriendRequestPopUp = null;

	private DRPopUpOriginalBox.Settings PopupSettings = null;
	private DRSoloBattleResultFriendRequestPopUp SoloFriendRequestPopUpData = null;

	private void OnStartScene(){
		StartCoroutine( CreateSoloFriendRequestPopUp() );
	}

	private IEnumerator CreateSoloFriendRequestPopUp() {
		yield return new WaitForSeconds(0.16f);

		// The pop-up is created as a child of this object, and the same settings object is shared
		// between the pop-up component and the pop-up system.
		var PopUpObj = DRUtility.Instantiate( RefSoloFriendRequestPopUp, gameObject.transform );
		PopupSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		PopupSettings.Panel = PopUpObj.GetComponent<UIPanel>();
		PopupSettings.CenterPanel = false;
		PopupSettings.Location = new Vector2( 0.0f, 0.0f );
		PopupSettings.UseDarkFade = true;
		PopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;

		SoloFriendRequestPopUpData = PopUpObj.GetComponent<DRSoloBattleResultFriendRequestPopUp>();
		SoloFriendRequestPopUpData.Settings = PopupSettings;
		SoloFriendRequestPopUpData.SettingSoloUserData();

		// The close delegate is set before Add, so the settings registered with the pop-up system
		// already carry it.
		PopupSettings.OnCloseDelegate = OnCloseSoloFriendRequestPopUp;
		DRPopUpUtility.Add( PopupSettings );
	}

	private void OnCloseSoloFriendRequestPopUp() {
		ChangeNextScene( SoloFriendRequestPopUpData.IsFriendLimit, SoloFriendRequestPopUpData.IsNextScene );
	}

	private void ChangeNextScene( bool isFriendLimit, bool isNextScene ){
		// Falls back to MainQuestCategoryScene when no return scene was recorded.
		var NextSceneName = !string.IsNullOrEmpty(DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName) ? DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName : "MainQuestCategoryScene";

		if( isFriendLimit ) {
			DRTemporaryGameData.FriendMenuPropearty.PreviousSceneName = "BattleResultFriendScene";
			DRCommonUIUtility.ChangeScene( "FriendRequestLimitScene" );
			return;
		}

		if (isNextScene) {
			// When the date-change check returns true, this method changes no scene.
			if ((DRDateChangeCheck.Inst.CheckDateChange())) {
				return;
			}
			// 叫ばれたイベントを受け取ったら、用は無いのでお知らせシーンに飛ばす
			if( DRTemporaryGameData.Network.ReceiveYellCountDuringLastBattle > 0 ) {
				NextSceneName = "YellReceivingNoticeScene";
			}else{
				// These checks return true when they have already changed the scene themselves.
				// The plain change below runs only when both return false.
				if (DRCommonUIUtility.ChangeSceneWithUnitOverCheck(NextSceneName) == true) {
					return;
				} else if (DRCommonUIUtility.ChangeSceneWithEquipmentOverCheck(NextSceneName) == true) {
					return;
				}
			}
			
			DRCommonUIUtility.ChangeScene(NextSceneName);
		}
	}
}
