/*
 * On scene start, picks a popup flow from the quest resume state. When the state is Resumable, a
 * yes/no prompt either loads the resume data and enters BattleScene, or opens a delete
 * confirmation. In that confirmation, yes deletes the server quest data and chains two API calls
 * before going home, and no returns to the first prompt. Any other state gets a one-button notice
 * whose message depends on the state; closing it deletes the server data and goes home. The two
 * bool fields carry each button choice from the click delegate to the close delegate, because
 * every follow-up action runs only after its popup has finished closing.
 */
using UnityEngine;

//バトルアップセーブデータの状態チェッククラス
public class DRBattleSaveDataCheck : MonoBehaviour
{
	//バトルセーブデータ削除チェック状態判定変数
	bool IsDeleteCheckPopUpCreate = false;

	//バトルセーブデータ削除判定変数
	bool IsDeleteBattleSaveData = false;

    void OnStartScene()
    {
        // Both flags are reset before any popup reads them.
        IsDeleteCheckPopUpCreate = false;
        IsDeleteBattleSaveData = false;

        // Only Resumable leads to the resume prompt; every other value, including unknown ones,
        // gets the failure notice.
        if( DRTemporaryGameData.SceneSchedule.QuestResumeState == DRConstant.EQuestResumeState.Resumable )
        {
            CreateBattleSaveDataCheckPopUp();
        }
        else
        {
            CreateBattleResumeFailedPopUp();
        }
    }

