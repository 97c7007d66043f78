/*
 * Guides the quest list tutorial. SelectQuest points the current step's focus at the first child
 * of a quest row and turns off that row's ClearNumButton collider. EnterFocusQuest later selects
 * the quest through the parent of that focus object, so SelectQuest has to run first.
 */
using UnityEngine;

public class DRQeustSelectTutorial : DRTutorialStarter
{
    public DRQuestDataListManager RefQuestListManager;

    public void EnterFocusQuest()
    {
        DRTutorialData tutorialData = RefTutorialConversationDatas[TutorialIndex].GetComponent<DRTutorialData>();
        if (tutorialData)
        {
            DRQuestDataWindowBase questDataWindow = tutorialData.ConversationDataList[0].FocusButtonObj.transform.parent.GetComponent<DRQuestDataWindowBase>();
            questDataWindow.OnSelectQuest();
        }
    }

    public void SelectFirstQuest()
    {
        SelectQuest(0);
    }

    public void SelectQuest(int Index)
    {
        GameObject QuestObject = RefQuestListManager.GetQuestData(Index);
        QuestObject = QuestObject.transform.GetChild(0).gameObject;
        DRTutorialData tutorialData = RefTutorialConversationDatas[TutorialIndex].GetComponent<DRTutorialData>();
        if (tutorialData)
        {
            // FindChild looks only at direct children by name; when the button is missing, an
            // error is logged and the focus is still set.
            Transform clearButton = QuestObject.transform.FindChild("ClearNumButton");
            if (clearButton == null)
            {
                Debug.LogError("DRQuestSelectTutorial can not find GameObject : ClearNumButton");
            }
            else
            {
                BoxCollider2D clearBoxCol = clearButton.gameObject.GetComponent<BoxCollider2D>();
                // The collider stays off afterwards, because nothing here turns it back on.
                clearBoxCol.enabled = false;
            }
            
            Vector3 QuestScreenPosition = tutorialData.ConversationDataList[0].CalcCamera.WorldToScreenPoint(QuestObject.transform.position);
            Vector3 TutorialWorldPosition = DRTutorialUtility.GetTutorialCamera().ScreenToWorldPoint(QuestScreenPosition);
            QuestScreenPosition = DRTutorialUtility.GetTutorialCamera().WorldToScreenPoint(TutorialWorldPosition);
            tutorialData.ConversationDataList[0].FocusButtonObj = QuestObject.gameObject;
        }
    }
}
