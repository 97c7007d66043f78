/*
 * Scene version of the magic stone list with a continue mode. In continue mode the list is built
 * in OnEnable without slide moves, and OnStartScene and the back button do nothing. Otherwise
 * OnStartScene builds the list with slide-in moves.
 */
using UnityEngine;
using DRData;

public class DRPurchaseMagicStoneListManager : DRPurchaseMagicStoneListBase
{
	public bool IsContinueMode = false;

	protected override void OnEnable()
	{
		base.OnEnable();

		if(!IsContinueMode)
		{
			return;
		}
		
		Initialize();
	}
	
	void OnStartScene()
	{
		if(IsContinueMode)
		{
			return;
		}

		if(RefSlideFadeUIData != null)
		{
			RefSlideFadeUIData.InitializeMoveUI();
		}

		Initialize();

		if(RefSlideFadeUIData != null)
		{
			RefSlideFadeUIData.StartMoveUI();
		}
	}
	
	public void OnClickBackButton()
	{
		if(IsContinueMode)
		{
			return;
		}
		
		var openPrevScene = DRTemporaryGameData.DRSceneNameHistory.PrevSceneName;

        // Returning from SupportScene goes to OtherTopScene; OtherTopScene and GachaTopScene
        // reopen with the slide transition, and any other scene opens without it.
        if (openPrevScene == "SupportScene")
		{
            DRCommonUIUtility.ChangeScene("OtherTopScene", RefSlideFadeUIData);
		}	
        else if (openPrevScene == "OtherTopScene" || openPrevScene == "GachaTopScene")
        {
            DRCommonUIUtility.ChangeScene(openPrevScene, RefSlideFadeUIData);
        }
        else
		{
			DRCommonUIUtility.ChangeScene(openPrevScene);
		}
	}
}
