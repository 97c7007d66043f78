/*
 * Starts the tutorial segment that matches the saved tutorial progress and moves that progress
 * forward. With AutoStart set, OnStartScene hides the starter once the tutorial is finished and
 * otherwise calls StartTutorial. StartTutorial picks the entry in RefTutorialConversationDatas at
 * progress minus one and hands its step list to DRTutorialUtility. NextStateProgress sends the
 * next progress step to the server for steps 2 to 4 and saves it locally.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DRTutorialStarter : MonoBehaviour
{
    public string TutorialName;
    public List<GameObject> RefTutorialConversationDatas = new List<GameObject>();

    public bool AutoStart;

    protected bool IsCreatedTutorialData = false;
    protected int TutorialIndex = 0;

    // OnStartSceneルート用
    public virtual void OnStartScene()
    {
        if (!AutoStart)
        {
            return;
        }

        var Tutorial = DRData.DRDataManager.Instance.MiscManager.Tutorial;
        if (Tutorial.IsFinishedTutorial)
        {
            gameObject.SetActive(false);
        }
        else
        {
            StartTutorial();
        }
    }

    public virtual void StartTutorial()
    {
        var Tutorial = DRData.DRDataManager.Instance.MiscManager.Tutorial;
        // Progress counts from 1, so progress 1 selects entry 0, and the list needs an entry for
        // every progress value reached.
        TutorialIndex = (int)Tutorial.TutorialProgress - 1;
        // The tutorial key is TutorialName joined to the entry object's name; for example, "Home"
        // and "Step1" give "HomeStep1".
        IsCreatedTutorialData = DRTutorialUtility.StartTutorial (TutorialName+RefTutorialConversationDatas[TutorialIndex].name, RefTutorialConversationDatas[TutorialIndex].GetComponent<DRTutorialData>().ConversationDataList);
    }

    public void DisableTutorial()
    {
        DRTutorialUtility.DisableTutorial();
    }

    public void EnableTutorial()
    {
        DRTutorialUtility.EnableTutorial();
    }

    public void NextTutorial()
    {
        DRTutorialUtility.NextTutorial();
    }

    public void NextStateProgress()
    {
        var Tutorial = DRData.DRDataManager.Instance.MiscManager.Tutorial;
        int Progress = (int)Tutorial.TutorialProgress;
        ++Progress;
        // Only the new values 2, 3 and 4 are sent to the server, with 0 as the second argument;
        // every value is still saved locally below.
        if (Progress == 2 || Progress == 3 || Progress == 4)
        {
            // 通信をプログレスだけ先に送る
            DRPutTutorialNetworkCtrl CommNetworkCtrl =
                DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutTutorial, true, false) as DRPutTutorialNetworkCtrl;
            DRNetworkEventDefault OnSuccessNetworkEvent =
                new DRNetworkEventDefault();
            OnSuccessNetworkEvent.OnSuccess +=
                    new DRNetworkEventDefault.SuccessEvent(OnSuccessProgressTutorial);
            CommNetworkCtrl.Init((DRData.ETutorialProgress)Progress, 0, OnSuccessNetworkEvent);
        }
        // The progress stored here is the incremented value, and the current gold is saved along
        // with it.
        DRPlayerPrefs.SetInt("TutorialProgress", Progress);
        DRPlayerPrefs.SetInt("GoldAmount", DRData.DRDataManager.Instance.EconomyManager.Gold);
    }

    private void OnSuccessProgressTutorial()
    {

    }
}
