/*
 * Runs tutorial steps on the quest group screen. Each Focus or Select method stores a target
 * object in the first conversation entry of the current step,
 * RefTutorialConversationDatas[TutorialIndex], and that object becomes the step's focus.
 * SelectFocusQuestGroup reads the same FocusButtonObj back and selects the row that owns it, so a
 * Select or Focus call must come first. FocusFormationScene and FocusGachaScene also spawn masks
 * over a shared bottom button, its icon and its name. The GoTo methods change scene through the
 * shared slide fade buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class DRMainQuestGroupTutorial : DRTutorialStarter
{
    /// <summary>
    /// List manager whose spawned rows SelectQuestGroup and WaitQuestTweenPos look up by index.
    /// </summary>
    public DRQuestDataListManagerBase RefQuestGroupManager;
    public DRUIMoveSceneStart RefUIMoveScene;
    public List<GameObject> RefTutorialConversationSecondDatas = new List<GameObject>();

    public void SelectFocusQuestGroup()
    {
        // The if below uses Unity's conversion of a component to bool, so a step object without
        // DRTutorialData does nothing.
        DRTutorialData tutorialData = RefTutorialConversationDatas[TutorialIndex].GetComponent<DRTutorialData>();
        if (tutorialData)
        {
            // FocusButtonObj is expected to be a row's first child, as SelectQuestGroup sets it,
            // so its parent carries the DRQuestDataWindowBase that handles the selection.
            DRQuestDataWindowBase questDataWindow = tutorialData.ConversationDataList[0].FocusButtonObj.transform.parent.GetComponent<DRQuestDataWindowBase>();
            questDataWindow.OnSelectQuest();
        }
    }

    public void FocusFormationScene()
    {
        DRSharedUIUtility.SetUpFocusGlobalButtonData(DRSharedUIUtility.GlobalButtonCategoryTypeID.Formation);

        // Only the box collider mask becomes the focus target; the icon and name masks are spawned
        // but not stored.
        GameObject MaskObject = DRTutorialUtility.CreateSpawnDecoObj(DRSharedUIUtility.GetSharedBottomButtonData().FormationButtonBoxCollider.gameObject);
        DRTutorialData tutorialData = RefTutorialConversationDatas[TutorialIndex].GetComponent<DRTutorialData>();
        tutorialData.ConversationDataList[0].FocusButtonObj = MaskObject;
        GameObject IconMaskObject = DRTutorialUtility.CreateSpawnDecoObj(DRSharedUIUtility.GetSharedBottomButtonIconData().FormationButtonIcon.gameObject);
        GameObject NameMaskObject = DRTutorialUtility.CreateSpawnDecoObj(DRSharedUIUtility.GetSharedBottomButtonNameData().FormationNameIcon.gameObject);

        Vector3 MaskPos = MaskObject.transform.localPosition;
        // All three masks move 432 units down in local space; the icon and name masks also move
        // 160 left, where the gacha version moves them 51 right.
        MaskObject.transform.localPosition = new Vector3(MaskPos.x, MaskPos.y - 432, MaskPos.z);

        Vector3 IconMaskPos = IconMaskObject.transform.localPosition;
        IconMaskObject.transform.localPosition = new Vector3(IconMaskPos.x - 160, IconMaskPos.y - 432, IconMaskPos.z);

        Vector3 NameMaskPos = NameMaskObject.transform.localPosition;
        NameMaskObject.transform.localPosition = new Vector3(NameMaskPos.x - 160, NameMaskPos.y - 432, NameMaskPos.z);
    }

    /// <summary>
    /// The scene change goes through the shared slide fade button, not the RefUIMoveScene field.
    /// </summary>
    public void GoToFormationScene()
    {
        DRSceneChange formationSceneButton = DRSharedUIUtility.GetSlideFadeButtonData().FormationSceneButton;
        formationSceneButton.OnSceneChange();
    }

    public void FocusGachaScene()
    {
        DRSharedUIUtility.SetUpFocusGlobalButtonData(DRSharedUIUtility.GlobalButtonCategoryTypeID.Gacha);

        GameObject MaskObject = DRTutorialUtility.CreateSpawnDecoObj(DRSharedUIUtility.GetSharedBottomButtonData().GachaButtonBoxCollider.gameObject);
        DRTutorialData tutorialData = RefTutorialConversationDatas[TutorialIndex].GetComponent<DRTutorialData>();
        tutorialData.ConversationDataList[0].FocusButtonObj = MaskObject;
        GameObject IconMaskObject = DRTutorialUtility.CreateSpawnDecoObj(DRSharedUIUtility.GetSharedBottomButtonIconData().GachaButtonIcon.gameObject);
        GameObject NameMaskObject = DRTutorialUtility.CreateSpawnDecoObj(DRSharedUIUtility.GetSharedBottomButtonNameData().GachaNameIcon.gameObject);

        Vector3 MaskPos = MaskObject.transform.localPosition;
        MaskObject.transform.localPosition = new Vector3(MaskPos.x, MaskPos.y - 432, MaskPos.z);

        Vector3 IconMaskPos = IconMaskObject.transform.localPosition;
        IconMaskObject.transform.localPosition = new Vector3(IconMaskPos.x + 51, IconMaskPos.y - 432, IconMaskPos.z);

        Vector3 NameMaskPos = NameMaskObject.transform.localPosition;
        NameMaskObject.transform.localPosition = new Vector3(NameMaskPos.x + 51, NameMaskPos.y - 432, NameMaskPos.z);
    }

    public void GoToGachaScene()
    {
        DRSceneChange gachaSceneButton = DRSharedUIUtility.GetSlideFadeButtonData().GachaSceneButton;
        gachaSceneButton.OnSceneChange();
    }

    public void SelectFirstQuestGroup()
    {
        // Index 0 is the first row spawned, which CreateQuestGroupDataList takes from the end of
        // the data list.
        SelectQuestGroup(0);
    }

    public void SelectQuestGroup(int Index)
    {
        // Index must be below the row count, because GetQuestData returns null past the end and
        // the next line dereferences the result.
        GameObject QuestGroupObject = RefQuestGroupManager.GetQuestData(Index);
        // The focus target is the row's first child, not the row itself; SelectFocusQuestGroup
        // gets back to the row through its parent.
        QuestGroupObject = QuestGroupObject.transform.GetChild(0).gameObject;
        DRTutorialData tutorialData = RefTutorialConversationDatas[TutorialIndex].GetComponent<DRTutorialData>();
        if (tutorialData)
        {
            Vector3 QuestScreenPosition = tutorialData.ConversationDataList[0].CalcCamera.WorldToScreenPoint(QuestGroupObject.transform.position);
            Vector3 TutorialWorldPosition = DRTutorialUtility.GetTutorialCamera().ScreenToWorldPoint(QuestScreenPosition);
            QuestScreenPosition = DRTutorialUtility.GetTutorialCamera().WorldToScreenPoint(TutorialWorldPosition);
            tutorialData.ConversationDataList[0].FocusButtonObj = QuestGroupObject.gameObject;
        }
    }

    public void WaitQuestTweenPos()
    {
        GameObject QuestGroupObject = RefQuestGroupManager.GetQuestData(0);
        TweenPosition tween = QuestGroupObject.GetComponent<TweenPosition>();
        if (tween)
        {
            // With a TweenPosition present, the tween calls NextTutorial on this object when it
            // finishes, so the step advances only after the first row stops moving; without one
            // nothing is hooked here.
            tween.eventReceiver = gameObject;
            tween.callWhenFinished = "NextTutorial";
        }
    }
}
