/*
 * Runs a named tutorial when the scene starts, by resetting it and then starting it from the
 * referenced DRTutorialData's conversation list. Next, disable and enable are forwarded to
 * DRTutorialUtility. TryCreateGooglePlayGameServicePopup advances the tutorial on both branches,
 * whether or not the player is signed in.
 */
using UnityEngine;

public class UserDataRegistrationManager : MonoBehaviour 
{
	#region Member
	public GameObject RefTutorialConversationDataObj;
	public string TutorialName;
	public GameObject RefRecommendedGooglePlayGamePopUpObj;
	#endregion Member

	public void OnStartScene()
	{
		DRTutorialUtility.ResetTutorialData(TutorialName,RefTutorialConversationDataObj.GetComponent<DRTutorialData>());
		DRTutorialUtility.StartTutorial(TutorialName,RefTutorialConversationDataObj.GetComponent<DRTutorialData>().ConversationDataList);
	}
	// Update is called once per frame
	void Update () 
	{
	}

	public void TryCreateGooglePlayGameServicePopup()
	{
		if(DRGpgsUtility.Inst.RefGpgsModel.isSignedIn())
		{
			NextTutorial();
		}
		else
		{
			CreateGooglePlayGameServicePopup();
		}
	}

	private void CreateGooglePlayGameServicePopup()
	{
		NextTutorial();
	}

	private void NextTutorial()
	{
		DRTutorialUtility.NextTutorial();
	}

	public void DisableTutorial()
	{
		DRTutorialUtility.DisableTutorial();
	}
	public void EnableTutorial()
	{
		DRTutorialUtility.EnableTutorial();
	}
}
