/*
 * Drives a web view inside a popup. Initialize resets the closed flag, shows the title and load
 * icon, and opens the controller's URL after a 0.2 second delay. The Android back key or the close
 * button shuts the browser and closes the popup through its Settings.
 */
using UnityEngine;

public class DRWebViewPopUpEventFlow : DRPopUpWindowBase
{
    public WebviewSceneBrowser RefBrowser;
    public GameObject RefLoadIcon;
    public UILabel RefTitleLabel;

    bool IsClosed;

    void Start()
    {
        IsClosed = false;
    }

    void Update()
    {
        if (IsPushingAndroidBackButton())
        {
            OnCloseButtonClick();
        }
    }

    void OnFinishScene()
    {
        if (IsClosed)
        {
            return;
        }

        RefBrowser.Close();
        IsClosed = true;
    }

    public void Initialize()
    {
        IsClosed = false;
        Invoke("OnSceneWasActivated", 0.2f);
        RefTitleLabel.text = DRWebViewSceneController.TitleMessage;
        RefLoadIcon.SetActive(true);
    }

    public void OnCloseButtonClick()
    {
        CloseWebView();
        IsClosed = true;
        DRPopUpUtility.Close(Settings);
    }

    public void CloseWebView()
    {
        RefLoadIcon.SetActive(false);
        RefBrowser.Close();
        IsClosed = true;
    }

    void OnSceneWasActivated()
    {
        // A close during the 0.2 second delay sets IsClosed, so the browser is not opened after
        // the popup is gone.
        if (IsClosed)
        {
            return;
        }

        RefBrowser.Open(DRWebViewSceneController.Url);
    }
}
