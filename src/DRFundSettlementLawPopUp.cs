/// <summary>
/// Closes on the Android back key. Its support link sets IsSupportButtonClick, which OnEnable
/// clears, records the return scene and closes the popup through its Settings.
/// </summary>
public class DRFundSettlementLawPopUp : DRPopUpWindowBase {
	public bool IsSupportButtonClick { get; protected set; }

    void Update()
    {
        if (IsPushingAndroidBackButton() == true)
        {
            ClosePopUpWindow();
        }
    }
	
	void OnEnable()
	{
		IsSupportButtonClick = false;
	}
	
	public void OnSupportLinkButtonClick()
	{
		IsSupportButtonClick = true;
		DRTemporaryGameData.SupportData.PreviousSceneName = "PurchaseMagicStoneScene";
		DRPopUpUtility.Close(this.Settings);
	}
	
}
