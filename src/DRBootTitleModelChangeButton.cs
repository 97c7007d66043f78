/*
 * Runs the device change flow from a title button. The first popup collects an address and a
 * password. When it closes, the inputs are stored in fields, because the migrate call that needs
 * them is made later from a network callback. If the popup flagged a send, the server lookup API
 * runs and its success calls the migrate API. If it flagged support, a second popup opens; sending
 * from it opens a mail client with a prefilled message, and going back from it rebuilds the first
 * popup.
 */
using UnityEngine;

/// <summary>
/// 機種変更処理を呼び出す
///   ボタンに登録されているスクリプト郡のうち、DRBootTitleModelChangeButtonを呼び出す
/// </summary>
public class DRBootTitleModelChangeButton : MonoBehaviour
{
    /// <summary>
    /// 機種変更ポップアップオブジェクトア
    /// </summary>
    public GameObject RefUserCertificationPopUpObj;
	
	/// <summary>
	/// データ移行サポートポップアップオブジェクトア
	/// </summary>
    public GameObject RefDataMigrationSupportPopUpObj;
    /// <summary>
    /// ユーザー認証ポップアップの設定
    /// </summary>
    private DRPopUpOriginalBox.Settings UserCertificationPopupSettings;

    /// <summary>
    /// アドレス入力内容
    /// </summary>
    private string TempAddressInputText = string.Empty;

    /// <summary>
    /// パスワード入力内容
    /// </summary>
    private string TempPasswordInputText = string.Empty;
  

    /// <summary>
    /// [機種変更]クリック時のハンドラ
    /// </summary>
    public void OnClickModelChangeButton()
    {
        // ユーザー認証ポップアップオブジェクトのインスタンス化
        GameObject PopUpObj = DRUtility.Instantiate(RefUserCertificationPopUpObj, gameObject.transform);

        // OriginalBoxタイプポップアップの設定
        UserCertificationPopupSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		
		// 機種変更ポップアップのポップアップを閉じるタイミングで実行するメソッド
		DRCommonPopUpUIBase.OnCloseDelegateType onCloseDelegate =  delegate()
		{
			// The inputs are read and encoded on every close, even when neither send nor support
			// is flagged.
			DRBootTitleModelChangePopUp popUpScript = PopUpObj.GetComponent<DRBootTitleModelChangePopUp>();
			// 保持されているアドレスと、パスワードは以下を使用する
			this.TempAddressInputText = DRUtility.EncodeJsonString(popUpScript.GetUserMailAddress());
            this.TempPasswordInputText = DRUtility.EncodeJsonString(popUpScript.GetPassword());
			if ( popUpScript.IsDataSend )
			{
				// サーバーURL取得APIを叩き、通信が成功したら機種変更APIに接続する
				var ctrl = DRCommunicationManager.StartCommunication( DRConstant.ECommunicationType.GetAvailableServer, false, true ) as DRGetAvailableServerNetworkCtrl;

				var AvailableServerEvent = new DRNetworkEventFailed();
				AvailableServerEvent.OnSuccess = this.OnSuccessGetServerURL;
				ctrl.Init( false, AvailableServerEvent, 30.0f );
			}
			else if ( popUpScript.IsSupportOpen )
			{
				// ポップアップの生成
				CreateDataMigrationSupportPopUp();
			}
		};
		
        // UIPanel認証
        UserCertificationPopupSettings.Panel = PopUpObj.GetComponent<UIPanel>();

        // ポップアップの座標設定を中央揃えにしない
        UserCertificationPopupSettings.CenterPanel = false;

        //ポップアップの座標を設定 (ボタンと重ならないように調整)
        UserCertificationPopupSettings.Location = new Vector2(0f, 5f);

        // ポップアップ閉じる動作を登録
        UserCertificationPopupSettings.OnCloseDelegate = onCloseDelegate;
		
		// The popup component receives the same settings object so it can close itself;
		// UserCertificationPopupSettings is kept for OnSuccess.
		PopUpObj.GetComponent<DRBootTitleModelChangePopUp>().Settings = UserCertificationPopupSettings;

        // ポップアップを追加
        DRPopUpUtility.Add(UserCertificationPopupSettings);
    }

