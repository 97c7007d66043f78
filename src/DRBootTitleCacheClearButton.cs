/*
 * Button handler that asks for confirmation before clearing caches. The click delegate records the
 * answer in IsCacheClear, and the close delegate acts on it. A confirmed clear empties both
 * caches, shows a completion popup unless the language popup's static close flag is set (which it
 * clears), and writes the tips key. If isSwitchLanguage is set, it also stores selectedLang and
 * quits the app. Both of those fields are public, so other components can set them before the
 * click.
 */
using UnityEngine;

/// <summary>
/// リソースキャッシュのクリアボタンに登録するクラス
/// </summary>
public class DRBootTitleCacheClearButton : MonoBehaviour
{
	/// <summary>
	/// キャッシュクリア確認ポップアップオブジェクトアセット
	/// </summary>
	public GameObject RefCacheClearCautionPopUpObj;

    /// <summary>
    /// When true, a confirmed clear also applies selectedLang and quits the app.
    /// </summary>
    public bool isSwitchLanguage = false;

    /// <summary>
    /// キャッシュクリア状態判定変数
    /// </summary>
    bool IsCacheClear = false;

    /// <summary>
    /// Written to Localization.language and to the "lang" preference when a language switch is
    /// pending.
    /// </summary>
    public string selectedLang = string.Empty;

#region Public Events

    /// <summary>
    /// [リソースキャッシュのクリア]クリック時のハンドラ
    /// </summary>
    public void OnClickCacheClearButton()
    {
        //キャッシュクリア状態判定変数false
        IsCacheClear = false;

        //キャッシュクリア確認ポップアップオブジェクトのインスタンス化
        GameObject PopUpObj = DRUtility.Instantiate(RefCacheClearCautionPopUpObj, gameObject.transform);
        
        //AttachmentBoxタイプポップアップの設定
        var popup = DRPopUpUtility.GetDefaultPopupAttachmentBoxSettings();

        //ボタンの処理
        DRCommonPopUpFrameBase.OnClickDelegateType onClickDelegate = delegate(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
        {
            switch (buttonType)
            {
                //はいが押されたとき
                case DRCommonPopUpUIBase.EButtonType.Button1:
                    // Unlike the other popups in these scripts, this one is closed after the
                    // switch for any button type, so every click closes it.
                    IsCacheClear = true;
                    break;

                //いいえが押されたとき
                case DRCommonPopUpUIBase.EButtonType.Button2:
                    IsCacheClear = false;
                    break;
            }

            DRPopUpUtility.Close(popup);
        };
        
        //ポップアップが閉じきったときの処理
        DRCommonPopUpUIBase.OnCloseDelegateType onCloseDelegate = delegate()
        {
            //キャッシュクリア状態判定変数がTrueのとき
            if ( IsCacheClear )
            {
                //キャッシュ削除
                DRNetworkUtility.Data.ClearAllCaches();
                DRNetworkUtility.Data.DeleteAllResourceCache();

                // The flag is static and shared; it is consumed here, and the completion popup is
                // skipped that one time.
                if (GARVONOSelectLanguagesPopup.IsClickClosedButton)
                {
                    GARVONOSelectLanguagesPopup.IsClickClosedButton = false;
                }
                else
                {
                    //キャッシュ削除完了ポップアップ表示処理
                    this.CreateFinishedCacheClearPopUp();
                }

                //キャッシュクリア状態判定変数をfalseに更新
                IsCacheClear = false;
                // Tipsが表示されないようにする
                PlayerPrefs.SetString("jalmevio_tips", "tips");
                // セーブする
                PlayerPrefs.Save();

                //ユーザーの選ぶ言語が変更されたらアプリを終了する
                if(isSwitchLanguage) // 言語変更のフラグが立っていたら
                {
                    Localization.language = selectedLang;
                    // 選択した言語ローカライズファイルをセットする
                    PlayerPrefs.SetString("lang", selectedLang);
                    // セーブして落ちる
                    PlayerPrefs.Save();
                    // Both fields are cleared before Quit, so on platforms where Quit does
                    // nothing, such as the editor, a later clear does not switch the language
                    // again.
                    isSwitchLanguage = false;
                    selectedLang = string.Empty;
                    // 抜ける
                    Application.Quit();
                }
            }
        };
        
            
        //pPopUpをUIPanelとして認識させる
        popup.Panel = PopUpObj.GetComponent<UIPanel>();
            
        //ポップアップの表示を中央に配置しない
        popup.CenterPanel = false;
            
        //下二つのボタンを配置する
        popup.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
            
		//Button1(「はい」)にローカライズされた文字を表示する
		popup.Button1Text = Localization.Get("Common_Yes");

		//Button1(「はい」)に緑ボタンを設定
		popup.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;

        //Button2(「いいえ」)にローカライズされた文字を表示する
        popup.Button2Text = Localization.Get("Common_No");

        //Button2(「いいえ」)に青ボタンを設定
        popup.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;

        //戻るキーが押された時の挙動を設定
        popup.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
            
        //ポップアップのマージンを設定
        popup.PanelPadding = new Vector4(30f, 30f, 30f, 30f);
            
        //ポップアップの座標を設定
        popup.Location = new Vector2(0f, 0f);
        
        //ボタンの処理を登録
        popup.OnClickDelegate = onClickDelegate;

        //ポップアップが閉じきった時の挙動を設定
        popup.OnCloseDelegate = onCloseDelegate;
            
        //ポップアップを追加
        DRPopUpUtility.Add(popup);
    }

    /// <summary>
    /// キャッシュ削除完了ポップアップの表示
    /// </summary>
    private void CreateFinishedCacheClearPopUp()
    {
		DRNetworkUtility.Data.ClearAllCaches();

    	// A one-button notice with no close delegate, so nothing follows when it closes; the back
    	// key acts like its Close button.
    	DRCommonPopUpMessageBox.Settings messageSetting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
        messageSetting.Message = Localization.Get("Common_CacheClear_Complete");
        messageSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
        messageSetting.Button1Text = Localization.Get("Common_Close");
        messageSetting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
        messageSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
        DRPopUpUtility.Add(messageSetting);
    }

#endregion
}