	//バトルアップセーブデータ状態チェック確認ポップアップ生成関数
	void CreateBattleSaveDataCheckPopUp()
	{
		//バトルアップセーブデータメッセージボックスポップアップの設定
		var BattleSaveDataCheckSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();

		//ボタンの処理
		DRCommonPopUpFrameBase.OnClickDelegateType onClickDelegate = delegate(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
		{
			// The click only records the choice and closes the popup; the scene change or next
			// popup happens in onCloseDelegate.
			switch (buttonType)
			{
				//はいが押されたとき
				case DRCommonPopUpUIBase.EButtonType.Button1:
					//バトルセーブデータ削除チェック生成判定変数falseに更新
					IsDeleteCheckPopUpCreate = false;

					//バトルセーブデータ状態チェック確認ポップアップを削除
					DRPopUpUtility.Close(BattleSaveDataCheckSettings);
					break;

				//いいえが押されたとき
				case DRCommonPopUpUIBase.EButtonType.Button2:
					//バトルセーブデータ削除チェック生成判定変数がtrueに更新
					IsDeleteCheckPopUpCreate = true;

					//バトルセーブデータ状態チェック確認ポップアップを削除
					DRPopUpUtility.Close(BattleSaveDataCheckSettings);
					break;
			}
		};

		//ポップアップが閉じきったときに呼ばれるメソッド
		DRCommonPopUpUIBase.OnCloseDelegateType onCloseDelegate = delegate()
		{
			//バトルセーブデータ削除チェック生成判定変数がTrueのとき
			if (IsDeleteCheckPopUpCreate)
			{
				//バトルセーブデータ削除チェック確認ポップアップ生成
				CreateBattleSaveDataDeleteCheckPopUp();

				//バトルセーブデータ削除チェック生成判定変数falseに更新
				IsDeleteCheckPopUpCreate = false;
			}
			//バトルセーブデータ削除チェック生成判定変数がfalseのとき
			else
			{
				// The resume data is loaded before the scene changes to BattleScene.
				DRBattleResumeManager.Load();

				DRCommonUIUtility.ChangeScene( "BattleScene" );
			}
		};

		//ポップアップの座標設定を中央揃えにしない
		BattleSaveDataCheckSettings.CenterPanel = false;

		//配置ボタン数を2に設定する
		BattleSaveDataCheckSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;

		//表示メッセージ設定
		BattleSaveDataCheckSettings.Message = Localization.Get("Battle_SaveData_Check_Description");

		//Button1の表示スタイルを変更・・・Green
		BattleSaveDataCheckSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;

		//Button1にはいを表示
		BattleSaveDataCheckSettings.Button1Text = Localization.Get("Common_Yes");

		//Button2の表示スタイルを変更・・・Blue
		BattleSaveDataCheckSettings.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;

		//Button2にいいえを表示
		BattleSaveDataCheckSettings.Button2Text = Localization.Get("Common_No");

		//戻るキーが押されたときはButton2と同じ動作を行う
		BattleSaveDataCheckSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;

		//ボタンの処理を登録
		BattleSaveDataCheckSettings.OnClickDelegate = onClickDelegate;

		//ポップアップが閉じきったときの処理を登録
		BattleSaveDataCheckSettings.OnCloseDelegate = onCloseDelegate;

		//ポップアップを追加
		DRPopUpUtility.Add(BattleSaveDataCheckSettings);
	}

	//バトルアップセーブデータ削除チェック確認ポップアップ生成関数
	void CreateBattleSaveDataDeleteCheckPopUp()
	{
		//バトルアップセーブデータメッセージボックスポップアップの設定
		var BattleSaveDataDeleteCheckSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();

		//ボタンの処理
		DRCommonPopUpFrameBase.OnClickDelegateType onClickDelegate = delegate(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
		{
			// Same pattern as the first prompt: record the choice here, act on it in the close
			// delegate.
			switch (buttonType)
			{
				//はいが押されたとき
				case DRCommonPopUpUIBase.EButtonType.Button1:
					IsDeleteBattleSaveData = true;

					DRPopUpUtility.Close(BattleSaveDataDeleteCheckSettings);
					break;

				//いいえが押されたとき
				case DRCommonPopUpUIBase.EButtonType.Button2:
					IsDeleteBattleSaveData = false;

					DRPopUpUtility.Close(BattleSaveDataDeleteCheckSettings);
					break;
			}
		};

		//ポップアップが閉じきったときに呼ばれるメソッド
		DRCommonPopUpUIBase.OnCloseDelegateType onCloseDelegate = delegate()
		{
			//バトルセーブデータ削除判定変数がTrueのとき
			if (IsDeleteBattleSaveData)
			{
				// サーバ上の情報を削除
				DRNetworkUtility.Quest.DeleteQuestParams();

				// 戦闘参加報酬APIを呼ぶ
				this.StartPartyFeedback();
			}
			//状態がfalseのとき
			else
			{
				//バトルセーブデータ状態チェック確認ポップアップ生成
				CreateBattleSaveDataCheckPopUp();
			}
		};

		//ポップアップの座標設定を中央揃えにしない
		BattleSaveDataDeleteCheckSettings.CenterPanel = false;

		//配置ボタン数を2に設定する
		BattleSaveDataDeleteCheckSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;

		//表示メッセージ設定
		BattleSaveDataDeleteCheckSettings.Message = Localization.Get("Battle_SaveData_Delete_Check_Description");

		//Button1の表示スタイルを変更・・・Green
		BattleSaveDataDeleteCheckSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;

		//Button1にはいを表示
		BattleSaveDataDeleteCheckSettings.Button1Text = Localization.Get("Common_Yes");

		//Button2の表示スタイルを変更・・・Blue
		BattleSaveDataDeleteCheckSettings.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;

		//Button2にいいえを表示
		BattleSaveDataDeleteCheckSettings.Button2Text = Localization.Get("Common_No");

		//戻るキーが押されたときはButton2と同じ動作を行う
		BattleSaveDataDeleteCheckSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;

		//ボタンの処理を登録
		BattleSaveDataDeleteCheckSettings.OnClickDelegate = onClickDelegate;

		//ポップアップが閉じきったときの処理を登録
		BattleSaveDataDeleteCheckSettings.OnCloseDelegate = onCloseDelegate;

		//ポップアップを追加
		DRPopUpUtility.Add(BattleSaveDataDeleteCheckSettings);
	}

    //バトルアップセーブデータ破損確認ポップアップ生成関数
    void CreateBattleResumeFailedPopUp()
    {
        //バトルアップセーブデータメッセージボックスポップアップの設定
        var BattleResumeFailedSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();

        //ボタンの処理
        DRCommonPopUpFrameBase.OnClickDelegateType onClickDelegate = delegate(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
        {
            // Only Button1 exists on this one-button popup, and the back key is mapped to it as
            // well.
            switch (buttonType)
            {
                //はい
                case DRCommonPopUpUIBase.EButtonType.Button1:
                    IsDeleteBattleSaveData = true;

                    //バトルアップセーブデータ確認ポップアップを削除
                    DRPopUpUtility.Close(BattleResumeFailedSettings);
                    break;
            }
        };

        //ポップアップが閉じきったときに呼ばれるメソッド
        DRCommonPopUpUIBase.OnCloseDelegateType onCloseDelegate = delegate()
        {
            // サーバ上の情報を削除
            DRNetworkUtility.Quest.DeleteQuestParams();

            // セーブデータバージョンアップ時はバージョンアップ前の旧セーブデータが残ったままとなっているので削除する
            if (DRTemporaryGameData.SceneSchedule.QuestResumeState == DRConstant.EQuestResumeState.VersionUp)
            {
                DRBattleResumeManager.DeleteLastVersion();
            }

            DRCommonUIUtility.ChangeScene("HomeScene");
        };

		// セーブデータ状態に応じたメッセージを取得
        string WarningMessage = null;
		// Resumable cannot reach this switch from OnStartScene; any state not listed falls back to
		// the broken-battle message key.
		switch (DRTemporaryGameData.SceneSchedule.QuestResumeState)
		{
			// 壊れたバトルデータのメッセージ
			case DRConstant.EQuestResumeState.BrokenBattleData:
				WarningMessage = "Battle_SaveData_Broke_Battle_Description";
				break;
			// 壊れた通信データのメッセージ
			case DRConstant.EQuestResumeState.BrokenNetworkData:
				WarningMessage = "Battle_SaveData_Broke_Network_Description";
				break;
			// 通信エラーのメッセージ
			case DRConstant.EQuestResumeState.ServerError:
				WarningMessage = "Battle_SaveData_Server_Error_Description";
				break;
			// クリアステージのメッセージ
			case DRConstant.EQuestResumeState.Cleared:
                WarningMessage = "Battle_SaveData_Cleared_Description";
                break;
			// タイムリミットのメッセージ
			case DRConstant.EQuestResumeState.TimeLimit:
                WarningMessage = "Battle_SaveData_Timeout_Description";
                break;

            case DRConstant.EQuestResumeState.VersionUp:
                WarningMessage = "Battle_SaveData_VersionUp_Description";
                break;

			// 未知のエラー
			default:
				WarningMessage = "Battle_SaveData_Broke_Battle_Description";
				break;
		}
		
		//ポップアップの座標設定を中央揃えにしない
        BattleResumeFailedSettings.CenterPanel = false;
		
		//配置ボタン数を1に設定する
        BattleResumeFailedSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
			
		//表示メッセージ設定
		BattleResumeFailedSettings.Message = Localization.Get(WarningMessage);
			
		//Button1の表示スタイルを変更・・・Blue
        BattleResumeFailedSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;

		//Button1に閉じるを表示
        BattleResumeFailedSettings.Button1Text = Localization.Get("Common_Close");

		//戻るキーが押されたときはButton1と同じ動作を行う
        BattleResumeFailedSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;

		//ボタンの処理を登録
        BattleResumeFailedSettings.OnClickDelegate = onClickDelegate;

		//ポップアップが閉じきったときの処理を登録
        BattleResumeFailedSettings.OnCloseDelegate = onCloseDelegate;
		
		//ポップアップを追加
        DRPopUpUtility.Add(BattleResumeFailedSettings);
    }

    /// <summary>
    /// 戦闘参加報酬API通信へ繋ぐ
    /// </summary>
    private void StartPartyFeedback()
    {
        // Each API call sets only OnSuccess, so the chain moves on only when a call succeeds:
        // party feedback, then item disposal, then HomeScene.
        var ctrl = DRCommunicationManager.StartCommunication( DRConstant.ECommunicationType.PostUserPartyFeedback, false, false ) as DRPostUserPartyFeedbackNetworkCtrl;

        var partyFeedBackEvent = new DRNetworkEventDefault();
        partyFeedBackEvent.OnSuccess = this.StartBattleItemDisposal;

        ctrl.Init( partyFeedBackEvent );
    }

    /// <summary>
    /// ゲーム内アイテム処分API通信へ繋ぐ
    /// </summary>
    private void StartBattleItemDisposal()
    {
        var ctrl = DRCommunicationManager.StartCommunication( DRConstant.ECommunicationType.PostUserBattleItemDisposal, false, false ) as DRPostUserBattleItemDisposalNetworkCtrl;

        var battleItemDisposalEvent = new DRNetworkEventDefault();
        battleItemDisposalEvent.OnSuccess = this.ChangeHomeScene;

        ctrl.Init( battleItemDisposalEvent );
    }

    /// <summary>
    /// ホームへ戻る
    /// </summary>
    private void ChangeHomeScene()
    {
        DRCommonUIUtility.ChangeScene( "HomeScene" );
    }
}
