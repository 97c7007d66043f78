/*
 * Reads the current quest's name from the phase manager's quest data at Start and shows it on a
 * UILabel on the same GameObject, if one exists.
 */
using UnityEngine;

public class DRQuestStartTitle : MonoBehaviour {

    string QuestName;

    void Start() {
	    SetQuestTitleName();
        
        // クエスト識別ID取得
        UILabel label = GetComponent<UILabel>();
        if (label)
        {
            label.text = QuestName;
        }
    }

    void SetQuestTitleName()
    {
        var phaseMng = DRPhaseManager.Inst;
        // Asserts that the phase manager instance exists.
        DRDebug.Assert(phaseMng != null);

        QuestName = phaseMng.QuestData.Name;
    }
}
