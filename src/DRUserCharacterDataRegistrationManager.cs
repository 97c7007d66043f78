/*
 * On scene start, resets the tutorial state stored under "UserCharacterRegistrationScene" from the
 * referenced DRTutorialData. It then starts that scene's tutorial with its conversation list.
 */
using UnityEngine;

public class DRUserCharacterDataRegistrationManager : MonoBehaviour
{
	public GameObject RefTutorialConversationDataObj;

	public void OnStartScene()
	{
		DRTutorialUtility.ResetTutorialData("UserCharacterRegistrationScene",RefTutorialConversationDataObj.GetComponent<DRTutorialData>());
		DRTutorialUtility.StartTutorial("UserCharacterRegistrationScene",RefTutorialConversationDataObj.GetComponent<DRTutorialData>().ConversationDataList);
	}
}
