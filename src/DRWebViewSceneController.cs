/*
 * Holds the URL and title shared with the web view screens, and opens them either as a pushed
 * scene or as a popup. IsOpen is true while Url is non-null. CloseWebViewScene clears Url and
 * returns to the previous scene, while CreateWebViewPopUp sets it without clearing it later.
 */
using UnityEngine;

public static class DRWebViewSceneController
{
    public const string SceneName = "WebViewScene";
    
    public const DRFadeManager.FadeType FadeType = DRFadeManager.FadeType.DarkFade;

    private static DRWebViewPopUpEventFlow WebViewPopUpEventFlow;

    /// <summary>
    /// 表示したいURL
    /// </summary>
    public static string Url { get; private set; }
    /// <summary>
    /// タイトルメッセージ
    /// </summary>
    public static string TitleMessage { get; private set; }

    /// <summary>
    /// 表示しているかどうか
    /// </summary>
    public static bool IsOpen { get { return Url != null; } }

    /// <summary>
    /// Webビュー表示を行う
    /// </summary>
    public static void OpenWebViewScene(string url, string titleMessage, bool isTransition = true)
    {
        // Url and TitleMessage are set before the scene push because the scene's event flow reads
        // them when it starts.
        Url = url;
        TitleMessage = titleMessage;
        if (isTransition)
        {
            DRSceneTransCtrl.Inst.PushScene(SceneName, DRFadeManager.FadeType.DarkFade, true);
        }
        else
        {
            DRSceneTransCtrl.Inst.PushScene(SceneName, DRFadeManager.FadeType.None, true);
        }
    }

    /// <summary>
    /// Webビュー表示を終了する
    /// </summary>
    public static void CloseWebViewScene()
    {
        Url = null;
        // Returns by pushing the previous scene name from the scene history with a dark fade.
        DRSceneTransCtrl.Inst.PushScene(DRTemporaryGameData.DRSceneNameHistory.PrevSceneName, DRFadeManager.FadeType.DarkFade, true);
    }

    public static void CreateWebViewPopUp(string url, string titleMessage, GameObject popUpObj, Transform parentTransform, bool isUseDarkFade, DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate, DRCommonPopUpUIBase.EPriorityLevel priority = DRCommonPopUpUIBase.EPriorityLevel.Game)
    {
        Url = url;
        TitleMessage = titleMessage;

        GameObject createdBoxObj;     //生成したポップアップのオブジェクト

        //	ポップアップ基本UI生成
        createdBoxObj = DRUtility.Instantiate(popUpObj, parentTransform);

        //	ポップアップ設定作成
        DRPopUpOriginalBox.Settings popupSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
        WebViewPopUpEventFlow = createdBoxObj.GetComponent<DRWebViewPopUpEventFlow>();
        WebViewPopUpEventFlow.Settings = popupSettings;
        // Settings are assigned before Initialize. Url and TitleMessage above must already be set
        // because Initialize reads the title and schedules opening the URL.
        WebViewPopUpEventFlow.Initialize();

        DRCommonPopUpUIBase.OnCloseDelegateType defaultCloseAction = delegate ()
        {
            WebViewPopUpEventFlow.CloseWebView();
        };

        //	共通項目の設定
        popupSettings.Panel = createdBoxObj.GetComponent<UIPanel>();
        popupSettings.CenterPanel = false;
        popupSettings.Location = new Vector2(0f, 0f);

        popupSettings.UseDarkFade = isUseDarkFade;
        popupSettings.PriorityLevel = priority;

        // Reset to null so only the two delegates below are chained. A multicast delegate runs
        // them in the order added: the caller's first, then the web view close.
        popupSettings.OnCloseDelegate = null;
        popupSettings.OnCloseDelegate += closeDelegate;
        popupSettings.OnCloseDelegate += defaultCloseAction;
        //	ポップアップ生成
        DRPopUpUtility.Add(popupSettings);
    }
}