    /// <summary>
    /// URL取得のサーバ接続が通った時、機種変更APIに接続する
    /// </summary>
    private void OnSuccessGetServerURL()
    {
        var ctrl = DRCommunicationManager.StartCommunication( DRConstant.ECommunicationType.PutMigrateExecute, false, false ) as DRPutMigrateExecuteNetworkCtrl;
        
        var successEvent = new DRNetworkEventDefault();
        successEvent.OnSuccess = OnSuccess;
        
        // Uses the encoded values saved when the user certification popup last closed.
        ctrl.Init( TempAddressInputText, TempPasswordInputText, successEvent );
    }
    
    /// <summary>
    /// 機種変更APIから結果が帰ってきた時
    /// </summary>
    private void OnSuccess()
    {
        // ポップアップを閉じます
        DRPopUpUtility.Close( UserCertificationPopupSettings );
    }

	/// <summary>
	/// データ移行サポートフォームを申請するかどうかを選択するポップアップの生成
	/// </summary>
    private void CreateDataMigrationSupportPopUp()
	{
        GameObject PopUpObj = DRUtility.Instantiate(RefDataMigrationSupportPopUpObj, gameObject.transform);
		
        // OriginalBoxタイプポップアップの設定
		var pPopUpOriginalBoxSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();

        var PopUpScript = PopUpObj.GetComponent<DRDataMigrationSupportPopUpWindow>();

		// ポップアップが閉じきったときに行われる処理
		DRCommonPopUpUIBase.OnCloseDelegateType onCloseDelegate = delegate()
		{
			//メールを送信しますのポップアップが押された時の処理
			if(PopUpScript.IsMailSend){
                string address =  PopUpScript.RefAddressInput.value;
                string secretquestion = PopUpScript.RefSecretQuestionPopUpList.value;
                string secretAnswer = PopUpScript.RefSecretAnswerInput.value;

                string toAddress = "support@helpdesk.example";
                string title = "【フルボッコ ヒーローズX】お問い合わせ";
                string body = "■メールアドレス " + address + "\n\n■秘密の質問 " + secretquestion + "\n\n■質問の答え " + secretAnswer + "\n\n\n\n--以下の情報はシステムで利用するのでそのまま送信してください--\n" + UserAgent.GetUserAgent() + "\n" + this.GetDeviceName();
                // Subject and body are escaped with Uri.EscapeDataString so spaces, line breaks
                // and Japanese text survive inside the mailto URL.
                string strMail = "mailto:" + toAddress + "" +
                                          "?subject=" + System.Uri.EscapeDataString(title) +
                                          "&body=" + System.Uri.EscapeDataString(body);
                // メーラーを起動します
                Application.OpenURL(strMail);
            // 「戻る」のときの処理
            }else{
                // 機種変更選択ポップアップの表示
                this.OnClickModelChangeButton();
            }
        };
		
        // UIPanel認証
        pPopUpOriginalBoxSettings.Panel = PopUpObj.GetComponent<UIPanel>();
			
        // ポップアップの優先度をシステムに設定
        pPopUpOriginalBoxSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
			
        // ポップアップの座標設定を中央揃えにしない
        pPopUpOriginalBoxSettings.CenterPanel = false;
			
        //ポップアップの座標を設定 (ボタンと重ならないように調整)
        pPopUpOriginalBoxSettings.Location = new Vector2(0f, 5f);
		
        // ポップアップ閉じる動作を登録
        pPopUpOriginalBoxSettings.OnCloseDelegate = onCloseDelegate;
            
		PopUpScript.Settings = pPopUpOriginalBoxSettings; // 設定を保持する
        // The secret question list is filled from the Temporary data type before the popup is
        // shown.
        PopUpScript.SettingSecretQuestionList(DRDataMigrationSupportPopUpWindow.UseDataType.Temporary); // 秘密の質問内容を指定

        // ポップアップを追加
		DRPopUpUtility.Add(pPopUpOriginalBoxSettings);
	}

    /// <summary>
    /// デバイス名を取得
    /// </summary>
    /// <returns></returns>
    private string GetDeviceName()
    {
        return SystemInfo.deviceModel;
    }
}
