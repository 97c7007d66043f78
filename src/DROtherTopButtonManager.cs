/*
 * At scene start, shows an achievement-mission popup when at least one achieved mission ID is
 * stored, and passes this same method to the utility as its callback.
 */
using UnityEngine;
using DRData;

public class DROtherTopButtonManager : MonoBehaviour {
	
	#region Exported Variables
	

	public GameObject 							RefAchievementMissionPopUpObj;
	#endregion
	
	#region Main Functions
	
	private void OnStartScene()
	{
		CreateAchievementMissionPopUp();
	}

	#endregion
	
	#region Private Functions

	private void CreateAchievementMissionPopUp()
	{
		// Does nothing when no mission has been achieved. Any call that comes back through the
		// callback ends here the same way.
		if(DRTemporaryGameData.Network.AchievedMissionIDs.Count <= 0)
            return;
		
		DRCommonUIUtility.CreateAchievementMissionPopUp(RefAchievementMissionPopUpObj,this.gameObject.transform,CreateAchievementMissionPopUp);
	}

	#endregion
}
