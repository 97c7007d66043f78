/*
 * Wraps the native web view plugin. Open records the URL and, if the network is reachable, creates
 * the plugin with callbacks, sizes it from a marker object and loads the page. Load start arms a
 * 90 second timeout coroutine that success or failure cancels. Failure, timeout or no connection
 * destroys the plugin and shows a retry popup that recreates it with the stored URL. Page messages
 * go to a game-command handler, and when it reports that the page should close, the browser closes
 * itself.
 */
using UnityEngine;
using System.Collections;

public static class WebViewMargin
{
    public static RectOffset Calculate(int left, int top, int right, int bottom)
    {
        float nativeWidth = 640;
        float nativeHeight = 960;
        float scaledWidth = Screen.width;
        float scaledHeight = Screen.height;
        float widthScaleRatio = scaledWidth / nativeWidth;
        float heightScaleRatio = scaledHeight / nativeHeight;
        float actualScaleRatio = 1f;
        Vector2 offset = Vector2.zero;
        // Scales 640x960 layout margins by the smaller axis ratio and centres the layout on the
        // other axis. Example: on a 1080x1920 screen the ratios are 1.6875 and 2.0, so 1.6875 is
        // used. The layout is 1620 pixels tall, offset.y is (1920 - 1620) / 2 = 150, and a left
        // margin of 20 becomes (int)33.75 = 33.
        if (widthScaleRatio < heightScaleRatio)
        {
            actualScaleRatio = widthScaleRatio;
            float scaledNativeHeight = nativeHeight * actualScaleRatio;
            offset.y = System.Math.Abs(scaledHeight - scaledNativeHeight) / 2;
        }
        else if (heightScaleRatio < widthScaleRatio)
        {
            actualScaleRatio = heightScaleRatio;
            float scaledNativeWidth = nativeWidth * actualScaleRatio;
            offset.x = System.Math.Abs(scaledWidth - scaledNativeWidth) / 2;
        }

        // RectOffset takes left, right, top, bottom, so the argument order here differs from
        // Calculate's own parameters.
        return new RectOffset(
            (int)(offset.x + (left * actualScaleRatio)),
            (int)(offset.x + (right * actualScaleRatio)),
            (int)(offset.y + (top * actualScaleRatio)),
            (int)(offset.y + (bottom * actualScaleRatio)));
    }
}

public class WebviewSceneBrowser : MonoBehaviour
{
    /// <summary>
    /// Method names sent with BroadcastMessage; DontRequireReceiver means no error is raised when
    /// no component handles them.
    /// </summary>
    public static class Event
    {
        public const string LoadWasStarted = "OnLoadWasStarted";
        public const string LoadWasFinished = "OnLoadWasFinished";
        public const string NetworkError = "OnNetworkError";
    }

    public enum WebViewTypeID
    {
        Scene,
        PopUp,
    }
    public WebViewTypeID WebViewType = WebViewTypeID.Scene;
    public GameObject RefViewMargin;
    public GameObject RefErrorPopUpObj;
    public GameObject RefLoadingIconObj;

    private string URL;
    private cc2WebViewPlugin webviewPlugin;
    private DRCommonPopUpUIBase.Settings Settings;

    public void Open(string url)
    {
        // URL is stored before the reachability check so the retry button in the error popup can
        // reopen it.
        this.URL = url;
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            NotifyNetworkError();
            return;
        }

        if (url != string.Empty)
        {
            JALMEVIOAnalytic.Log(JALMEVIOAnalytic.WEBVIEW, url);
        }

