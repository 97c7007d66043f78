/*
 * Runs the options screen. It restores the sound and press-feedback sliders from player prefs and
 * writes each change back immediately. It toggles locally stored flags for battle effects and
 * video capture, and sends server requests for the gacha winner name and push notification
 * settings, updating their checkboxes on success. Local toggles read the stored value back after
 * writing it to pick the sprite; server toggles derive the request from the current option
 * dictionary. Slider listeners are added in OnStartScene and removed in OnFinishScene, so the two
 * must stay paired.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DROptionManager : MonoBehaviour
{

  public UISprite RefBackgroundSprite;

  public UISlider RefBGMSlider;
  public UISlider RefSESlider;
  public UISlider RefPressFeedbackTimeSlider;

  public UISprite RefEffectButtonSprite;
  public UISprite RefDummyUserNameButtonSprite;
  public UISprite RefVideoCapturingButtonSprite;
  public UISprite RefPushNoticeButtonSprite;

  public GameObject RefPushNoticeCautionLabelObj;

  public GameObject RefLobiTermsOfUsePopUpObj;
  public GameObject RefPreviousVideoButtonObj;
  public GameObject RefPushNoticeOptionObj;
  public GameObject RefLobiRecOptionObj;
  public GameObject RefOpenSettingsButtonObj;

  /// <summary>
  /// Sets up the buttons first, then restores the sliders. BGM and SE keep their inspector values
  /// when nothing was saved, while press feedback falls back to 0. Listeners are attached only
  /// after the values are set, so restoring does not run the save handlers, one of which plays a
  /// test sound.
  /// </summary>
  private void OnStartScene()
  {
    InitializeEffectButton();
    InitializeDummyUserNameButton();
    InitializeVideoCapturingButton();
    InitializePushNotificationButton();

    if(DRPlayerPrefs.HasKey(DRCommonUIUtility.BGMSaveKey))
    {
      RefBGMSlider.value = DRPlayerPrefs.GetFloat(DRCommonUIUtility.BGMSaveKey);
    }

    if(DRPlayerPrefs.HasKey(DRCommonUIUtility.SESaveKey))
    {
      RefSESlider.value = DRPlayerPrefs.GetFloat(DRCommonUIUtility.SESaveKey);
    }

    RefPressFeedbackTimeSlider.value = (DRPlayerPrefs.HasKey(DRCommonUIUtility.PressFeedbackTimeSaveKey) ? DRPlayerPrefs.GetFloat(DRCommonUIUtility.PressFeedbackTimeSaveKey) : 0f);

    EventDelegate.Add(RefBGMSlider.onChange, SaveBGMData);
    EventDelegate.Add(RefSESlider.onChange, SaveSEData);
    EventDelegate.Add(RefPressFeedbackTimeSlider.onChange, SavePressFeedbackTime);
  }

  private void OnFinishScene()
  {
    EventDelegate.Remove(RefBGMSlider.onChange, SaveBGMData);
    EventDelegate.Remove(RefSESlider.onChange, SaveSEData);
    EventDelegate.Remove(RefPressFeedbackTimeSlider.onChange, SavePressFeedbackTime);
  }

  /// <summary>
  /// Flips the battle-effect flag: a stored Enable becomes Disable, and any other stored value
  /// becomes Enable.
  /// </summary>
  public void OnActivateEffectButtonClick()
  {
    int newValue = (DRPlayerPrefs.GetInt(DRCommonUIUtility.IsCreateBattleEffectSaveKey) == (int)DRCommonUIUtility.EIsCreateBattleEffectData.Enable) ? (int)DRCommonUIUtility.EIsCreateBattleEffectData.Disable : (int)DRCommonUIUtility.EIsCreateBattleEffectData.Enable;

    DRPlayerPrefs.SetInt(DRCommonUIUtility.IsCreateBattleEffectSaveKey, newValue);

    RefEffectButtonSprite.spriteName = (DRPlayerPrefs.GetInt(DRCommonUIUtility.IsCreateBattleEffectSaveKey) == (int)DRCommonUIUtility.EIsCreateBattleEffectData.Enable) ? "Option_Checkbox_On" : "Option_Checkbox_Off";
  }

  /// <summary>
  /// Requests the opposite of the current server-side state. A missing dictionary entry counts as
  /// disabled, so the first press asks for enabled (true converts to 1, false to 0). No failure
  /// handler is set, and the checkbox changes only in OnDummyUserNameSuccess.
  /// </summary>
  public void OnDummyUserNameButtonClick()
  {
    DRPutOptionSettingRegistNetworkCtrl com = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutOptionSettingRegist) as DRPutOptionSettingRegistNetworkCtrl;
    DRNetworkEventFailed ev = new DRNetworkEventFailed();
    ev.OnSuccess = OnDummyUserNameSuccess;
    ev.OnFailed = null;

    bool isGachaWinnerUserNameEnabled = (DRData.DRDataManager.Instance.MiscManager.PlayerOptionSettingDict.ContainsKey(DRData.EOptionSettingType.GachaWinnerUserName) &&
                                DRData.DRDataManager.Instance.MiscManager.PlayerOptionSettingDict[DRData.EOptionSettingType.GachaWinnerUserName].Value == (int)DRData.EOptionSettingValue.Enable);

    com.Init(DRData.EOptionSettingType.GachaWinnerUserName, Convert.ToInt32(!isGachaWinnerUserNameEnabled), ev);
  }

  /// <summary>
  /// After flipping the video-capture flag, recomputes whether the previous-video button is grayed
  /// out. The button is usable only when capture is enabled and both a saved title and saved
  /// metadata exist.
  /// </summary>
  public void OnActivateLobiButtonClick()
  {
    int newValue = (DRPlayerPrefs.GetInt(DRCommonUIUtility.VideoCapturingSettingSaveKey) == (int)DRCommonUIUtility.EIsLobiVideoSetting.Enable) ? (int)DRCommonUIUtility.EIsLobiVideoSetting.Disable : (int)DRCommonUIUtility.EIsLobiVideoSetting.Enable;

    DRPlayerPrefs.SetInt(DRCommonUIUtility.VideoCapturingSettingSaveKey, newValue);

    RefVideoCapturingButtonSprite.spriteName = (DRPlayerPrefs.GetInt(DRCommonUIUtility.VideoCapturingSettingSaveKey) == (int)DRCommonUIUtility.EIsLobiVideoSetting.Enable) ? "Option_Checkbox_On" : "Option_Checkbox_Off";

    bool prevVideoButtonIsGrayOut = (DRPlayerPrefs.GetInt(DRCommonUIUtility.VideoCapturingSettingSaveKey) != (int)DRCommonUIUtility.EIsLobiVideoSetting.Enable ||
                                     DRPlayerPrefs.HasKey(DRCommonUIUtility.LobiVideoTitleSaveKey) == false ||
                                     DRPlayerPrefs.HasKey(DRCommonUIUtility.LobiVideoMetaDataSaveKey) == false) ? true : false;
    DRCommonUIUtility.ChangeButtonGrayOut(prevVideoButtonIsGrayOut, !prevVideoButtonIsGrayOut, RefPreviousVideoButtonObj);
  }

  /// <summary>
  /// Reads the PushNotification entry directly, so that entry must exist. The success handler is
  /// chosen up front from the requested value because each handler sets the checkbox and caution
  /// label itself instead of rereading the dictionary.
  /// </summary>
  public void OnActivatePushNoticeButtonClick()
  {
    int requestedValue = (DRData.DRDataManager.Instance.MiscManager.PlayerOptionSettingDict[DRData.EOptionSettingType.PushNotification].Value == (int)DRData.EOptionSettingValue.Enable) ? (int)DRCommonUIUtility.EIsPushNoticeData.Disable : (int)DRCommonUIUtility.EIsPushNoticeData.Enable;

    DRPutOptionSettingRegistNetworkCtrl com = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutOptionSettingRegist) as DRPutOptionSettingRegistNetworkCtrl;
    DRNetworkEventFailed ev = new DRNetworkEventFailed();

    // requestedValue = 1 の時に成功すれば通知はON、 requestedValue = 0 ならOFF
    if(requestedValue == (int)DRData.EOptionSettingValue.Enable)
    {
      ev.OnSuccess = OnPushNoticeEnableSuccess;
    }
    else
    {
      ev.OnSuccess = OnPushNoticeDisableSuccess;
    }
    ev.OnFailed = null;

    com.Init(DRData.EOptionSettingType.PushNotification, requestedValue, ev);
  }

  public void OnPreviousVideoButtonClick()
  {
    // Same gray-out test as the video-capture toggle, with an extra early return below when no
    // quest id has been saved.
    if(DRPlayerPrefs.GetInt(DRCommonUIUtility.VideoCapturingSettingSaveKey) != (int)DRCommonUIUtility.EIsLobiVideoSetting.Enable ||
       DRPlayerPrefs.HasKey(DRCommonUIUtility.LobiVideoTitleSaveKey) == false ||
       DRPlayerPrefs.HasKey(DRCommonUIUtility.LobiVideoMetaDataSaveKey) == false)
    {
      return;
    }

    if(DRPlayerPrefs.HasKey(DRCommonUIUtility.LobiVideoQuestIDSaveKey) == false)
    {
      return;
    }

    string scriptString = DRPlayerPrefs.GetString(DRCommonUIUtility.LobiVideoTitleSaveKey);
    string metaDataString = DRPlayerPrefs.GetString(DRCommonUIUtility.LobiVideoMetaDataSaveKey);
  }

  /// <summary>
  /// Starts an Android application-details settings intent from the current Unity activity,
  /// targeting the package named in the parsed package URI.
  /// </summary>
  public void OnOpenSettingsButtonClick()
  {
    using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
    {
      using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
      {
        using (AndroidJavaClass jcUri = new AndroidJavaClass("android.net.Uri"))
        {
          using (AndroidJavaObject joIntent = new AndroidJavaObject("android.content.Intent", "android.settings.APPLICATION_DETAILS_SETTINGS", jcUri.CallStatic<AndroidJavaObject>("parse", "package:com.example.furubokkosea")))
          {
            jo.Call("startActivity", new object[] { joIntent });
          }
        }
      }
    }
  }

  /// <summary>
  /// On first run the key is missing, so Enable is written before the read below. Battle effects
  /// therefore default to on.
  /// </summary>
  private void InitializeEffectButton()
  {
    if(DRPlayerPrefs.HasKey(DRCommonUIUtility.IsCreateBattleEffectSaveKey) == false)
    {
      DRPlayerPrefs.SetInt(DRCommonUIUtility.IsCreateBattleEffectSaveKey, (int)DRCommonUIUtility.EIsCreateBattleEffectData.Enable);
    }

    RefEffectButtonSprite.spriteName = (DRPlayerPrefs.GetInt(DRCommonUIUtility.IsCreateBattleEffectSaveKey) == (int)DRCommonUIUtility.EIsCreateBattleEffectData.Enable) ? "Option_Checkbox_On" : "Option_Checkbox_Off";
  }

  public void InitializeDummyUserNameButton()
  {
    RefDummyUserNameButtonSprite.spriteName = (DRData.DRDataManager.Instance.MiscManager.PlayerOptionSettingDict.ContainsKey(DRData.EOptionSettingType.GachaWinnerUserName) &&
                                               DRData.DRDataManager.Instance.MiscManager.PlayerOptionSettingDict[DRData.EOptionSettingType.GachaWinnerUserName].Value == (int)DRData.EOptionSettingValue.Enable) ? "Option_Checkbox_On" : "Option_Checkbox_Off";
  }

  private void InitializeVideoCapturingButton()
  {
  }

  /// <summary>
  /// Treats every value other than Disable as enabled. The caution label is visible only while
  /// notifications are off, and the settings button is shown in both cases.
  /// </summary>
  private void InitializePushNotificationButton()
  {
    bool isPushNotificationEnabled = (DRData.DRDataManager.Instance.MiscManager.PlayerOptionSettingDict[DRData.EOptionSettingType.PushNotification].Value != (int)DRData.EOptionSettingValue.Disable) ? true : false;

    RefPushNoticeButtonSprite.spriteName = (isPushNotificationEnabled) ? "Option_Checkbox_On" : "Option_Checkbox_Off";
    RefPushNoticeCautionLabelObj.SetActive(!isPushNotificationEnabled);
    RefOpenSettingsButtonObj.SetActive(true);
  }

  /// <summary>
  /// Each slider change is written and flushed with Save right away, then applied to the live
  /// volume.
  /// </summary>
  private void SaveBGMData()
  {
    DRPlayerPrefs.SetFloat(DRCommonUIUtility.BGMSaveKey, RefBGMSlider.value);
    DRPlayerPrefs.Save();
    SysGame.Sound.SetBGMVolume(RefBGMSlider.value);
  }

  private void SaveSEData()
  {
    DRPlayerPrefs.SetFloat(DRCommonUIUtility.SESaveKey, RefSESlider.value);
    DRPlayerPrefs.Save();
    SysGame.Sound.SetSEVolume(RefSESlider.value);
    // The test sound lets the player hear the new SE level as it changes.
    SysGame.Sound.PlaySE("SE_Cmn_Option_SETest");
  }

  private void SavePressFeedbackTime()
  {
    DRPlayerPrefs.SetFloat(DRCommonUIUtility.PressFeedbackTimeSaveKey, RefPressFeedbackTimeSlider.value);
    DRPlayerPrefs.Save();
  }

  /// <summary>
  /// Rereads the dictionary to pick the sprite rather than flipping the sprite itself.
  /// </summary>
  private void OnDummyUserNameSuccess()
  {
    RefDummyUserNameButtonSprite.spriteName = (DRData.DRDataManager.Instance.MiscManager.PlayerOptionSettingDict.ContainsKey(DRData.EOptionSettingType.GachaWinnerUserName) &&
                                               DRData.DRDataManager.Instance.MiscManager.PlayerOptionSettingDict[DRData.EOptionSettingType.GachaWinnerUserName].Value == (int)DRData.EOptionSettingValue.Enable) ? "Option_Checkbox_On" : "Option_Checkbox_Off";
  }

  /// <summary>
  /// Stores the state as bool.ToString text ("True" or "False") rather than as an int like the
  /// other flags. Both the enable and disable handlers call RegisterLocalNotification after saving.
  /// </summary>
  private void OnPushNoticeEnableSuccess()
  {
    DRPlayerPrefs.SetString(DRCommonUIUtility.PushNoticeSaveKey, true.ToString());
    RefPushNoticeButtonSprite.spriteName = "Option_Checkbox_On";
    RefPushNoticeCautionLabelObj.SetActive(false);
    DRCommonUIUtility.RegisterLocalNotification();
  }

  private void OnPushNoticeDisableSuccess()
  {
    DRPlayerPrefs.SetString(DRCommonUIUtility.PushNoticeSaveKey, false.ToString());
    RefPushNoticeButtonSprite.spriteName = "Option_Checkbox_Off";
    RefPushNoticeCautionLabelObj.SetActive(true);
    DRCommonUIUtility.RegisterLocalNotification();
  }


  private void OnLobiTermsOfUsePopUpClose()
  {
  }

  private void MicEnableErrorCallback(string message)
  {
  }

  /// <summary>
  /// Does nothing unless the post view closed with a post. The saved quest id string is parsed with
  /// long.Parse, which throws if it is empty or not numeric. The four share flags are forwarded
  /// unchanged, and no result handler is passed.
  /// </summary>
  private void OnDismissingPostVideoView(bool isPostVideo,
                                           bool isShareYouTube,
                                           bool isShareNicoVideo,
                                           bool isShareTwitter,
                                           bool isShareFacebook)
  {
    if(isPostVideo == false)
    {
      return;
    }

    string questID = DRPlayerPrefs.GetString(DRCommonUIUtility.LobiVideoQuestIDSaveKey);

    DRPostVideoUploadInfoNetworkCtrl com = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostVideoUploadInfo, true) as DRPostVideoUploadInfoNetworkCtrl;
    com.Init(long.Parse(questID), isShareYouTube, isShareNicoVideo, isShareTwitter, isShareFacebook, null);
  }
}
