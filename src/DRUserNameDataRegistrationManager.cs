/*
 * On scene start, resets the tutorial state stored under "UserNameRegistrationScene" from the
 * referenced DRTutorialData. It then starts that tutorial with its conversation list.
 */
using UnityEngine;

public class DRUserNameDataRegistrationManager : MonoBehaviour
{
	public GameObject RefTutorialConversationDataObj;

	public void OnStartScene()
	{
		DRTutorialUtility.ResetTutorialData("UserNameRegistrationScene",RefTutorialConversationDataObj.GetComponent<DRTutorialData>());
		DRTutorialUtility.StartTutorial("UserNameRegistrationScene",RefTutorialConversationDataObj.GetComponent<DRTutorialData>().ConversationDataList);
	}
}
