/*
 * Drives the data-migration screen. On scene start it asks the server whether this account already
 * has migration data, then slides in one of two windows: the address-and-secret-question input
 * window, or the publish window that shows the registered details. Submitting the input window
 * sends a registration request. The result is backed up to player prefs, cached in the Temp
 * fields, and shown once the move controller has finished moving the input window. A support popup
 * can build a prefilled mail, and a screenshot coroutine saves the screen to the camera folder and
 * reports the outcome with a popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DRDataMigration : MonoBehaviour {

  public GameObject RefMailAddressInputWindow;
  public GameObject RefPublishPasswordWindow;
  public GameObject RefUIMoveController;
  public GameObject RefSupportData;
  public GameObject RefExportationData;

  public UIInput RefAddressInput;
  public UIInput RefSecretAnswerInput;
  public UILabel RefPublishAddressLabel;
  public UILabel RefPublishPasswordLabel;
  public UILabel RefPublishSecretQuestionLabel;
  public UILabel RefPublishSecretAnswerLabel;

  public UIPopupList RefSecretQuestionPopUpList;

  public GameObject RefSupportPopUpObj;

  /// <summary>
  /// Cached registration result, shown by ChangeMailAddressRegistWindow. The asterisk strings are
  /// what the password and answer labels show until a registration succeeds during this scene.
  /// </summary>
  string TempEmail = string.Empty;
  string TempPassword = "*******";
  string TempSecretQuestion = string.Empty;
  string TempSecretAnswer = "*******";

  /// <summary>
  /// Rebuilt from the secret question dictionary each time the popup list is filled. Its
  /// enumeration order decides the order of the popup items.
  /// </summary>
  List<string> SecretQuestionMessageList = new List<string>();

  /// <summary>
  /// Clears the cached values so nothing from an earlier visit reaches the labels. Parks both
  /// windows at x = 800, which is the start point of the slide-in used later, and then requests
  /// migration info with only a success handler attached.
  /// </summary>
  void OnStartScene()
  {
    TempEmail = string.Empty;
    TempPassword = "*******";
    TempSecretQuestion = string.Empty;
    TempSecretAnswer = "*******";

    // Init
    RefMailAddressInputWindow.transform.localPosition = new Vector3(800f, 0, 0);
    RefPublishPasswordWindow.transform.localPosition = new Vector3(800f, 0, 0);

    // Get
    DRGetMigrateUserInfoNetworkCtrl com = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetMigrateUserInfo) as DRGetMigrateUserInfoNetworkCtrl;
    DRNetworkEvent<DRGetMigrateUserInfoNetworkCtrl.Result> ev = new DRNetworkEvent<DRGetMigrateUserInfoNetworkCtrl.Result>();
    ev.OnSuccess = OnSuccessGetMigrateUserInfo;

    com.Init(ev);
  }

  void OnFinishScene()
  {
  }

  // --------------------
  // Event
  // --------------------

  public void OnClickPublishButton()
  {
    // Put
    DRPutMigrateRegistNetworkCtrl com = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutMigrateRegist) as DRPutMigrateRegistNetworkCtrl;
    DRNetworkEvent<DRPutMigrateRegistNetworkCtrl.Result> ev = new DRNetworkEvent<DRPutMigrateRegistNetworkCtrl.Result>();
    ev.OnSuccess = OnSuccessPutMigrateRegist;

    int secretQuestionId = 0;

    List<int> keys = new List<int>(DRData.DRDataManager.Instance.ParameterManager.UserParameters.SecretQuestionDict.Keys);
    for (int count = 0; count < keys.Count; count++)
    {
      if (RefSecretQuestionPopUpList.value == DRData.DRDataManager.Instance.ParameterManager.UserParameters.SecretQuestionDict[keys[count]])
      {
        secretQuestionId = keys[count];
      }
    }

    string email = DRUtility.EncodeJsonString(RefAddressInput.value);
    string answer = DRUtility.EncodeJsonString(RefSecretAnswerInput.value);

    com.Init(email, secretQuestionId, answer, ev);
  }

  /// <summary>
  /// Instantiates the support popup under this object and attaches a close callback. The callback
  /// reads the popup's inputs and hands a mailto URL to the OS mail app only when the popup was
  /// closed through its send button, which sets IsMailSend.
  /// </summary>
  public void OnSupportLinkButtonClick()
  {
    GameObject PopUpObj = DRUtility.Instantiate(RefSupportPopUpObj, gameObject.transform);

    DRPopUpOriginalBox.Settings popupSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();

    DRCommonPopUpUIBase.OnCloseDelegateType onCloseDelegate = (() =>
    {
      if(PopUpObj.GetComponent<DRDataMigrationSupportPopUpWindow>().IsMailSend)
      {
        // メール情報
        string address = PopUpObj.GetComponent<DRDataMigrationSupportPopUpWindow>().RefAddressInput.value;
        string question = PopUpObj.GetComponent<DRDataMigrationSupportPopUpWindow>().RefSecretQuestionPopUpList.value;
        string answer = PopUpObj.GetComponent<DRDataMigrationSupportPopUpWindow>().RefSecretAnswerInput.value;
        string to = "support@game.example";
        string title = "【フルボッコ ヒーローズX】お問い合わせ";
        string body = "■メールアドレス " + address + "\n\n" +
          "■秘密の質問 " + question + "\n\n" +
          "■質問の答え " + answer + "\n\n\n\n" +
          "--以下の情報はシステムで利用するのでそのまま送信してください--\n" +
          UserAgent.GetUserAgent();

        // Subject and body are percent-encoded so spaces, line breaks and non-ASCII text survive
        // inside the mailto query string. The recipient address is not encoded.
        title = Uri.EscapeDataString(title);
        body = Uri.EscapeDataString(body);

        Application.OpenURL("mailto:" + to + "?subject=" + title + "&body=" + body);
      }
    });

    // The popup takes system priority and sits at offset (0, 5) instead of being centered.
    popupSettings.Panel = PopUpObj.GetComponent<UIPanel>();
    popupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
    popupSettings.CenterPanel = false;
    popupSettings.Location = new Vector2(0f, 5f);
    popupSettings.OnCloseDelegate = onCloseDelegate;

    PopUpObj.GetComponent<DRDataMigrationSupportPopUpWindow>().Settings = popupSettings;
    // Filled from the server dictionary, the same source SettingSecretQuestionList uses for this
    // screen's own input window.
    PopUpObj.GetComponent<DRDataMigrationSupportPopUpWindow>().SettingSecretQuestionList(DRDataMigrationSupportPopUpWindow.UseDataType.Server);

    DRPopUpUtility.Add(popupSettings);
  }

  public void OnAnswerInput(string inputString)
  {
  }

  // --------------------
  // Local method
  // --------------------

  public void OnTakeScreenShot()
  {
    // The timestamp has one-second resolution, so two shots within the same second get the same
    // file name.
    string fileName = "fullbokko_password_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss");

    // Fade collision is switched on here and switched off again by both screenshot result
    // handlers.
    DRFadeUtility.SetEnableFadeCollision(true);
    StartCoroutine(SaveScreenshot(fileName));
  }

  /// <summary>
  /// Restarts the object's TweenPosition from its beginning and plays it forward. The object must
  /// carry a TweenPosition component.
  /// </summary>
  void MoveUI(GameObject go)
  {
    TweenPosition tw = go.GetComponent<TweenPosition>();
    tw.enabled = true;
    tw.ResetToBeginning();
    tw.Play(true);
  }

  /// <summary>
  /// Configures the tween without starting it. With endAnm set, from and to are swapped, so the
  /// same move data plays in reverse (ToPos back to FromPos). The eventReceiver is this object, so
  /// callWhenFinished should name one of its methods.
  /// </summary>
  void RegisterTween(GameObject go, DRUIMoveSceneStart.MoveUIData moveData, float duration, bool endAnm = false, string callWhenFinished = "")
  {
    TweenPosition tw = go.GetComponent<TweenPosition>();
    tw.duration = duration;
    if(!endAnm)
    {
      tw.from = moveData.FromPos;
      tw.to = moveData.ToPos;
    }
    else
    {
      tw.from = moveData.ToPos;
      tw.to = moveData.FromPos;
    }
    tw.eventReceiver = gameObject;
    tw.callWhenFinished = callWhenFinished;
  }

  /// <summary>
  /// Runs after a successful registration, once the input window's move has ended. Unlike the
  /// already-registered branch, it shows the export area and hides the support area. It fills the
  /// labels from the Temp fields, so the password and answer just returned appear in plain text
  /// here.
  /// </summary>
  void ChangeMailAddressRegistWindow()
  {
    RefPublishPasswordWindow.SetActive(true);
    RefExportationData.SetActive(true);

    RefSupportData.SetActive(false);

    RefPublishAddressLabel.text = TempEmail;
    RefPublishPasswordLabel.text = TempPassword;
    RefPublishSecretQuestionLabel.text = TempSecretQuestion;
    RefPublishSecretAnswerLabel.text = TempSecretAnswer;

    DRUIMoveSceneStart moveData = RefUIMoveController.GetComponent<DRUIMoveSceneStart>();

    moveData.InitializeMoveUI();

    moveData.AddMoveUI(RefPublishPasswordWindow, false, new Vector3(800, 0, 0), new Vector3(0, 0, 0), 0f);
    moveData.StartTempMoveUIDataMove(string.Empty);
  }

  /// <summary>
  /// Chooses which window to show from result.Registed. In the registered branch the password label
  /// shows the locally saved backup when one exists and the asterisks otherwise, and the answer is
  /// always masked. If the question id is not in the dictionary, the question label keeps its
  /// current text. Both branches slide their window from x = 800 to 0 after InitializeMoveUI and
  /// before StartMoveUI.
  /// </summary>
  void OnSuccessGetMigrateUserInfo(DRGetMigrateUserInfoNetworkCtrl.Result result)
  {
    DRUIMoveSceneStart moveData = RefUIMoveController.GetComponent<DRUIMoveSceneStart>();

    moveData.InitializeMoveUI();

    // サーバーが登録済みかどうかで分岐
    if(result.Registed == true)
    {
      RefPublishPasswordWindow.SetActive(true);
      RefExportationData.SetActive(false);
      RefSupportData.SetActive(true);

      RefPublishAddressLabel.text = result.EMail;
      RefPublishPasswordLabel.text = (DRPlayerPrefs.HasKey(DRCommonUIUtility.DataMigrationPasswordBackUpSaveKey)) ? DRPlayerPrefs.GetString(DRCommonUIUtility.DataMigrationPasswordBackUpSaveKey) : TempPassword;
      if(DRData.DRDataManager.Instance.ParameterManager.UserParameters.SecretQuestionDict.ContainsKey(result.SecretQuestion))
      {
        RefPublishSecretQuestionLabel.text = DRData.DRDataManager.Instance.ParameterManager.UserParameters.SecretQuestionDict[result.SecretQuestion];
      }
      RefPublishSecretAnswerLabel.text = TempSecretAnswer;

      moveData.AddMoveUI(RefPublishPasswordWindow, false, new Vector3(800, 0, 0), new Vector3(0, 0, 0), 0f);
    }
    else
    {
      RefMailAddressInputWindow.SetActive(true);

      SettingSecretQuestionList();

      moveData.AddMoveUI(RefMailAddressInputWindow, false, new Vector3(800, 0, 0), new Vector3(0, 0, 0), 0f);
    }
    moveData.StartMoveUI();
  }

  /// <summary>
  /// Saves the password to player prefs first, so a later visit that takes the registered branch
  /// can still display it. It then caches the result for ChangeMailAddressRegistWindow. An unknown
  /// question id leaves TempSecretQuestion at its previous value, which is empty after scene start.
  /// </summary>
  void OnSuccessPutMigrateRegist(DRPutMigrateRegistNetworkCtrl.Result result)
  {
    // バックアップ
    DRPlayerPrefs.SetString(DRCommonUIUtility.DataMigrationPasswordBackUpSaveKey, result.Password);

    TempEmail = result.Email;
    TempPassword = result.Password;
    if(DRData.DRDataManager.Instance.ParameterManager.UserParameters.SecretQuestionDict.ContainsKey(result.Question))
    {
      TempSecretQuestion = DRData.DRDataManager.Instance.ParameterManager.UserParameters.SecretQuestionDict[result.Question];
    }
    TempSecretAnswer = result.Answer;

    DRUIMoveSceneStart moveData = RefUIMoveController.GetComponent<DRUIMoveSceneStart>();

    // The follow-up method is passed by its name as a string, so renaming
    // ChangeMailAddressRegistWindow also requires changing this literal.
    moveData.EndTempMoveUIDataMove(gameObject, "ChangeMailAddressRegistWindow");
  }

  /// <summary>
  /// Refills the popup in the dictionary's value order and preselects the first entry. items[0] is
  /// read unconditionally, so the dictionary must hold at least one question.
  /// </summary>
  void SettingSecretQuestionList()
  {
    RefSecretQuestionPopUpList.items.Clear();
    SecretQuestionMessageList = new List<string>(DRData.DRDataManager.Instance.ParameterManager.UserParameters.SecretQuestionDict.Values);
    for(int count = 0; count < SecretQuestionMessageList.Count; count++)
    {
      RefSecretQuestionPopUpList.items.Add(SecretQuestionMessageList[count]);
    }

    // 初期値
    RefSecretQuestionPopUpList.value = RefSecretQuestionPopUpList.items[0];
  }

  /// <summary>
  /// Waits for the end of the frame so the capture holds a fully drawn screen, saves the PNG, and
  /// waits one more frame. It then asks Android's media scanner to index the file so it appears in
  /// the gallery.
  /// </summary>
  IEnumerator SaveScreenshot(string fileName)
  {
    // Make sure all rendering is finished before taking a picture
    yield return new WaitForEndOfFrame();

    // Take a screenshot
    fileName = fileName + ".png";
    // The path is relative to where CaptureScreenshot writes by default. On Android that is the
    // app's files folder under external storage (Android/data/<package>/files), so the four ".."
    // steps climb to the storage root before entering DCIM/Camera.
    Application.CaptureScreenshot("../../../../DCIM/Camera/" + fileName);

    yield return 0;

    // Make it appear in gallery
    try
    {
    using (AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
    {
      using (AndroidJavaObject joActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
      {
        using (AndroidJavaObject joContext = joActivity.Call<AndroidJavaObject>("getApplicationContext"))
        {
          using (AndroidJavaClass jcMediaScannerConnection = new AndroidJavaClass("android.media.MediaScannerConnection"))
          {
            using (AndroidJavaClass jcEnvironment = new AndroidJavaClass("android.os.Environment"))
            {
              using (AndroidJavaObject joExDir = jcEnvironment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
              {
                // Absolute path for the scanner, built from the external storage root so it names
                // the same file the relative capture path produced.
                string path = joExDir.Call<string>("toString") + "/DCIM/Camera/" + fileName;
                jcMediaScannerConnection.CallStatic("scanFile",
                    joContext, new string[] { path }, new string[] { "image/png" }, null);
              }
            }
          }
        }
      }
    }
    }
    catch (Exception e)
    {
      OnSaveImageToPhotoAlbumFailed(e.Message);
      yield break;
    }

    OnSaveImageToPhotoAlbumSucceeded();
  }

  /// <summary>
  /// One-button confirmation in which the back key acts as the close button. Turning fade collision
  /// off here pairs with the switch-on in OnTakeScreenShot.
  /// </summary>
  void OnSaveImageToPhotoAlbumSucceeded()
  {
    // Open popupWindow on Succeeded
    DRCommonPopUpMessageBox.Settings settings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();

    settings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
    settings.Message = Localization.Get("Common_ScreenShot_Success");
    settings.Button1Text = Localization.Get("Common_Close");
    settings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
    settings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;

    DRPopUpUtility.Add(settings);
    DRFadeUtility.SetEnableFadeCollision(false);
  }

  /// <summary>
  /// Uses the same one-button layout as the success popup. iOS gets a title plus a separate
  /// explanatory message, while Android and every other platform show only the failure text as the
  /// message.
  /// </summary>
  void OnSaveImageToPhotoAlbumFailed(string error)
  {
    // Open popupWindow on Failed
    DRCommonPopUpMessageBox.Settings settings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();

    settings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
    // iOSはCommon_ScreenShot_Failed_Messageが表示される
    if(Application.platform == RuntimePlatform.IPhonePlayer)
    {
      settings.Title = Localization.Get("Common_ScreenShot_Failed");
      settings.Message = Localization.Get("Common_ScreenShot_Failed_Message");
    }
    else if(Application.platform == RuntimePlatform.Android)
    {
      settings.Message = Localization.Get("Common_ScreenShot_Failed");
    }
    // エディターやエミュレーター用の処理
    else
    {
      settings.Message = Localization.Get("Common_ScreenShot_Failed");
    }
    settings.Button1Text = Localization.Get("Common_Close");
    settings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
    settings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;

    DRPopUpUtility.Add(settings);
    DRFadeUtility.SetEnableFadeCollision(false);
  }
}
