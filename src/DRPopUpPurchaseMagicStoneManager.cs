/*
 * Drives a magic stone purchase popup built on DRPurchaseMagicStoneListBase: Start prepares the
 * slide-fade UI when one is set, runs Initialize, then starts the slide, and each frame a release
 * of the Escape key closes the popup through Settings.
 */
using UnityEngine;

public class DRPopUpPurchaseMagicStoneManager : DRPurchaseMagicStoneListBase
{
	public DRCommonPopUpUIBase.Settings Settings { get; set; }

	private void Start()
	{
		if( RefSlideFadeUIData != null )
		{
			RefSlideFadeUIData.InitializeMoveUI();
		}

		Initialize();

		if( RefSlideFadeUIData != null )
		{
			RefSlideFadeUIData.StartMoveUI();
		}
	}

	private void Update()
	{
		if( IsPushingAndroidBackButton() )
		{
			OnCloseButtonClick();
		}
	}

	public void OnCloseButtonClick()
	{
		DRPopUpUtility.Close( Settings );
	}

	public void OnCloseFatalErrorPopUp()
	{
		DRPopUpUtility.Close( Settings );
	}

	/// <summary>
	/// Escape is ignored while a higher layer is open: Game-level popups give way to System or
	/// communication popups, and System-level ones give way only to communication popups.
	/// </summary>
	protected bool IsPushingAndroidBackButton()
	{
		if( !Input.GetKeyUp( KeyCode.Escape ) ) return false;

		if( Settings.PriorityLevel == DRCommonPopUpUIBase.EPriorityLevel.Game )
		{
			if( DRPopUpUIManager.Inst.IsCreatedSystemPopUp() || DRPopUpUIManager.Inst.IsCreatedCommunicationPopUp() ) return false;
		}

		if( Settings.PriorityLevel == DRCommonPopUpUIBase.EPriorityLevel.System && DRPopUpUIManager.Inst.IsCreatedCommunicationPopUp() ) return false;

		return true;
	}
}
