/*
 * Purchase terms block whose buttons open the fund settlement law popup and the specified
 * commercial transactions popup as children of this object. The fund settlement popup's close
 * delegate checks the popup's IsSupportButtonClick flag. When the flag is set, it either opens a
 * support popup or changes to SupportScene, depending on IsSupportPopUpCreate.
 */
using UnityEngine;

public class DRPurchaseMagicStoneTerms : MonoBehaviour
{
	public GameObject     RefIOSRestartLabelObj;
	public GameObject     RefAndroidRestartLabelObj;
	public GameObject     RefFundSettlementLawPopUpObj;
	public GameObject     RefSpecifiedCommercialTransactionsPopUpObj;

	public bool           IsSupportPopUpCreate;
	public GameObject     RefSupportPopUpObj;
	public DRUIMoveSceneStart SlideFadeUIData;

	/// <summary>
	/// Both Start and OnStartScene show the Android restart label and hide the iOS one, whatever
	/// the platform.
	/// </summary>
	void Start()
	{
		RefIOSRestartLabelObj.SetActive(false);
		RefAndroidRestartLabelObj.SetActive(true);
	}

	void OnStartScene()
	{
		RefIOSRestartLabelObj.SetActive(false);
		RefAndroidRestartLabelObj.SetActive(true);
	}

	public void OnFundSettlementLawButtonClick()
	{
		GameObject PopUpObj = DRUtility.Instantiate(RefFundSettlementLawPopUpObj, gameObject.transform);

		DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();

		DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate = () =>
		{
			// True only when the support link closed the popup, since OnEnable clears the flag
			// each time the popup is shown.
			if(PopUpObj.GetComponent<DRFundSettlementLawPopUp>().IsSupportButtonClick == true)
			{
				SelectSupportUI();
			}
		};
		
		settings.Panel              = PopUpObj.GetComponent<UIPanel>();
		settings.PriorityLevel      = DRCommonPopUpUIBase.EPriorityLevel.Communication;
		settings.CenterPanel        = false;
		settings.Location           = new Vector2(0.0f, 5.0f);
		settings.OnCloseDelegate    = closeDelegate;

		// The popup keeps its own Settings so it can close itself, and that close runs the
		// delegate above.
		PopUpObj.GetComponent<DRFundSettlementLawPopUp>().Settings = settings;	
		
		DRPopUpUtility.Add(settings);

	}

	public void OnSpecifiedCommercialTransactionsButtonClick()
	{
		GameObject PopUpObj = DRUtility.Instantiate(RefSpecifiedCommercialTransactionsPopUpObj, gameObject.transform);
		
		DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		
		settings.Panel         = PopUpObj.GetComponent<UIPanel>();
		settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Communication;
		settings.CenterPanel   = false;
		settings.Location      = new Vector2(0.0f,5.0f);
		
		PopUpObj.GetComponent<DRPopUpWindowBase>().Settings = settings;
		DRPopUpUtility.Add(settings);
	}


	void SelectSupportUI()
	{
		if(IsSupportPopUpCreate)
		{
			CreateSupportPopUp();
		}
		else
		{
			if(SlideFadeUIData != null)
			{
				// Uses the slide transition when a controller is set.
				DRCommonUIUtility.ChangeScene("SupportScene", SlideFadeUIData);		
			}
			else
			{
				DRCommonUIUtility.ChangeScene("SupportScene");		
			}
		}
	}
	
	void CreateSupportPopUp()
	{
		GameObject PopUpObj = DRUtility.Instantiate(RefSupportPopUpObj, gameObject.transform);
		
		DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		settings.Panel         = PopUpObj.GetComponent<UIPanel>();
		// The support popup uses System priority, unlike the other popups here, which use
		// Communication.
		settings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		settings.CenterPanel   = false;
		settings.Location      = new Vector2(0.0f,5.0f);
		
		PopUpObj.GetComponent<DRPopUpWindowBase>().Settings = settings;
		DRPopUpUtility.Add(settings);
	}
}