        CreateWebViewPlugin();
    }

    public void Open(string url, DRCommonPopUpUIBase.Settings settings)
    {
        Settings = settings;
        Open(url);
    }

    public void Close()
    {
        // Close can run any number of times; the destroy step does nothing once the plugin is
        // gone.
        this.URL = null;
        StopTimeout();
        DestroyWebViewPlugin();
    }

    public bool CanGoBack
    {
        get { return webviewPlugin == null ? false : webviewPlugin.CanGoBack; }
    }

    public void GoBack()
    {
        if (webviewPlugin == null)
        {
            return;
        }

        webviewPlugin.GoBack();
    }

    private void NotifyNetworkError()
    {
        // The plugin is destroyed before the popup appears, so a retry starts with a new plugin.
        DestroyWebViewPlugin();

        //    ポップアップ表示
        GameObject createdBoxObj;	//生成したポップアップのオブジェクト
        createdBoxObj = DRUtility.Instantiate(RefErrorPopUpObj, this.gameObject.transform);  //	ポップアップ基本UI生成

        DRPopUpAttachmentBox.Settings CommunicationErrorPopupSettings = DRPopUpUtility.GetDefaultPopupAttachmentBoxSettings();
        DRCommonPopUpFrameBase.OnClickDelegateType OnCommunicationErrorButtonClick = delegate (DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
        {
            // Only the retry button, also mapped to the back key, closes the popup and recreates
            // the plugin.
            if (buttonType != DRCommonPopUpUIBase.EButtonType.Button1)
            {
                return;
            }
            DRPopUpUtility.Close(CommunicationErrorPopupSettings);
            CreateWebViewPlugin();
        };

        CommunicationErrorPopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
        CommunicationErrorPopupSettings.Panel = createdBoxObj.GetComponent<UIPanel>();
        CommunicationErrorPopupSettings.CenterPanel = false;
        CommunicationErrorPopupSettings.CenterX = true;
        CommunicationErrorPopupSettings.SizeOverride = new Vector2(588f, 300f);
        CommunicationErrorPopupSettings.PanelPadding = new Vector4(30f, 70f, 30f, 0f);
        CommunicationErrorPopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
        CommunicationErrorPopupSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
        CommunicationErrorPopupSettings.Button1Text = Localization.Get("Communication_Error_Retry");
        CommunicationErrorPopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
        CommunicationErrorPopupSettings.OnClickDelegate = OnCommunicationErrorButtonClick;

        DRPopUpUtility.Add(CommunicationErrorPopupSettings);
    }

    private IEnumerator NotifyTimeout()
    {
        // After 90 seconds without a finished or failed load, the same error popup as for a lost
        // connection is shown.
        yield return new WaitForSeconds(90);
        NotifyNetworkError();
    }

    private void SetTimeout()
    {
        // Started by name so that StopTimeout can stop it by the same name.
        StartCoroutine("NotifyTimeout");
    }

    private void StopTimeout()
    {
        StopCoroutine("NotifyTimeout");
    }

    private void CreateWebViewPlugin()
    {
        webviewPlugin = cc2WebViewPlugin.Create
        (
            new GameObject("__webview__"),
            new cc2WebViewPlugin.ReceivedMessageEventHandler((string message) =>
            {
                bool isClose = false;

                switch (WebViewType)
                {
                    case WebViewTypeID.Scene:
                        isClose = DRCommonUIUtility.GameCommandExecuted(message);
                        break;

                    case WebViewTypeID.PopUp:
                        isClose = DRCommonUIUtility.GameCommandExecuted(message,Settings);
                        break;
                        
                    default:
                        isClose = DRCommonUIUtility.GameCommandExecuted(message);
                        break;
                }

                // When the command handler reports the page should close, the plugin is destroyed
                // and the loading icon hidden.
                if (isClose)
                {
                    Close();
                    RefLoadingIconObj.SetActive(false);
                }

            }),
            new cc2WebViewPlugin.LoadStartedEventHandler((string url) =>
            {
                BroadcastMessage(Event.LoadWasStarted, SendMessageOptions.DontRequireReceiver);
                // Each load start begins a timeout coroutine; StopCoroutine by name stops every
                // one of that name that is running.
                SetTimeout();
            }),
            new cc2WebViewPlugin.LoadSucceededEventHandler((string url) =>
            {
                StopTimeout();
                BroadcastMessage(Event.LoadWasFinished, SendMessageOptions.DontRequireReceiver);
            }),
            new cc2WebViewPlugin.LoadFailedEventHandler((string url, cc2WebViewPlugin.Error error) =>
            {
                StopTimeout();
                NotifyNetworkError();
            })
        );

        webviewPlugin.ClearCache();

        int nativeWidth = 640;
        int nativeHeight = 960;
        int width = (int)RefViewMargin.transform.localScale.x;
        int height = (int)RefViewMargin.transform.localScale.y;
        int offsetx = (int)RefViewMargin.transform.localPosition.x;
        int offsety = (int)RefViewMargin.transform.localPosition.y;
        // Margins in layout units come from the marker's scale as size and its position as the
        // centre offset. Example: scale 600x800 at (0, 40) gives left 20, right 20, top (960 -
        // 800) / 2 + 40 = 120 and bottom 40.
        int left = (nativeWidth - width) / 2 + offsetx;
        int right = nativeWidth - width - left;
        int top = (nativeHeight - height) / 2 + offsety;
        int bottom = nativeHeight - height - top;

        // Unity's local y grows upward, so a positive y offset widens the space below the view.
        // Passing the values named top and bottom swapped makes that space the bottom margin.
        RectOffset margin = WebViewMargin.Calculate(left, bottom, right, top);

        webviewPlugin.Margin = margin;
        webviewPlugin.Visibility = true;

        BroadcastMessage(Event.LoadWasStarted, SendMessageOptions.DontRequireReceiver);
        webviewPlugin.Url = URL;
    }

    private void DestroyWebViewPlugin()
    {
        if (webviewPlugin == null)
        {
            return;
        }
        // Destroys the whole host GameObject made in CreateWebViewPlugin, then clears the
        // reference so CanGoBack and GoBack see no plugin.
        Destroy(webviewPlugin.gameObject);
        webviewPlugin = null;
    }
}
