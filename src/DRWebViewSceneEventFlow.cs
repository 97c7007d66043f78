/*
 * Controls the full-screen web view scene. On start it opens the controller's URL, shows the title
 * and load icon, and plays the background tween backwards from its start. On finish or back it
 * closes the browser and plays the tween forwards.
 */
using UnityEngine;

public class DRWebViewSceneEventFlow : MonoBehaviour
{
    public WebviewSceneBrowser RefBrowser;
    public GameObject RefLoadIcon;
    public TweenAlpha RefBrowserBG;
    public UILabel RefTitleLabel;

    bool IsClosed;

    void OnStartScene()
    {
        IsClosed = false;
        OnSceneWasActivated();
        RefTitleLabel.text = DRWebViewSceneController.TitleMessage;
        RefLoadIcon.SetActive(true);
        RefBrowserBG.ResetToBeginning();
        RefBrowserBG.Play(false);
    }

    void OnFinishScene()
    {
        Close();
        IsClosed = true;
    }

    void OnPressedAndroidBackButton()
    {
        // The Android back key first walks back through the web page history; only when there is
        // none does it leave the scene.
        if (RefBrowser.CanGoBack)
        {
            RefBrowser.GoBack();
        }
        else
        {
            DRWebViewSceneController.CloseWebViewScene();
            Close();
            IsClosed = true;
        }
    }

    public void Close()
    {
        if (!IsClosed)
        {
            RefLoadIcon.SetActive(false);
            RefBrowser.Close();
            RefBrowserBG.Play(true);
        }
    }

    public void OnPressedBackButton()
    {
        DRWebViewSceneController.CloseWebViewScene();
        Close();
        IsClosed = true;
    }

    void OnSceneWasActivated()
    {
        RefBrowser.Open(DRWebViewSceneController.Url);
    }
}
