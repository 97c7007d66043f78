/*
 * Tutorial steps for the gacha screen. One step points the current tutorial conversation at the
 * Yes button of the open confirmation popup. The other returns to the start flow: it clears the
 * tutorial tables, runs a pre-download communication and then pushes the resource download scene.
 */
using UnityEngine;
using DRData;

//===================================================================================
//===================================================================================
public class DRGachaTutorial : DRTutorialStarter
{
    //===========================================================================================================
    //===========================================================================================================
    // プライベート.
    //===========================================================================================================
    //===========================================================================================================
    /// <summary>
    /// ガチャ画面呼び出し前のガチャ可否チェック通信クラス.
    /// </summary>
    /// Private member Value*****************************************************************************
    DRPreResourceDownloadSceneCommunication PreCommunication;

    //===========================================================================================================
    //===========================================================================================================
    public void ForcusSummonPopUpYesButton()
    {
        // 確認ポップアップを取得.
        DRCommonPopUpMessageBox popupMesBox = DRPopUpUIManager.Inst.RefPopupRootGame
            .GetComponentInChildren<DRCommonPopUpMessageBox>();

        // フォーカスの対象とイベントリスナーセットする.
        DRTutorialData tutorialData = RefTutorialConversationDatas[TutorialIndex].GetComponent<DRTutorialData>();
        // Unity's object truth test means a missing DRTutorialData component skips the setup.
        if (tutorialData)
        {
            // Only the first conversation entry of the current tutorial step is changed.
            tutorialData.ConversationDataList[0].FocusButtonObj = popupMesBox.RefButton1.gameObject;

            DRTutorialData.TutorialEventFunction eventData = new DRTutorialData.TutorialEventFunction();
            eventData.EventListener = popupMesBox.gameObject;
            // When the focused button is pushed, the event calls OnClickButton1 on the popup by
            // name.
            eventData.FunctionName = "OnClickButton1";
            eventData.Timing = DRTutorialData.EventType.PushButton;

            // The event is added, not replaced, so running this twice adds it twice.
            tutorialData.ConversationDataList[0].CallEvents.Add(eventData);
        }
    }

    //===========================================================================================================
    //===========================================================================================================
    public void GotoTitleScene()
    {
        // テーブルクリア
        DRUtility.Data.ClearTableForTutorial();

        // The communication object is kept in a field while it runs. GotoResourceDownloadScene is
        // its completion callback and clears the field.
        PreCommunication = new DRPreResourceDownloadSceneCommunication(GotoResourceDownloadScene, null);
        PreCommunication.Init();
    }

    //===========================================================================================================
    //===========================================================================================================
    public void GotoResourceDownloadScene()
    {
        PreCommunication = null;

        // Closes the communication popup before leaving for the download scene.
        DRCommunicationPopUpUtility.Inst.OnNowPopUpClose();

        // リソースダウンロード画面へ遷移.
        DRSceneTransCtrl.Inst.PushScene(DRConstant.DRSceneName.ResourceDownloadScene, DRFadeManager.FadeType.DarkFade);
    }
}
