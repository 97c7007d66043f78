/*
 * A login pop-up holding a mail address and a password input that closes in one of three ways and
 * records which in two flags. Sending sets IsDataSend, while closing or the Android back button
 * clears it. The support link chains two requests, the available-server query and then the secret
 * questions, before setting IsSupportOpen and closing.
 */
using UnityEngine;
using static DRConstant;

public class DRBootTitleModelChangePopUp : DRPopUpWindowBase
{
	public UIInput RefUserMailAddressInput;
	public UIInput RefPasswordInput;

	public bool IsDataSend { get; protected set;}
	public bool IsSupportOpen { get; protected set;}

	void Start()
	{
		// Both flags start false, so a window closed without either button reports neither
		// outcome.
		IsDataSend = false;
		IsSupportOpen = false;
	}

	void Update()
	{
		if(IsPushingAndroidBackButton() == true)
		{
			OnCloseButtonClick();
		}
	}

    public string GetUserMailAddress()
	{
		// The mail address comes from the label's shown text, while the password comes from the
		// input's value.
		return RefUserMailAddressInput.label.text;
	}

	public string GetPassword()
	{
	    return RefPasswordInput.value;
	}
    
    public void OnMailSendButtonClick()
    {
    	IsDataSend = true;
		ClosePopUpWindow();
    }
    
    public void OnCloseButtonClick()
    {
    	IsDataSend = false;
		ClosePopUpWindow();
    }

    public void OnSupportLinkButtonClick()
    {
    	DRGetAvailableServerNetworkCtrl getAvailableNetCtrl = (DRGetAvailableServerNetworkCtrl)DRCommunicationManager.StartCommunication(ECommunicationType.GetAvailableServer, false, true);
		DRNetworkEventFailed availableServerEvent = new DRNetworkEventFailed();
		availableServerEvent.OnSuccess = OnSuccessGetServerURL;
		getAvailableNetCtrl.Init(false, availableServerEvent, 30f);
    }

    private void OnSuccessGetServerURL()
	{
	    // サポート画面を開く場合はここからサーバーより情報を取得しに行き、
	    // そのあとOnSuccessSecretQuestionsで実際に画面を開くように指示
		DRGetSecretQuestionsNetworkCtrl getSecretQuestionsCtrl = (DRGetSecretQuestionsNetworkCtrl)DRCommunicationManager.StartCommunication(ECommunicationType.GetSecretQuestions, true, false);
		DRNetworkEventDefault onSuccess = new DRNetworkEventDefault();
		onSuccess.OnSuccess = OnSuccessSecretQuestions;
		getSecretQuestionsCtrl.Init(onSuccess);
	}

	private void OnSuccessSecretQuestions()
	{
		IsSupportOpen = true;
		ClosePopUpWindow();
	}
};
