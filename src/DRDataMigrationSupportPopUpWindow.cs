/*
 * Support popup that collects an address, secret question and answer, and records through
 * IsMailSend whether it was closed with the send button. The owner reads that flag in its close
 * callback after ClosePopUpWindow. Closing through the close button or the Android back key clears
 * the flag instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRDataMigrationSupportPopUpWindow : DRPopUpWindowBase
{
  /// <summary>
  /// Settable only here or in subclasses. Start and every close path assign it, so the most recent
  /// close decides what the owner reads.
  /// </summary>
  public bool IsMailSend
  {
    get; protected set;
  }

  public enum UseDataType
  {
    Server,
    Temporary
  }

  public UIInput RefAddressInput;
  public UIInput RefSecretAnswerInput;

  public UIPopupList RefSecretQuestionPopUpList;
  List<string> SecretQuestionMessageList = new List<string>();

  void Start()
  {
    IsMailSend = false;
  }

  void Update()
  {
    if(IsPushingAndroidBackButton())
    {
      OnCloseButtonClick();
    }
  }

  // ---------------
  // Public Method
  // ---------------

  public void Initialize()
  {
  }

  public void OnMailSendButtonClick()
  {
    IsMailSend = true;
    ClosePopUpWindow();
  }

  public void OnCloseButtonClick()
  {
    IsMailSend = false;
    ClosePopUpWindow();
  }

  public void OnSupportContactButtonClick()
  {
    Application.OpenURL("http://official.game.example/data_transfer.html");
  }

  public void OnAnswerInput(string inputString)
  {
  }

  /// <summary>
  /// 秘密の質問用のリストを設定
  /// </summary>
  public void SettingSecretQuestionList(UseDataType type)
  {
    RefSecretQuestionPopUpList.items.Clear();
    switch(type)
    {
      case UseDataType.Server:
        SecretQuestionMessageList = new List<string>(DRData.DRDataManager.Instance.ParameterManager.UserParameters.SecretQuestionDict.Values);
        break;
      case UseDataType.Temporary:
        SecretQuestionMessageList = new List<string>(DRTemporaryGameData.AccountTransfer.SecretQuestionDict.Values);
        break;
    }
    for(int count = 0; count < SecretQuestionMessageList.Count; count++)
    {
      RefSecretQuestionPopUpList.items.Add(SecretQuestionMessageList[count]);
    }

    // 初期値
    RefSecretQuestionPopUpList.value = RefSecretQuestionPopUpList.items[0];
  }
}
